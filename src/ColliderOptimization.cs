/*
 * Replaces the many small "Cube" child colliders with fewer large box colliders. FindBlocks
 * deactivates each cube whose parent isn't named deathTrigger and finds the cubes' bounds. It
 * marks each cube's cell in a grid and can snap cubes and season-center children onto that grid.
 * CreateNewColliders then scans the grid column by column and grows a rectangle from each
 * uncovered cell. For each rectangle, Cover adds one BoxCollider under a "newColliders" child and
 * marks its cells covered. Both steps share the grid and bounds, so FindBlocks must run first.
 */
using UnityEngine;

public class ColliderOptimization : MonoBehaviour {

	private enum BlockType
	{
		None, NotCoveredYet, Covered,
	}

	/// <summary>
	/// Grid spacing of one block.
	/// </summary>
	const float kBlockWidth = 1.06f;
	const float kBlockHeight = 1.06f;

	/// <summary>
	/// Bounds start at opposite extremes so that the first cube's position replaces both min and
	/// max.
	/// </summary>
	private float minX = 9999.9f;
	private float minY = 9999.9f;
	private float maxX = -9999.9f;
	private float maxY = -9999.9f;

	/// <summary>
	/// Indexed [x, y]. None means no cube, NotCoveredYet means a cube that still needs a collider,
	/// and Covered means a cube already inside a merged collider.
	/// </summary>
	BlockType[,] blocks;

	int numBlocksX;
	int numBlocksY;

	public bool drawGizmos;
	public bool autoAdjustPositions = true;

	public void Start()
	{
		FindBlocks();
		CreateNewColliders();
	}

	private void FindBlocks()
	{
		BoxCollider[] boxColliders = GetComponentsInChildren<BoxCollider>();

		foreach(BoxCollider collider in boxColliders)
		{
			if (collider.name == "Cube" && collider.transform.parent.name != "deathTrigger")
			{
				// Deactivating the cube's object turns off its small collider; the merged
				// colliders take its place.
				collider.gameObject.active = false;

				Vector3 pos = collider.transform.position;
				minX = minX < pos.x ? minX : pos.x;
				minY = minY < pos.y ? minY : pos.y;
				maxX = maxX > pos.x ? maxX : pos.x;
				maxY = maxY > pos.y ? maxY : pos.y;
			}
		}

		// The count spans the bounds inclusively. For example, cubes at x 0 and 3.18 give
		// round(3.18 / 1.06) + 1 = 4 columns.
		numBlocksX = Mathf.RoundToInt((maxX - minX) / kBlockWidth) + 1;
		numBlocksY = Mathf.RoundToInt((maxY - minY) / kBlockHeight) + 1;
		blocks = new BlockType[numBlocksX, numBlocksY];

		foreach(BoxCollider collider in boxColliders)
		{
			if (collider.name == "Cube" && collider.transform.parent.name != "deathTrigger")
			{
				Vector3 pos = collider.transform.position;
				// Rounding to the nearest cell absorbs small placement offsets, and clamping keeps
				// edge rounding inside the array.
				int posX = Mathf.RoundToInt((pos.x - minX) / kBlockWidth);
				int posY = Mathf.RoundToInt((pos.y - minY) / kBlockHeight);
				posX = posX >= 0 ? posX : 0;
				posX = posX < numBlocksX ? posX : numBlocksX - 1;
				posY = posY >= 0 ? posY : 0;
				posY = posY < numBlocksY ? posY : numBlocksY - 1;

				blocks[posX, posY] = BlockType.NotCoveredYet;

				// The parent and then the cube are moved to the cell's exact grid position, so
				// both end up on the grid.
				if (autoAdjustPositions)
				{
					Vector3 newPos = Vector3.zero;
					newPos.x = (posX * kBlockWidth) + minX;
					newPos.y = (posY * kBlockHeight) + minY;
					collider.transform.parent.position = newPos;
					collider.transform.position = newPos;
				}
			}
		}

		// Season center children are snapped to the same grid but are not marked as blocks.
		foreach (Transform child in transform)
		{
			if ((child.name == "Spring_Center" || child.name == "Spring_Center(Clone)") || (child.name == "Summer_Center" || child.name == "Summer_Center(Clone)") || (child.name == "Autumn_Center" || child.name == "Autumn_Center(Clone)") || (child.name == "Winter_Center" || child.name == "Winter_Center(Clone)"))
			{
				Vector3 pos = child.position;
				int posX = Mathf.RoundToInt((pos.x - minX) / kBlockWidth);
				int posY = Mathf.RoundToInt((pos.y - minY) / kBlockHeight);
				posX = posX >= 0 ? posX : 0;
				posX = posX < numBlocksX ? posX : numBlocksX - 1;
				posY = posY >= 0 ? posY : 0;
				posY = posY < numBlocksY ? posY : numBlocksY - 1;

				Vector3 newPos = Vector3.zero;
				newPos.x = (posX * kBlockWidth) + minX;
				newPos.y = (posY * kBlockHeight) + minY;
				child.position = newPos;
			}
		}
	}

