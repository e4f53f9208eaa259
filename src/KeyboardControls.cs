/*
 * Keeps one KeyCode per GameButton in a static array indexed by the button's enum value. The array
 * is filled lazily: the first read through Keys loads the defaults, then replaces each with its
 * PlayerPrefs entry "Key_" plus the button's name. SetKey changes only the in-memory array until
 * SaveKeyboardSetup writes every entry and saves.
 */
using UnityEngine;

/// <summary>
/// The key bound to each GameButton, kept in PlayerPrefs; the saved setup (or the defaults) is
/// loaded on first use.
/// </summary>
public static class KeyboardControls
{
	private static KeyCode[] m_keys;

	private static KeyCode[] Keys
	{
		get
		{
			if(m_keys == null)
				LoadKeyboardSetup();
			return m_keys;
		}
	}

	public static void SetToDefaultKeys()
	{
		// Entry i belongs to the GameButton whose value is i, so this order must follow the enum.
		m_keys = new KeyCode[] { KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D, KeyCode.Space,
			KeyCode.C, KeyCode.R, KeyCode.Escape, KeyCode.Return };
	}

	public static KeyCode GetKeyCodeForButton(GameButton button)
	{
		return Keys[(int)button];
	}

	public static void SetKey(GameButton button, KeyCode key)
	{
		Keys[(int)button] = key;
	}

	public static bool GetKey(GameButton button)
	{
		return Input.GetKey(GetKeyCodeForButton(button));
	}

	public static bool GetKeyDown(GameButton button)
	{
		return Input.GetKeyDown(GetKeyCodeForButton(button));
	}

	public static bool GetKeyUp(GameButton button)
	{
		return Input.GetKeyUp(GetKeyCodeForButton(button));
	}

	/// <summary>
	/// The bound key's name; Return is shown as "Enter".
	/// </summary>
	public static string GetGameButtonName(GameButton button)
	{
		KeyCode key = GetKeyCodeForButton(button);
		return key == KeyCode.Return ? "Enter" : key.ToString();
	}

	public static string GetGameButtonName(string buttonName)
	{
		// Enum.Parse throws when the name is not a GameButton member.
		return GetGameButtonName((GameButton)System.Enum.Parse(typeof(GameButton), buttonName));
	}

	public static void SaveKeyboardSetup()
	{
		for(int i = 0; i < (int)GameButton.NumKeys; ++i)
			PlayerPrefs.SetInt("Key_" + (GameButton)i, (int)Keys[i]);
		PlayerPrefs.Save();
	}

	public static void LoadKeyboardSetup()
	{
		SetToDefaultKeys();
		for(int i = 0; i < (int)GameButton.NumKeys; ++i)
			m_keys[i] = (KeyCode)PlayerPrefs.GetInt("Key_" + (GameButton)i, (int)m_keys[i]);
	}
}
