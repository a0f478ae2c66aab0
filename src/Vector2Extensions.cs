using UnityEngine;

public static class Vector2Extensions
{
    /// <summary>
    /// Turns the vector counter-clockwise by the given degrees.
    /// </summary>
    public static Vector2 Rotate(this Vector2 v, float degrees)
    {
        double rad = degrees * System.Math.PI / 180.0;
        float cos = (float)System.Math.Cos(rad);
        float sin = (float)System.Math.Sin(rad);
        return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
    }
}
