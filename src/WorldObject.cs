using UnityEngine;

/// <summary>
/// Base for objects living in a level; the world and game managers are looked up once and kept for
/// all subclasses.
/// </summary>
public class WorldObject : MonoBehaviour
{
	protected static WorldManager worldManager;
	protected static GameManager gameManager;

	public virtual void Start()
	{
		if(worldManager == null)
			worldManager = WorldManager.Instance;

		if(gameManager == null)
			gameManager = GameManager.Instance;
	}
}
