// issue 4 (part B): the world, control, scene change, timers, effects, Path
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class WorldTests : TestWorld
{
	/// <summary>
	/// The same entry as the run tests, but wire must be passed, even as null.
	/// </summary>
	static GameScene Run(System.Action<GameScene> wire)
	{
		SaveData.TutorialPassed = true;
		var s = GameScene.Load(wire);
		Host.Frame();
		return s;
	}

	[Theory]
	[InlineData(0, "Warm")]
	[InlineData(600, "Middle")]
	public void WorldRunsChunksThroughStages(int best, string stage)
	{
		// A best score of 0 keeps the run in the Warm stage. With 600, the run is expected to be
		// in Middle after about four seconds.
		SaveData.BestScore = best;
		Transform f = null;
		var s = Run(s =>
		{
			// Every stage list's first prefab becomes a chunk with a spiked hazard pattern whose
			// sprite alpha can be checked.
			var chunk = GameScene.Chunk(c => Child(c.transform, "Spikes").AddComponent<HazardPattern>().gameObject.AddComponent<SpriteRenderer>());
			foreach (var l in s.World.ChunkPrefabs) l.Prefabs[0] = chunk;
			// An object that follows the world; it must move by exactly the chunks' offset.
			f = Make<FollowWorld>().transform;
		});
		var w = s.World.transform;
		var c1 = w.GetChild(1);
		float top(Transform c) => c.GetComponentInChildren<GroundMesh>().MainMesh.bounds.max.y;
		Vector3 c0 = c1.position, f0 = f.position;
		// The generated ground rises above 0.5, and its collider outline has 20 points.
		Assert.True(top(c1) > 0.5f && c1.GetComponentInChildren<PolygonCollider2D>().points.Length == 20);
		Host.RunSeconds(4.1f);
		// After 4.1 seconds the first chunk has been removed. Three chunks remain, and the former
		// second chunk is now first.
		Assert.True(w.childCount == 3 && w.GetChild(0) == c1);
		Assert.True(c1.position.x < c0.x - 10 && c1.position - c0 == f.position - f0);
		Assert.Equal(stage, s.World.CurrentStage.Name);
		// The hazard pattern on the newest chunk fades with stage progress: its alpha is 1 minus
		// NormalizedStageProgress.
		Assert.Equal(1 - s.World.NormalizedStageProgress, w.GetChild(2).GetComponentInChildren<HazardPattern>().GetComponent<SpriteRenderer>().color.a, 4);

		// After a revive, every chunk is rebuilt flat with two children each. Only the torch clone
		// is left following the world.
		s.Game.Revive();
		Host.Frame();
		foreach (Transform c in w)
			Assert.True(c.childCount == 2 && top(c) < 1e-4f);
		Assert.Equal(new[] { GameObject.Find("Torch(Clone)").transform }, s.World.WorldFollowingObjects);
	}

	[Fact]
	public void WolfTriggerStartsTheWolfAlongItsPath()
	{
		var s = Run(null);
		var path = Make<Path>();
		// A straight two-node path at height 1; the wolf must end on its last node.
		path.AddNode(new Vector2(2, 1)); path.AddNode(new Vector2(6, 1));
		var anim = Make<Animator>("Wolf");
		var wolf = anim.gameObject.AddComponent<Wolf>(); wolf.Path = path; wolf.PlayOnAwake = false; wolf.Speed = 2;
		Make<CircleCollider2D>(null, wolf.transform); Child(wolf.transform, "CollisionBox");
		// The wolf stays idle until the trigger fires. The trigger is destroyed once it has
		// started the wolf.
		var t = Make<WolfTrigger>(); t.Hazard = wolf;
		var loop = Make<HazardFollowPath>(); loop.Path = path; loop.Loop = true;
		Host.Frame();
		Assert.False(wolf.IsPlaying);
		Host.TriggerEnter2D(t.gameObject, s.PlayerCollider);
		Host.RunSeconds(0.3f);
		Assert.True(wolf.IsPlaying && !t && anim.GetBool("PathStarted"));
		Host.RunSeconds(0.3f);
		// The wolf finishes on the last node and sets PathFinished, while the looping follower
		// keeps playing.
		Assert.True(!wolf.IsPlaying && (Vector2)wolf.transform.position == new Vector2(6, 1) && anim.GetBool("PathFinished"));
		Assert.True(loop.IsPlaying);
	}

	[Theory]
	[InlineData(InputType.Tilt)]
	[InlineData(InputType.New)]
	public void ControlFollowsTheChosenInput(int type)
	{
		SaveData.InputType = type;
		var s = Run(null);
		var tap = Make<ScreenTapDummy>();
		// With tilt input, the 0.5 acceleration moves the player to x 0.45 over 10 frames. With
		// the New input, the held left button moves it to -0.2 instead.
		Input.acceleration = new Vector3(0.5f, 0, 0);
		s.UI.SetLeft(true);
		Host.Frame(10);
		Assert.Equal(type == InputType.Tilt ? 0.45f : -0.2f, s.Player.transform.position.x, 3);
		var jumps = s.Player.GetComponent<Animator>().Triggers;
		// A tap while paused never jumps. Unpaused, only the New input type turns a tap into a
		// jump.
		s.UI.SetPause(true);
		Host.PointerDown(tap.gameObject, Vector2.zero);
		Assert.Empty(jumps);
		s.UI.SetPause(false);
		Host.PointerDown(tap.gameObject, Vector2.zero);
		Assert.Equal(type == InputType.New, jumps.Contains("Jump"));
	}

	[Fact]
	public void TimersFireOnceAndLoadingClearsThem()
	{
		int n = 0;
		Host.RegisterScene("Loading", () => Make<Loading>());
		Host.RegisterScene("Menu", () => { });
		// Three timers are set: a plain one, one created with true, and a named one that is
		// removed before it can fire.
		Timer.New(0.1f, () => n++);
		Timer.New(0.1f, true, () => n += 10);
		Timer.New("gone", 0.05f, true, () => n += 100);
		Timer.Remove("gone");
		// With time stopped, only the timer created with true fires, adding 10. The plain one
		// waits until time runs again and adds 1, and neither fires a second time.
		Time.timeScale = 0;
		Host.RunSeconds(0.2f);
		Assert.Equal(10, n);
		Time.timeScale = 1;
		Host.RunSeconds(0.5f);
		Assert.Equal(11, n);
		Timer.New(0.1f, () => n++);
		// LoadScene switches to the Loading scene at once and reaches Menu later. The timer
		// created just before it never fires, so n stays 11.
		Loading.LoadScene("Menu");
		Assert.Equal("Loading", SceneManager.GetActiveScene().name);
		Host.RunSeconds(0.5f);
		Assert.True(SceneManager.GetActiveScene().name == "Menu" && n == 11);
	}

	/// <summary>
	/// An object with a SpriteRenderer, named after T and with T added, for the effects that need a
	/// renderer.
	/// </summary>
	static T Sr<T>() where T : Component => Make<SpriteRenderer>(typeof(T).Name).gameObject.AddComponent<T>();

	[Fact]
	public void WorldEffectsAnimate()
	{
		TorchFx fx = null;
		Host.Build(() => { fx = Make<TorchFx>(); fx.MaskCam = Make<Camera>("Mask"); fx.OutlineCam = Make<Camera>("Outline"); });
		var uv = Sr<UVScroll>(); uv.ScrollSpeed = Vector2.right;
		var water = Sr<Water>(); var tex = water.Textures = new[] { new Texture(), new Texture() };
		var th = Sr<Thunder>(); th.ThunderSprites = new[] { new Sprite() };
		var rot = Make<Rotator>(); rot.Axis = Vector3.forward;
		var move = Make<SimpleMove>(); move.Movement = move.Movement2 = Vector3.right;
		var train = Make<Train>(); train.Speed = 1; train.MinXPos = -5; train.MaxXPos = 5;
		var scale = Make<ScaleAlarm>(); scale.Speed = 1; scale.From = Vector3.one; scale.To = 2 * Vector3.one;
		var sync = Make<SyncOrthoSize>(); sync.SyncTo = Make<Camera>(); sync.SyncTo.orthographicSize = 7;
		var spawn = Make<PrefabSpawn>("Spawn", Make<Transform>("Parent"));
		spawn.transform.position = new Vector3(1, 2, 0); spawn.Prefab = GameScene.Prefab(new GameObject("Tree"));
		Make<VisibilityFX>();
		int draws = Graphics.DrawMeshCount;
		// After these fifty frames, the UV offset, the rotation angle and the move are each
		// expected to read 1.
		Host.Frame(50);
		Assert.True(fx.MaskCam.targetTexture.width == Screen.width / 2 && fx.OutlineCam.targetTexture != null);
		Assert.Equal(1, uv.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").x, 3);
		Assert.Contains(water.GetComponent<Renderer>().material.mainTexture, tex);
		th.ChooseRandomThunder();
		Assert.Same(th.ThunderSprites[0], th.GetComponent<SpriteRenderer>().sprite);
		Assert.Equal(1, rot.transform.eulerAngles.z, 2);
		Assert.Equal(1, move.transform.position.x, 3);
		// Train and ScaleAlarm swing with the same k = sin(time)*0.5 + 0.5. The train sits at
		// MinXPos plus k times its 10-unit range, and the scale at From plus k times the 1-unit
		// difference.
		float k = Mathf.Sin(Time.time) * 0.5f + 0.5f;
		Assert.Equal(-5 + 10 * k, train.transform.position.x, 3);
		Assert.Equal(1 + k, scale.transform.localScale.x, 3);
		Assert.Equal(7, sync.GetComponent<Camera>().orthographicSize);
		var tree = GameObject.Find("Tree(Clone)").transform;
		// PrefabSpawn puts its clone under its own parent at its own position, then removes
		// itself.
		Assert.True(tree.parent.name == "Parent" && tree.position == new Vector3(1, 2, 0) && !spawn);
		Assert.True(Graphics.DrawMeshCount > draws);

		var tv = Make<TrainVisibility>(); var car = Make<SpriteRenderer>(); var smoke = Make<ParticleSystem>();
		// Anything entering the train visibility trigger is hidden: a sprite renderer is disabled
		// and a particle system stops emitting.
		Host.TriggerEnter2D(tv.gameObject, car.gameObject.AddComponent<BoxCollider2D>());
		Host.TriggerEnter2D(tv.gameObject, smoke.gameObject.AddComponent<BoxCollider2D>());
		Assert.False(car.enabled || smoke.emission.enabled);
	}

	[Fact]
	public void UiEffectsFollowTimeAndLayout()
	{
		var text = Make<TextColorAlarm>(); text.Color2 = Color.red;
		var image = Make<ImageColorAlarm>(); image.Color2 = Color.red; image.UseUnscaledTime = true;
		var box = Make<RectTransform>(); box.sizeDelta = new Vector2(200, 100);
		var item = Make<ScaleFromCenter>(null, box); item.ReferenceContainer = box;
		var knob = Make<ScrollPosition>(null, box); knob.ScrollRect = Make<ScrollRect>();
		knob.ScrollRect.horizontalNormalizedPosition = 0.25f; knob.ScrollRect.verticalNormalizedPosition = 2;
		var me = Make<CenterMe>(null, box); me.Container = box; me.transform.localPosition = new Vector3(30, 0, 0);
		// With time stopped, the text alarm stays at sin(0)*0.5+0.5 = 0.5 red. The image that uses
		// unscaled time keeps changing.
		Time.timeScale = 0;
		Host.Frame(50);
		Assert.Equal(0.5f, text.GetComponent<Text>().color.r, 3);
		Assert.Equal(Mathf.Sin(5) * 0.5f + 0.5f, image.GetComponent<Image>().color.r, 3);
		// At the center of the box the item is scaled 1.5. Moved 100 units right in the 200-wide
		// box, it drops to 1.25.
		Assert.Equal(1.5f, item.transform.localScale.x, 3);
		item.transform.localPosition = new Vector3(100, 0, 0);
		Host.Frame();
		Assert.Equal(1.25f, item.transform.localScale.x, 3);
		// The horizontal 0.25 maps to (0.25 - 0.5) * 200 = -50. The vertical 2 ends at 50, which
		// (1 - 0.5) * 100 would also give.
		Assert.True(knob.transform.localPosition == new Vector3(-50, 50, 0));
		// Centering moves the container by the child's 30 units, so the child lands at the
		// container's center.
		me.Center();
		Assert.True(box.localPosition == new Vector3(-30, 0, 0));
	}

	class Rec : State<List<string>>
	{
		public Rec(List<string> log) : base(log) { }
		/// <summary>
		/// Start logs a plus sign and the log's size at that moment; Stop logs a minus sign.
		/// </summary>
		public override void Start() => Owner.Add("+" + Owner.Count);
		public override void Stop() => Owner.Add("-");
	}

	[Fact]
	public void HelpersStateMachineExtensionsAndRemap()
	{
		var log = new List<string>();
		// Setting the next state stops the first state and starts the second, giving +0, -, +2.
		new StateMachine<List<string>>(new Rec(log)).SetNextState(new Rec(log));
		Assert.Equal(new[] { "+0", "-", "+2" }, log);
		// Shrink(1) takes 1 from each side: (0,0,10,6) becomes (1,1,8,4).
		Assert.Equal(new Rect(1, 1, 8, 4), new Rect(0, 0, 10, 6).Shrink(1));
		Assert.True(new Vector2(1, 2).X0Z() == new Vector3(1, 0, 2));
		// 15 sits halfway through 10..20, the linear curve keeps 0.5, and 0.5 of 100..200 is 150.
		Assert.Equal(150, new CurveRemap01(10, 20, 100, 200).Evaluate(AnimationCurve.Linear(0, 0, 1, 1), 15), 3);
	}

	[Fact]
	public void PathSamplesInNodeUnits()
	{
		var p = Make<Path>();
		p.transform.position = new Vector3(1, 1, 0);
		p.AddNode(new Vector2(0, 0)); p.AddNode(new Vector2(4, 2)); p.AddNode(new Vector2(8, 0));
		// Samples are node indices offset by the path's position (1,1). Index 1 is node (4,2),
		// giving (5,3), and 0.5 of the whole path lands on the same node. Indices past either end
		// clamp to the first or last node.
		Assert.True(p.SamplePosition(1) == new Vector2(5, 3) && p.SamplePositionNormalized(0.5f) == new Vector2(5, 3));
		Assert.True(p.SamplePosition(7) == new Vector2(9, 1) && p.SamplePosition(-1) == new Vector2(1, 1));
		p.IsLoop = true;
		// As a loop the three nodes wrap around. Index 4 is node 1 again. Index 2.5 is halfway
		// from (8,0) back to (0,0), and (4,0) plus the offset gives (5,1).
		Assert.True(p.SamplePosition(4) == new Vector2(5, 3) && p.SamplePosition(2.5f) == new Vector2(5, 1));
		p.RemoveMedianNodes();
		// Removing the middle node leaves the two ends, so 0.5 is halfway between (0,0) and (8,0),
		// again (5,1).
		Assert.True(p.NodesCount == 2 && p.SamplePosition(0.5f) == new Vector2(5, 1));
	}
}
