/*
 * Fades each logo sprite in and out in turn, driven by the sine of a timer, then loads the loading
 * screen after the last one. With no sprites it loads that scene at once.
 */
using UnityEngine;

public class LogoScreen : MonoBehaviour
{
	// Sprites
	public SpriteObject[] m_logoSprites = new SpriteObject[0];

	int m_logoIndex = 0;
	float m_fadeTimer = 0.0f;
	public float m_fadeSpeed = 2.0f;

	// Use this for initialization
	public void Start ()
	{
		if( m_logoSprites.Length <= 0 )
		{
			Application.LoadLevel("LoadingScreen");
			return;
		}

		// hide all sprites
		foreach( SpriteObject logo in m_logoSprites )
			logo.opacity = 0.0f;
	}
	
	// Update is called once per frame
	public void Update ()
	{
		if( m_logoSprites.Length <= 0 )
			return;

		m_fadeTimer += Time.deltaTime * m_fadeSpeed;
		float sine = Mathf.Sin( m_fadeTimer );
		float absoluteSine = Mathf.Abs( sine );

		// The sine turns negative once the timer passes pi. At m_fadeSpeed 2 that is after about
		// 1.57 seconds, so each logo rises to full opacity and falls back over that span.
		if( sine < 0.0f )
		{
			m_fadeTimer = 0.0f;

			// hide current sprite
			m_logoSprites[m_logoIndex].opacity = 0.0f;
			m_logoSprites[m_logoIndex].visible = false;
		
			m_logoIndex = (m_logoIndex + 1) % m_logoSprites.Length;

			if( m_logoIndex == 0 )
			{
				// load loading screen
				Application.LoadLevel("LoadingScreen");
			}
		}
		else
		{
			m_logoSprites[m_logoIndex].opacity = absoluteSine;
		}
	}
}
