/*
 * Builds one page of level buttons as a grid under this object and links their keyboard
 * neighbours. Initialize takes the grid size from the screen, draws level ids from the screen's
 * shared counter, and stops once the ids pass the world's level count. It then sets each button's
 * up, down, left and right targets, sending the top row to the screen's left or right arrow and
 * the bottom row to its back button. The screen uses the index and (column, row) lookups to link
 * edges between pages.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelSelectGroup : MonoBehaviour {

	public GameObject levelSelectButtonPrefab;

	public Vector3 groupOffset = Vector3.zero;
	public Vector2 distanceBetweenButtons = Vector2.one;
	public int numberOfRows;
	public int numberOfColumns;

	public Vector3 debugDimensions = Vector3.one;

	private int groupID = 0;

	private List<LevelSelectButton> levelSelectButtons = new List<LevelSelectButton>();

	public void Initialize(int groupIndex, GameObject inputObject, LevelSelectScreen screenContext) {
		groupID = groupIndex;

		GameManager gameManager = GameManager.Instance;

		numberOfRows = screenContext.rowCount;
		numberOfColumns = screenContext.columnCount;

		for (int rows = 0; rows < numberOfRows; rows++) {
		
			// Offsets the grid start by integer halves of the column and row counts; e.g. 4
			// columns and 3 rows put the columns at -2 to +1 spacings in x and the rows at -1 to
			// -3 spacings in y from the position plus groupOffset.
			Vector3 location = transform.position + groupOffset;
			location.x -= distanceBetweenButtons.x * (numberOfColumns / 2);
			location.y -= distanceBetweenButtons.y * (numberOfRows / 2);
			location.y -= rows * distanceBetweenButtons.y;	

			int progressLevel = 0;
			int progressWorld = 0;
			gameManager.GetPlayerProgress(out progressWorld, out progressLevel);

			for (int columns = 0; columns < numberOfColumns; columns++) {
				Vector3 spawnLocation = location;
				spawnLocation.x += columns * distanceBetweenButtons.x;

				// Ids come from a counter shared by all pages, so with 12 buttons per page the
				// second page starts at 13.
				int buttonId = screenContext.GetButtonId();
				// Stops once ids pass the world's level count, which leaves the last page only
				// partly filled; its buttons are still linked below.
				if (buttonId > gameManager.GetLevelCount(gameManager.session.selectedWorld)) {
					break;
				}

				GameObject levelSelectButtonObj = GameObject.Instantiate(levelSelectButtonPrefab) as GameObject;
				levelSelectButtonObj.name = "Level-" + buttonId;
				levelSelectButtonObj.transform.parent = transform;
				levelSelectButtonObj.transform.position = spawnLocation;
						
				LevelSelectButton levelSelectButton = levelSelectButtonObj.GetComponent<LevelSelectButton>();
				levelSelectButton.messageReciever = screenContext.gameObject;
				levelSelectButton.respondToInput = true;
				levelSelectButton.inputPassThrough = inputObject;
				levelSelectButton.Initialize(groupID, buttonId, progressWorld, progressLevel);

				levelSelectButtons.Add(levelSelectButton);
			}
		}

		for (int rows = 0; rows < numberOfRows; rows++) {
			for (int columns = 0; columns < numberOfColumns; columns++) {
				// Buttons were added row by row, so this index matches the grid, and the first
				// empty slot ends that row.
				int index = columns + rows * numberOfColumns;
				if (index >= levelSelectButtons.Count) {
					break;
				}
				LevelSelectButton button = levelSelectButtons[index];
				if (rows > 0) {
					button.buttonMap.m_up = GetLevelSelectButton(columns, rows - 1);
				}
				if (rows < numberOfRows - 1) {
					button.buttonMap.m_down = GetLevelSelectButton(columns, rows + 1);
				}
				if (columns > 0) {
					button.buttonMap.m_left = GetLevelSelectButton(index - 1);
				}
				if (columns < numberOfColumns - 1) {
					button.buttonMap.m_right = GetLevelSelectButton(index + 1);
				}

				// These run after the neighbour links, so on the top and bottom rows they replace
				// the up and down targets; columns from the integer half onward go to the right
				// arrow, e.g. columns 2 and 3 of 4.
				if (rows == 0) {//significantly lame but works
					if (columns >= numberOfColumns / 2) {
						button.buttonMap.m_up = screenContext.rightButton.gameObject;
					}
					else {
						button.buttonMap.m_up = screenContext.leftButton.gameObject;
					}
				}
				else if (rows == numberOfRows - 1) {
					button.buttonMap.m_down = screenContext.backButton.gameObject;
				}
			}
		}
	}

	/// <summary>
	/// Returns null outside the list, and the neighbour links store that null as their target.
	/// </summary>
	public GameObject GetLevelSelectButton(int index) {
		GameObject returnValue = null;
		if (index >= 0 && index < levelSelectButtons.Count) {
			returnValue = levelSelectButtons[index].gameObject;
		}

		return returnValue;
	}

	/// <summary>
	/// Null where a partly filled page has no button, as the index overload.
	/// </summary>
	public GameObject GetLevelSelectButton(int x, int y) {
		return GetLevelSelectButton(x + y * numberOfColumns);
	}

	/// <summary>
	/// Previews a fixed 3 by 4 grid with the same offsets as Initialize, whatever the row and
	/// column fields hold.
	/// </summary>
	public void OnDrawGizmosSelected() {
		int rows = 3;
		int columns = 4;

		Gizmos.color = Color.red;
		
		for (int row = 0; row < rows; row++) {
		
			Vector3 location = transform.position + groupOffset;
			location.x -= distanceBetweenButtons.x * (columns / 2);
			location.y -= distanceBetweenButtons.y * (rows / 2);
			location.y -= row * distanceBetweenButtons.y;	

			for (int column = 0; column < columns; column++) {
				Vector3 spawnLocation = location;
				spawnLocation.x += column * distanceBetweenButtons.x;

				Gizmos.DrawWireCube(spawnLocation, debugDimensions);

				Debug.DrawLine(location, spawnLocation, Color.red);
			}
		}
	}
}
