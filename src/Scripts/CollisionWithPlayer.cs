// Calls OnCollisionWithPlayer when the player's own collider (not its magnet triggers) enters this trigger
using UnityEngine;

public abstract class CollisionWithPlayer : MonoBehaviour
{
    public abstract void OnCollisionWithPlayer();

    protected void OnTriggerEnter2D(Collider2D other)
    {
        if (Player.Instance && other.gameObject == Player.Instance.gameObject)
        {
            OnCollisionWithPlayer();
        }
    }
}
