/*
 * Fades child sprites as the stage advances: alpha is 1 minus the normalized stage progress.
 */
using UnityEngine;

public class HazardPattern : MonoBehaviour
{
  void Start()
  {
    SpriteRenderer[] srs = GetComponentsInChildren<SpriteRenderer>();
    for (int i = 0; i < srs.Length; i++)
    {
      var c = srs[i].color;
      c.a = 1 - World.Instance.NormalizedStageProgress;
      srs[i].color = c;
    }
  }
}
