using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Turns the gameplay buttons into actions each frame and tells every listener which buttons were
/// pressed, as "InputMessage" with the button's name plus "Button". Nothing passes while the HUD's
/// input is off or the game is paused.
/// </summary>
public class GameplayInputManager : MonoBehaviour
{
	private List<GameObject> listeners = new List<GameObject>();

	public void AddToListenerList(GameObject listener)
	{
		listeners.Add(listener);
	}

	public void Update()
	{
		if(!IsInputEnabled())
			return;

		for(int i = 0; i < (int)GameButton.NumKeys; i++)
		{
			GameButton button = (GameButton)i;

			if(KeyboardControls.GetKeyDown(button))
			{
				foreach(GameObject listener in listeners)
				{
					listener.SendMessage("InputMessage", button.ToString() + "Button");
				}
			}
		}

		if(KeyboardControls.GetKeyDown(GameButton.Up))
		{
			SendMessageHelper.SendMessage(GameManager.Instance.GetPlayer(), "JumpAction", false);
		}

		if(KeyboardControls.GetKeyDown(GameButton.Gravity))
		{
			WorldManager.Instance.RotateWorld();
		}

		if(KeyboardControls.GetKeyDown(GameButton.Camera))
		{
			Camera.main.GetComponent<CameraController>().ToggleWholeAreaView();
		}

		if(KeyboardControls.GetKeyDown(GameButton.Restart))
		{
			LoadManager.Instance.ReloadLevel();
		}
		else if(KeyboardControls.GetKeyDown(GameButton.Pause))
		{
			GameManager.Instance.PauseGame();
			GUIManager.Instance.MainHUD.EnableInput(false);
			GUIManager.Instance.MainHUD.SetVisibility(false);
			LoadManager.Instance.QueueOverlay("PauseScreen");
		}
	}

	public bool GetLeftButton()
	{
		return IsInputEnabled() && KeyboardControls.GetKey(GameButton.Left);
	}

	public bool GetRightButton()
	{
		return IsInputEnabled() && KeyboardControls.GetKey(GameButton.Right);
	}

	private bool IsInputEnabled()
	{
		return GUIManager.Instance.MainHUD.IsInputEnabled() && !GameManager.Instance.IsPaused();
	}
}
