/*
 * On-screen debug text singleton with two GUIText panes. The static pane is emptied at the start
 * of its Update and rebuilt from LogStatic calls, starting with the averaged frame rate. Lines
 * logged earlier that frame, by scripts updated before it, are wiped. The dynamic pane shows the
 * latest LogDynamic lines, kept in a queue across frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DebugText : MonoBehaviour
{
	private static DebugText m_instance;

	public static DebugText Instance
	{
		get
		{
			// Found in the scene on first access and cached; stays null while no DebugText exists.
			if (m_instance == null)
			{
				m_instance = FindObjectOfType(typeof(DebugText)) as DebugText;
			}

			return m_instance;
		}
	}

	public GUIText			m_staticText;
	public GUIText			m_dynamicText;

	private float			m_cachedFrameRate;
	public  float			m_frameRateTime = 1.0f;
	private float			m_frameRateTimer;
	private int				m_frameCount;
	private float			m_accumulatedFrameRate;

	public	int				m_dynamicTextBlockCount = 10;
	private	Queue<string>	m_dynamicTextArray = new Queue<string>();

	public void Start()
	{
		
	}

	public void Update()
	{
		if (m_staticText != null)
		{
			m_staticText.text = string.Empty;
		}

		FrameRateUpdate();

		DynamicDebugTextBlockUpdate();
	}

	public void LogStatic(string text)
	{
		if (m_staticText != null)
		{
			m_staticText.text += text + "\n";
		}
	}

	public void LogDynamic(string text)
	{
		if (m_dynamicText != null)
		{
			text += "\n";

			// Once the queue is full, the oldest line is dropped before adding, so at most
			// m_dynamicTextBlockCount lines are kept.
			if (m_dynamicTextArray.Count < m_dynamicTextBlockCount)
			{
				m_dynamicTextArray.Enqueue(text);
			}
			else
			{
				m_dynamicTextArray.Dequeue();
				m_dynamicTextArray.Enqueue(text);
			}
		}
	}

	private void DynamicDebugTextBlockUpdate()
	{
		if (m_dynamicText == null)
		{
			return;
		}

		m_dynamicText.text = string.Empty;

		foreach (string dynamicLine in m_dynamicTextArray)
		{
			m_dynamicText.text += dynamicLine;
		}
	}

	private void FrameRateUpdate()
	{
		m_frameCount++;
		m_frameRateTimer += Time.deltaTime;
		// Adds each frame's rate scaled by timeScale; for example, 0.02 s frames at timeScale 1
		// add 50 each. Once more than m_frameRateTime seconds have passed, the mean is cached and
		// the counters reset.
		m_accumulatedFrameRate += Time.timeScale / Time.deltaTime;

		if (m_frameRateTimer > m_frameRateTime)
		{
			m_cachedFrameRate = m_accumulatedFrameRate / m_frameCount;
			m_frameCount = 0;
			m_frameRateTimer = 0.0f;
			m_accumulatedFrameRate = 0.0f;
		}

		LogStatic("FPS : " + m_cachedFrameRate);
	}
}
