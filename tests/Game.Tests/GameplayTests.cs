/*
 * Plays whole levels through the Host clock and simulated keys, checking player motion, world
 * turns, gravity spots, death and restart, tutorial steps, the camera, HUD fading and input
 * routing. Each test starts from BuildLevel, whose optional callback adds extra objects, then
 * drives the level with Hold, Press, Run and Step. It reads state back from WorldManager,
 * GameManager, GUIManager and EventSystem. Waits such as Run(180) come before the next action; in
 * the first test, the player is grounded after 20 + 160 frames. InputRecorder is registered as a
 * listener to see which button names the input manager sends.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Records the button names GameplayInputManager hands its listeners.</summary>
public class InputRecorder : MonoBehaviour
{
	/// <summary>
	/// Holds the names in the order they arrive through InputMessage.
	/// </summary>
	public List<string> messages = new List<string>();

	public void InputMessage(string message) { messages.Add(message); }
}

/// <summary>
/// Gameplay of a level: player, world turn, gravity spots, death, tutorial, camera, HUD fader, input.
/// </summary>
public class GameplayTests : TestWorld
{
	/// <summary>
	/// The order matters: Anim returns the first name in this list that is playing.
	/// </summary>
	static readonly string[] animations = { "Idle", "Walk", "JumpBeginning", "JumpLoop", "JumpEnd", "Spin", "Push", "Death" };
	/// <summary>
	/// Collects event IDs once EvaluateEffectEvent has been registered with EventSystem.
	/// </summary>
	readonly List<string> events = new List<string>();

	void EvaluateEffectEvent(EventRequestData data) { events.Add(data.eventID); }

	/// <summary>
	/// Returns the first listed animation the player's AnimationController reports as playing, or
	/// null if none is.
	/// </summary>
	static string Anim(GameObject player)
	{
		AnimationController ac = player.GetComponentInChildren<AnimationController>();
		return System.Array.Find(animations, ac.IsPlaying);
	}

	/// <summary>Holds a key for some frames, then releases it.</summary>
	static void Hold(KeyCode key, int frames)
	{
		Host.SetKey(key, true);
		Host.Run(frames);
		Host.SetKey(key, false);
	}

	/// <summary>A rotation-power spot the player stands in, centred on the ground top under him.</summary>
	static void AddPowerSpot(Vector3 playerAt)
	{
		// A trigger box of size (2, 2.5, 4), centred 2.5 below the given point.
		MakeBox("PowerSpot", playerAt + new Vector3(0f, -2.5f, 0f), new Vector3(2f, 2.5f, 4f), true).AddComponent<GravityPowerTrigger>();
	}

	/// <summary>A box body with a RigidbodyController whose gravity follows the world.</summary>
	static GameObject AddBody(Vector3 position)
	{
		GameObject box = MakeBox("Box", position, Vector3.one);
		box.tag = "Box";
		box.AddComponent<Rigidbody>();
		box.AddComponent<RigidbodyController>();
		return box;
	}

	[Fact]
	public void PlayerFallsWalksJumpsAndFallsOffEdges()
	{
		GameObject player = BuildLevel(Vector3.zero);
		PlayerController pc = player.GetComponent<PlayerController>();
		RigidbodyController rc = player.GetComponent<RigidbodyController>();
		SpriteData[] walk = { new SpriteData(), new SpriteData() };
		player.GetComponentInChildren<AnimationController>().animations.Add(new AnimationController.SpriteAnimation { name = "Walk", frames = walk });
		SpriteObject sprite = player.GetComponentInChildren<SpriteObject>();
		// After 20 frames the player is falling with gravity on. After 160 more he is grounded,
		// with gravity off, resting between y = -1.5 and -1.2.
		Host.Run(20);
		Assert.True(player.transform.position.y < -0.2f && !pc.IsGrounded() && rc.gravityController.useGravity);
		Host.Run(160);
		Assert.True(pc.IsGrounded() && !rc.gravityController.useGravity);
		Assert.InRange(player.transform.position.y, -1.5f, -1.2f);
		Assert.Equal("Idle", Anim(player));

		float x0 = player.transform.position.x;
		HashSet<SpriteData> shown = new HashSet<SpriteData>();
		Host.SetKey(KeyCode.D, true);
		// The sprite is sampled after each step, because the loop's increment runs after its body.
		// Every frame shown while walking must therefore be one of the two added walk frames.
		for(int i = 0; i < 15; i++, shown.Add(sprite.spriteData))
			Host.Step();
		Host.SetKey(KeyCode.D, false);
		Assert.Subset(shown, new HashSet<SpriteData>(walk));
		float early = player.transform.position.x - x0;
		Assert.True(pc.IsFacingRight() && early > 0f);
		Assert.Equal("Walk", Anim(player));
		x0 = player.transform.position.x;
		// Holding again at once, while the player is still moving, covers more ground than the
		// first 15 frames did, so speed builds up over a held key.
		Hold(KeyCode.D, 15);
		Assert.True(player.transform.position.x - x0 > early);
		Host.Run(20);
		x0 = player.transform.position.x;
		Hold(KeyCode.A, 15);
		Assert.True(!pc.IsFacingRight() && player.transform.position.x < x0);
		Host.Run(20);

		float y0 = player.transform.position.y, top = y0;
		// The jump starts on the press. The loop then runs until the player is grounded after
		// JumpEnd, at most 120 frames, tracking the highest y.
		Press(KeyCode.W);
		Assert.True(pc.IsJumping());
		List<string> seen = new List<string>();
		for(int i = 0; i < 120 && !(pc.IsGrounded() && seen.Contains("JumpEnd")); i++)
		{
			Host.Step();
			top = Mathf.Max(top, player.transform.position.y);
			seen.Add(Anim(player));
		}
		// The peak must clear 2 units, and the landing must fall within 0.3 of the take-off
		// height.
		Assert.True(top > y0 + 2f && pc.IsGrounded() && !pc.IsJumping());
		Assert.Contains("JumpLoop", seen);
		Assert.Contains("JumpEnd", seen);
		Assert.InRange(player.transform.position.y, y0 - 0.3f, y0 + 0.3f);

		// Holding right for 200 frames carries the player past x = 10 and off the ground, falling
		// in JumpLoop.
		Hold(KeyCode.D, 200);
		Assert.True(player.transform.position.x > 10f && player.transform.position.y < y0 - 1f && !pc.IsGrounded());
		Assert.Equal("JumpLoop", Anim(player));
	}

	[Fact]
	public void WorldTurnsToThePlayersFacing()
	{
		GameObject box = null;
		GameObject player = BuildLevel(Vector3.zero, () => { AddPowerSpot(Vector3.zero); box = AddBody(new Vector3(5f, -1.5f, 0f)); });
		Camera camera = Camera.main;
		// Space pressed before the power is gained does nothing.
		Press(KeyCode.Space);
		Assert.False(WorldManager.Instance.WorldIsRotating() || WorldManager.Instance.HasRotationPower());
		Host.Run(180);
		Assert.True(WorldManager.Instance.HasRotationPower());
		Vector3 boxAt = box.transform.position;

		// Space starts the turn, and the player plays Spin.
		Press(KeyCode.Space);
		Assert.True(WorldManager.Instance.WorldIsRotating());
		Assert.Equal("Spin", Anim(player));
		Host.Run(10);
		// A second Space during the turn adds nothing: the camera is still tilting, and the count
		// later stays at 1.
		Press(KeyCode.Space);
		Assert.True(Vector3.Angle(camera.transform.up, Vector3.up) > 5f);
		for(int i = 0; i < 300 && WorldManager.Instance.WorldIsRotating(); i++)
			Host.Step();
		Assert.False(WorldManager.Instance.WorldIsRotating());
		// The world turns a quarter: gravity becomes Left and the camera's up becomes world right.
		Assert.Equal(SimpleDirection.Left, player.GetComponent<RigidbodyController>().gravityController.GetGravityDirectionE());
		Assert.True(Vector3.Distance(camera.transform.up, Vector3.right) < 0.01f);
		Assert.Equal(1, GameManager.Instance.session.rotationCount);
		// The countdown shows 3 minus the rotation count: 2 after one turn, 1 after two, and 3
		// again after a restart.
		Assert.Equal("2", Object.FindObjectOfType<RotationCountDown>().GetComponentInChildren<TextMesh>().text);

		Host.Run(120);
		// With gravity pointing left, the box slides toward -x, the player's up matches the
		// camera's, and the HUD arrow sits at 90 degrees. The power has been used up.
		Assert.True(box.transform.position.x < boxAt.x - 1f && Vector3.Distance(player.transform.up, Vector3.right) < 0.01f);
		Assert.InRange(Object.FindObjectOfType<HUDGravityArrow>().transform.localEulerAngles.z, 88f, 92f);
		Assert.False(WorldManager.Instance.HasRotationPower());
		Assert.Equal(1, GameManager.Instance.session.rotationCount);

		// An inverted player (enum Up, pulled down) eases onto the inverse of the new down (left), and his turn ends.
		player = BuildLevel(Vector3.zero, () => AddPowerSpot(Vector3.zero), "Spring05");
		RigidbodyController.Gravity inverted = player.GetComponent<RigidbodyController>().gravityController;
		inverted.inverted = true;
		inverted.gravityDirection = SimpleDirection.Up;
		Host.Run(180);
		Press(KeyCode.Space);
		for(int i = 0; i < 300 && WorldManager.Instance.WorldIsRotating(); i++)
			Host.Step();
		Assert.False(WorldManager.Instance.WorldIsRotating());
		Assert.Equal(Vector3.right, inverted.GetGravityDirectionV());
	}

	[Fact]
	public void GravitySpotTurnsTheBodiesEnteringIt()
	{
		GravitySpot up = null, playerOnly = null, inactive = null;
		GameObject box = null;
		GameObject player = BuildLevel(Vector3.zero, () =>
		{
			box = AddBody(new Vector3(5f, 3f, 0f));
			AddGround(new Vector3(0f, 6f, 0f), new Vector3(20f, 1f, 4f), "Ceiling");
			// The spot at (5,1) turns bodies up, and the box at y = 3 falls into it.
			up = MakeBox("Spot", new Vector3(5f, 1f, 0f), Vector3.one, true).AddComponent<GravitySpot>();
			up.gravityDirectionChange = SimpleDirection.Up;
			// This spot is meant to affect the player only.
			playerOnly = MakeBox("PlayerSpot", new Vector3(-5f, 1f, 0f), Vector3.one, true).AddComponent<GravitySpot>();
			playerOnly.effectOnlyPlayer = true;
			playerOnly.gravityDirectionChange = SimpleDirection.Right;
			inactive = MakeBox("Inactive", new Vector3(-8f, 1f, 0f), Vector3.one, true).AddComponent<GravitySpot>();
			inactive.isActive = false;
			inactive.gravityDirectionChange = SimpleDirection.Right;
			// The kinematic rigidbody is expected to be removed once this spot is activated.
			inactive.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		});
		RigidbodyController body = box.GetComponent<RigidbodyController>();
		// Steps until the box drops below y = 2, into the up spot, then runs 60 more frames while
		// it rises toward the ceiling.
		for(int i = 0; i < 200 && box.transform.position.y > 2f; i++)
			Host.Step();
		Host.Run(60);
		Assert.Equal(SimpleDirection.Up, body.gravityController.GetGravityDirectionE());
		Assert.Equal(Vector3.up, body.GetGravityDirection());
		Assert.True(box.transform.position.y > 3f);

		// Activating the player-only spot or the inactive one with the box leaves the box's
		// gravity Up.
		playerOnly.Activate(box);
		inactive.Activate(box);
		Assert.Equal(SimpleDirection.Up, body.gravityController.GetGravityDirectionE());
		Assert.False(inactive.isActive);
		// A power trigger overlapping the inactive spot activates it on the next step and removes
		// its rigidbody.
		MakeBox("Power", inactive.transform.position, Vector3.one).AddComponent<GravityPowerTrigger>();
		Host.Step();
		Assert.True(inactive.isActive && inactive.rigidbody == null);

		RigidbodyController.Gravity gravity = player.GetComponent<RigidbodyController>().gravityController;
		playerOnly.gravityDirectionChange = SimpleDirection.Up;
		// Activate acts on the player at once, turning gravity up before any frame runs. He then
		// rests under the ceiling, between y = 3.5 and 5.
		playerOnly.Activate(player);
		Assert.Equal(Vector3.up, gravity.GetGravityDirectionV());
		Host.Run(120);
		Assert.InRange(player.transform.position.y, 3.5f, 5f);
		// A dead player is not turned: the now-active spot pointing Right leaves his gravity up.
		player.GetComponent<PlayerController>().Kill();
		inactive.Activate(player);
		Assert.Equal(Vector3.up, gravity.GetGravityDirectionV());
	}

	[Fact]
	public void KilledPlayerRestartsTheLevel()
	{
		// The spikes sit 3 units to the right of the player.
		GameObject player = BuildLevel(Vector3.zero, () => MakeBox("Spikes", new Vector3(3f, -1.5f, 0f), Vector3.one).AddComponent<KillVolumeTriggerEvent>());
		PlayerController pc = player.GetComponent<PlayerController>();
		Host.Run(180);
		// The receiver is registered after the player has landed, so events holds only what
		// follows.
		EventSystem.Instance.AddEventRecieverFunction(EvaluateEffectEvent, true);
		Host.SetKey(KeyCode.D, true);
		for(int i = 0; i < 120 && pc.IsAlive(); i++)
			Host.Step();
		Host.SetKey(KeyCode.D, false);
		Assert.False(pc.IsAlive());
		// Death turns the player's collider into a trigger.
		Assert.True(player.collider.isTrigger);
		// Killing an already dead player raises no second PLAYER_DEATH event.
		pc.Kill();
		Assert.Single(events, "PLAYER_DEATH");
		Vector3 at = player.transform.position;
		Host.Run(20);
		// In the 20 frames after death, the body rises more than one unit and rotates.
		Assert.True(player.transform.position.y > at.y + 1f && player.transform.eulerAngles.z != 0f);
		Host.Run(95);
		Assert.True(player != null);
		Host.Run(15);
		// The old player is destroyed between 115 and 130 frames after death, and a new, living
		// one replaces it.
		Assert.True(player == null);
		GameObject again = GameManager.Instance.GetPlayer();
		Assert.True(again.GetComponent<PlayerController>().IsAlive());

		Host.Run(5);
		// R restarts the level within 3 frames, replacing the player again.
		Press(KeyCode.R);
		Host.Run(3);
		Assert.True(again == null && GameManager.Instance.GetPlayer() != null);
	}

	[Fact]
	public void TutorialOneAdvancesOnGravityThenOnTurningAway()
	{
		TutorialSign sign = null;
		GameObject[] steps = new GameObject[3];
		GameObject bob = null;
		BuildLevel(Vector3.zero, () =>
		{
			AddPowerSpot(Vector3.zero);
			Make("EndLevel", new Vector3(-20f, -1.3f, 0f));
			sign = Make("Sign", new Vector3(0f, 4f, 0f)).AddComponent<TutorialSign>();
			for(int i = 0; i < 3; i++)
				steps[i] = Make("Step" + i, sign.transform.position, sign.transform);
			sign.steps = steps;
			sign.bobObject = bob = Make("Bob", new Vector3(0f, 5f, 0f));
			Make("Tutorial", Vector3.zero).AddComponent<TutorialScreen_One>().tutorialSign = sign;
		});
		// Space pressed without power leaves only the first step showing.
		Press(KeyCode.Space);
		Assert.Equal(new[] { true, false, false }, System.Array.ConvertAll(steps, s => s.active));
		float lowest = 5f;
		// The bob object moves down from 5 but stays within [4.5, 5], dipping below 4.6 at some
		// point during the 180 frames.
		for(int i = 0; i < 180; i++)
		{
			Host.Step();
			lowest = Mathf.Min(lowest, bob.transform.position.y);
			Assert.InRange(bob.transform.position.y, 4.5f, 5f);
		}
		Assert.True(lowest < 4.6f);
		// Gaining the power alone does not advance the sign; pressing Space to turn does.
		Assert.Equal(new[] { true, false, false }, System.Array.ConvertAll(steps, s => s.active));
		Press(KeyCode.Space);
		Assert.Equal(new[] { false, true, false }, System.Array.ConvertAll(steps, s => s.active));
		// 200 more frames without input bring up the third step.
		Host.Run(200);
		Assert.Equal(new[] { false, false, true }, System.Array.ConvertAll(steps, s => s.active));
	}

	[Fact]
	public void CameraFollowsThePlayerInsideItsArea()
	{
		GameObject player = BuildLevel(new Vector3(18f, 0f, 0f));
		Camera camera = Camera.main;
		Host.Run(180);
		// Camera x stops at 20 minus half the view width, 5 × 1024/768 ≈ 6.67, so at about 13.33,
		// while its y follows the player.
		float viewX = 20f - 5f * 1024f / 768f;
		Assert.Equal(viewX, camera.transform.position.x, 3);
		Assert.Equal(player.transform.position.y, camera.transform.position.y, 3);
		// Walking left takes the player past that stop, and the camera's x then tracks him.
		Hold(KeyCode.A, 120);
		Host.Step();
		Assert.True(player.transform.position.x < viewX - 1f);
		Assert.Equal(player.transform.position.x, camera.transform.position.x, 3);

		// C toggles an overview with a half-height of 15 centred on the origin; pressing it again
		// returns to 5 and to following the player.
		Press(KeyCode.C);
		Assert.Equal(15f, camera.orthographicSize, 3);
		Assert.Equal(Vector2.zero, (Vector2)camera.transform.position);
		Press(KeyCode.C);
		Assert.Equal(5f, camera.orthographicSize, 3);
		Assert.Equal(player.transform.position.x, camera.transform.position.x, 3);

		// After Kill the camera holds still.
		player.GetComponent<PlayerController>().Kill();
		Vector3 at = camera.transform.position;
		Host.Run(30);
		Assert.Equal(at, camera.transform.position);
	}

	[Fact]
	public void UIElementFaderFadesWhileThePlayerIsBehindIt()
	{
		UIElementFader fader = null;
		SpriteObject[] sprites = new SpriteObject[2];
		GameObject player = BuildLevel(Vector3.zero, () =>
		{
			// The camera's movement area is shrunk to a 1×1 rect at the origin.
			Object.FindObjectOfType<CameraController>().movementAreaLimit = new Rect(0f, 0f, 1f, 1f);
			Transform hud = Object.FindObjectOfType<MainHUD>().transform;
			fader = Make("Fader", new Vector3(0f, -1.3f, 1000f), hud).AddComponent<UIElementFader>();
			// The fader's 2×4 bounding box sits at the player's resting height above the origin.
			fader.m_boundingBoxDimensions = new Vector2(2f, 4f);
			for(int i = 0; i < 2; i++)
				sprites[i] = Make("Sprite" + i, fader.transform.position, fader.transform).AddComponent<SpriteObject>();
		});
		// Opacity falls while the player is inside the box: about 0.55 to 0.75 after 15 frames and
		// about 0.31 after 45, the same for both sprites.
		Host.Run(15);
		Assert.InRange(sprites[1].opacity, 0.55f, 0.75f);
		Host.Run(30);
		Assert.InRange(sprites[0].opacity, 0.29f, 0.33f);
		Assert.Equal(sprites[0].opacity, sprites[1].opacity);
		// Once the player walks out, opacity returns to nearly 1 within 100 frames.
		Hold(KeyCode.D, 60);
		Host.Run(40);
		Assert.InRange(sprites[1].opacity, 0.95f, 1f);
	}

	[Fact]
	public void InputGoesToListenersAndStopsWithTheHud()
	{
		GameObject player = BuildLevel(Vector3.zero, () => AddPowerSpot(Vector3.zero));
		PlayerController pc = player.GetComponent<PlayerController>();
		InputRecorder recorder = Make("Listener", Vector3.zero).AddComponent<InputRecorder>();
		Object.FindObjectOfType<GameplayInputManager>().AddToListenerList(recorder.gameObject);
		Host.Run(180);
		Press(KeyCode.C);
		Press(KeyCode.C);
		Press(KeyCode.W);
		Host.Run(120);
		// Each press is reported once, by button name, in order.
		Assert.Equal(new[] { "CameraButton", "CameraButton", "UpButton" }, recorder.messages);

		// With HUD input off, held and pressed keys neither move the player, make him jump, turn
		// the world nor reach the listeners.
		GUIManager.Instance.MainHUD.EnableInput(false);
		Vector3 at = player.transform.position;
		Host.SetKey(KeyCode.D, true);
		Press(KeyCode.W);
		Press(KeyCode.Space);
		Host.Run(30);
		Assert.True(Vector3.Distance(at, player.transform.position) < 0.01f && !pc.IsJumping());
		Assert.False(WorldManager.Instance.WorldIsRotating());
		Assert.Equal(3, recorder.messages.Count);
		GUIManager.Instance.MainHUD.EnableInput(true);
		Host.SetKey(KeyCode.D, false);
		// With input back on, Space is reported as GravityButton and starts the turn.
		Press(KeyCode.Space);
		Assert.Equal("GravityButton", recorder.messages[3]);
		Assert.True(WorldManager.Instance.WorldIsRotating());
	}

	[Fact]
	public void LaterTurnsFollowTheFacingOnScreenAndRestartUndoesThem()
	{
		GameObject player = BuildLevel(Vector3.zero, () =>
		{
			// A 6-wide power spot reaching toward the wall at x = 6, plus a second power spot
			// against the wall's face.
			MakeBox("PowerSpot", new Vector3(0f, -2.5f, 0f), new Vector3(6f, 2.5f, 4f), true).AddComponent<GravityPowerTrigger>();
			AddGround(new Vector3(6f, 0f, 0f), new Vector3(1f, 10f, 4f), "Wall");
			MakeBox("WallSpot", new Vector3(5.5f, 1.5f, 0f), new Vector3(2.5f, 3f, 4f), true).AddComponent<GravityPowerTrigger>();
		});
		Camera camera = Camera.main;
		Host.Run(180);
		Hold(KeyCode.D, 3);
		// Three frames of D face the player right before Space. The turn makes the camera's up
		// point left, and the player ends up grounded on the wall past x = 4.
		Press(KeyCode.Space);
		Host.Run(180);
		Assert.True(camera.transform.up == Vector3.left);
		Assert.True(player.transform.position.x > 4f && player.GetComponent<PlayerController>().IsGrounded());
		Press(KeyCode.C);
		// In this level the overview half-height is 20.
		Assert.Equal(20f, camera.orthographicSize, 3);
		Press(KeyCode.C);
		Vector3 at = player.transform.position;
		// With the camera's up pointing left, on-screen right is world up, so holding D raises the
		// player's y.
		Hold(KeyCode.D, 30);
		Assert.True(player.transform.position.y > at.y + 1f);
		Host.Run(30);
		Press(KeyCode.Space);
		Host.Run(180);
		// The second turn gives a camera up of down, a count of 2 and a countdown of 1.
		Assert.True(camera.transform.up == Vector3.down);
		Assert.Equal(2, GameManager.Instance.session.rotationCount);
		Assert.Equal("1", Object.FindObjectOfType<RotationCountDown>().GetComponentInChildren<TextMesh>().text);

		player.GetComponent<PlayerController>().Kill();
		// Even with the power given back, a dead player cannot start a turn.
		WorldManager.Instance.GivePlayerRotationPower(true);
		Press(KeyCode.Space);
		Assert.False(WorldManager.Instance.WorldIsRotating());
		Press(KeyCode.R);
		Host.Run(3);
		// The restart resets the count to 0 and the countdown to 3, and the camera and the new
		// player are upright again.
		Assert.Equal(0, GameManager.Instance.session.rotationCount);
		Assert.Equal("3", Object.FindObjectOfType<RotationCountDown>().GetComponentInChildren<TextMesh>().text);
		Assert.True(Camera.main.transform.up == Vector3.up && GameManager.Instance.GetPlayer().transform.up == Vector3.up);
	}
}
