/*
 * Handles a player touching a hazard: unless the player is shielded, it takes Damage from life,
 * then plays a sound chosen by hazard type and clears the shield. It notifies GameManager and
 * MissionManager of the hit and keeps a child HazardKill from also counting the contact as a kill.
 * When a bat is destroyed without being killed, it resets the kill streak.
 */
using UnityEngine;
using System;

public class Hazard : CollisionWithPlayer
{
  static GameObject WaterSplash;
  static int _hitNum = 0;

  public float Damage = 1;
  public HazardType HazardType = HazardType.Bush;
  public bool DisableCollisionOnHit = true;
  [HideInInspector]
  public bool Killed = false;

  void Start()
  {
    var spr = GetComponentInChildren<SpriteRenderer>();
    if (spr)
    {
      spr.sharedMaterial = GameManager.Instance.SpriteShader2;
      spr.color = new Color32(150, 190, 200, 255);
    }

    // Fly hazards always disable collision after a hit and Thunder never does, whatever the
    // inspector says.
    if (HazardType == HazardType.Fly)
    {
      DisableCollisionOnHit = true;
    }
    else if (HazardType == HazardType.Thunder)
    {
      DisableCollisionOnHit = false;
    }
  }

  void OnDestroy()
  {
    // A bat removed without being killed breaks the kill streak.
    if (HazardType == HazardType.Bat && !Killed)
    {
      GameManager.Instance.KillCounter = 0;
      print("BatDied !");
    }
  }

  void genericHitSound()
  {
    if (!Player.Instance.Shielded)
    {
      AudioManager.Instance.Play("Hit" + _hitNum);
      _hitNum++;
      // Unshielded hits cycle through Hit0, Hit1 and Hit2.
      if (_hitNum == 3) _hitNum = 0;
    }
    else
    {
      AudioManager.Instance.Play("HitShielded");
    }
  }

  public override void OnCollisionWithPlayer()
  {
    if (Killed)
    {
      Debug.Log("OnCollisionWithPlayer while hazard is killed !!!");
      return;
    }
    var hazardKill = GetComponentInChildren<HazardKill>();
    if (hazardKill)
    {
      // Stops a child HazardKill from scoring this same contact as a kill.
      hazardKill.IgnoreKilling = true;
    }

    GameManager.Instance.OnHitHazard();
    MissionManager.Instance.OnHitHazard(HazardType);

    // a single hit never takes life from above the minimum to below it
    if (!Player.Instance.Shielded)
    {
      float life = GameManager.Instance.Life - Damage;
      if (GameManager.Instance.Life > GameManager.Instance.MinLife &&
          life < GameManager.Instance.MinLife)
      {
        life = GameManager.Instance.MinLife;
      }

      GameManager.Instance.Life = life;
    }
    if (DisableCollisionOnHit)
    {
      GetComponent<Collider2D>().enabled = false;
    }
    Player.Instance.OnCollisionWithHazard();

    // sounds
    switch (HazardType)
    {
      case HazardType.Water:
        WaterSplash = Resources.Load<GameObject>("Prefabs/WaterSplash");
        Bounds bounds = transform.GetComponent<Renderer>().bounds;
        Vector3 spawnPosition = new Vector3(
            Player.Instance.transform.position.x,
            bounds.max.y,
            transform.position.z
        );
        Instantiate(WaterSplash, spawnPosition, Quaternion.identity);
        // The int overload excludes the upper bound, so this plays HitWater1 or HitWater2.
        AudioManager.Instance.Play("HitWater" + UnityEngine.Random.Range(1, 3));
        break;
      case HazardType.Bat:
        var kill = transform.GetComponentInChildren<HazardKill>();
        genericHitSound();
        if (kill)
          Destroy(kill);
        break;
      case HazardType.Thunder:
        AudioManager.Instance.Play("Thunder");
        break;
      default:
        genericHitSound();
        break;
    }
    // Runs after the sound choice, which reads the shield state; one hit uses up the shield.
    Player.Instance.Shielded = false;
  }
}
