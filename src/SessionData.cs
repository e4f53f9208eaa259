/*
 * Holds counters and selections for one session. Reset clears the counters, the game-started flag
 * and the level time, but keeps the selected world and level and the initialization flag.
 */
using UnityEngine;


public class SessionData
{
	public bool gameStarted = false;
	public int rotationCount;
	public int appleCount;
	public float savedTimeScale;
	public bool initializedGameManager = false;

	public int desiredSelectedWorldIndex = -1;

	public int selectedWorld;
	public int selectedLevel;

	public float timeSpentOnlevel;

	public SessionData(){}

	public void Save()
	{ }

	public void Load()
	{ }

	public void Reset()
	{
		rotationCount = 0;
		appleCount = 0;
		savedTimeScale = 0;
		gameStarted = false;

		timeSpentOnlevel = 0;
	}
}
