/*
 * On player contact, starts the linked hazard and destroys this trigger so it fires once.
 */
using UnityEngine;

public class WolfTrigger : CollisionWithPlayer
{
    public HazardFollowPath Hazard;

    public override void OnCollisionWithPlayer()
    {
        Hazard.Play();
        Destroy(gameObject);
    }
}
