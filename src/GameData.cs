using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Saved state of the game: golden apples per "world-level", sound and music switches, display
/// settings and the furthest unlocked level; GameManager loads and saves it.
/// </summary>
public class GameData
{
	public Dictionary<string, int> goldenAppleCount = new Dictionary<string, int>();
	public bool musicOn = true;
	public bool soundOn = true;
	public int screenWidth;
	public int screenHeight;
	public bool fullScreenMode;
	public int progressWorld = 1;
	public int progressLevel = 1;
}
