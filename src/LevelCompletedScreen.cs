/*
 * Runs once when a level ends: it muffles the music, builds the list of apples to award, adds
 * score, raises the golden-apple record, unlocks the next level and queues a save. It then
 * staggers MoveApple calls so the apples move one by one, giving each apple's mover this object as
 * listener and a per-apple finish event name. When a record was set, the highscore indicator moves
 * one step after the last apple. The three buttons all hide this screen, re-enable HUD input,
 * clear the overlay and unmuffle the music, differing only in where play goes next.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelCompletedScreen : ScreenManager {

	public GameObject newHighscoreIndicator;
	public GameObject levelApple;
	public GameObject finishedLevelApple;
	public GameObject bonusRotationsApple;
	public float moveAppleDelay = 0.5f;
	private int applesAwarded = 0;
	private bool newRecord = false;
	private int appleMoved = 0;
	private int applesFinishedMoving = 0;

	/// <summary>
	/// Apples in award order; MoveApple and OnFinishMove walk it with their own counters, so its
	/// order decides which apple moves and bounces first.
	/// </summary>
	private List<GameObject> apples = new List<GameObject>();

	public override void Start() {
		base.Start();

		if (ScreenManager.musicController != null) {
			ScreenManager.musicController.Muffle();
		}

		// The level apple is listed when any apple was collected, but unlike the other two it adds
		// no score here.
		if (gameManager.session.appleCount > 0) {
			apples.Add(levelApple);
		}

		gameManager.ScoreAdd(GameManager.ScoreType.Apple, 1);

		apples.Add(finishedLevelApple);

		string levelDir = loadManager.GetCurrentLevel();

		int worldID, levelID;
		int numRotations = 0;
		gameManager.GetLevelInfo(levelDir, out worldID, out levelID, out numRotations);

		// The bonus apple needs no more rotations than numRotations; e.g. with numRotations 5,
		// five rotations earn it and six do not.
		if (gameManager.session.rotationCount <= numRotations) {
			gameManager.ScoreAdd(GameManager.ScoreType.Apple, 1);

			apples.Add(bonusRotationsApple);
		}

		// Records are keyed "world-level", e.g. "2-3", and are only raised, never lowered.
		if (gameManager.session.appleCount > gameManager.game.goldenAppleCount[worldID + "-" + levelID]) {
			gameManager.game.goldenAppleCount[worldID + "-" + levelID] = gameManager.session.appleCount;
			newRecord = true;
		}

		GameObject worldLevelIndexObj = GameObject.Find("WorldLevel");
		if (worldLevelIndexObj != null) {
			TextMesh tm = worldLevelIndexObj.GetComponent<TextMesh>();
			if (tm != null) {
				tm.text = "Level " + worldID + "-" + levelID;
			}
		}

		// Unlocks the next level in this world, or when there is none, the first level of the next
		// world; e.g. finishing the last level of world 2 unlocks 3-1 if it exists.
		if (gameManager.GetLevelInfo(worldID, levelID + 1, out levelDir, out numRotations)) {
			gameManager.UnlockLevel(worldID, levelID + 1);
		}
		else if (gameManager.GetLevelInfo(worldID + 1, 1, out levelDir, out numRotations)) {
			gameManager.UnlockLevel(worldID + 1, 1);
		}

		gameManager.QueueGameSave();

		applesAwarded = apples.Count;
		float invokeTime;
		// A float counter serves as both list index and delay step, so three apples with a 0.5
		// delay start moving at 0, 0.5 and 1 second.
		for (invokeTime = 0; invokeTime < applesAwarded; invokeTime++) {
			Invoke("MoveApple", invokeTime * moveAppleDelay);

			SimpleMover mover = apples[(int)invokeTime].GetComponent<SimpleMover>();
			if (mover != null) {
				mover.AddListener(gameObject);
				mover.onFinishMoveEvent = "ON_APPLE_" + (int)invokeTime +"_AWARD_FINISH_MOVE";
			}
		}
		
		// After the loop invokeTime equals the apple count; one more step leaves a gap, so with 3
		// apples and 0.5 the highscore appears at 4 * 0.5 = 2 seconds.
		invokeTime++;
		
		Invoke ("DisplayHighscore", invokeTime * moveAppleDelay);
	}

	public void MoveApple() {
		// The guard keeps calls beyond the apple count from indexing past the list.
		if (appleMoved < applesAwarded) {
			EventSystem.Instance.PostEvent(new EventRequestData("ON_APPLE_" + appleMoved + "_AWARD_MOVE", null, apples[appleMoved], 0f));
			apples[appleMoved].GetComponent<SimpleMover>().Move();
			appleMoved++;
		}
	}

	public void OnFinishMove() {
		// Each call bounces the next apple in list order, whichever apple's move actually
		// finished.
		BounceEffect bounce = apples[applesFinishedMoving].AddComponent<BounceEffect>();
		bounce.bounceSpeed = 1;
		bounce.maxBounceDistance = 1;
		bounce.bounceCooldown = 0.1f;

		applesFinishedMoving++;
	}

	public void DisplayHighscore() {
		if (newRecord) {
			if (newHighscoreIndicator != null) {
				newHighscoreIndicator.GetComponent<SimpleMover>().Move();
			}
		}
	}

	public void ButtonPressed(string id) {
	}

	public void ButtonReleased(string id) {
		switch(id) {
		case "NextLevelButton":
			gameObject.SetActiveRecursively(false);
			ScreenManager.gameManager.AdvanceLevel();
			GUIManager.Instance.MainHUD.EnableInput(true);
			ScreenManager.loadManager.QueueOverlay(null);
			if (ScreenManager.musicController != null) {
				ScreenManager.musicController.Unmuffle();
			}
			break;
		case "LevelSelectButton":
			gameObject.SetActiveRecursively(false);
			GUIManager.Instance.MainHUD.EnableInput(true);
			ScreenManager.loadManager.QueueNavigation("LevelSelect");
			ScreenManager.loadManager.QueueOverlay(null);
			if (ScreenManager.musicController != null) {
				ScreenManager.musicController.Unmuffle();
			}
			break;
		case "RestartButton":
			gameObject.SetActiveRecursively(false);
			GUIManager.Instance.MainHUD.EnableInput(true);
			ScreenManager.loadManager.QueueOverlay(null);
			ScreenManager.loadManager.ReloadLevel();
			if (ScreenManager.musicController != null) {
				ScreenManager.musicController.Unmuffle();
			}
			break;
		}
	}

	public void SetVisible(bool visible) {
		SpriteObject[] spritesObjects = this.gameObject.GetComponentsInChildren<SpriteObject>();
		foreach (SpriteObject each in spritesObjects) {
			each.SetVisible(visible);
		}
	}
}
