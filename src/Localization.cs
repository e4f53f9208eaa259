/*
 * Instance finds the existing component or creates one on first use, and Awake makes the awoken
 * component the instance and keeps it across scene loads. LoadLanguage rebuilds the whole table
 * and then has every LocalizedTextMesh in the scene reload, so texts already on screen switch at
 * once. SaveLanguage stores the current code under the same PlayerPrefs key that Awake reads.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Persistent text table for the current language, read from Resources/Localization/<code>.xml;
/// it starts in the saved language, else the first listed.
/// </summary>
public class Localization : MonoBehaviour
{
	public static string[] LANGUAGE_CODES = { "en", "fr" };

	private static Localization m_instance;

	private string m_currentLanguage;
	private Dictionary<string, string> m_texts = new Dictionary<string, string>();

	public static Localization Instance
	{
		get
		{
			if(m_instance == null)
			{
				m_instance = FindObjectOfType(typeof(Localization)) as Localization;
				if(m_instance == null)
					m_instance = new GameObject("Localization").AddComponent<Localization>();
			}
			return m_instance;
		}
	}

	public void Awake()
	{
		m_instance = this;
		DontDestroyOnLoad(gameObject);

		LoadLanguage(PlayerPrefs.GetString("Language", LANGUAGE_CODES[0]));
	}

	public string GetText(string key)
	{
		string text;
		// A missing key returns the key itself, so an untranslated entry shows its key instead of
		// null.
		return m_texts.TryGetValue(key, out text) ? text : key;
	}

	public string GetCurrentLanguageCode()
	{
		return m_currentLanguage;
	}

	public void LoadLanguage(string code)
	{
		m_currentLanguage = code;
		// Clearing first means keys absent from the new file fall back to the key rather than keep
		// the old language's text; with no file the table stays empty but the code is still
		// recorded.
		m_texts.Clear();

		TextAsset file = Resources.Load("Localization/" + code, typeof(TextAsset)) as TextAsset;
		if(file != null)
		{
			XMLNodeList entries = new XMLParser().Parse(file.text).GetNodeList("localization>0>text");
			// A key listed twice keeps the text of its last entry.
			foreach(XMLNode entry in entries)
				m_texts[entry.GetValue("@key")] = entry.GetValue("_text");
		}

		foreach(LocalizedTextMesh textMesh in FindObjectsOfType(typeof(LocalizedTextMesh)))
			textMesh.ReloadText();
	}

	public void SaveLanguage()
	{
		PlayerPrefs.SetString("Language", m_currentLanguage);
		PlayerPrefs.Save();
	}
}
