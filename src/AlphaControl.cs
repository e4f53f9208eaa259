/*
 * Each frame, even in edit mode, sets the shared material's alpha to alphaPercentage / 100.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AlphaControl : MonoBehaviour {

	public float alphaPercentage = 100.0f;

	public void Start()
	{

	}

	public void Update()
	{
		Color col = renderer.sharedMaterial.color;
		col.a = alphaPercentage / 100.0f;
		renderer.sharedMaterial.color = col;
	}
}
