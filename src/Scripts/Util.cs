// Small math and list helpers
using System.Collections.Generic;
using UnityEngine;

public static class Util
{
    /// <summary>
    /// Linear, unclamped map from [from1, to1] onto [from2, to2]: Remap(5, 0, 10, 100, 200) = 5 /
    /// 10 * 100 + 100 = 150.
    /// </summary>
    public static float Remap(float value, float from1, float to1, float from2, float to2)
    {
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }

    public static bool NearZero(float value)
    {
        return Mathf.Abs(value) < 0.0001f;
    }

    public static Vector2 PerpendicularRight(Vector2 v)
    {
        return new Vector2(v.y, -v.x);
    }

    public static void Shuffle<T>(List<T> list)
    {
        // Fisher–Yates shuffle from the end; the int Random.Range excludes its upper bound, hence
        // i + 1, so an item may stay in place.
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T t = list[i];
            list[i] = list[j];
            list[j] = t;
        }
    }

    public static T Pop<T>(List<T> list)
    {
        T last = list[list.Count - 1];
        list.RemoveAt(list.Count - 1);
        return last;
    }

    public static T RandomChoice<T>(List<T> list)
    {
        return list[Random.Range(0, list.Count)];
    }

    public static T RandomWeightedChoice<T>(IList<T> items) where T : IWeightable
    {
        float total = 0;
        for (int i = 0; i < items.Count; i++)
        {
            total += items[i].GetWeight();
        }
        float r = Random.Range(0, total);
        // Subtracts weights until r goes negative. The untested last item also takes r == total,
        // which the float Random.Range can return. With weights 1 and 3 and r = 2.5, r is 1.5
        // after the first item, so the last item is chosen.
        for (int i = 0; i < items.Count - 1; i++)
        {
            r -= items[i].GetWeight();
            if (r < 0)
            {
                return items[i];
            }
        }
        return items[items.Count - 1];
    }
}
