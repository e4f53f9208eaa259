/*
 * Lets the player rebind the game's buttons to keys and shows each binding in a TextMesh label.
 * Releasing a binding button stores a pending KeyChangeData. Update then shows the prompt object,
 * waits for the next key down, writes that key through KeyboardControls, relabels the matching
 * display and clears the pending entry. m_controlsHaveChanged marks unsaved edits: Save and the
 * Yes confirmation call SaveKeyboardSetup and clear it. Back with edits opens the confirmation
 * object, while the No path or a Back without edits calls LoadKeyboardSetup before queuing the
 * main menu.
 */
using System;
using UnityEngine;

public class ControlsScreen : ScreenManager {

	/// <summary>
	/// Pairs the button awaiting a new key with the label that shows it, so Update can relabel the
	/// right display once a key arrives.
	/// </summary>
	public class KeyChangeData {
		public GameButton buttonToChange = GameButton.None;
		public GameObject textDisplay;

		public KeyChangeData(GameButton buttonReference, GameObject textDisplayObject) {
			buttonToChange = buttonReference;
			textDisplay = textDisplayObject;
		}
	}

	/// <summary>
	/// Null while no rebind is pending; pressing a second binding button before any key replaces
	/// the pending entry.
	/// </summary>
	private KeyChangeData m_keyToChange;
	
	public GameObject m_upDisplayer = null;
	public GameObject m_downDisplayer = null;
	public GameObject m_leftDisplayer = null;
	public GameObject m_rightDisplayer = null;
	public GameObject m_gravityDisplayer = null;
	public GameObject m_cameraDisplayer = null;
	public GameObject m_restartDisplayer = null;
	public GameObject m_pauseDisplayer = null;
	public GameObject m_invokeDisplayer = null;
	
	/// <summary>
	/// Set only when a pressed key differs from the current binding or when defaults are restored,
	/// so rebinding a button to its own key leaves nothing to save.
	/// </summary>
	private bool m_controlsHaveChanged = false;
	public GameObject m_changeInputAvailableMessage = null;
	public GameObject m_saveChangesConfirmationObject = null;
		
	public override void Start() {
		base.Start();

		SetAllTextReferences();
	}

	/// <summary>
	/// Rebuilds all nine labels from KeyboardControls; it runs at start and after restoring
	/// defaults, while a single rebind relabels only its own display in Update.
	/// </summary>
	private void SetAllTextReferences() {
		SetText(m_upDisplayer, KeyboardControls.GetGameButtonName(GameButton.Up));
		SetText(m_leftDisplayer, KeyboardControls.GetGameButtonName(GameButton.Left));
		SetText(m_rightDisplayer, KeyboardControls.GetGameButtonName(GameButton.Right));
		SetText(m_downDisplayer, KeyboardControls.GetGameButtonName(GameButton.Down));
		SetText(m_gravityDisplayer, KeyboardControls.GetGameButtonName(GameButton.Gravity));
		SetText(m_cameraDisplayer, KeyboardControls.GetGameButtonName(GameButton.Camera));
		SetText(m_restartDisplayer, KeyboardControls.GetGameButtonName(GameButton.Restart));
		SetText(m_pauseDisplayer, KeyboardControls.GetGameButtonName(GameButton.Pause));
		SetText(m_invokeDisplayer, KeyboardControls.GetGameButtonName(GameButton.Invoke));
	}
	
	/// <summary>
	/// Does nothing when the object is unassigned or has no TextMesh, so a missing displayer never
	/// throws.
	/// </summary>
	private void SetText(GameObject obj, string text) {
		if (obj != null) {
			TextMesh textMesh = obj.GetComponent<TextMesh>();
			if (textMesh != null) {
				textMesh.text = text;	
			}
		}
	}
	
