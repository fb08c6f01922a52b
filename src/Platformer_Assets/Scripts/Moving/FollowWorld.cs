/*
 * Keeps this object's transform in the World's following list from Start until it is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class FollowWorld : MonoBehaviour
{
    void Start()
    {
        World.Instance.WorldFollowingObjects.Add(transform);
    }

    private void OnDestroy()
    {
        World.Instance.WorldFollowingObjects.Remove(transform);
    }
}
