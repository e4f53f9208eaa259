/*
 * A single level's button on the level select pages. Initialize picks the basket and apple sprites
 * from the player's progress and the golden-apple record, and releasing an unlocked button queues
 * navigation to that level's path.
 */
using UnityEngine;

public class LevelSelectButton : Button {
	private int groupID;

	public SpriteObject basket;
	public SpriteObject[] apples;

	public SpriteData lockedBasket;
	public SpriteData unlockedBasket;
	public SpriteData completedBasket;

	public SpriteData goldenApple;

	public TextMesh levelIndex;

	private int worldId = 0;
	private int levelId = 0;
	private bool isUnlocked = false;

	public int GetGroupID() {
		return groupID;
	}

	public void Initialize(int groupIndex, int lvlId, int playerWorldProgressedID, int playerLevelProgressionID) {
		groupID = groupIndex;

		worldId = LevelSelectButton.gameManager.session.selectedWorld;
		levelId = lvlId;

		// Unlocked when the progress level number reaches this level id, or when the player has
		// progressed past the selected world.
		if (playerLevelProgressionID >= levelId || playerWorldProgressedID > worldId) {
			isUnlocked = true;

			int numberOfGoldenApples = LevelSelectButton.gameManager.game.goldenAppleCount[worldId + "-" + levelId];
			// Clamped so a record above the number of apple sprites still paints them all; e.g. 5
			// golden apples on 3 sprites paints 3 and shows the completed basket.
			if (numberOfGoldenApples > apples.Length) {
				numberOfGoldenApples = apples.Length;
			}

			for (int appleId = 0; appleId < numberOfGoldenApples; appleId++) {
				apples[appleId].spriteData = goldenApple;
			}

			if (apples.Length == numberOfGoldenApples) {
				basket.spriteData = completedBasket;
			}
			else {
				basket.spriteData = unlockedBasket;
			}
		}
		else {
			basket.spriteData = lockedBasket;
			for (int i = 0; i < apples.Length; i++) {
				apples[i].visible = false;
			}
		}

		// Takes the text after the first '-' of the object name, so "Level-7" shows 7.
		levelIndex.text = gameObject.name.Split('-')[1];
	}

	public override bool ReleaseMessage (InputData inputData) {
		if (!InputReciever.gameManager.session.gameStarted) {
			return false;
		}

		if (!respondToInput) {
			return false;
		}
	
		// A failed level path lookup only logs, and base.ReleaseMessage still runs either way.
		if (isPressed && isUnlocked) {
			string levelPath = string.Empty;
			int numRotations = 0;
			if (InputReciever.gameManager.GetLevelInfo(worldId, levelId, out levelPath, out numRotations)) {
				InputReciever.gameManager.session.selectedLevel = levelId;
				LoadManager.Instance.QueueNavigation(levelPath);
			}
			else {
				Debug.Log("Failed to load level ... " + worldId + "-" + levelId);
			}
		}

		return base.ReleaseMessage(inputData);
	}
}
