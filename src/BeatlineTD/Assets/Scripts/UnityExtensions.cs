/*
 * Shrink insets a rect by size on every side, so (0,0,10,10) shrunk by 2 becomes (2,2,6,6). X0Z
 * lays a Vector2 onto the XZ plane with y set to 0.
 */
using UnityEngine;

public static class UnityExtensions
{
    public static Rect Shrink(this Rect rect, float size)
    {
        var doubleSize = size * 2;
        var newRect = new Rect(rect.x + size, rect.y + size, rect.width - doubleSize, rect.height - doubleSize);
        return newRect;
    }

    public static Vector3 X0Z(this Vector2 vec)
    {
        return new Vector3(vec.x, 0, vec.y);
    }
}
