/*
 * Level select for the selected world: it splits the world's levels into pages of rowCount by
 * columnCount buttons, laid side by side in a container that scrolls by touch drag or by picking a
 * page. Start builds the pages and links the edge buttons of neighbouring pages for keyboard
 * movement. It also points the arrow and back buttons at the first page and sets the drag limits.
 * Each Update lets the scroll widget move the container, works out the selected page and, while
 * the widget is not moving, eases the container toward that page.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelSelectScreen : ScreenManager {
	public GameObject levelSelectGroupPrefab;
	public GameObject levelSelectContainer;

	public float distanceBetweenButtons = 10;

	public TouchScrollWidget scrollWidget = new TouchScrollWidget();

	private List<LevelSelectGroup> levelSelectGroups = new List<LevelSelectGroup>();
	/// <summary>
	/// The page treated as selected; the arrow and back links and the easing target follow it.
	/// </summary>
	private int localSelectedGroupIndex = 0;
	/// <summary>
	/// The page to jump to, or -1 to derive the page from the container position; it starts at 0.
	/// </summary>
	private int desiredSelectedGroupIndex;

	private GameObject dummyInputObject;
	private DummyInputReciever dummyInputReciever;

	public int rowCount = 3;
	public int columnCount = 4;

    //specific buttons for controlling the levelgroups
	public Button leftButton;
	public Button rightButton;
    public Button backButton;

    private KeyboardPointer keyboardPointer;

	public override void Start() {
		base.Start();

		SetupInput();
		SetUpWorldSelectButtons();

		ScreenManager.musicController.ChangeTrack(MusicController.MusicTrackEvent.MainMenuTrack);

        int count = levelSelectGroups.Count;
        //Set up the stragglers - only fire on edges of levelselectgroups
        for (int index = 0; index < count; index++) {
            LevelSelectGroup levelSelectGroup = levelSelectGroups[index];
            LevelSelectGroup leftLevelSelectGroup = null;
            LevelSelectGroup rightLevelSelectGroup = null;

            if (index - 1 >= 0) {
                leftLevelSelectGroup = levelSelectGroups[index - 1];
            }
            if (index + 1 < count) {
                rightLevelSelectGroup = levelSelectGroups[index + 1];
            }

            // For each row, a page's first button links left to the previous page's last button in
            // that row, and its last button links right to the next page's first; a slot missing
            // on a partly filled page is skipped or linked as null.
            for (int row = 0; row < rowCount; row++) {
                if (leftLevelSelectGroup) {
                    LevelSelectButton levelSelectButton = null;
                    GameObject leftButtonObject = levelSelectGroup.GetLevelSelectButton(0, row);
                    if (leftButtonObject != null) {
                        levelSelectButton = leftButtonObject.GetComponent<LevelSelectButton>();
                    }

                    if (levelSelectButton != null) {
                        GameObject endButtonObject = leftLevelSelectGroup.GetLevelSelectButton(columnCount - 1, row);
                        levelSelectButton.buttonMap.m_left = endButtonObject;
                    }
                }

                if (rightLevelSelectGroup) {
                    LevelSelectButton levelSelectButton = null;
                    GameObject rightButtonObject = levelSelectGroup.GetLevelSelectButton(columnCount - 1, row);
                    if (rightButtonObject != null) {
                        levelSelectButton = rightButtonObject.GetComponent<LevelSelectButton>();
                    }

                    if (levelSelectButton != null) {
                        GameObject endButtonObject = rightLevelSelectGroup.GetLevelSelectButton(0, row);
                        levelSelectButton.buttonMap.m_right = endButtonObject;
                    }
                }
            }
        }

        //Set up left right back buttons
        LevelSelectGroup selectedGroup = levelSelectGroups[localSelectedGroupIndex];
        leftButton.buttonMap.m_down     = selectedGroup.GetLevelSelectButton(0);
        rightButton.buttonMap.m_down    = selectedGroup.GetLevelSelectButton(columnCount - 1);
        // Points the back button up at the bottom row's first button, index 8 on a 3 by 4 page; it
        // is null when the page has fewer buttons.
        backButton.buttonMap.m_up       = selectedGroup.GetLevelSelectButton((columnCount * rowCount) - columnCount);

        GameObject pointerObject = GameObject.FindGameObjectWithTag("KeyboardPointer");
        if (pointerObject != null) {
            keyboardPointer = pointerObject.GetComponent<KeyboardPointer>();
            keyboardPointer.HighlightObject(levelSelectGroups[0].GetLevelSelectButton(0));
        }

        //Set drag up for levelcontainer
        scrollWidget.Initialize(levelSelectContainer,   levelSelectContainer.transform.position.x - (levelSelectGroups[levelSelectGroups.Count - 1].transform.localPosition.x + distanceBetweenButtons * 0.4f),
														levelSelectContainer.transform.position.x + distanceBetweenButtons * 0.4f);
	}

	private void SetUpWorldSelectButtons() {
		int progressWorld = 1;
		int progressLevel = 1;
		ScreenManager.gameManager.GetPlayerProgress(out progressWorld, out progressLevel);

		//Load all levels for the world
		// Rounds up, so levels past the last full page get a page of their own.
		int numGroups = (ScreenManager.gameManager.GetLevelCount(ScreenManager.gameManager.session.selectedWorld) + rowCount * columnCount - 1) / (rowCount * columnCount);
		// With 12 buttons per page, 13 levels give 2 pages; 0 levels give 0, raised here to 1 so
		// Start can still read the first page.
		if (numGroups <= 0) {
			numGroups++;
		}

		for (int groupIndex = 0; groupIndex < numGroups; groupIndex++) {
			GameObject levelSelectGroupObject = GameObject.Instantiate(levelSelectGroupPrefab) as GameObject;
			levelSelectGroupObject.name = "LevelGroup-" + (groupIndex + 1);
			levelSelectGroupObject.transform.parent = levelSelectContainer.transform;
			// Pages sit distanceBetweenButtons apart in local x, so here that field is the page
			// spacing, not the button spacing.
			levelSelectGroupObject.transform.localPosition = Vector3.zero + (Vector3.right * groupIndex) * distanceBetweenButtons;

			LevelSelectGroup group = levelSelectGroupObject.GetComponent<LevelSelectGroup>();
			group.Initialize(groupIndex, dummyInputObject, this);

			levelSelectGroups.Add(levelSelectGroupObject.GetComponent<LevelSelectGroup>());
		}
	}

	private void SetupInput() {
		// Builds a 100 by 100 collider in front of the main camera with a DummyInputReciever whose
		// messages go to this screen; the level buttons get this object as their pass-through
		// input.
		dummyInputObject = new GameObject();
		dummyInputObject.name = "Dummy input";
		dummyInputObject.AddComponent<BoxCollider>();
		dummyInputObject.transform.parent = Camera.main.transform;
		dummyInputObject.transform.localPosition = new Vector3(0, 0, 80); //Set for screens with a camera distance of 10 meters
		dummyInputObject.transform.localScale = new Vector3(100, 100, 1);
		dummyInputReciever = dummyInputObject.AddComponent<DummyInputReciever>();

		dummyInputReciever.respondToInput = true;
		dummyInputReciever.messageReciever = gameObject;
	}

	public override void Update() {
		base.Update();

		// A single page needs no scrolling, so drag, page switching and easing are all skipped.
		if (levelSelectGroups.Count <= 1) {//no need to scroll
			return;
		}

        scrollWidget.Update();

		UpdateGroupSelectIndex();

        // Moving the keyboard highlight onto a button of another page requests that page.
        if (keyboardPointer != null) {
            LevelSelectButton highlightedButton = keyboardPointer.CurrentHighlightedObject.GetComponent<LevelSelectButton>();
            if (highlightedButton != null && highlightedButton.GetGroupID() != localSelectedGroupIndex) {
                desiredSelectedGroupIndex = highlightedButton.GetGroupID();
            }
        }

		if (!scrollWidget.IsMoving()) {
			Vector3 newPosition = levelSelectContainer.transform.position;

			// The container sits on a page when its local x is the negative of that page's offset,
			// so delta is the remaining gap; e.g. page 1 of pages 10 apart from x 0 gives 10,
			// clamped to 50 units per second and subtracted.
			float desiredXPos = levelSelectGroups[0].transform.localPosition.x + (localSelectedGroupIndex * distanceBetweenButtons);
			float delta = levelSelectContainer.transform.localPosition.x + desiredXPos;

			//limit movement
			float maxSpeed = 50 * Time.deltaTime;

			delta = Mathf.Clamp(delta, -maxSpeed, maxSpeed);
			
			if (delta != 0) {
				newPosition.x += ((delta * -1));
			}

			levelSelectContainer.transform.position = newPosition;
		}
		else {
			// While the widget reports movement and the requested page is reached, the request is
			// cleared so the position decides the page.
			if (localSelectedGroupIndex == desiredSelectedGroupIndex) {
				desiredSelectedGroupIndex = -1;
			}
		}
	}

	private void UpdateGroupSelectIndex() {
		if (levelSelectGroups.Count <= 1) {//no need to scroll
			return;
		}

        //FOR CHANGING BUTTONS
		int previousIndex = localSelectedGroupIndex;

		if (desiredSelectedGroupIndex != -1) {
			localSelectedGroupIndex = desiredSelectedGroupIndex;
		}
		else {
			//Calculate the selected index based on the position
			Vector3 position = levelSelectContainer.transform.localPosition;
			// Turns the container offset into the nearest page; e.g. a local x of -14 with pages
			// 10 apart gives 1.4, which rounds to page 1.
			float val = (-position.x - levelSelectGroups[0].transform.localPosition.x);
			localSelectedGroupIndex = Mathf.RoundToInt((val) / distanceBetweenButtons);
		}

        //FOR CHANGING BUTTONS
        if (previousIndex != localSelectedGroupIndex && keyboardPointer != null) {
            LevelSelectGroup selectedGroup = levelSelectGroups[localSelectedGroupIndex];

            leftButton.buttonMap.m_down     = selectedGroup.GetLevelSelectButton(0);
            rightButton.buttonMap.m_down    = selectedGroup.GetLevelSelectButton(columnCount - 1);
            backButton.buttonMap.m_up       = selectedGroup.GetLevelSelectButton((columnCount * rowCount) - columnCount);
            
            LevelSelectButton highlightedButton = keyboardPointer.CurrentHighlightedObject.GetComponent<LevelSelectButton>();
            if (highlightedButton != null && highlightedButton.GetGroupID() != localSelectedGroupIndex) {
                keyboardPointer.HighlightObject(selectedGroup.GetLevelSelectButton(0));
            }
        }
	}

	public void ButtonPressed(string id) {
		switch(id) {
		case "BackButton":
			break;
		}
	}

	public void ButtonReleased(string id) {
		switch(id) {
		case "BackButton":
			ScreenManager.loadManager.QueueNavigation("WorldSelect");
			break;
		case "LeftButton": //left widgets
			// Arrow presses only request a neighbour page that is in range; Update and
			// UpdateGroupSelectIndex do the moving.
			if (localSelectedGroupIndex - 1 >= 0) {
				desiredSelectedGroupIndex = localSelectedGroupIndex - 1;
			}
			break;
		case "RightButton": //right widgets
			if (localSelectedGroupIndex + 1 < levelSelectGroups.Count) {
				desiredSelectedGroupIndex = localSelectedGroupIndex + 1;
			}
			break;
		}
	}
	
	/// <summary>
	/// Press, drag and release go straight to the scroll widget; only drag passes its position
	/// delta.
	/// </summary>
	public void PressMessage(InputData inputData) {
		scrollWidget.PressMessage();
	}

	public void DragMessage(InputData inputData) {
		scrollWidget.DragMessage(inputData.GetDeltaPosition());
	}

	public void ReleaseMessage(InputData inputData) {
		scrollWidget.ReleaseMessage();
	}

	/// <summary>
	/// Previews where the first three pages sit using the page spacing; the line runs from the
	/// container to the third page.
	/// </summary>
	public void OnDrawGizmosSelected() {
		if (levelSelectContainer != null) {
			Gizmos.color = Color.red;

			Vector3 pos = levelSelectContainer.transform.position;
			for (int i = 0; i < 3; i++) {
				pos = levelSelectContainer.transform.position;
				pos.x += (i * distanceBetweenButtons);

				Gizmos.DrawWireCube(pos, Vector3.one);
				Gizmos.DrawWireCube(pos, Vector3.one * 10);
			}

			Debug.DrawLine(levelSelectContainer.transform.position, pos, Color.red);
		}
	}

	/// <summary>
	/// Shared by every page this screen builds and never reset, so ids run 1, 2, 3 and onward
	/// across pages.
	/// </summary>
	private int lastButtonId = 0;
	public int GetButtonId() {
		lastButtonId++;
		return lastButtonId;
	}
}
