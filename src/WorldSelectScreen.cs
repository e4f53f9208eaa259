using UnityEngine;

/// <summary>
/// World select; each world's button, numbered from 1 in list order, shows the world completed,
/// unlocked or locked from the player's progress, and an open world leads to its level select.
/// </summary>
public class WorldSelectScreen : ScreenManager
{
	public WorldSelectButton[] worldButtons;

	public override void Start()
	{
		base.Start();

		int world, level;
		gameManager.GetPlayerProgress(out world, out level);

		for(int index = 0; index < worldButtons.Length; index++)
		{
			int worldID = index + 1;
			worldButtons[index].Initialize(worldID, this);

			if(world > worldID)
				worldButtons[index].ChangeState(WorldSelectButton.WorldSelectionState.Completed);
			else if(world == worldID)
				worldButtons[index].ChangeState(WorldSelectButton.WorldSelectionState.Unlocked);
			else
				worldButtons[index].ChangeState(WorldSelectButton.WorldSelectionState.Locked);
		}
	}

	public void LoadWorld(int world)
	{
		gameManager.session.selectedWorld = world;
		loadManager.QueueNavigation("LevelSelect");
	}

	public void ButtonPressed(string id)
	{
	}

	public void ButtonReleased(string id)
	{
		switch(id)
		{
		case "BackButton":
			loadManager.QueueNavigation("MainMenu");
			break;
		}
	}
}
