/*
 * Button for one world on the world select screen. Initialize stores the world index and screen
 * and shows the locked art. ChangeState swaps the sprite data and shows the lock sprite only in
 * the Locked state. On release, once the session has started and input is enabled, a pressed
 * button that is not locked asks the screen to load its world, then normal button handling runs.
 */
using UnityEngine;

public class WorldSelectButton : Button
{
	public enum WorldSelectionState
	{
		Unlocked,
		Locked,
		Completed
	}

	public SpriteData unlockedUI;
	public SpriteData lockedUI;
	public SpriteData completedUI;

	public SpriteObject lockedSprite;

	WorldSelectionState currentState = WorldSelectionState.Locked;
	int worldID;

	WorldSelectScreen screenContext;

	/// <summary>
	/// This must run before ChangeState or release, because it sets spriteController and
	/// screenContext.
	/// </summary>
	public void Initialize( int index, WorldSelectScreen screentCtx )
	{
		spriteController = base.GetComponent<SpriteObject>();
		spriteController.spriteData = lockedUI;
		worldID = index;
		screenContext = screentCtx;
	}

	public void ChangeState( WorldSelectionState state )
	{
		lockedSprite.visible = false;
		switch( state )
		{
		case WorldSelectionState.Unlocked:
			spriteController.spriteData = unlockedUI;
			break;
		case WorldSelectionState.Locked:
			spriteController.spriteData = lockedUI;
			lockedSprite.visible = true;
			break;
		case WorldSelectionState.Completed:
			spriteController.spriteData = completedUI;
			break;
		}

		currentState = state;
	}

	public override bool ReleaseMessage( InputData inputData )
	{
		// Returns false and skips base handling until the game session has started or while input
		// is disabled.
		if( !InputReciever.gameManager.session.gameStarted )
			return false;
		if( !respondToInput )
			return false;

		if( isPressed && currentState != WorldSelectionState.Locked )
		{
			screenContext.LoadWorld(worldID);
		}
		return base.ReleaseMessage(inputData);
	}
}
