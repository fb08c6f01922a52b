/*
 * Runs one play session as a scene-wide singleton: it holds life, score, coins and power-up
 * timers, burns the torch each frame and ends the run when life runs out with no life savers left.
 * Start reads unlocked skills and saved performance ratings to set limits and a dynamic
 * difficulty. Each Update pushes the torch position and size to shaders, then calls whichever
 * per-frame routine _currentUpdate holds. lost swaps that routine for an empty one and stops time,
 * and Revive restores it. GameOver banks coins and the best score and records a performance rating
 * that later sessions read back. Other scripts reach the session through Instance and its events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
  public static GameManager Instance;
  /// <summary>
  /// Static, so it persists across scene loads; when set, Start raises difficulty by
  /// SubmitDifficalty, and GameOver adds the score to SaveData.SubmitScoreAccum and then clears the
  /// flag.
  /// </summary>
  public static bool SubmitScoreThisGame;
  public static bool ForceTutorial;
  /// <summary>
  /// Events start with an empty handler so they can be invoked without a null check until OnDestroy
  /// clears them.
  /// </summary>
  public event System.Action OnRevive = () => { };
  public event System.Action OnLost = () => { };
  public event System.Action OnGameOver = () => { };
  public event System.Action OnLifeSaverValueChanged = () => { };
  public event System.Action OnScore2xFinished = () => { };
  public event System.Action OnSlowTorchFinished = () => { };
  public System.Action<PickUpType> OnPickUpCollected = (a) => { };
  public System.Action OnHitHazard = () => { };
  public ObsInt Coin { get; set; }
  public ObsInt Score { get; set; }
  public GameObject ScoreTextPrefab;
  public bool NewHighScore { get; private set; }
  public float MinLifeSize = 1.5f;
  public float MaxLifeSize = 4f;
  public float TorchSlowValue = 0.5f;
  public float MinLife = 5;
  public float MaxLife = 40;
  public float MinLifeAfterHeaven = 10;
  public float Score2xTime = 5;
  public float TorchSlowTime = 5;
  public float HeavenTime = 8;
  public float DarknessRadius = 5f;
  public float LifeSaverValue = 10;
  public float LifeBurnScale = 1; // 0 means life never burns
  public int MaxLifeSaver = 2;
  public Animator HeavenFade;
  public Animator GameLostEffect;
  public bool SkipTutorialInEditor = true;
  public float PerformanceMargin = 0.2f; // 0.2 means 20%
  public int MinScoreForBadPerformance = 400;
  public int ScorePerQuarterSecond = 1;
  public int ControlType = 1;
  public int SubmitDifficalty = 20;
  public int InAppBuff = 20;
  public bool GodMode = false;
  /// <summary>
  /// Indexed with SaveData.DivisionPosition - 1 in Start, so it needs one entry per division, with
  /// position 1 at index 0.
  /// </summary>
  public int[] DivisionDifficalty = null;
  public int KillScoreBase = 10;

  // auto loaded
  public Material SpriteShader2 { get; private set; }

  [System.NonSerialized, HideInInspector]
  public float TorchSlowTimer = 0;
  [System.NonSerialized, HideInInspector]
  public SkillCollection Skills;
  [System.NonSerialized, HideInInspector]
  public bool GameEnded = false;
  [System.NonSerialized, HideInInspector]
  public bool LifeChangeEnable = true;
  [System.NonSerialized, HideInInspector]
  public bool CanDie = true;
  [System.NonSerialized, HideInInspector]
  public int Score2x = 1;



  /// <summary>
  /// Per-frame routine called by Update: gameUpdate while playing, the empty gameEndUpdate after
  /// lost, and gameUpdate again after Revive.
  /// </summary>
  System.Action _currentUpdate;
  GameObject _snow; // background
  GameObject _heavenWorld;
  int _torchDataID = -1;
  /// <summary>
  /// Packed for the global shader vector: x and y are the player position, z is the darkness radius
  /// and w is the smoothed torch size.
  /// </summary>
  Vector4 _torchData;
  Vector3 _camInitialPos;
  ImageColorAlarm _lifeAlarm;
  ImageColorAlarm _lifeAlarm2;
  Image _torchBar; Image _torchBarBurn;
  CircleCollider2D _heavenMagnetTrigger;
  float _life;
  /// <summary>
  /// Length of the current kill streak; ApplyKillScore raises it, and a hazard hit or a bat
  /// destroyed without being killed resets it to 0.
  /// </summary>
  public int KillCounter { get; set; }
  float _score2xTimer = 0;
  float _scoreTimer = 0;
  int _lifeSaverCount = 0;
  bool _inHeaven = false;
  bool _pause = false;
  bool _tutorialPause = false;
  float dynamicDiff = 0;

  // properties
  public float DynamicDifficalty
  {
    get { return dynamicDiff; }
    set {

      dynamicDiff = value;
      // Every change, including the += and -= steps in Start, is clamped to -100..100, so 90 + 20
      // stays at 100.
      dynamicDiff = Mathf.Clamp(dynamicDiff, -100, 100);
    }
  }
  public int LifeSaverCount
  {
    get { return _lifeSaverCount; }
    set
    {
      // Values above the cap are dropped rather than clamped, and an unchanged value returns
      // early, so OnLifeSaverValueChanged fires only on a real change.
      if (value > MaxLifeSaver)
        return;
      if (value == _lifeSaverCount)
        return;
      _lifeSaverCount = value;
      OnLifeSaverValueChanged.Invoke();
    }
  }
  public bool Pause
  {
    get { return _pause; }
    set
    {
      _pause = value;
      // Time stops while either pause flag is set; clearing one flag does not resume play while
      // the other is still on.
      Time.timeScale = (_pause || _tutorialPause) ? 0 : 1;
      // Only the player pause toggles the audio low-pass; TutorialPause leaves audio alone.
      AudioManager.Instance.SetLowPass(value);
    }
  }
  public bool TutorialPause
  {
    get { return _tutorialPause; }
    set
    {
      _tutorialPause = value;
      Time.timeScale = (_pause || _tutorialPause) ? 0 : 1;
    }
  }
  public bool InHeaven
  {
    get { return _inHeaven; }
    set
    {
      if (_inHeaven == value)
        return;
      _inHeaven = value;
      if (!_inHeaven)
      {
        // Leaving heaven raises life to at least MinLifeAfterHeaven at once, before the
        // half-second delay below.
        Life = Mathf.Max(Life, MinLifeAfterHeaven);
      }
      HeavenFade.gameObject.SetActive(true);
      HeavenFade.SetTrigger("Play");
      // The world swap runs 0.5 s after the fade starts, and the lambda reads _inHeaven at that
      // moment rather than the value that was assigned.
      Timer.New(0.5f, () =>
      {
        if (_inHeaven)
        {
          AudioManager.Instance.Play("Heaven");
          Player.Instance.GetComponent<Animator>().SetTrigger("HeavenStarted");
          // DisableHeaven sets InHeaven back to false after HeavenTime seconds.
          StartCoroutine(DisableHeaven());
        }
        else
        {
          Player.Instance.GetComponent<Animator>().SetTrigger("HeavenEnded");
          Heaven.Instance.RemoveAllDropedCoins();
          Player.Instance.Shielded = true;
        }

        World.Instance.gameObject.SetActive(!_inHeaven);
        _heavenWorld.SetActive(_inHeaven);
        // The magnet trigger is touched only when the HeavenMagnet skill is unlocked.
        if (Skills.FindWithName("HeavenMagnet").Unlocked)
        {
          _heavenMagnetTrigger.enabled = _inHeaven;
        }
        _snow.SetActive(!_inHeaven);
      });

    }
  }
  public bool HasTorchSlow
  {
    get
    {
      // True while the burn rate equals the slow-torch rate, meaning a torch slow is active; with
      // the defaults that is LifeBurnScale 0.5.
      return Util.NearZero(TorchSlowValue - LifeBurnScale);
    }
  }
  public bool HasUnlimitSlow
  {
    get
    {
      // True when life does not burn at all.
      return Util.NearZero(LifeBurnScale);
    }
  }
  public float NormalizedScore2xTimer
  {
    get { return _score2xTimer / Score2xTime; }
  }
  public float NormalizedTorchSlowTimer
  {
    get { return TorchSlowTimer / TorchSlowTime; }
  }

  public float Life
  {
    get { return _life; }
    set
    {
      // With LifeChangeEnable off, as in the tutorial world, assignments are ignored entirely,
      // including the UI updates.
      if (LifeChangeEnable)
      {
        // Only the top is clamped; life can drop below 0, which gameUpdate treats as death.
        _life = Mathf.Min(value, MaxLife);
        _lifeAlarm.enabled = _lifeAlarm2.enabled = _life <= MinLife;
        // The bar is red at or below MinLife whatever else is active, light blue during a torch
        // slow and white otherwise.
        if (_life <= MinLife)
        {
          _torchBar.color = _torchBarBurn.color = Color.red;
        }
        else if (HasTorchSlow)
        {
          _torchBar.color = _torchBarBurn.color = new Color(0, 0.6f, 1, 1);
        }
        else
        {
          _torchBar.color = _torchBarBurn.color = Color.white;
        }
      }
    }
  }
  public bool ShieldOnMinLife
  {
    get; private set;
  }

  void Awake()
  {
    // Set in Awake so other scripts' Start methods can already use Instance and Skills.
    Instance = this;
    Score = 0;
    Coin = 0;
    Skills = Resources.Load<SkillCollection>("Skills");
    SpriteShader2 = Resources.Load<Material>("SpriteShader2");
  }

  IEnumerator Start()
  {
    _heavenWorld = GameObject.Find("HeavenWorld");
    _heavenWorld.SetActive(false);

    // The tutorial world is used when forced or until the tutorial is passed; it turns off life
    // changes, double jump, movement input, the pause button and dying.
    bool tutorialWorld = ForceTutorial || !SaveData.TutorialPassed;

    GameObject.Find("TutorialWorld").SetActive(tutorialWorld);
    GameObject.Find("GameWorld").SetActive(!tutorialWorld);
    Player.Instance.DoubleJumpEnabled =
    GameManager.Instance.LifeChangeEnable =
    GameInput.MovementEnabled = !tutorialWorld;
    GameObject.Find("Pause").GetComponent<Button>().interactable = !tutorialWorld;
    CanDie = !tutorialWorld;
    TutorialWorld.Instance.TutorialPanel.SetActive(tutorialWorld);

    Pause = false;
    TutorialPause = false;
    GameInput.Start();
    ShieldOnMinLife = Skills.FindWithName("LastStand").Unlocked;

    Skill torchBar1 = Skills.FindWithName("TorchBar1");
    Skill torchBar2 = Skills.FindWithName("TorchBar2");
    Skill torchBar3 = Skills.FindWithName("TorchBar3");
    // The highest unlocked torch-bar tier sets MaxLife; with none unlocked the inspector value
    // stays.
    if (torchBar3.Unlocked)
      MaxLife = torchBar3.Value;
    else if (torchBar2.Unlocked)
      MaxLife = torchBar2.Value;
    else if (torchBar1.Unlocked)
      MaxLife = torchBar1.Value;
    // Written to the field because the Life setter touches _lifeAlarm and the bar images, which
    // are only looked up below.
    _life = MaxLife;
    _lifeAlarm = GameObject.Find("TorchBar").GetComponent<ImageColorAlarm>();
    _lifeAlarm2 = GameObject.Find("TorchBarBurn").GetComponent<ImageColorAlarm>();
    _heavenMagnetTrigger = Player.Instance.transform.Find("HeavenMagnet").GetComponent<CircleCollider2D>();

    Skill slowTorch = Skills.FindWithName("SlowTorch");
    if (slowTorch.Unlocked)
    {
      TorchSlowValue = slowTorch.Value;
    }

    Skill lifeSaverPlus = Skills.FindWithName("LifeSaverPlus");
    if (lifeSaverPlus.Unlocked)
    {
      MaxLifeSaver = (int)lifeSaverPlus.Value;
    }

    _torchDataID = Shader.PropertyToID("_TorchData");
    _snow = GameObject.Find("Snow");
    _currentUpdate = gameUpdate;
    _torchBar = GameObject.Find("TorchBar").GetComponent<Image>();
    _torchBarBurn = GameObject.Find("TorchBarBurn").GetComponent<Image>();

    Application.targetFrameRate = 50;

    // Every hazard hit resets the kill streak through onCollisionWithHazard.
    OnHitHazard += onCollisionWithHazard;


    // set dynamic difficalty
    if (isOnGoodPerformance(2))
    {
      // Difficulty gets +20 if the last two games were rated 2, or -20 if the last three were
      // rated 0; the division, in-app buff and score submission terms are then added on top.
      DynamicDifficalty += 20;
    }
    else if (isOnBadPerformance(3))
    {
      DynamicDifficalty -= 20;
    }
    DynamicDifficalty += DivisionDifficalty[SaveData.DivisionPosition - 1];

    if (SaveData.InAppBuff)
    {
      // The in-app buff lowers difficulty for one game only, since the saved flag is cleared here.
      DynamicDifficalty -= InAppBuff;
      SaveData.InAppBuff = false;
    }
    if (SubmitScoreThisGame)
    {
      DynamicDifficalty += SubmitDifficalty;
    }

    // Mission setup and the train sound wait until the end of the first frame.
    yield return new WaitForEndOfFrame();

    if (!tutorialWorld)
    {
      MissionManager.Instance.Init();
    }

    AudioManager.Instance.Play("Train");
  }

  void Update()
  {
    Vector3 v = Player.Instance.transform.position;
    _torchData.x = v.x;
    _torchData.y = v.y;
    _torchData.z = DarknessRadius;
    // w eases 10% per frame toward the Remap of Life over 0..MaxLife onto
    // MinLifeSize..MaxLifeSize, so torch size changes are smoothed rather than instant.
    _torchData.w = Mathf.Lerp(_torchData.w, Util.Remap(Life, 0, MaxLife, MinLifeSize, MaxLifeSize), 0.1f);
    Shader.SetGlobalVector(_torchDataID, _torchData);

    _currentUpdate();
  }

  void gameUpdate()
  {
    // handle input
    GameInput.Update();

    if (!InHeaven)
    {
      // Burn per frame is deltaTime times LifeBurnScale, cut to 30% at or below MinLife; at 50 fps
      // with scale 1 that is 0.02 per frame, so 1 per second, then 0.3 per second once low.
      float lifeAmount = Time.deltaTime * LifeBurnScale * (Life > MinLife ? 1 : 0.3f);
      // With LastStand unlocked, the frame that would cross below MinLife grants a shield first.
      if (ShieldOnMinLife &&
          Life > MinLife &&
          Life - lifeAmount < MinLife)
      {
        Player.Instance.Shielded = true;
      }
      Life -= lifeAmount;
    }

    _scoreTimer += Time.deltaTime;
    // Score ticks each quarter second: defaults give 4 points a second, or 8 while Score2x is 2.
    // The timer resets to 0, so any time past 0.25 s is dropped.
    if (_scoreTimer >= 0.25f)
    {
      Score += ScorePerQuarterSecond * Score2x;
      _scoreTimer = 0;
    }

    if (HasTorchSlow)
    {
      TorchSlowTimer += Time.deltaTime;
      // On expiry the burn rate returns to 1, and the bar turns white unless life is low, where it
      // stays red.
      if (TorchSlowTimer > TorchSlowTime)
      {
        OnSlowTorchFinished();
        LifeBurnScale = 1;
        Player.Instance.PlayerSprite.color = Color.white;
        if (Life > MinLife)
        {
          _torchBar.color = _torchBarBurn.color = Color.white;
        }
      }
    }
    if (Score2x != 1)
    {
      _score2xTimer += Time.deltaTime;
      if (_score2xTimer > Score2xTime)
      {
        OnScore2xFinished();
        Score2x = 1;
        _score2xTimer = 0;
      }
      MissionManager.Instance.StayInScore2X(Time.deltaTime);
    }

    // A stored life saver refills life to LifeSaverValue instead of ending the run; only with none
    // left and CanDie set does lost run.
    if (!InHeaven && Life <= 0)
    {
      if (LifeSaverCount > 0)
      {
        LifeSaverCount--;
        Life = LifeSaverValue;
      }
      else if (CanDie)
      {
        lost();
      }
    }
  }

  void gameEndUpdate()
  {

  }

  public void Revive()
  {
    // Full life, the play routine and time are restored, and chunk contents are cleared before
    // OnRevive fires.
    _life = MaxLife;
    _currentUpdate = gameUpdate;
    GameEnded = false;
    Pause = false;
    GameLostEffect.gameObject.SetActive(false);
    World.Instance.ClearChunksContent();
    OnRevive();
  }

  public void ApplyKillScore()
  {

    // Each kill in a streak is worth one more base: with KillScoreBase 10 the first kill gives 10,
    // the second 20, the third 30.
    int score = KillScoreBase * (KillCounter + 1);
    Score += score;
    var t = Instantiate(ScoreTextPrefab, Player.Instance.transform.position, Quaternion.identity);
    t.GetComponent<TextMesh>().text = "+ " + score;
    KillCounter++;
  }

  void onCollisionWithHazard()
  {
    KillCounter = 0;
  }

  void lost()
  {
    // The empty routine stops burning, scoring and the death check, and Pause stops time; only
    // OnLost is raised here, not GameOver.
    _currentUpdate = gameEndUpdate;
    GameEnded = true;
    AudioManager.Instance.Play("GameOver");
    Pause = true;
    OnLost();
  }

  public void GameOver()
  {
    GameLostEffect.gameObject.SetActive(true);
    GameLostEffect.SetTrigger("Play");

    if (Score > SaveData.BestScore)
    {
      SaveData.BestScore = (int)Score;
      NewHighScore = true;
    }

    //  add body insurance ratio
    Skill bodyInsurance = Skills.FindWithName("BodyInsurance");
    if (bodyInsurance.Unlocked)
    {
      // Adds a truncated percentage of the run's coins: 50 coins with Value 20 gives 50 + 10 = 60.
      Coin += (int)(Coin * (bodyInsurance.Value / 100f));
    }
    Shop.AddCoins(Coin);

    // Rates the game 2, 1 or 0 against the best score. With best 1000 and margin 0.2, marginScore
    // is 800: 900 rates 2, 300 (under MinScoreForBadPerformance 400) rates 0, and 600 rates 1.
    // With a best of 0 no rating is stored.
    float margin = SaveData.BestScore * PerformanceMargin;
    if (SaveData.BestScore > margin)
    {
      int marginScore = SaveData.BestScore - (int)margin;
      if (Score > marginScore)
        addPlayerPerformance(2);
      else if (Score < MinScoreForBadPerformance && Score < marginScore)
        addPlayerPerformance(0);
      else
        addPlayerPerformance(1);
    }

    OnGameOver();

    if (SubmitScoreThisGame)
    {
      SaveData.SubmitScoreAccum += Score;
      SubmitScoreThisGame = false;
    }
  }

  IEnumerator DisableHeaven()
  {
    yield return new WaitForSeconds(HeavenTime);
    InHeaven = false;

  }

  public void SlowTorchCollected()
  {
    if (Life > MinLife)
    {
      _torchBar.color = _torchBarBurn.color
                       = new Color(0, 0.6f, 1, 1);
    }
  }

  void OnDestroy()
  {
    // Drops every subscriber so handlers on other objects are no longer held by this manager.
    OnRevive = null;
    OnLost = null;
    OnGameOver = null;
    OnLifeSaverValueChanged = null;
    OnScore2xFinished = null;
    OnSlowTorchFinished = null;
    OnPickUpCollected = null;
    OnHitHazard = null;
  }
  void addPlayerPerformance(int perf)
  {
    // Ratings are a string of digits, newest last, trimmed to the last 20, so a 21st rating
    // removes the oldest character.
    string s = SaveData.PlayerPerformance;
    s += perf;
    if (s.Length > 20)
    {
      s = s.Remove(0, s.Length - 20);
    }
    SaveData.PlayerPerformance = s;
  }

  float getAveragePlayerPerformance()
  {
    string s = SaveData.PlayerPerformance;
    // With no history the middle rating 1 is returned; otherwise the mean of the digits.
    if (s.Length == 0) return 1;

    float ave = 0;
    for (int i = 0; i < s.Length; i++)
    {
      ave += float.Parse(s[i].ToString());
    }
    ave /= s.Length;
    return ave;
  }
  public static bool isOnGoodPerformance(int numGames)
  {
    string s = SaveData.PlayerPerformance;
    // True only if the last numGames ratings are all 2; with fewer ratings stored it returns
    // false.
    int begin = s.Length - numGames;
    if (begin < 0)
      return false;
    for (int i = 0; i < numGames; i++)
    {
      if (s[i + begin] != '2')
        return false;
    }
    return true;
  }
  bool isOnBadPerformance(int numGames)
  {
    string s = SaveData.PlayerPerformance;
    // Same check as isOnGoodPerformance, but for ratings of 0.
    int begin = s.Length - numGames;
    if (begin < 0)
      return false;
    for (int i = 0; i < numGames; i++)
    {
      if (s[i + begin] != '0')
        return false;
    }
    return true;
  }
}
