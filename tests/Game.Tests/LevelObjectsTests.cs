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

	static GameObject Button(Vector3 at, Door door)
	{
		GameObject button = MakeBox("Button", at, new Vector3(1f, .2f, 1f));
		ButtonTrigger trigger = button.AddComponent<ButtonTrigger>();
		trigger.buttonBase = trigger.baseObject = Make("Base", at + Vector3.down);
		trigger.messageRecipient = door.gameObject;
		trigger.downStayTime = .5f;
		return button;
	}

	static Door Door(Vector3 at, bool permanent = false)
	{
		GameObject go = MakeBox("Door", at, new Vector3(1f, 4f, 1f));
		go.AddComponent<Rigidbody>().isKinematic = true;
		Door door = go.AddComponent<Door>();
		door.moveDisplacement = new Vector3(0f, 3f, 0f);
		door.movementTime = .5f;
		door.permanentMove = permanent;
		return door;
	}

	[Fact]
	public void Boxes_LandArePushedTurnWithGravityCrushTwinsAndKillThePlayer()
	{
		GameObject box = null, up = null, down = null;
		GameObject player = BuildLevel(Vector3.zero, () =>
		{
			Wood(new Vector3(0f, -3f, 0f), new Vector3(20f, 1.2f, 4f));
			AddGround(new Vector3(8.5f, 0f, 0f), new Vector3(1f, 10f, 4f), "Wall");
			box = Box(new Vector3(3f, 1f, 0f));
			up = Box(new Vector3(-6f, -1.5f, 0f), SimpleDirection.Up);
			down = Box(new Vector3(-6f, 2f, 0f));
		});
		SpriteData right = new SpriteData();
		box.GetComponent<BoxObject>().m_gravityDirectionalSprites.m_rightDirection = right;
		Effects("BOX_LAND_WOOD", "ON_BOX_PUSH_WOOD", "ON_BOX_NOT_PUSH", "ON_TWIN_BOX_CRUSHED");
		Watch(box, "ON_BOX_NOT_PUSH");
		Watch(up, "ON_TWIN_BOX_CRUSHED");
		Host.Run(120);
		Assert.Equal(1, Spawned("BOX_LAND_WOOD"));
		Assert.Equal(-1.9f, box.transform.position.y, 2);
		Assert.False(up.active || down.active);
		Assert.Equal(1, Spawned("ON_TWIN_BOX_CRUSHED"));

		Host.SetKey(KeyCode.D, true);
		Host.Run(60);
		Assert.True(box.transform.position.x > 3.2f);
		Assert.Equal(1, Spawned("ON_BOX_PUSH_WOOD"));
		Assert.Equal(0, Spawned("ON_BOX_NOT_PUSH"));
		Host.SetKey(KeyCode.D, false);
		Host.Run(10);
		Assert.Equal(1, Spawned("ON_BOX_NOT_PUSH"));

		WorldManager.Instance.GivePlayerRotationPower(true);
		Press(KeyCode.Space);
		Assert.Same(right, box.GetComponent<BoxObject>().m_boxSpriteObject.spriteData);
		Host.Run(240);
		Assert.False(WorldManager.Instance.WorldIsRotating());
		Box(player.transform.position - new Vector3(2f, 0f, 0f), SimpleDirection.Right);
		Assert.True(player.GetComponent<PlayerController>().IsAlive());
		Host.Run(60);
		Assert.False(player.GetComponent<PlayerController>().IsAlive());
	}

	[Fact]
	public void ButtonsOpenDoors_AllMustBeDown_PermanentStays()
	{
		Door door = null, stays = null;
		GameObject[] boxes = new GameObject[3];
		BuildLevel(Vector3.zero, () =>
		{
			door = Door(new Vector3(6f, 0f, 0f));
			stays = Door(new Vector3(8f, 0f, 0f), true);
			Button(new Vector3(-3f, -1.9f, 0f), door);
			Button(new Vector3(-5f, -1.9f, 0f), door);
			Button(new Vector3(-7f, -1.9f, 0f), stays);
			boxes[0] = Box(new Vector3(-3f, 4f, 0f));
			boxes[1] = Box(new Vector3(-5f, 9f, 0f));
			boxes[2] = Box(new Vector3(-7f, 4f, 0f));
		});
		Host.Run(130);
		Assert.Equal(-1.8f, boxes[0].transform.position.y, 2);
		Assert.Equal(0f, door.transform.position.y);
		Assert.Equal(3f, stays.transform.position.y);
		Host.Run(90);
		Assert.Equal(3f, door.transform.position.y);
		boxes[1].GetComponent<BoxObject>().Kill();
		boxes[2].GetComponent<BoxObject>().Kill();
		Host.Run(20);
		Assert.Equal(3f, door.transform.position.y);
		Host.Run(80);
		Assert.Equal(0f, door.transform.position.y);
		Assert.Equal(3f, stays.transform.position.y);
	}

	[Fact]
	public void Keys_PickedUpOnceShownInTheRowUsedByTheDoor()
	{
		GameObject key = null;
		Door door = null;
		GameObject player = BuildLevel(Vector3.zero, () =>
		{
			Make("InventoryManager", Vector3.zero).AddComponent<InventoryManager>();
			key = MakeBox("Key", new Vector3(2f, -1.5f, 0f), Vector3.one, true);
			Key k = key.AddComponent<Key>();
			k.itemType = ItemType.Key;
			k.itemID = "gold";
			key.AddComponent<PickupEffect>();
			door = Door(new Vector3(6f, 0f, 0f));
			door.keyID = "gold";
		});
		Effects("KEY_PICKUP", "KEY_OPEN");
		Watch(key, "KEY_PICKUP", "KEY_OPEN");
		Host.SetKey(KeyCode.D, true);
		for(int i = 0; i < 40 && Spawned("KEY_PICKUP") == 0; i++)
			Host.Step();
		Host.SetKey(KeyCode.D, false);
		Assert.True(InventoryManager.Instance.HasItem(ItemType.Key, "gold"));
		Host.Run(70);
		Camera gui = GUIManager.Instance.GUICamera;
		Assert.Equal(new Vector3(gui.transform.position.x, gui.transform.position.y, 10f), key.transform.position);
		Assert.Equal(5f, key.transform.localScale.x, 3);
		Host.Run(130);
		Vector3 slot = gui.ScreenToWorldPoint(new Vector3(Screen.width * .1f, Screen.height * .9f, 0f));
		Assert.Equal(new Vector2(slot.x, slot.y), (Vector2)key.transform.position);
		Assert.Equal(1f, key.transform.localScale.x, 3);
		Host.SetKey(KeyCode.D, true);
		Host.Run(70);
		Assert.Equal(1, Spawned("KEY_OPEN"));
		Assert.False(InventoryManager.Instance.HasItem(ItemType.Key, "gold"));
		Assert.True(door.transform.position.y > 1f);
		float y = key.transform.position.y;
		Host.Run(30);
		Assert.True(key.transform.position.y < y - 1f);
		Assert.Equal(1, Spawned("KEY_PICKUP"));
	}

	[Fact]
	public void Apples_ALivingPlayerScoresOne_ADeadOneNone()
	{
		GameObject apple = null, high = null;
		GameObject player = BuildLevel(Vector3.zero, () =>
		{
			apple = MakeBox("Apple", new Vector3(2f, -1.5f, 0f), Vector3.one, true);
			apple.AddComponent<ApplePickup>();
			high = MakeBox("Apple", new Vector3(1f, 2f, 0f), new Vector3(4f, 1f, 1f), true);
			high.AddComponent<ApplePickup>();
		});
		Effects("STAR_GAINED");
		Host.SetKey(KeyCode.D, true);
		Host.Run(40);
		Host.SetKey(KeyCode.D, false);
		Assert.Equal(1, GameManager.Instance.session.appleCount);
		Assert.Equal(1, Spawned("STAR_GAINED"));
		Assert.False(apple.active);
		player.GetComponent<PlayerController>().Kill();
		Host.Run(40);
		Assert.Equal(1, GameManager.Instance.session.appleCount);
		Assert.True(high.active);
	}

	[Fact]
	public void Hazards_KillVolumes()
	{
		GameObject box = null;
		GameObject player = BuildLevel(Vector3.zero, () =>
		{
			MakeBox("Spikes", new Vector3(2.5f, -2.2f, 0f), new Vector3(1f, .6f, 1f)).AddComponent<KillVolumeTriggerEvent>().directional = true;
			MakeBox("Water", new Vector3(-5f, -2.2f, 0f), new Vector3(2f, .6f, 1f)).AddComponent<KillVolumeTriggerEvent>().effectOnlyPlayer = false;
			box = Box(new Vector3(-5f, 1f, 0f));
		});
		PlayerController pc = player.GetComponent<PlayerController>();
		Host.SetKey(KeyCode.D, true);
		Host.Run(120);
		Assert.Equal(1.5f, player.transform.position.x, 1);
		Assert.True(pc.IsAlive());
		Assert.True(box == null);
		Host.SetKey(KeyCode.W, true);
		Host.Run(20);
		Assert.False(pc.IsAlive());
	}

	static Platform Plat(Vector3 at, Vector3 size)
	{
		GameObject go = MakeBox("Platform", at, size);
		go.AddComponent<Rigidbody>().isKinematic = true;
		return go.AddComponent<Platform>();
	}

	static GameObject Mover(Vector3 at, Vector3 move, float time, Vector3 size)
	{
		Platform p = Plat(at, size);
		p.moveSetting.isEnabled = true;
		p.moveSetting.moveDisplacement = move;
		p.moveSetting.travelTime = time;
		return p.gameObject;
	}

	static UniversalKillTag Tagged(string tag, Vector3 at, bool crasher)
	{
		GameObject go = MakeBox(tag, at, Vector3.one, crasher);
		go.tag = tag;
		UniversalKillTag t = go.AddComponent<UniversalKillTag>();
		t.m_crasher = crasher;
		t.m_crashee = !crasher;
		return t;
	}

	[Fact]
	public void Hazards_CrushersKillManagerAndDeathWrap()
	{
		GameObject box = null;
		UniversalKillTag crashed = null, kept = null;
		GameObject player = BuildLevel(Vector3.zero, () =>
		{
			box = Box(new Vector3(-3f, -2f, 0f));
			box.GetComponent<CrushEvent>().m_objectType = "BOX";
			Mover(new Vector3(-5f, -2f, 0f), new Vector3(1.5f, 0f, 0f), .4f, Vector3.one).AddComponent<CrushEvent>().m_priority = 1;
			Mover(new Vector3(-1f, -2f, 0f), new Vector3(-1.5f, 0f, 0f), .4f, Vector3.one).AddComponent<CrushEvent>().m_priority = 1;
			Make("UniversalKillManager", Vector3.zero).AddComponent<UniversalKillManager>();
			crashed = Tagged("Box", new Vector3(2f, 3f, 0f), false);
			Tagged("Untagged", new Vector3(2.6f, 3f, 0f), true);
			kept = Tagged("Box", new Vector3(5f, 3f, 0f), false);
			Tagged("Box", new Vector3(5.6f, 3f, 0f), true);
			WorldWrapper wrapper = Make("Wrapper", Vector3.zero).AddComponent<WorldWrapper>();
			wrapper.m_UseDeathWrap = true;
			wrapper.m_Width = 12f;
			wrapper.m_Height = 20f;
		});
		Effects("ON_BOX_CRUSHED");
		Watch(box, "ON_BOX_CRUSHED");
		Host.Run(20);
		Assert.False(box.active);
		Assert.Equal(1, Spawned("ON_BOX_CRUSHED"));
		Assert.False(crashed.gameObject.active);
		Assert.True(kept.gameObject.active);
		PlayerController pc = player.GetComponent<PlayerController>();
		Host.SetKey(KeyCode.D, true);
		Host.Run(80);
		Assert.True(pc.IsAlive());
		Host.Run(20);
		Assert.False(pc.IsAlive());
	}

	[Fact]
	public void Platforms()
	{
		Platform temp = null, grow = null, constant = null;
		GameObject lift = null, once = null, box = null;
		GameObject player = BuildLevel(Vector3.zero, () =>
		{
			temp = Plat(new Vector3(0f, -2f, 0f), new Vector3(2f, .5f, 1f));
			temp.temporarySetting.isEnabled = true;
			temp.temporarySetting.lifeTime = 1f;
			grow = Plat(new Vector3(3f, -1.5f, 0f), Vector3.one);
			grow.expandingSetting.isEnabled = true;
			grow.expandingSetting.scaleTime = .5f;
			grow.expandingSetting.expandedDuration = 1f;
			constant = Plat(new Vector3(6f, 3f, 0f), Vector3.one);
			constant.isConstant = true;
			lift = Mover(new Vector3(-6f, -1f, 0f), new Vector3(0f, 1f, 0f), 1f, new Vector3(2f, .5f, 1f));
			lift.AddComponent<AttachObjectTrigger>();
			once = Mover(new Vector3(-8f, 3f, 0f), new Vector3(0f, 1f, 0f), .5f, Vector3.one);
			once.GetComponent<Platform>().moveSetting.moveOnce = true;
			box = Box(new Vector3(-6f, 0f, 0f));
			box.AddComponent<MaintainMomentum>();
		});
		for(int i = 0; i < 24; i++)
		{
			if(i == 6) Host.SetKey(KeyCode.D, true);
			Host.Run(5);
			System.Console.WriteLine(Time.time + " p " + player.transform.position + " temp " + temp.transform.position + temp.gameObject.active + " grow " + grow.transform.localScale + " lift " + lift.transform.position + " once " + once.transform.position + " box " + box.transform.position);
		}
		Host.SetKey(KeyCode.D, false);
		for(int i = 0; i < 24; i++)
		{
			Host.Run(5);
			System.Console.WriteLine(Time.time + " p " + player.transform.position + " temp " + temp.transform.position + temp.gameObject.active + " grow " + grow.transform.localScale + " lift " + lift.transform.position + " once " + once.transform.position + " box " + box.transform.position);
		}
		WorldManager.Instance.GivePlayerRotationPower(true);
		Press(KeyCode.Space);
		for(int i = 0; i < 24; i++)
		{
			Host.Run(5);
			System.Console.WriteLine(Time.time + " rot " + WorldManager.Instance.WorldIsRotating() + " p " + player.transform.position + " lift " + lift.transform.position + " box " + box.transform.position + box.GetComponent<MaintainMomentum>().activated + " c " + constant.transform.eulerAngles + Camera.main.transform.eulerAngles);
		}
	}
}
