/*
 * Builds the Game scene in code for the run, mission and tutorial tests. Load registers a builder
 * for "Game" with Host, then asks SceneManager to load it. The builder creates the audio, the
 * managers, the worlds, the player, the in-game UI with its revive and lose menus, and the bat
 * spawner, and it fills the returned GameScene's fields as it goes. It then runs the caller's wire
 * callback and finally hides the pause panel and both menus. Because the fields are set inside the
 * builder, they stay null until Host runs it. Chunk and Prefab produce the prefab objects that the
 * world and pickups point at.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static TestWorld;

// shared helper: the Game scene as the editor wires it, for the run, mission and tutorial tests
public class GameScene
{
    public GameManager Game; public World World; public TutorialWorld Tutorial; public Heaven Heaven;
    public Player Player; public InGameUI UI; public ReviveMenu Revive; public LoseMenuAd Lose;
    public RandomBatSpawner Bats; public AudioManager Audio;
    /// <summary>
    /// Looks the collider up on every access. It gets the BoxCollider2D added to the player object
    /// itself, not the circle colliders on its children, and tests pass it as the other side of
    /// trigger events.
    /// </summary>
    public Collider2D PlayerCollider => Player.GetComponent<Collider2D>();

    /// <summary>
    /// Returns the same object it marks, so it can be used inline, as in Chunk and in the builder
    /// below.
    /// </summary>
    public static GameObject Prefab(GameObject go) { Host.MakePrefab(go); return go; }

    // a chunk prefab: ground with a path from (0,0) over (5,1) to (10,0), its End at x 10, and a coin
    public static GameObject Chunk(Action<GameObject> content = null)
    {
        var root = Make<ChunkObject>("Chunk");
        root.End = Make<Transform>("End", root.transform);
        root.End.localPosition = new Vector3(10, 0, 0);
        var path = Make<Path>("Ground", root.transform);
        path.AddNode(new Vector2(0, 0)); path.AddNode(new Vector2(5, 1)); path.AddNode(new Vector2(10, 0));
        path.gameObject.AddComponent<GroundMesh>();
        Make<PickUp>("Coin", root.transform).transform.localPosition = new Vector3(5, 2, 0);
        // The callback runs before Prefab is called, so anything it adds becomes part of the
        // prefab.
        content?.Invoke(root.gameObject);
        return Prefab(root.gameObject);
    }

    public static GameScene Load(Action<GameScene> wire = null)
    {
        var s = new GameScene();
        // The lambda only runs when the scene loads, not at this point.
        Host.RegisterScene("Game", () =>
        {
            s.Audio = Make<AudioManager>("Audio");
            // A single clip of 100 samples at 100 Hz on one channel, so it is one second long.
            s.Audio.Clips = new[] { AudioClip.Create("Coin", 100, 1, 100, false) };
            s.Audio.Source = s.Audio.gameObject.AddComponent<AudioSource>();
            s.Audio.Mixer = new AudioMixer();
            Make<MissionManager>("Missions");
            s.Game = Make<GameManager>("GameManager");
            s.Game.DivisionDifficalty = new[] { 0, -10, -20, -30 };
            s.Game.HeavenFade = Make<Animator>("HeavenFade");
            s.Game.GameLostEffect = Make<Animator>("LostEffect");
            s.Game.ScoreTextPrefab = Prefab(Make<TextMesh>("ScoreText").gameObject);
            s.Heaven = Make<Heaven>("HeavenWorld");
            s.Heaven.CoinPrefab = Prefab(Make<PickUp>("HeavenCoin").gameObject);
            s.Tutorial = Make<TutorialWorld>("TutorialWorld");
            s.Tutorial.TutorialPanel = new GameObject("TutorialPanel");
            // The tutorial and the game share one HeavenFade animator, so either of them drives
            // the same object.
            s.Tutorial.HeavenFade = s.Game.HeavenFade;
            s.World = Make<World>("GameWorld");
            // Three chunk lists, each holding its own freshly built Chunk prefab.
            for (int i = 0; i < 3; i++) s.World.ChunkPrefabs.Add(new World.ChunkPrefabList { Prefabs = { Chunk() } });
            s.World.TorchPrefab = Prefab(Make<PickUp>("Torch").gameObject);
            s.World.TorchPrefab.GetComponent<PickUp>().Type = PickUpType.Torch;
            // These objects are made by name only; no field here keeps a reference to them.
            Make<Button>("Pause"); Make<ImageColorAlarm>("TorchBar"); Make<ImageColorAlarm>("TorchBarBurn"); new GameObject("Snow");
            s.Player = Make<Player>("Player");
            s.Player.gameObject.AddComponent<Animator>();
            s.Player.gameObject.AddComponent<BoxCollider2D>();
            s.Player.PlayerSprite = s.Player.gameObject.AddComponent<SpriteRenderer>();
            // Both magnets start with their colliders disabled.
            Make<HeavenMagnet>("HeavenMagnet", s.Player.transform).gameObject.AddComponent<CircleCollider2D>().enabled = false;
            var magnet = Make<CircleCollider2D>("Magnet", s.Player.transform);
            magnet.enabled = false;
            magnet.gameObject.AddComponent<Magnet>();
            s.UI = Make<InGameUI>("InGameUI");
            s.UI.TTaps = new[] { new GameObject("TTap0"), new GameObject("TTap1"), new GameObject("TTap2") };
            s.UI.TutorialUnpause = new GameObject("TutorialUnpause");
            s.UI.LockImage = Make<Image>("LockUI");
            s.UI.PausePanel = new GameObject("PausePanel");
            s.Revive = Make<ReviveMenu>("ReviveMenu", s.UI.transform);
            s.Revive.AutoCloseImage = Make<Image>("AutoClose", s.Revive.transform);
            Make<Text>("CostText", s.Revive.transform); Make<Text>("ShopCoin", s.Revive.transform);
            Make<AnimatedButton>("ReviveAd", s.Revive.transform); Make<AnimatedButton>("RevivePurchase", s.Revive.transform);
            s.Lose = Make<LoseMenuAd>("LoseMenu", s.UI.transform);
            s.Lose.CoinResult = Make<Text>("CoinResult", s.Lose.transform);
            s.UI.ReviveMenu = s.Revive.gameObject; s.UI.LoseMenu = s.Lose.gameObject;
            s.Bats = Make<RandomBatSpawner>("BatSpawner");
            // Min and max are the same value, so the spawn delay has no random range.
            s.Bats.SpawnDelayMin = s.Bats.SpawnDelayMax = 1000;
            var bat = Make<PathedBat>("Bat");
            bat.gameObject.AddComponent<BoxCollider2D>();
            bat.gameObject.AddComponent<Hazard>().HazardType = HazardType.Bat;
            bat.PlayOnAwake = false;
            s.Bats.BatPrefab = Prefab(bat.gameObject);
            // Reflection gives every public Transform field of the spawner its own root object
            // named after the field. This lets the lines below set positions without each field
            // being created by hand.
            foreach (var f in typeof(RandomBatSpawner).GetFields())
                if (f.FieldType == typeof(Transform))
                    f.SetValue(s.Bats, Make<Transform>(f.Name).transform);
            // Each line start shares its position with the matching curve start. The A points sit
            // at y 3 and the B points at y 4, and every start is at x 8 while every end is at x
            // -8, so bat paths run right to left.
            s.Bats.CurveStartA.position = s.Bats.LineStartA.position = new Vector3(8, 3, 0);
            s.Bats.CurveStartB.position = s.Bats.LineStartB.position = new Vector3(8, 4, 0);
            s.Bats.CurveEndA.position = s.Bats.LineEndA.position = new Vector3(-8, 3, 0);
            s.Bats.CurveEndB.position = s.Bats.LineEndB.position = new Vector3(-8, 4, 0);
            // The wire callback runs after all default wiring and before the three panels are
            // hidden. A callback can therefore replace fields or add objects while those panels
            // are still active.
            wire?.Invoke(s);
            s.UI.PausePanel.SetActive(false); s.Revive.gameObject.SetActive(false); s.Lose.gameObject.SetActive(false);
        });
        SceneManager.LoadScene("Game");
        // Returns at once; the fields are only filled once the builder has run.
        return s;
    }
}
