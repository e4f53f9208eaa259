using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Level objects (issue 5): boxes, buttons and doors, keys, apples, hazards, platforms, wrapping, level end, effects.
/// </summary>
public class LevelObjectsTests : TestWorld
{
	/// <summary>Marks the clones of the effect prefabs the tests list.</summary>
	class Mark : MonoBehaviour { }

	/// <summary>Lists an effect prefab named after each event ID with the effect manager.</summary>
	static void Effects(params string[] ids)
	{
		foreach(string id in ids)
		{
			GameObject fx = Host.CreatePrefab(id);
			fx.AddComponent<Mark>();
			VFXEventManager.Instance.effectList.Add(new VFXEventManager.VFXEvent { eventID = id, effectPrefab = fx });
		}
	}

	/// <summary>Registers an object for events the game does not register it for itself.</summary>
	static void Watch(GameObject go, params string[] ids)
	{
		foreach(string id in ids)
			VFXEventManager.Instance.RegisterEventAndObject(new EventRequestData(id, null, go, 0f));
	}

	static int Spawned(string id)
	{
		return Object.FindObjectsOfType(typeof(Mark)).Count(m => m.name == id + "(Clone)");
	}

	/// <summary>A pushable box as a level holds it: tag "Box", rigidbody, gravity, BoxObject with its joints and sprite, CrushEvent.</summary>
	static GameObject Box(Vector3 at, SimpleDirection down = SimpleDirection.Down)
	{
		GameObject box = MakeBox("Box", at, Vector3.one);
		box.tag = "Box";
		box.AddComponent<Rigidbody>();
		box.AddComponent<RigidbodyController>().gravityController.gravityDirection = down;
		Make("bottom_joint", at, box.transform);
		Make("corner_joint", at, box.transform);
		box.AddComponent<BoxObject>().m_boxSpriteObject = Make("Sprite", at, box.transform).AddComponent<SpriteObject>();
		box.AddComponent<CrushEvent>();
		return box;
	}

	static GameObject Wood(Vector3 at, Vector3 size)
	{
		GameObject ground = AddGround(at, size, "Wood");
		ground.AddComponent<SurfaceMaterial>();
		return ground;
	}

	[Fact]
	public void Boxes_LandArePushedTurnAndCrush()
	{
		GameObject box = null, up = null, down = null;
		GameObject player = BuildLevel(Vector3.zero, () =>
		{
			Wood(new Vector3(0f, -3f, 0f), new Vector3(20f, 1.2f, 4f));
			box = Box(new Vector3(3f, 1f, 0f));
			up = Box(new Vector3(-6f, -1.5f, 0f), SimpleDirection.Up);
			down = Box(new Vector3(-6f, 2f, 0f));
		});
		SpriteData right = new SpriteData();
		box.GetComponent<BoxObject>().m_gravityDirectionalSprites.m_rightDirection = right;
		Effects("BOX_LAND_WOOD", "ON_BOX_PUSH_WOOD", "ON_BOX_NOT_PUSH", "ON_TWIN_BOX_CRUSHED");
		Watch(box, "ON_BOX_NOT_PUSH");
		Watch(up, "ON_TWIN_BOX_CRUSHED");
		Watch(down, "ON_TWIN_BOX_CRUSHED");
		Host.Run(120);
		System.Console.WriteLine("box " + box.transform.position + " player " + player.transform.position + " land " + Spawned("BOX_LAND_WOOD") + " twin " + Spawned("ON_TWIN_BOX_CRUSHED") + up.active + down.active + up.transform.position + down.transform.position);
		Host.SetKey(KeyCode.D, true);
		Host.Run(60);
		System.Console.WriteLine("box " + box.transform.position + " player " + player.transform.position + " push " + Spawned("ON_BOX_PUSH_WOOD"));
		Host.SetKey(KeyCode.D, false);
		Host.Run(10);
		System.Console.WriteLine("notpush " + Spawned("ON_BOX_NOT_PUSH"));
		WorldManager.Instance.GivePlayerRotationPower(true);
		Press(KeyCode.Space);
		System.Console.WriteLine("sprite " + (box.GetComponent<BoxObject>().m_boxSpriteObject.spriteData == right) + WorldManager.Instance.WorldIsRotating());
		for(int i = 0; i < 300 && WorldManager.Instance.WorldIsRotating(); i++) Host.Step();
		System.Console.WriteLine("rot " + WorldManager.Instance.WorldIsRotating());
		GameObject killer = Box(player.transform.position - new Vector3(3f, 0f, 0f), SimpleDirection.Right);
		for(int i = 0; i < 20; i++)
		{
			Host.Run(10);
			System.Console.WriteLine("box " + box.transform.position + " player " + player.transform.position + " killer " + killer.transform.position + player.GetComponent<PlayerController>().IsAlive());
		}
	}
}
