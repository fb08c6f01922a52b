/*
 * A hazard that also fires its animator's OnHit trigger on player contact.
 */
using UnityEngine;

public class Fly : Hazard
{
    public override void OnCollisionWithPlayer()
    {
        base.OnCollisionWithPlayer();

        GetComponent<Animator>().SetTrigger("OnHit");
    }
}
