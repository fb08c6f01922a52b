// A pickup: applies its type to the run when the player takes it
using UnityEngine;

public class PickUp : CollisionWithPlayer
{
  /// <summary>
  /// A lerp factor per second, not a distance per second.
  /// </summary>
  const float MagnetSpeed = 10;

  public PickUpType Type = PickUpType.Coin;
  public float Value; // torch life; 0 takes the type's default
  [HideInInspector]
  public bool UseMagnet;

  void Update()
  {
    if (UseMagnet)
    {
      // Each frame covers 10 × deltaTime of the remaining distance. At 60 fps that is about a
      // sixth, so the coin eases in.
      transform.position = Vector3.Lerp(transform.position, Player.Instance.transform.position,
                                        MagnetSpeed * Time.deltaTime);
    }
  }

  public override void OnCollisionWithPlayer()
  {
    GameManager game = GameManager.Instance;
    MissionManager missions = MissionManager.Instance;
    switch (Type)
    {
      case PickUpType.Coin:
        // Coins per pickup follow the badge: badge 0 gives 1, badge 3 or later gives 4.
        game.Coin += missions.CurrentCoinBadgeBuff;
        missions.CoinCollected();
        break;
      case PickUpType.ScoreAdd:
        game.Score += missions.CurrentScoreAddBadgeBuff;
        missions.ScoreAddCollected();
        break;
      case PickUpType.ScoreAdd2:
        // ScoreAdd2 and ScoreAdd3 multiply the badge value. At badge 0, ScoreAdd3 adds 10 × 3 =
        // 30.
        game.Score += missions.CurrentScoreAddBadgeBuff * 2;
        missions.ScoreAdd2Collected();
        break;
      case PickUpType.ScoreAdd3:
        game.Score += missions.CurrentScoreAddBadgeBuff * 3;
        missions.ScoreAdd3Collected();
        break;
      case PickUpType.Torch:
        // A Value of 0 falls back to the type default: Torch adds 5, but with Value 7 it adds 7.
        game.Life += Value > 0 ? Value : 5;
        missions.TorchCollected();
        break;
      case PickUpType.Torch2:
        game.Life += Value > 0 ? Value : 10;
        missions.Torch2Collected();
        break;
      case PickUpType.Torch3:
        game.Life += Value > 0 ? Value : 20;
        missions.Torch3Collected();
        break;
      case PickUpType.Score2X:
        game.Score2x = 2;
        missions.Score2XCollected();
        break;
      case PickUpType.Shield:
        Player.Instance.Shielded = true;
        missions.ShieldCollected();
        break;
      case PickUpType.Magnet:
        Magnet.Instance.EnableMagnet();
        missions.MagnetCollected();
        break;
      case PickUpType.TorchSlow:
        // Sets the burn scale to the slow value and restarts the slow timer from zero.
        game.LifeBurnScale = game.TorchSlowValue;
        game.TorchSlowTimer = 0;
        game.SlowTorchCollected();
        Player.Instance.PlayerSprite.color = new Color(0, 0.6f, 1, 1);
        missions.TorchSlowCollected();
        break;
      case PickUpType.TorchUnlimit:
        // When HasUnlimitSlow is set, any earlier "TorchUnlimit" timer is removed before a new one
        // starts under the same name. When the timer fires, burn goes back to 1 only if
        // HasUnlimitSlow is still set.
        if (game.HasUnlimitSlow)
          Timer.Remove("TorchUnlimit");
        game.LifeBurnScale = 0;
        Timer.New("TorchUnlimit", game.TorchSlowTime, false, () =>
        {
          if (game.HasUnlimitSlow)
            game.LifeBurnScale = 1;
        });
        missions.TorchUnlimitCollected();
        break;
      case PickUpType.LifeSaver:
        game.LifeSaverCount++;
        break;
      case PickUpType.Heaven:
        game.InHeaven = true;
        break;
    }
    // Every type reaches this line, including LifeSaver and Heaven, which have no mission hook.
    // The pickup destroys itself last.
    game.OnPickUpCollected(Type);
    // Coins play "Coin"; every other type plays "PickUp".
    AudioManager.Instance.Play(Type == PickUpType.Coin ? "Coin" : "PickUp");
    Destroy(gameObject);
  }
}