	private void CreateNewColliders()
	{
		// The container sits at the grid origin. Each collider is parented after Cover places it,
		// and it keeps its world position.
		GameObject parentColliders = new GameObject("newColliders");
		parentColliders.transform.parent = transform;
		parentColliders.transform.position = new Vector3(minX, minY, 0.0f);

		for (int x = 0; x < numBlocksX; x++)
		{
			for (int y = 0; y < numBlocksY; y++)
			{
				// Cells inside an earlier rectangle are Covered and skipped, and every rectangle
				// holds only uncovered cells, so the merged colliders never overlap.
				if (blocks[x, y] == BlockType.NotCoveredYet)
				{
					// Scans row y to the right. The loop either exits one past the last uncovered
					// cell and steps back, or runs off the end and is clamped. For example, if
					// cells x to x+2 are uncovered and x+3 is empty, it stops at x+3 and becomes
					// x+2.
					int sameYLimitX = x + 1;
	
					for (; sameYLimitX < numBlocksX; sameYLimitX++)
					{
						if (blocks[sameYLimitX, y] != BlockType.NotCoveredYet)
						{
							sameYLimitX--;
							break;
						}
					}
					sameYLimitX = sameYLimitX < numBlocksX ? sameYLimitX : numBlocksX - 1;

					// Same scan up column x, giving the last uncovered row.
					int sameXLimitY = y + 1;
	
					for (; sameXLimitY < numBlocksY; sameXLimitY++)
					{
						if (blocks[x, sameXLimitY] != BlockType.NotCoveredYet)
						{
							sameXLimitY--;
							break;
						}
					}
					sameXLimitY = sameXLimitY < numBlocksY ? sameXLimitY : numBlocksY - 1;

					// Stretches the row run from x to sameYLimitX upward while each next row is
					// fully uncovered.
					int goBiggerUp = y + 1;
					for (; goBiggerUp < numBlocksY; goBiggerUp++)
					{
						if (!AllNotCoveredYet(x, goBiggerUp, sameYLimitX, goBiggerUp))
						{
							goBiggerUp--;
							break;
						}
					}
					goBiggerUp = goBiggerUp < numBlocksY ? goBiggerUp : numBlocksY - 1;

					// Stretches the column run from y to sameXLimitY rightward in the same way.
					int goBiggerRight = x + 1;
					for (; goBiggerRight < numBlocksX; goBiggerRight++)
					{
						if (!AllNotCoveredYet(goBiggerRight, y, goBiggerRight, sameXLimitY))
						{
							goBiggerRight--;
							break;
						}
					}
					goBiggerRight = goBiggerRight < numBlocksX ? goBiggerRight : numBlocksX - 1;

					GameObject newCollider = null;
					// Compares the upward rectangle's extra height with the rightward one's extra
					// width, and picks upward on ties. For example, a column of four uncovered
					// cells gives 3 >= 0, so one tall collider.
					if (goBiggerUp - y >= goBiggerRight - x)
					{
						newCollider = Cover(x, y, sameYLimitX, goBiggerUp);
					}
					else
					{
						newCollider = Cover(x, y, goBiggerRight, sameXLimitY);
					}

					newCollider.transform.parent = parentColliders.transform;
				}
			}
		}
	}

	/// <summary>
	/// Both ranges are inclusive.
	/// </summary>
	bool AllNotCoveredYet(int fromX, int fromY, int toX, int toY)
	{
		for (int i = fromX; i <= toX; i++)
		{
			for (int j = fromY; j <= toY; j++)
			{
				if (blocks[i, j] != BlockType.NotCoveredYet)
					return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Cell centers sit at minX + i * kBlockWidth, so the collider's center is half a cell before
	/// fromX plus half its width. For example, fromX 2 and toX 4 give width 3.18 and center minX +
	/// 1.59 + 1.59 = minX + 3.18, which is cell 3's center.
	/// </summary>
	GameObject Cover(int fromX, int fromY, int toX, int toY)
	{
		GameObject newCollider = new GameObject("newCollider");
		BoxCollider collider = newCollider.AddComponent("BoxCollider") as BoxCollider;
		Vector3 size = Vector3.one;
		float width = (toX - fromX + 1) * kBlockWidth;
		float height = (toY - fromY + 1) * kBlockHeight;
        size.x = width;
		size.y = height;
		collider.size = size;
		Vector3 pos = Vector3.zero;
		pos.x = (width * 0.5f) + minX + (kBlockWidth * (fromX - 0.5f));
		pos.y = (height * 0.5f) + minY + (kBlockHeight * (fromY - 0.5f));
        newCollider.transform.position = pos;

		for (int x = fromX; x <= toX; x++)
		{
			for (int y = fromY; y <= toY; y++)
			{
				blocks[x, y] = BlockType.Covered;
			}
		}

		return newCollider;
	}

	/// <summary>
	/// Blue marks empty cells, red uncovered and green covered. Before Start the counts are zero,
	/// so nothing is drawn.
	/// </summary>
	public void OnDrawGizmos()
	{
		if (drawGizmos)
		{
			for (int i = 0; i < numBlocksX; i++)
			{
				for (int j = 0; j < numBlocksY; j++)
				{
					Vector3 pos = Vector3.zero;
					pos.x = (i * kBlockWidth) + minX;
					pos.y = (j * kBlockHeight) + minY;

					if (blocks[i, j] == BlockType.None)
						Gizmos.color = Color.blue;
					else if (blocks[i, j] == BlockType.NotCoveredYet)
						Gizmos.color = Color.red;
					else if (blocks[i, j] == BlockType.Covered)
						Gizmos.color = Color.green;

					Gizmos.DrawWireSphere(pos, 0.5f);
				}
			}
		}
	}
}
