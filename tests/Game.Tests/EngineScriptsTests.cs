/*
 * Builds each small engine-side component on objects laid out as a scene would hold them, advances
 * the Host clock by one or more frames, and checks what the component did. Make, MakeBox,
 * MakeCamera and Host come from TestWorld. The static helpers here only attach components, draw
 * unit quads and compare vectors within a tolerance. All fields are set before the first
 * Host.Step, and every expected number is traced from the positions, sizes and timings the test
 * itself assigns.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The small engine-side scripts, each built as a scene holds it.
/// </summary>
public class EngineScriptsTests : TestWorld
{
	/// <summary>
	/// Counts the OnFinishMove messages a SimpleMover sends to the objects registered with
	/// AddListener; the slide test expects exactly one.
	/// </summary>
	class FinishListener : MonoBehaviour
	{
		public int finished;
		void OnFinishMove() { finished++; }
	}

	/// <summary>
	/// Compares vectors within a distance of 0.001 so that frame-stepped float motion can be
	/// checked, and shows both values on failure.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", got " + actual);
	}

	static T With<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	/// <summary>
	/// A unit square in the XY plane with its lower-left corner at the local origin: four vertices,
	/// two triangles (six indices), and UVs equal to each vertex's x and y, so vertex 3 is (1,1,0)
	/// with UV (1,1).
	/// </summary>
	static Mesh Quad()
	{
		Mesh m = new Mesh();
		m.vertices = new[] { Vector3.zero, Vector3.right, Vector3.up, new Vector3(1, 1, 0) };
		m.uv = new[] { Vector2.zero, Vector2.right, Vector2.up, Vector2.one };
		m.triangles = new[] { 0, 1, 2, 2, 1, 3 };
		return m;
	}

	/// <summary>
	/// Gives an object a MeshFilter and a MeshRenderer. Without a mesh argument, each call builds a
	/// fresh quad, so no two objects share a mesh.
	/// </summary>
	static MeshRenderer Drawn(GameObject go, Material mat, Mesh mesh = null)
	{
		With<MeshFilter>(go).sharedMesh = mesh ?? Quad();
		MeshRenderer r = With<MeshRenderer>(go);
		r.sharedMaterial = mat;
		return r;
	}

	static Material Named(string name) { return new Material(Shader.Find("Diffuse")) { name = name }; }

	[Fact]
	public void ColliderOptimization_MergesTheCubeGridIntoFewerBoxes()
	{
		GameObject level = Make("Level", Vector3.zero);
		// Grid cells are given as (column,row): three along the bottom row and two more up the
		// left column, an L of five cells.
		int[,] cells = { { 0, 0 }, { 1, 0 }, { 2, 0 }, { 0, 1 }, { 0, 2 } };
		var cubes = new List<GameObject>();
		for (int i = 0; i < 5; i++)
		{
			// Cells are 1.06 apart, so the unit cubes leave gaps, yet the expected area counts
			// every cell as 1.06 by 1.06. Each cube hangs under its own Block object.
			GameObject block = Make("Block", new Vector3(1 + cells[i, 0] * 1.06f, 2 + cells[i, 1] * 1.06f, 0), level.transform);
			cubes.Add(MakeBox("Cube", block.transform.position, Vector3.one, false, block.transform));
		}
		// A trigger cube under deathTrigger, away from the grid, is expected to stay out of the
		// merge.
		GameObject death = Make("deathTrigger", new Vector3(9, 2, 0), level.transform);
		GameObject deathCube = MakeBox("Cube", death.transform.position, Vector3.one, true, death.transform);
		With<ColliderOptimization>(level);
		Host.Step();

		// Merged colliders are looked for under a child named newColliders, and the L of five
		// cells must become exactly two boxes.
		BoxCollider[] boxes = level.transform.Find("newColliders").GetComponentsInChildren<BoxCollider>();
		Assert.Equal(2, boxes.Length);
		float area = 0;
		foreach (BoxCollider b in boxes)
			area += b.bounds.size.x * b.bounds.size.y;
		// The total covered area must be 5 × 1.06 × 1.06 ≈ 5.618, so the boxes neither overlap nor
		// leave cells uncovered.
		Assert.Equal(5 * 1.06f * 1.06f, area, 3);
		foreach (GameObject cube in cubes)
		{
			// Each original cube is switched off and lies inside exactly one merged box.
			Assert.False(cube.active);
			Assert.Single(boxes, b => b.bounds.Contains(cube.transform.position));
		}
		Assert.True(deathCube.active);
		Assert.DoesNotContain(boxes, b => b.bounds.Contains(deathCube.transform.position));
	}

	[Fact]
	public void CombineChildren_JoinsChildMeshesPerMaterial()
	{
		Material a = Named("A"), b = Named("B");
		GameObject one = Make("One", new Vector3(10, 0, 0));
		// Both children of One use material A, so One receives a single mesh, with their positions
		// baked in relative to One at x = 10.
		MeshRenderer r1 = Drawn(Make("Left", new Vector3(11, 0, 0), one.transform), a);
		MeshRenderer r2 = Drawn(Make("Right", new Vector3(13, 0, 0), one.transform), a);
		With<CombineChildren>(one);
		GameObject two = Make("Two", new Vector3(0, 5, 0));
		Drawn(Make("Left", new Vector3(0, 5, 0), two.transform), a);
		Drawn(Make("Right", new Vector3(2, 5, 0), two.transform), b);
		With<CombineChildren>(two);
		Host.Step();

		Mesh joined = one.GetComponent<MeshFilter>().sharedMesh;
		// Two quads give 2 × 4 = 8 vertices and 2 × 6 = 12 triangle indices. Vertex 7 is Right's
		// (1,1,0) corner shifted by Right's offset of 13 − 10 = 3, giving (4,1,0).
		Assert.Equal(8, joined.vertexCount);
		Assert.Equal(12, joined.triangles.Length);
		Near(new Vector3(4, 1, 0), joined.vertices[7]);
		Assert.Same(a, one.renderer.sharedMaterial);
		Assert.True(one.renderer.enabled);
		// The parent now draws the joined mesh, so the children's own renderers are disabled.
		Assert.False(r1.enabled || r2.enabled);

		// With two materials under Two, one child named "Combined mesh" per material is expected
		// instead of a mesh on Two itself.
		var parts = two.transform.Cast<Transform>().Where(t => t.name == "Combined mesh").ToList();
		Assert.Equal(2, parts.Count);
		Assert.Contains(parts, t => t.renderer.sharedMaterial == a && t.GetComponent<MeshFilter>().sharedMesh.vertexCount == 4);
		// B's part holds only Right's quad, whose first vertex (0,0,0) lands at Right's offset
		// from Two, which is (2,0,0).
		Assert.Contains(parts, t => t.renderer.sharedMaterial == b && t.GetComponent<MeshFilter>().sharedMesh.vertices[0] == new Vector3(2, 0, 0));
	}

	[Fact]
	public void TexturePacker_PacksChildTexturesIntoOneAtlas()
	{
		GameObject root = Make("Tiles", Vector3.zero);
		var filters = new List<MeshFilter>();
		for (int i = 0; i < 2; i++)
		{
			// Each tile gets its own material and its own 64×64 texture.
			Material m = Named("Tile" + i);
			m.mainTexture = new Texture2D(64, 64);
			GameObject tile = Make("Tile" + i, Vector3.zero, root.transform);
			Drawn(tile, m);
			filters.Add(tile.GetComponent<MeshFilter>());
		}
		// The second tile is inactive, yet it is still expected to be packed and remapped.
		filters[1].gameObject.active = false;
		TexturePacker packer = With<TexturePacker>(root);
		Host.Step();

		Assert.NotNull(packer.packedTexture);
		Assert.Equal(FilterMode.Point, packer.packedTexture.filterMode);
		// Both tiles end up on one shared material whose main texture is the atlas, sampled with
		// point filtering.
		Material shared = filters[0].renderer.sharedMaterial;
		Assert.Same(shared, filters[1].renderer.sharedMaterial);
		Assert.Same(packer.packedTexture, shared.mainTexture);
		// The two textures lie side by side in the atlas: tile 0 takes u from 0 to 0.5 and tile 1
		// takes u from 0.5 to 1, while v keeps its full 0 to 1 range. For example, quad UV (1,0)
		// of tile 0 becomes (0.5,0).
		Assert.Equal(new[] { Vector2.zero, new Vector2(0.5f, 0), Vector2.up, new Vector2(0.5f, 1) }, filters[0].mesh.uv);
		Assert.Equal(new[] { new Vector2(0.5f, 0), Vector2.right, new Vector2(0.5f, 1), Vector2.one }, filters[1].mesh.uv);
	}

	[Fact]
	public void PrefabSwap_ReplacesSeasonRenderersWithTheChosenSeasonsPrefab()
	{
		GameObject spring = Host.CreatePrefab("SpringRock"), winter = Host.CreatePrefab("WinterRock");
		// The Spring and Winter material names mark which season a renderer belongs to; Bare
		// carries a renderer with no material assigned.
		With<MeshRenderer>(spring).sharedMaterial = Named("Spring");
		With<MeshRenderer>(winter).sharedMaterial = Named("Winter");
		With<MeshRenderer>(Make("Bare", Vector3.zero));
		GameObject props = Make("Props", new Vector3(1, 1, 0));
		// Props is moved and scaled, so the copy has to match the rock's world position and
		// rotation while keeping the rock's local scale.
		props.transform.localScale = new Vector3(2, 2, 2);
		GameObject rock = Make("Rock", new Vector3(4, 2, 0), props.transform);
		With<MeshRenderer>(rock).sharedMaterial = Named("Spring");
		With<MeshRenderer>(Make("Moss", rock.transform.position, rock.transform)).sharedMaterial = Named("Spring");
		rock.layer = 9;
		rock.tag = "Box";
		rock.transform.eulerAngles = new Vector3(0, 0, 30);
		rock.transform.localScale = new Vector3(2, 3, 1);
		PrefabSwap swap = With<PrefabSwap>(Make("Swapper", Vector3.zero));
		// A second set with the same material and unassigned seasons: the dead rock and its moss match nothing.
		swap.swapDictionary = new[] { new PrefabSwap.SeasonData { spring = spring, winter = winter }, new PrefabSwap.SeasonData { spring = spring, winter = winter } };
		// Setting swap runs the exchange on the next step, and the flag is cleared afterwards.
		swap.swapTo = PrefabSwap.SeasonState.Winter;
		swap.swap = true;
		Host.Step();

		Assert.False(swap.swap);
		Assert.True(rock == null);
		Transform copy = props.transform.Find("WinterRock(Clone)");
		// Props is expected to end with a single child, the winter copy, since the rock goes away
		// together with its moss child.
		Assert.Single(props.transform.Cast<Transform>());
		Assert.Equal(9, copy.gameObject.layer);
		Assert.Equal("Box", copy.tag);
		// The copy keeps the rock's layer, tag, world position (4,2,0), 30-degree z rotation and
		// local scale (2,3,1).
		Near(new Vector3(4, 2, 0), copy.position);
		Assert.Equal(30f, copy.eulerAngles.z, 3);
		Near(new Vector3(2, 3, 1), copy.localScale);
	}

	[Fact]
	public void PersistentObject_SurvivesLevelLoad()
	{
		// Loading Next builds a Fresh object; anything not kept by PersistentObject is expected to
		// be destroyed by the load.
		Host.RegisterScene("Next", () => Make("Fresh", Vector3.zero));
		GameObject kept = Make("Kept", Vector3.zero);
		With<PersistentObject>(kept);
		GameObject child = Make("Child", Vector3.zero, kept.transform);
		GameObject other = Make("Other", Vector3.zero);
		Host.Step();
		Application.LoadLevel("Next");

		Assert.Equal("Next", Application.loadedLevelName);
		// The kept object's children survive along with it, while an unrelated object does not.
		Assert.True(kept != null && child != null);
		Assert.True(other == null);
		Assert.NotNull(GameObject.Find("Fresh"));
	}

	[Fact]
	public void SimpleMoverBounceAndSwing_MoveTheirObjects()
	{
		SimpleMover slide = With<SimpleMover>(Make("Slide", Vector3.zero));
		// Slide moves to x = 2 over 0.5 s, and after 0.25 s it is expected halfway, at x = 1,
		// which means linear timing.
		slide.desiredPosition = new Vector3(2, 0, 0);
		slide.moveTime = 0.5f;
		slide.move = true;
		FinishListener listener = With<FinishListener>(Make("Listener", Vector3.zero));
		slide.AddListener(listener.gameObject);
		SimpleMover push = With<SimpleMover>(Make("Push", Vector3.zero));
		// The expected end height is 0.25 × (10 + 5 + 2.5 + 1.25) = 4.6875: four steps of 0.25 s
		// whose speed halves each time, after which the mover stops and removes its SimpleMover.
		push.moveType = SimpleMover.MoveType.Velocity;
		push.velocity = new Vector3(0, 10, 0);
		push.fricton = 0.5f;
		push.destroyOnFinish = true;
		push.Move();
		BounceEffect bounce = With<BounceEffect>(Make("Bounce", new Vector3(3, 1, 0)));
		// Bounce waits 2 s, then moves between its start height y = 1 and 1 + maxBounceDistance =
		// 3.
		bounce.startDelay = 2f;
		bounce.bounceCooldown = 0.6f;
		bounce.bounceSpeed = Mathf.PI * 2;
		bounce.maxBounceDistance = 2;
		GameObject swing = Make("Swing", Vector3.zero);
		swing.transform.eulerAngles = new Vector3(0, 0, 30);
		// Swing starts at 30 degrees. The expected angles are 50 at 0.25 s and 10 at 0.75 s, which
		// is 20 degrees either side of the start.
		With<SwingEffect>(swing).m_speed = Mathf.PI * 2;

		Host.Step(0.25f);
		Near(new Vector3(1, 0, 0), slide.transform.position);
		// Still within the start delay, the bounce component is disabled.
		Assert.False(bounce.enabled);
		Assert.Equal(50f, swing.transform.eulerAngles.z, 2);
		var ys = new List<float> { bounce.transform.position.y };
		for (int i = 0; i < 30; i++)
		{
			Host.Step(0.25f);
			ys.Add(bounce.transform.position.y);
			// When i is 1 the clock is at 0.75 s (three steps). ResetOrient puts the angle
			// straight back to the starting 30.
			if (i == 1)
			{
				Assert.Equal(10f, swing.transform.eulerAngles.z, 2);
				swing.GetComponent<SwingEffect>().ResetOrient();
				Assert.Equal(30f, swing.transform.eulerAngles.z, 2);
			}
		}
		Near(new Vector3(2, 0, 0), slide.transform.position);
		Assert.Equal(1, listener.finished);
		Assert.False(slide.move);
		Near(new Vector3(0, 4.6875f, 0), push.transform.position);
		Assert.Null(push.GetComponent<SimpleMover>());

		// Samples are taken every 0.25 s starting at t = 0.25. The first peak at y = 3 must come
		// at index 10 or later, followed by a return to 1 and then another peak, and no sample may
		// leave the range [1,3].
		int top = ys.FindIndex(y => Mathf.Abs(y - 3) < 1e-3f);
		int rest = ys.FindIndex(top, y => Mathf.Abs(y - 1) < 1e-3f);
		Assert.True(top >= 10 && rest > top && ys.FindIndex(rest, y => Mathf.Abs(y - 3) < 1e-3f) > rest, string.Join(" ", ys));
		Assert.True(ys.TrueForAll(y => y > 1 - 1e-3f && y < 3 + 1e-3f));
	}

	[Fact]
	public void FixedCameraScriptsAndZLock_FollowTheMainCamera()
	{
		// An orthographic camera at (4,2,-10) with a half-height of 5.
		Camera cam = MakeCamera(new Vector3(4, 2, -10), 5);
		GameObject depth = Make("Depth", new Vector3(1, 1, 1));
		// A depth of 3 puts the object at camera z + 3 = -7, keeping its x and y.
		With<FixedCameraDepth>(depth).depth = 3;
		GameObject pinned = Make("Pinned", new Vector3(0, 0, 6));
		// Viewport point (1, 0.5) is the right edge at mid-height, so x = 4 + 5 × width/height and
		// y = 2, while z stays at 6.
		With<FixedCameraPosition>(pinned).position = new Vector2(1, 0.5f);
		GameObject facing = Make("Facing", Vector3.zero);
		// Facing's forward points opposite the camera's up: down at first, then right once the
		// camera rolls 90 degrees and its up becomes left.
		With<FixedCameraDirection>(facing);
		GameObject scaled = Make("Scaled", Vector3.zero);
		scaled.transform.localScale = new Vector3(2, 2, 2);
		With<FixedCameraScale>(scaled);
		GameObject box = Make("Box", new Vector3(1, 2, 5));
		// ZLock flattens z to 0, so the box goes from z = 5 to z = 0.
		With<ZLock>(box);
		GameObject player = Make("Player", new Vector3(0, 0, 5));
		player.tag = "Player";
		With<AnimationController>(Make("Sprite", Vector3.zero, player.transform));
		With<BoxCollider>(player);
		PlayerController pc = With<PlayerController>(player);
		pc.enabled = false;
		With<ZLock>(player);
		Host.Step();

		Near(new Vector3(1, 1, -7), depth.transform.position);
		Near(new Vector3(4 + 5f * Screen.width / Screen.height, 2, 6), pinned.transform.position);
		Near(Vector3.down, facing.transform.forward);
		Near(new Vector3(1, 2, 0), box.transform.position);
		Assert.Equal(0f, player.transform.position.z);

		cam.orthographicSize = 10;
		cam.transform.eulerAngles = new Vector3(0, 0, 90);
		// A disabled CameraController is added and the player is killed before ZLock is enabled
		// again; with both in place, the player's z stays at 5.
		cam.gameObject.AddComponent<CameraController>().enabled = false;
		pc.Kill();
		player.GetComponent<ZLock>().enabled = true;
		player.transform.position = new Vector3(0, 0, 5);
		Host.Step();
		Near(new Vector3(2, 2, 2) * 1.9f, scaled.transform.localScale);
		Near(Vector3.right, facing.transform.forward);
		Assert.Equal(5f, player.transform.position.z);
	}

	[Fact]
	public void AlphaPrewarmAndDebugText_ApplyTheirSettings()
	{
		Material shared = Named("Glass");
		GameObject pane = Make("Pane", Vector3.zero);
		With<MeshRenderer>(pane).sharedMaterial = shared;
		// 25 percent becomes alpha 0.25 on the shared material itself.
		With<AlphaControl>(pane).alphaPercentage = 25;
		GameObject smoke = Make("Smoke", Vector3.zero);
		ParticleEmitter emitter = With<ParticleEmitter>(smoke);
		// 10 particles a second, each living 2 s: prewarming for 3 s leaves 10 × 2 = 20 alive.
		emitter.minEmission = emitter.maxEmission = 10;
		emitter.minEnergy = emitter.maxEnergy = 2;
		PrewarmParticles warm = With<PrewarmParticles>(smoke);
		warm.m_particleEmitter = emitter;
		warm.m_warmupTime = 3;
		GameObject debug = Make("Debug", Vector3.zero);
		DebugText text = With<DebugText>(debug);
		text.m_staticText = With<GUIText>(Make("Static", Vector3.zero, debug.transform));
		text.m_dynamicText = With<GUIText>(Make("Dynamic", Vector3.zero, debug.transform));
		// The dynamic block keeps only the last 3 logged lines.
		text.m_dynamicTextBlockCount = 3;
		Host.Step(0.02f);

		Assert.Equal(0.25f, shared.color.a, 4);
		Assert.Equal(20, emitter.particleCount);
		// Logging four lines into a three-line block drops "a", leaving "b\nc\nd\n".
		foreach (string line in new[] { "a", "b", "c", "d" })
			DebugText.Instance.LogDynamic(line);
		// Frames of 0.02 s give an FPS reading of 1 / 0.02 = 50, read after the six-character "FPS
		// : " prefix.
		Host.Run(55, 0.02f);
		Assert.Equal("b\nc\nd\n", text.m_dynamicText.text);
		Assert.StartsWith("FPS : ", text.m_staticText.text);
		Assert.Equal(50f, float.Parse(text.m_staticText.text.Substring(6).Trim(), System.Globalization.CultureInfo.InvariantCulture), 2);
	}

	[Fact]
	public void SetActiveTrigger_SwitchesItsObjectOnceForPlayersAndBoxes()
	{
		GameObject door = Make("Door", Vector3.zero), wall = Make("Wall", Vector3.zero);
		GameObject doorPart = Make("Part", Vector3.zero, door.transform);
		// Door and its part start inactive, and the enter trigger must switch both of them on.
		door.SetActiveRecursively(false);
		SetActiveTrigger enter = With<SetActiveTrigger>(MakeBox("EnterZone", new Vector3(10, 0, 0), Vector3.one, true));
		enter.m_object = door;
		enter.m_active = true;
		SetActiveTrigger exit = With<SetActiveTrigger>(MakeBox("ExitZone", new Vector3(20, 0, 0), Vector3.one, true));
		exit.m_object = wall;
		exit.m_triggerType = SetActiveTrigger.TriggerType.Exit;
		// Stranger is untagged and Crate is tagged Box. Kinematic rigidbodies let them raise
		// trigger events while being moved through their transforms.
		GameObject stranger = MakeBox("Stranger", Vector3.zero, Vector3.one), box = MakeBox("Crate", new Vector3(0, 5, 0), Vector3.one);
		box.tag = "Box";
		With<Rigidbody>(stranger).isKinematic = true;
		With<Rigidbody>(box).isKinematic = true;
		Host.Step();

		stranger.transform.position = new Vector3(10, 0, 0);
		Host.Step();
		// An untagged body does not fire the trigger.
		Assert.False(door.active);
		box.transform.position = new Vector3(10, 0, 0);
		Host.Step();
		Assert.True(door.active && doorPart.active);
		// The door is switched off again by hand so that a second entry can show the trigger acts
		// only once.
		door.SetActiveRecursively(false);
		box.transform.position = new Vector3(20, 0, 0);
		Host.Step();
		// Entering the exit zone leaves the wall active, and leaving it switches the wall off.
		Assert.True(wall.active);
		box.transform.position = new Vector3(10, 0, 0);
		Host.Step();
		Assert.False(wall.active);
		// Re-entering the enter zone does not switch the door back on.
		Assert.False(door.active);
	}
}
