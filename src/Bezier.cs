using UnityEngine;

public static class Bezier
{
    /// <summary>
    /// The point at t (0..1) of the Bezier curve over all the given control points (de Casteljau).
    /// </summary>
    public static Vector2 xCurve(float t, Vector2[] points)
    {
        Vector2[] p = (Vector2[])points.Clone();
        for (int n = p.Length - 1; n > 0; n--)
        {
            for (int i = 0; i < n; i++)
            {
                p[i] = p[i] + (p[i + 1] - p[i]) * t;
            }
        }
        return p[0];
    }
}