	public override void Update() {
		base.Update();
		
		if (m_keyToChange != null) {

			if (m_changeInputAvailableMessage != null) {
				if (!m_changeInputAvailableMessage.active) {
					m_changeInputAvailableMessage.active = true;
				}
			}

			if (Input.anyKeyDown) {
				// Scans key codes 0 to 319 and takes the first one down this frame; because of the
				// break, when two keys land together the lower code wins.
				for (int keyIndex = 0; keyIndex < 320; keyIndex++) {
					KeyCode keyCode = (KeyCode)keyIndex;
					if (Input.GetKeyDown(keyCode)) {
						if (KeyboardControls.GetKeyCodeForButton(m_keyToChange.buttonToChange) != keyCode) {
							m_controlsHaveChanged = true;
						}

						KeyboardControls.SetKey(m_keyToChange.buttonToChange, keyCode);

						string keyString = keyCode.ToString();

						// Changes only the shown text; the key stored is still the Return code.
						if (keyString.Equals("Return")) {
							keyString = "Enter";
						}
					
						SetText(m_keyToChange.textDisplay, keyString);
						m_keyToChange = null;
						break;
					}
				}
			}
		}
		else if (m_changeInputAvailableMessage != null) {
			if (m_changeInputAvailableMessage.active) {
				m_changeInputAvailableMessage.active = false;
			}
		}
	}

	public void ButtonPressed(string id) {
	}

	public void ButtonReleased(string id) {
		switch(id) {
		case "BackButton":
			if (m_controlsHaveChanged) {
				//Prompt to see if they want to save the changes they've made before exiting
				m_saveChangesConfirmationObject.SetActiveRecursively(true);
			}
			else {
				KeyboardControls.LoadKeyboardSetup();
				ScreenManager.loadManager.QueueNavigation("MainMenu");
			}
			break;
		case "UpButton":
			m_keyToChange = new KeyChangeData(GameButton.Up, m_upDisplayer);
			break;
		case "DownButton":
			m_keyToChange = new KeyChangeData(GameButton.Down, m_downDisplayer);
			break;
		case "LeftButton":
			m_keyToChange = new KeyChangeData(GameButton.Left, m_leftDisplayer);
			break;
		case "RightButton":
			m_keyToChange = new KeyChangeData(GameButton.Right, m_rightDisplayer);
			break;
		case "GravityButton":
			m_keyToChange = new KeyChangeData(GameButton.Gravity, m_gravityDisplayer);
			break;
		case "CameraButton":
			m_keyToChange = new KeyChangeData(GameButton.Camera, m_cameraDisplayer);
			break;
		case "RestartButton":
			m_keyToChange = new KeyChangeData(GameButton.Restart, m_restartDisplayer);
			break;
		case "PauseButton":
			m_keyToChange = new KeyChangeData(GameButton.Pause, m_pauseDisplayer);
			break;
		case "EnterButton":
			m_keyToChange = new KeyChangeData(GameButton.Invoke, m_invokeDisplayer);
			break;
		// Marks the controls as changed without comparing them to the previous bindings, so Save
		// and Back treat a restore as an edit.
		case "RestoreToDefaultsButton":
			KeyboardControls.SetToDefaultKeys();
			m_controlsHaveChanged = true;
			SetAllTextReferences();
			break;
		case "SaveButton":
			if (m_controlsHaveChanged) {
				KeyboardControls.SaveKeyboardSetup();
				m_controlsHaveChanged = false;				
			}
			break;
		case "YesToSaveChangesButton":
			m_saveChangesConfirmationObject.SetActiveRecursively(false);
			KeyboardControls.SaveKeyboardSetup();
			m_controlsHaveChanged = false;
			
			ScreenManager.loadManager.QueueNavigation("MainMenu");
			break;
		case "NoToSaveChangesButton":
			m_saveChangesConfirmationObject.SetActiveRecursively(false);
			KeyboardControls.LoadKeyboardSetup();
			
			ScreenManager.loadManager.QueueNavigation("MainMenu");
			break;
		}
	}
}
