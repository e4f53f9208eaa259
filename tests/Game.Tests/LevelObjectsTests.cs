/*
 * Tests for boxes, buttons and doors, keys, apples, hazards, platforms, world wrapping, the level
 * end, effects and event triggers, each set up inside a BuildLevel callback and then driven by
 * held keys and stepped with Host. Game events are observed through effects: Effects lists a
 * Mark-carrying prefab per event ID with the VFXEventManager, Watch registers extra objects for
 * events, and Spawned counts the clones an event produced. The tests call Effects and Watch after
 * BuildLevel returns, so the listed prefabs and registrations belong to the level that was just
 * built.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Level objects: boxes, buttons and doors, keys, apples, hazards, platforms, wrapping, level end,
/// effects and event triggers, each in a level built with BuildLevel. Posted events are seen through effect
/// prefabs the tests list with the VFXEventManager.
/// </summary>
public class LevelObjectsTests : TestWorld
{
	/// <summary>Marks the clones of the effect prefabs the tests list.</summary>
	class Mark : MonoBehaviour { }

	/// <summary>Lists an effect prefab named after each event ID with the effect manager.</summary>
	static void Effects(params string[] ids)
	{
		// Each ID gets its own prefab named after it, so Spawned can count the clones of one event
		// apart from the others.
		foreach(string id in ids)
		{
			GameObject fx = Host.CreatePrefab(id);
			// Only these clones carry Mark, so FindObjectsOfType(typeof(Mark)) sees the effects
			// the tests listed and no other level object.
			fx.AddComponent<Mark>();
			VFXEventManager.Instance.effectList.Add(new VFXEventManager.VFXEvent { eventID = id, effectPrefab = fx });
		}
	}

	/// <summary>Registers an object for events the game does not register it for itself.</summary>
	static void Watch(GameObject go, params string[] ids)
	{
		// The request's object argument is the object to register; the other fields are left empty
		// and zero. The Effects test expects an event posted with an object to spawn only where
		// that object is registered.
		foreach(string id in ids)
			VFXEventManager.Instance.RegisterEventAndObject(new EventRequestData(id, null, go, 0f));
	}

	static int Spawned(string id)
	{
		// Unity names an instantiated copy after its source with "(Clone)" appended, so
		// Spawned("KEY_PICKUP") counts live objects named "KEY_PICKUP(Clone)". Deactivated clones
		// are not counted, because FindObjectsOfType returns only active objects.
		return Object.FindObjectsOfType(typeof(Mark)).Count(m => m.name == id + "(Clone)");
	}

	/// <summary>A pushable box as a level holds it: tag "Box", rigidbody, gravity, BoxObject with its joints and sprite, CrushEvent.</summary>
	static GameObject Box(Vector3 at, SimpleDirection down = SimpleDirection.Down)
	{
		GameObject box = MakeBox("Box", at, Vector3.one);
		box.tag = "Box";
		box.AddComponent<Rigidbody>();
		// The gravity direction decides which way this box falls. The Up box in the first test
		// falls upward into the Down box placed above it.
		box.AddComponent<RigidbodyController>().gravityController.gravityDirection = down;
		Make("bottom_joint", at, box.transform);
		Make("corner_joint", at, box.transform);
		// The sprite child's SpriteObject is where the first test checks which directional sprite
		// the box shows.
		box.AddComponent<BoxObject>().m_boxSpriteObject = Make("Sprite", at, box.transform).AddComponent<SpriteObject>();
		box.AddComponent<CrushEvent>();
		return box;
	}

	static GameObject Button(Vector3 at, Door door, float height = .2f)
	{
		GameObject button = MakeBox("Button", at, new Vector3(1f, height, 1f));
		ButtonTrigger trigger = button.AddComponent<ButtonTrigger>();
		// One object below the button serves as both buttonBase and baseObject.
		trigger.buttonBase = trigger.baseObject = Make("Base", at + Vector3.down);
		// Pressing and releasing the button affects only this door. Two buttons can share one
		// door, as in the button test.
		trigger.messageRecipient = door.gameObject;
		trigger.downStayTime = .5f;
		return button;
	}

	static Door Door(Vector3 at, bool permanent = false)
	{
		// A door is four units tall. moveDisplacement lifts it from y 0 to y 3, which are the
		// closed and open heights the tests assert.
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
		// The Up box at y -1.5 and the Down box at y 2 fall toward each other. The test expects
		// both deactivated and a single twin-crush effect, which is posted for the watched Up box.
		GameObject box = null, up = null, down = null;
		GameObject player = BuildLevel(Vector3.zero, () =>
		{
			GameObject.Find("Ground").AddComponent<SurfaceMaterial>();
			AddGround(new Vector3(8.5f, 0f, 0f), new Vector3(1f, 10f, 4f), "Wall");
			box = Box(new Vector3(3f, 1f, 0f));
			up = Box(new Vector3(-6f, -1.5f, 0f), SimpleDirection.Up);
			down = Box(new Vector3(-6f, 2f, 0f));
		});
		SpriteData right = new SpriteData();
		// The right-direction sprite is a fresh instance, so Assert.Same can tell whether the box
		// switched to it when the world turned.
		box.GetComponent<BoxObject>().m_gravityDirectionalSprites.m_rightDirection = right;
		Effects("BOX_LAND_WOOD", "ON_BOX_PUSH_WOOD", "ON_BOX_NOT_PUSH", "ON_TWIN_BOX_CRUSHED");
		Watch(box, "ON_BOX_NOT_PUSH");
		Watch(up, "ON_TWIN_BOX_CRUSHED");
		// In 120 steps the box at (3, 1) lands once, to y -2, which triggers BOX_LAND_WOOD on the
		// ground that carries a SurfaceMaterial.
		Host.Run(120);
		Assert.Equal(1, Spawned("BOX_LAND_WOOD"));
		Assert.Equal(-2f, box.transform.position.y, 2);
		Assert.False(up.active || down.active);
		Assert.Equal(1, Spawned("ON_TWIN_BOX_CRUSHED"));

		Host.SetKey(KeyCode.D, true);
		Host.Run(60);
		Assert.True(box.transform.position.x > 3.2f);
		Assert.Equal(1, Spawned("ON_BOX_PUSH_WOOD"));
		// While D is held the box keeps being pushed, so the not-pushed event is expected only
		// after the key is released.
		Assert.Equal(0, Spawned("ON_BOX_NOT_PUSH"));
		Host.SetKey(KeyCode.D, false);
		Host.Run(10);
		Assert.Equal(1, Spawned("ON_BOX_NOT_PUSH"));

		WorldManager.Instance.GivePlayerRotationPower(true);
		Press(KeyCode.Space);
		// This check comes straight after the Space press, before any further step, so the box's
		// sprite must already have switched when the turn starts.
		Assert.Same(right, box.GetComponent<BoxObject>().m_boxSpriteObject.spriteData);
		Host.Run(240);
		Assert.False(WorldManager.Instance.WorldIsRotating());
		// After the turn, a box with Right gravity is placed two units to the player's left. It
		// falls sideways onto the player, and the player is expected to be dead within 60 steps.
		Box(player.transform.position - new Vector3(2f, 0f, 0f), SimpleDirection.Right);
		Assert.True(player.GetComponent<PlayerController>().IsAlive());
		Host.Run(60);
		Assert.False(player.GetComponent<PlayerController>().IsAlive());
	}

	[Fact]
	public void ButtonsPressedByBoxesOrThePlayerOpenDoors_AllMustBeDown_PermanentStays()
	{
		Door door = null, stays = null;
		GameObject[] boxes = new GameObject[2];
		BuildLevel(Vector3.zero, () =>
		{
			// Two buttons at x -3 and -5 drive the plain door. A taller button at the player's
			// start drives the permanent door, which is why stays is already open at step 130.
			door = Door(new Vector3(6f, 0f, 0f));
			stays = Door(new Vector3(8f, 0f, 0f), true);
			Button(new Vector3(-3f, -1.9f, 0f), door);
			Button(new Vector3(-5f, -1.9f, 0f), door);
			Button(new Vector3(0f, -2f, 0f), stays, 1f);
			boxes[0] = Box(new Vector3(-3f, 4f, 0f));
			boxes[1] = Box(new Vector3(-5f, 9f, 0f));
		});
		// By step 130 box 0 (dropped from y 4) is resting on its button at y -1.8. The door is
		// still closed because box 1 (dropped from y 9) has not reached the second button. By step
		// 220 both buttons are down and the door is open.
		Host.Run(130);
		Assert.Equal(-1.8f, boxes[0].transform.position.y, 2);
		Assert.Equal(0f, door.transform.position.y);
		Assert.Equal(3f, stays.transform.position.y);
		Host.Run(90);
		Assert.Equal(3f, door.transform.position.y);
		boxes[1].GetComponent<BoxObject>().Kill();
		Host.SetKey(KeyCode.D, true);
		// Box 1 is gone and the player walks off the tall button. The door is expected to stay
		// open for 20 steps and to be shut by step 100, while the permanent door stays up.
		Host.Run(20);
		Assert.Equal(3f, door.transform.position.y);
		Host.Run(80);
		Assert.Equal(0f, door.transform.position.y);
		Assert.Equal(3f, stays.transform.position.y);
		// The other button's release finds the door closed: it stays shut.
		boxes[0].GetComponent<BoxObject>().Kill();
		// The assertion runs before each of the 60 steps, so the door must never move at any point
		// after the second button is released.
		for(int i = 0; i < 60; i++, Host.Step())
			Assert.Equal(0f, door.transform.position.y);
	}

	[Fact]
	public void Keys_PickedUpOnceShownInTheRowUsedByTheirOwnDoorOnly()
	{
		GameObject key = null;
		Door door = null, other = null;
		GameObject player = BuildLevel(Vector3.zero, () =>
		{
			Make("InventoryManager", Vector3.zero).AddComponent<InventoryManager>();
			// Key, door and other give the gold key, its gold door on the right, and a silver door
			// on the left that the key must not open.
			key = MakeBox("Key", new Vector3(2f, -1.5f, 0f), Vector3.one, true);
			Key k = key.AddComponent<Key>();
			k.itemType = ItemType.Key;
			k.itemID = "gold";
			key.AddComponent<PickupEffect>();
			door = Door(new Vector3(6f, 0f, 0f));
			door.keyID = "gold";
			other = Door(new Vector3(-3f, 0f, 0f));
			other.keyID = "silver";
		});
		Effects("KEY_PICKUP", "KEY_OPEN");
		Watch(key, "KEY_PICKUP", "KEY_OPEN");
		Host.SetKey(KeyCode.D, true);
		// The player walks right until the first KEY_PICKUP clone appears, with at most 40 steps.
		// The key is then expected in the inventory.
		for(int i = 0; i < 40 && Spawned("KEY_PICKUP") == 0; i++)
			Host.Step();
		Host.SetKey(KeyCode.D, false);
		Assert.True(InventoryManager.Instance.HasItem(ItemType.Key, "gold"));
		Host.Run(70);
		Camera gui = GUIManager.Instance.GUICamera;
		// 70 steps after the pickup the key shows at the GUI camera's x and y, at z 10 and scale
		// 5. After 130 more steps it sits in the slot at scale 1.
		Assert.Equal(new Vector3(gui.transform.position.x, gui.transform.position.y, 10f), key.transform.position);
		Assert.Equal(5f, key.transform.localScale.x, 3);
		Host.Run(130);
		// The slot is the screen point 10% across and 90% up, mapped through the GUI camera. On a
		// 1024 x 768 screen that is pixel (102.4, 691.2).
		Vector3 slot = gui.ScreenToWorldPoint(new Vector3(Screen.width * .1f, Screen.height * .9f, 0f));
		Assert.Equal(new Vector2(slot.x, slot.y), (Vector2)key.transform.position);
		Assert.Equal(1f, key.transform.localScale.x, 3);
		Host.SetKey(KeyCode.A, true);
		Host.Run(100);
		Host.SetKey(KeyCode.A, false);
		// The silver door is one unit wide and centred at x -3, so its face is at -2.5. The player
		// stops at x -2, the silver door stays shut and the gold key is kept.
		Assert.Equal(-2f, player.transform.position.x, 2);
		Assert.Equal(0f, other.transform.position.y);
		Assert.True(InventoryManager.Instance.HasItem(ItemType.Key, "gold"));
		Host.SetKey(KeyCode.D, true);
		// The player walks right to the gold door until KEY_OPEN appears, with at most 300 steps.
		// The key is used up, the door rises above 1, and the key then falls more than a unit in
		// 30 steps.
		for(int i = 0; i < 300 && Spawned("KEY_OPEN") == 0; i++)
			Host.Step();
		Host.Run(20);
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
			// The high apple is four units wide at y 2. After the kill the player is expected to
			// rise above y 1, past this apple, without collecting it.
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
		Assert.True(player.transform.position.y > 1f);
		Assert.Equal(1, GameManager.Instance.session.appleCount);
		Assert.True(high.active);
	}

	[Fact]
	public void Apples_TakenInALevelsFirstStepCount()
	{
		// The apple is placed at the player's own start, so the two overlap from the level's first
		// step. After ReloadLevel and two steps the session is expected to hold one apple.
		BuildLevel(Vector3.zero, () => MakeBox("Apple", Vector3.zero, Vector3.one, true).AddComponent<ApplePickup>());
		Host.Step();
		LoadManager.Instance.ReloadLevel();
		Host.Run(2);
		Assert.Equal(1, GameManager.Instance.session.appleCount);
	}

	[Fact]
	public void Hazards_KillVolumes()
	{
		GameObject box = null;
		GameObject player = BuildLevel(Vector3.zero, () =>
		{
			// The spikes are directional. The player walking into their side stops at x 1.5 (spike
			// centre 2.5 minus half a unit each) and survives, but jumping onto them with W kills.
			MakeBox("Spikes", new Vector3(2.5f, -2.2f, 0f), new Vector3(1f, .6f, 1f)).AddComponent<KillVolumeTriggerEvent>().directional = true;
			// With effectOnlyPlayer off, the water at x -5 also kills the box that falls into it.
			MakeBox("Water", new Vector3(-5f, -2.2f, 0f), new Vector3(2f, .6f, 1f)).AddComponent<KillVolumeTriggerEvent>().effectOnlyPlayer = false;
			box = Box(new Vector3(-5f, 1f, 0f));
		});
		PlayerController pc = player.GetComponent<PlayerController>();
		Host.SetKey(KeyCode.D, true);
		Host.Run(120);
		Assert.Equal(1.5f, player.transform.position.x, 1);
		Assert.True(pc.IsAlive());
		// Unity's == treats a destroyed object as null, so this checks that the water destroyed
		// the box.
		Assert.True(box == null);
		Host.SetKey(KeyCode.W, true);
		Host.Run(20);
		Assert.False(pc.IsAlive());
	}

	static Platform Plat(Vector3 at, Vector3 size)
	{
		GameObject go = MakeBox("Platform", at, size);
		// The kinematic rigidbody moves the platform by script, not by physics.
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
		// Crasher and crashee are always opposites here, and the fourth MakeBox argument follows
		// crasher.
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
			// The box sits between two priority-1 movers at x -5 and -1. Each moves 1.5 units
			// toward it over 0.4 s. The box's CrushEvent keeps its default priority, and the test
			// expects it crushed within 20 steps.
			box = Box(new Vector3(-3f, -2f, 0f));
			box.GetComponent<CrushEvent>().m_objectType = "BOX";
			Mover(new Vector3(-5f, -2f, 0f), new Vector3(1.5f, 0f, 0f), .4f, Vector3.one).AddComponent<CrushEvent>().m_priority = 1;
			Mover(new Vector3(-1f, -2f, 0f), new Vector3(-1.5f, 0f, 0f), .4f, Vector3.one).AddComponent<CrushEvent>().m_priority = 1;
			Make("UniversalKillManager", Vector3.zero).AddComponent<UniversalKillManager>();
			// Each pair is a "Box" crashee with a crasher 0.6 units to its right. The test expects
			// the crashee touched by an Untagged crasher to be deactivated, and the one touched by
			// a crasher tagged "Box" to stay active.
			crashed = Tagged("Box", new Vector3(2f, 3f, 0f), false);
			Tagged("Untagged", new Vector3(2.6f, 3f, 0f), true);
			kept = Tagged("Box", new Vector3(5f, 3f, 0f), false);
			Tagged("Box", new Vector3(5.6f, 3f, 0f), true);
			WorldWrapper wrapper = Make("Wrapper", Vector3.zero).AddComponent<WorldWrapper>();
			// With death wrap on and a width of 12, the player walking right is expected to be
			// alive after 80 steps and dead by step 100.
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
	public void Platforms_MoveShakeGrowCarryAndStandStillDuringATurn()
	{
		Platform temp = null, grow = null, constant = null;
		GameObject lift = null, once = null, box = null;
		GameObject player = BuildLevel(Vector3.zero, () =>
		{
			temp = Plat(new Vector3(-2.5f, -2f, 0f), Vector3.one);
			temp.temporarySetting.isEnabled = true;
			temp.temporarySetting.lifeTime = 1f;
			grow = Plat(new Vector3(2.5f, -1.5f, 0f), Vector3.one);
			grow.expandingSetting.isEnabled = true;
			grow.expandingSetting.scaleTime = .5f;
			grow.expandingSetting.expandedDuration = 1f;
			constant = Plat(new Vector3(6f, 3f, 0f), Vector3.one);
			constant.isConstant = true;
			// The lift moves one unit up from y -1 over one second and carries the box through
			// AttachObjectTrigger. The once-platform moves up one unit, from y 3 to 4, a single
			// time.
			lift = Mover(new Vector3(-6f, -1f, 0f), Vector3.up, 1f, new Vector3(2f, .5f, 1f));
			lift.AddComponent<AttachObjectTrigger>();
			once = Mover(new Vector3(-8f, 3f, 0f), Vector3.up, .5f, Vector3.one);
			once.GetComponent<Platform>().moveSetting.moveOnce = true;
			box = Box(new Vector3(-6f, 0f, 0f));
			box.AddComponent<MaintainMomentum>();
		});
		Host.Run(30);
		// The box's height above the lift is measured mid-ride. At the top, 29 steps later, the
		// same gap shows the box was carried. 60 steps later the lift is back at -1, while the
		// once-platform stays at 4.
		float carried = box.transform.position.y - lift.transform.position.y;
		Host.Run(29);
		Assert.Equal(0f, lift.transform.position.y, 1);
		Assert.Equal(carried, box.transform.position.y - lift.transform.position.y, 3);
		Host.Run(60);
		Assert.Equal(-1f, lift.transform.position.y, 1);
		Assert.Equal(4f, once.transform.position.y, 1);

		Host.SetKey(KeyCode.D, true);
		// The player walks right until it reaches the expanding platform's side at x 1.49. 45
		// steps later that platform is expected at scale 2.
		for(int i = 0; i < 120 && player.transform.position.x < 1.49f; i++)
			Host.Step();
		Host.SetKey(KeyCode.D, false);
		Host.Run(45);
		Assert.Equal(2f, grow.transform.localScale.x, 3);
		Host.SetKey(KeyCode.A, true);
		for(int i = 0; i < 200 && player.transform.position.x > -1.49f; i++)
			Host.Step();
		Host.SetKey(KeyCode.A, false);
		// Next to the temporary platform, its position changes within 5 steps while it stays
		// active. It is gone 60 steps later, and by then the expanding platform is back at scale
		// 1.
		Vector3 at = temp.transform.position;
		Host.Run(5);
		Assert.NotEqual(at, temp.transform.position);
		Assert.True(temp.gameObject.active);
		Host.Run(60);
		Assert.False(temp.gameObject.active);
		Assert.Equal(1f, grow.transform.localScale.x, 3);

		WorldManager.Instance.GivePlayerRotationPower(true);
		Press(KeyCode.Space);
		at = lift.transform.position;
		for(int i = 0; i < 300 && WorldManager.Instance.WorldIsRotating(); i++)
		{
			// The assertion runs before every step while the world turns, so the moving platform
			// must not move at any point during the turn.
			Assert.Equal(at, lift.transform.position);
			Host.Step();
		}
		Assert.Equal(Camera.main.transform.eulerAngles, constant.transform.eulerAngles);
		// The constant platform is expected to end with the same rotation as the main camera, 270
		// degrees about z.
		Assert.Equal(270f, constant.transform.eulerAngles.z, 1);
		Assert.True(box.GetComponent<MaintainMomentum>().activated);

		// A reset platform lives its whole life time again.
		temp.temporarySetting.Reset();
		temp.gameObject.SetActiveRecursively(true);
		temp.temporarySetting.Activate();
		Host.Run(30);
		Assert.True(temp.gameObject.active);
	}

	[Fact]
	public void WorldWrapping_BringsALivingPlayerBackOnTheOtherSide()
	{
		GameObject player = BuildLevel(Vector3.zero, () =>
		{
			WorldWrapper wrapper = Make("Wrapper", Vector3.zero).AddComponent<WorldWrapper>();
			wrapper.m_Width = 12f;
		});
		Effects("WORLD_WRAPPED_PLAYER");
		PlayerController pc = player.GetComponent<PlayerController>();
		Host.Run(30);
		Assert.True(pc.IsGrounded());
		Host.SetKey(KeyCode.D, true);
		float x = 0f;
		// The loop stops at the first step where x falls below its previous value, which is the
		// moment of the wrap. At most 200 steps are taken.
		for(int i = 0; i < 200 && player.transform.position.x >= x; i++)
		{
			x = player.transform.position.x;
			Host.Step();
		}
		Assert.True(player.transform.position.x < -5.5f);
		Assert.False(pc.IsGrounded());
		Assert.Equal(1, Spawned("WORLD_WRAPPED_PLAYER"));
		Host.SetKey(KeyCode.D, false);
		// A dead player is expected to fall below y -10 without being wrapped, so no second wrap
		// effect appears.
		pc.Kill();
		Host.Run(100);
		Assert.True(player.transform.position.y < -10f);
		Assert.Equal(1, Spawned("WORLD_WRAPPED_PLAYER"));
	}

	[Fact]
	public void LevelEnd_OnceForALivingPlayer()
	{
		GameObject grandmother = null, wolf = null, pivot = null;
		int overlays = 0;
		// overlays counts how many times the "LevelCompleted" scene is opened.
		Host.RegisterScene("LevelCompleted", () => overlays++);
		GameObject player = BuildLevel(Vector3.zero, () =>
		{
			grandmother = Make("Grandmother", new Vector3(5f, -1f, 0f));
			grandmother.AddComponent<SpriteObject>();
			grandmother.AddComponent<AnimationController>();
			wolf = Make("Wolf", new Vector3(7f, -1f, 0f));
			wolf.AddComponent<AnimationController>();
			NextLevelTriggerEvent end = MakeBox("EndLevel", new Vector3(3f, -1.5f, 0f), Vector3.one, true).AddComponent<NextLevelTriggerEvent>();
			end.grandmother = grandmother;
			end.wolf = wolf;
			pivot = Make("Pivot", new Vector3(3f, 0f, 0f), end.transform);
			pivot.AddComponent<SwingEffect>();
		});
		PlayerController pc = player.GetComponent<PlayerController>();
		Host.SetKey(KeyCode.D, true);
		// The player walks right until the end trigger takes away movement control, with at most
		// 120 steps.
		for(int i = 0; i < 120 && pc.EnableMovementControl; i++)
			Host.Step();
		Assert.False(GUIManager.Instance.MainHUD.IsInputEnabled());
		Assert.False(player.rigidbody.isKinematic);
		Assert.True(grandmother.GetComponent<AnimationController>().IsPlaying("Dance"));
		Assert.False(pivot.GetComponent<SwingEffect>().enabled);
		float x = player.transform.position.x;
		// For 61 steps the player holds still. Then the grandmother is hidden and the wolf plays
		// "Grab".
		Host.Run(61);
		Assert.Equal(x, player.transform.position.x);
		Assert.False(grandmother.GetComponent<SpriteObject>().visible);
		Assert.True(wolf.GetComponent<AnimationController>().IsPlaying("Grab"));
		Vector3 at = player.transform.position;
		// The player is moved out of the trigger for one step and back in. The completed overlay
		// must still open once: not within 150 steps, then once 60 steps later.
		player.transform.position = new Vector3(-5f, at.y, 0f);
		Host.Step();
		player.transform.position = at;
		Host.Run(150);
		Assert.Equal(0, overlays);
		Host.Run(60);
		Assert.Equal(1, overlays);
	}

	[Fact]
	public void Effects_AtThePosterWhenRegistered_AtEveryRegisteredWhenNone()
	{
		GameObject near = null, far = null;
		GameObject player = BuildLevel(Vector3.zero, () =>
		{
			near = MakeBox("Apple", new Vector3(2f, -1.5f, 0f), Vector3.one, true);
			near.AddComponent<ApplePickup>();
			far = MakeBox("Apple", new Vector3(-6f, 2f, 0f), Vector3.one, true);
			far.AddComponent<ApplePickup>();
		});
		Effects("STAR_GAINED", "KEY_PICKUP");
		Host.SetKey(KeyCode.D, true);
		Host.Run(40);
		// After walking right, exactly one effect exists, at the near apple that posted
		// STAR_GAINED.
		Object[] fx = Object.FindObjectsOfType(typeof(Mark));
		Assert.Single(fx);
		Assert.Equal(near.transform.position, ((Mark)fx[0]).transform.position);
		// Posted with no object, STAR_GAINED spawns at each registered object. The two new clones
		// bring the total to 3, and one of them is at the far apple.
		EventSystem.Instance.PostEvent(new EventRequestData("STAR_GAINED", null, null, 0f));
		Assert.Equal(3, Spawned("STAR_GAINED"));
		Assert.Contains(Object.FindObjectsOfType(typeof(Mark)), m => ((Mark)m).transform.position == far.transform.position);
		// None of these three adds a clone. Near is not registered for KEY_PICKUP, the player is
		// not registered for STAR_GAINED, and WORLD_WRAPPED_PLAYER has no listed prefab.
		EventSystem.Instance.PostEvent(new EventRequestData("KEY_PICKUP", null, near, 0f));
		EventSystem.Instance.PostEvent(new EventRequestData("STAR_GAINED", null, player, 0f));
		EventSystem.Instance.PostEvent(new EventRequestData("WORLD_WRAPPED_PLAYER", null, player, 0f));
		Assert.Equal(3, Object.FindObjectsOfType(typeof(Mark)).Length);
	}

	/// <summary>
	/// Keyed by the three event names the triggers post. An ID outside these would make the indexer
	/// throw KeyNotFoundException.
	/// </summary>
	Dictionary<string, int> heard = new Dictionary<string, int> { { "IN", 0 }, { "ON", 0 }, { "OUT", 0 } };

	void Heard(EventRequestData data)
	{
		heard[data.eventID]++;
	}

	[Fact]
	public void EventTriggers_PostOnTheirContactKindOnly()
	{
		BuildLevel(Vector3.zero, () =>
		{
			string[] names = { "IN", "ON", "OUT" };
			for(int i = 0; i < 3; i++)
			{
				EventTrigger trigger = MakeBox("Zone", new Vector3(0f, -1.5f, 0f), new Vector3(2f, 2f, 1f), true).AddComponent<EventTrigger>();
				// Zone i gets enum value i and the name names[i]. The counts below only line up if
				// values 0, 1 and 2 are the enter, stay and exit kinds.
				trigger.triggerEvent = (EventTrigger.TriggerEvent)i;
				trigger.eventName = names[i];
				trigger.eventFunctionCallback = "Heard";
			}
		});
		EventSystem.Instance.AddEventRecieverFunction(Heard, true);
		Host.Run(40);
		// The player falls into the overlapping zones within 40 steps. Enter is counted, stay
		// keeps growing while the player is inside, and exit has not fired yet.
		int enter = heard["IN"], stay = heard["ON"];
		Assert.True(enter > 0 && stay > 0);
		Assert.Equal(0, heard["OUT"]);
		Host.Run(10);
		Assert.Equal(enter, heard["IN"]);
		Assert.True(heard["ON"] > stay);
		Host.SetKey(KeyCode.D, true);
		Host.Run(90);
		// After walking out, exit has fired, and from then on the stay and enter counts no longer
		// change.
		stay = heard["ON"];
		Assert.True(heard["OUT"] > 0);
		Host.Run(10);
		Assert.Equal(stay, heard["ON"]);
		Assert.Equal(enter, heard["IN"]);
	}

	[Fact]
	public void Crushing_NeedsAHigherPriorityOrSamePriorityDestroyerMovingIn()
	{
		GameObject[] boxes = new GameObject[4];
		BuildLevel(Vector3.zero, () =>
		{
			float[] walls = { -9.5f, -5f, 9.5f, 4.5f };
			for(int i = 0; i < 4; i++)
			{
				// side points away from the wall toward the middle. The box sits one unit in from
				// the wall and the hazard three units in (two for i 3). Every hazard except i 3
				// then moves 1.5 units back toward the wall.
				float side = walls[i] < 0f ? 1f : -1f;
				AddGround(new Vector3(walls[i], -2f, 0f), Vector3.one, "Wall");
				boxes[i] = Box(new Vector3(walls[i] + side, -2f, 0f));
				// Boxes 0 and 3 get priority 0 and boxes 1 and 2 get priority 1. Every hazard has
				// priority 1, and only hazard 2 may destroy an equal priority.
				boxes[i].GetComponent<CrushEvent>().m_priority = i % 3 == 0 ? 0 : 1;
				GameObject hazard = Mover(new Vector3(walls[i] + (i == 3 ? 2f : 3f) * side, -2f, 0f), new Vector3(i == 3 ? 0f : -1.5f * side, 0f, 0f), .4f, Vector3.one);
				hazard.GetComponent<Platform>().moveSetting.moveOnce = true;
				CrushEvent crush = hazard.AddComponent<CrushEvent>();
				crush.m_priority = 1;
				crush.m_destroySamePriority = i == 2;
			}
		});
		// For i 0: wall -9.5, box -8.5, hazard from -6.5 to -8. The lower-priority box is crushed.
		// Box 1 has equal priority without destroySamePriority and survives. Box 2 has equal
		// priority with destroySamePriority and is crushed. Box 3 is lower priority, but its
		// hazard at 2.5 never moves in, so it survives.
		Host.Run(60);
		Assert.False(boxes[0].active);
		Assert.True(boxes[1].active);
		Assert.False(boxes[2].active);
		Assert.True(boxes[3].active);
	}
}
