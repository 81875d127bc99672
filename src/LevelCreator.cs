using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays the track along the spline: walls above and below it, widthCurve apart, and the gates, made from the prefabs
/// of the current portal look. rings holds each gate's ring (the gate prefab's last child) in track order; only the
/// next ring's gate is shown, and RopeSwingGame shows the one after as each is passed.
/// </summary>
public class LevelCreator : BaseSceneManager<LevelCreator>
{
    // One prefab per portal look, for each kind of gate.
    public List<GameObject> plainGates;
    public List<GameObject> greenGates;
    public List<GameObject> switcherGates;
    public List<GameObject> travellingGates;
    public GameObject wallPrefab;
    public Material wallMaterial;
    public List<Color> colors;
    public int colorScheme;
    public AnimationCurve widthCurve;
    // The kinds of gate in track order, repeated: P plain, G green x2, S switcher, T travelling.
    public string pattern = "PPPGGGGGTPS";
    // Spline positions (0 to 1): the first gate, the step between gates and between wall pieces, and the end of the first stretch.
    public float firstGate = 0.03f;
    public float gateStep = 0.02f;
    public float wallStep = 0.005f;
    public float firstStretch = 0.85f;
    public List<GameObject> rings = new List<GameObject>();
    private int gateCount;
    private int wallCount;

    private void Start()
    {
        wallMaterial.SetColor("_Color", colors[colorScheme]);
        Build(firstStretch);
    }

    /// <summary>
    /// Lays the next stretch, to the spline's end.
    /// </summary>
    public void Generate()
    {
        Build(1f);
    }

    public void NewColors()
    {
        colorScheme = (colorScheme + 1) % colors.Count;
        wallMaterial.SetColor("_Color", colors[colorScheme]);
    }

    private void Build(float to)
    {
        Spline spline = RopeSwingGame.Instance.spline;
        float thickness = wallPrefab.transform.localScale.y;
        for (; wallCount * wallStep < to; wallCount++)
        {
            float t = wallCount * wallStep;
            Vector3 from = spline.GetPositionOnSpline(t);
            Vector3 next = spline.GetPositionOnSpline(t + wallStep);
            Vector3 middle = (from + next) / 2;
            float half = widthCurve.Evaluate(t) / 2 + thickness / 2;
            PlaceWall(middle + new Vector3(0, half, 0), next.x - from.x, thickness);
            PlaceWall(middle - new Vector3(0, half, 0), next.x - from.x, thickness);
        }
        for (; firstGate + gateCount * gateStep < to; gateCount++)
        {
            char kind = pattern[gateCount % pattern.Length];
            List<GameObject> prefabs = kind == 'G' ? greenGates : kind == 'S' ? switcherGates : kind == 'T' ? travellingGates : plainGates;
            GameObject gate = Instantiate(prefabs[SkinManager.Instance.currentSkinPortal], spline.GetPositionOnSpline(firstGate + gateCount * gateStep), Quaternion.identity);
            // RopeSwingGame reads a ring's gate and the gate's parent, so gates are kept under the level.
            gate.transform.parent = transform;
            gate.SetActive(rings.Count == 0);
            rings.Add(gate.transform.GetChild(gate.transform.childCount - 1).gameObject);
        }
        // A wall across the track between its last two gates ends it: a run dies there, so the last ring is never retired.
        if (to >= 1)
        {
            float end = firstGate + (gateCount - 1.5f) * gateStep;
            PlaceWall(spline.GetPositionOnSpline(end), thickness, widthCurve.Evaluate(end) + 2 * thickness);
        }
    }

    private void PlaceWall(Vector3 position, float width, float height)
    {
        GameObject wall = Instantiate(wallPrefab, position, Quaternion.identity);
        wall.transform.localScale = new Vector3(width, height, 1);
    }
}
