// issue 6: the tutorial run, its triggers and its end
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : TestWorld
{
    /// <summary>
    /// The scene under test, set by Load.
    /// </summary>
    GameScene s;
    Transform Chunks => s.Tutorial.transform;
    /// <summary>
    /// The name of the most recently laid chunk, the tutorial's last child. Tests read it to see
    /// whether the next chunk or a repeat was laid.
    /// </summary>
    string Last => Chunks.GetChild(Chunks.childCount - 1).name;
    /// <summary>
    /// Starts inactive, so a test can tell which tutorial texts were switched on.
    /// </summary>
    static GameObject Off(string name) { var go = new GameObject(name); go.SetActive(false); return go; }
    void Hit(Transform chunk, string name) => Host.TriggerEnter2D(chunk.Find(name).gameObject, s.PlayerCollider);

    // a lead-in chunk, a chunk teaching coins, the torch and moving, and a chunk with a hazard that sends back on a hit
    void Load()
    {
        // The tutorial is not marked passed, so the scene opens in tutorial mode. Two frames later
        // it holds two chunks, and the second one is C1.
        s = GameScene.Load(w =>
        {
            var t = w.Tutorial;
            t.TText = new[] { Off("TText0") };
            t.TDone = Off("TDone"); t.TAgain = Off("TAgain"); t.HealthTutorial = Off("THealth");
            t.TMove1 = Off("TMove1"); t.TMove2 = Off("TMove2"); t.TMove3 = Off("TMove3");
            t.ChunkPrefabs.Add(GameScene.Chunk(c => c.name = "C0"));
            t.ChunkPrefabs.Add(GameScene.Chunk(c =>
            {
                c.name = "C1";
                var k = Make<TutorialCheck>("Check", c.transform);
                // The check in C1 still needs one coin, the torch and movement before it can pass.
                // Each teaching object reports to it.
                k.CoinCount = 1; k.TorchCollected = k.HasMovement = false; k.TText = 0;
                var st = Make<TutorialStartTrigger>("Start", c.transform);
                st.CheckTrigger = k; st.TText = 0; st.MoveTutorial = st.StartMoveCheck = st.EnableMovement = st.EnableDoubleJump = true;
                Make<TutorialCoin>("TCoin", c.transform).CheckTrigger = k;
                var torch = Make<TutorialTorch>("TTorch", c.transform);
                torch.CheckTrigger = k; torch.Type = PickUpType.Torch;
            }));
            t.ChunkPrefabs.Add(GameScene.Chunk(c =>
            {
                c.name = "C2";
                var k = Make<TutorialCheck>("Check", c.transform);
                // A failed check in C2 lays the previous chunk again, so a hazard hit sends the
                // player back to C1.
                k.GenPrevChunkOnFail = true;
                var h = Make<TutorialHazard>("THazard", c.transform);
                h.CheckTrigger = k; h.gameObject.AddComponent<BoxCollider2D>();
            }));
        });
        Host.Frame(2);
    }

    void Pass(Transform chunk)
    {
        // Marks every condition of the chunk's check as met, then touches it.
        var k = chunk.GetComponentInChildren<TutorialCheck>();
        k.CoinCount = 0; k.TorchCollected = k.HasMovement = true;
        Hit(chunk, "Check");
    }

    [Fact]
    public void TutorialStepsTeachAndCheck()
    {
        // With the New input type, the Start trigger is expected to show TMove2 and not TMove1.
        SaveData.InputType = InputType.New;
        Load();
        Assert.True(s.Tutorial.gameObject.activeInHierarchy); Assert.False(s.World.gameObject.activeInHierarchy);
        Assert.Equal(2, Chunks.childCount);
        var c1 = Chunks.GetChild(1);
        float x = c1.position.x;
        Host.Frame(5);
        Assert.True(c1.position.x < x);

        // The Start trigger stops time and opens the unpause button. It also turns on movement and
        // double jump and holds life still during the lesson.
        Hit(c1, "Start");
        Assert.Equal(0, Time.timeScale); Assert.True(s.UI.TutorialUnpause.activeSelf);
        Assert.True(s.Tutorial.TText[0].activeSelf && s.Tutorial.TMove2.activeSelf); Assert.False(s.Tutorial.TMove1.activeSelf);
        Assert.True(s.Player.DoubleJumpEnabled && GameInput.MovementEnabled); Assert.False(s.Game.LifeChangeEnable);
        s.Tutorial.SetTutorialPause(false);
        Assert.Equal(1, Time.timeScale); Assert.False(s.Tutorial.TMove2.activeSelf);

        // Holding right for 2.5 seconds is what lets the check see movement.
        s.UI.SetRight(true);
        Host.RunSeconds(2.5f);
        Hit(c1, "TCoin"); Hit(c1, "TTorch"); Hit(c1, "Check");
        Assert.Equal("C2(Clone)", Last);
        Assert.True(s.Tutorial.TDone.activeSelf); Assert.False(s.Tutorial.TAgain.activeSelf);
        // The texts from the passed step are hidden again after 0.6 seconds.
        Host.RunSeconds(0.6f);
        Assert.False(s.Tutorial.TText[0].activeSelf || s.Tutorial.TDone.activeSelf);

        var c2 = Chunks.GetChild(Chunks.childCount - 1);
        // Touching the hazard marks the check as failed, so the check shows TAgain and lays C1
        // again.
        Hit(c2, "THazard"); Hit(c2, "Check");
        Assert.True(s.Tutorial.TAgain.activeSelf);
        Assert.Equal("C1(Clone)", Last);
    }

    [Theory]
    [InlineData(0, false, true, true, "C2(Clone)")]
    [InlineData(1, false, true, true, "C1(Clone)")]
    [InlineData(0, true, true, true, "C1(Clone)")]
    [InlineData(0, false, false, true, "C1(Clone)")]
    [InlineData(0, false, true, false, "C1(Clone)")]
    public void CheckPassesOnlyWithCoinsTorchMoveAndNoHit(int coins, bool hit, bool torch, bool moved, string laid)
    {
        Load();
        var k = Chunks.GetChild(1).GetComponentInChildren<TutorialCheck>();
        // Only the first row meets every condition and lays C2. A missing coin, a hazard hit, a
        // missing torch or no movement lays C1 again and shows TAgain.
        k.CoinCount = coins; k.HazardHit = hit; k.TorchCollected = torch; k.HasMovement = moved;
        Host.TriggerEnter2D(k.gameObject, s.PlayerCollider);
        Assert.Equal(laid, Last);
        Assert.Equal(laid == "C1(Clone)", s.Tutorial.TAgain.activeSelf);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void EndOpensSettingsWhenForcedElseStartsTheGame(bool forced)
    {
        GameManager.ForceTutorial = forced;
        Make<Timer>(); // the menu's, kept across scenes
        Host.RegisterScene("Loading", () => Make<Loading>());
        Host.RegisterScene("MainMenu", () => new GameObject("Menu"));
        Load();
        Pass(Chunks.GetChild(1));
        // These values are set before the final pass so the end of the tutorial can be seen to
        // reset them when the real run starts.
        s.Game.LifeChangeEnable = true; s.Game.Life = 3; s.Game.Coin = 7; s.Game.Score = 900;
        Pass(Chunks.GetChild(Chunks.childCount - 1));
        Assert.True(SaveData.TutorialPassed);
        Assert.False(s.Tutorial.TutorialPanel.activeSelf);
        Host.RunSeconds(1);
        // A forced tutorial returns to the main menu on its settings page. Otherwise the world
        // replaces the tutorial, with zero coins, a score under 10, nearly full life and a first
        // mission.
        if (forced)
        {
            Assert.Equal("SettingPanel", MainMenu.ForcePage);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            return;
        }
        Assert.True(s.World.gameObject.activeInHierarchy); Assert.False(s.Tutorial.gameObject.activeSelf);
        Assert.True(GameObject.Find("Pause").GetComponent<Button>().interactable && s.Game.CanDie);
        Assert.Equal(0, (int)s.Game.Coin); Assert.True(s.Game.Score < 10 && s.Game.Life > s.Game.MaxLife - 1);
        Assert.NotNull(MissionManager.Instance.GetMission(0));
    }
}
