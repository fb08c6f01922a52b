/*
 * Kills the parent hazard when the player touches this object, but only if the KillHazard skill is
 * unlocked.
 */
using UnityEngine;

public class HazardKill : CollisionWithPlayer
{

  static GameObject deathParticle;

  public GameObject Hazard;
  public bool IgnoreKilling = false;

  void Start()
  {
    if (Hazard == null)
      Hazard = transform.parent.gameObject;

    Skill killHazardSkill = GameManager.Instance.Skills.FindWithName("KillHazard");
    if (!killHazardSkill.Unlocked)
    {
      // Without the skill this object removes itself, so the hazard cannot be killed.
      Destroy(gameObject);
    }

    if (deathParticle == null)
    {
      deathParticle = Resources.Load<GameObject>("Prefabs/BatDeathParticle");
    }
  }

  public override void OnCollisionWithPlayer()
  {
    if (IgnoreKilling)
      return;

    // Awards streak score and bounces the player, then turns the hazard into a corpse: its physics
    // and path following are removed, it is pushed 1 unit along z, given a 2.5 downward SimpleMove
    // and destroyed after 5 s.
    GameManager.Instance.ApplyKillScore();

    Instantiate(deathParticle, Hazard.transform.position, Quaternion.identity);

    Player.Instance.Jump();
    Hazard.GetComponentInChildren<Animator>().SetTrigger("Death");
    Destroy(Hazard.GetComponent<Rigidbody2D>());
    Destroy(Hazard.GetComponent<Collider2D>());
    Hazard.transform.Translate(Vector3.forward);
    SimpleMove sm = Hazard.AddComponent<SimpleMove>();
    Destroy(Hazard.GetComponent<HazardFollowPath>());
    // Marks it killed so Hazard ignores later contacts and keeps the streak when it is destroyed.
    Hazard.GetComponent<Hazard>().Killed = true;
    sm.Movement = sm.Movement2 = Vector3.down * 2.5f;
    Destroy(Hazard, 5);



  }
}
