// Stand-in for the Spline package: a Catmull-Rom spline through its control points, for t from 0 to 1.
using System.Collections.Generic;
using UnityEngine;

public class Spline : MonoBehaviour
{
    public List<Vector3> points = new List<Vector3>();

    public Vector3 GetPositionOnSpline(float t)
    {
        int n = points.Count - 1;
        float s = Mathf.Clamp01(t) * n, u;
        int i = Mathf.Min((int)s, n - 1);
        u = s - i;
        Vector3 p0 = points[Mathf.Max(i - 1, 0)], p1 = points[i], p2 = points[i + 1], p3 = points[Mathf.Min(i + 2, n)];
        return 0.5f * (2 * p1 + (p2 - p0) * u + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (u * u) + (3 * p1 - p0 - 3 * p2 + p3) * (u * u * u));
    }

    /// <summary>The t of the closest point: a coarse search along the whole spline, narrowed once per iteration.</summary>
    public float GetClosestPoint(Vector3 position, int iterations)
    {
        int steps = 10 * (points.Count - 1);
        float best = 0, bestDistance = float.MaxValue, from = 0, to = 1;
        for (int k = 0; k <= iterations; k++)
        {
            float step = (to - from) / steps;
            for (int i = 0; i <= steps; i++)
            {
                float t = from + i * step, d = (GetPositionOnSpline(t) - position).sqrMagnitude;
                if (d < bestDistance) { bestDistance = d; best = t; }
            }
            from = Mathf.Max(0, best - step);
            to = Mathf.Min(1, best + step);
        }
        return best;
    }

    public Vector3 GetShortestConnection(Vector3 position, int iterations) => GetPositionOnSpline(GetClosestPoint(position, iterations)) - position;
}
