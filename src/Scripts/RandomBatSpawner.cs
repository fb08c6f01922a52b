/*
 * Runs an endless loop that waits a random delay, rolls whether the current stage spawns bats, and
 * if so spawns a randomly chosen pattern one bat at a time. Each character of a pattern's Types
 * string picks a line or curve bat. That bat's PathedBat path is computed from the paired start
 * and end transforms. Instance is assigned in Awake, so the last spawner awakened is the one it
 * holds. Gizmos draw the start and end segments in the editor.
 */
using System.Collections;
using UnityEngine;

public class RandomBatSpawner : MonoBehaviour
{
    public static RandomBatSpawner Instance;
    public GameObject BatPrefab;
    public float SpawnDelayMin;
    public float SpawnDelayMax;
    public Transform CurveStartA;
    public Transform CurveStartB;
    public Transform CurveEndA;
    public Transform CurveEndB;
    public Transform LineStartA;
    public Transform LineStartB;
    public Transform LineEndA;
    public Transform LineEndB;

    void Awake()
    {
        Instance = this;
    }

    IEnumerator Start()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(SpawnDelayMin, SpawnDelayMax));
            // In heaven nothing spawns, but the loop keeps waiting and checking again.
            if (GameManager.Instance.InHeaven) continue;
            var stage = World.Instance.CurrentStage;
            var dd = Mathf.Max(GameManager.Instance.DynamicDifficalty, 0);
            // Spawn chance in percent: the stage probability plus non-negative dynamic difficulty
            // passed through Util.Remap from 0–100 into 0–50, then clamped to 0–100.
            var calc = stage.BatGenerateProbability + Util.Remap(dd, 0, 100, 0, 50);
            var sp = Mathf.Clamp(calc, 0, 100);
            // The int overload returns 0 to 99, so a chance of 30 passes for 30 of the 100 values.
            var rand = Random.Range(0, 100);
            if (rand >= sp) continue;
            if (stage.BatSpawnPattern.Count == 0) continue;
            var pattern = stage.BatSpawnPattern[Random.Range(0, stage.BatSpawnPattern.Count)];
            for (int i = 0; i < pattern.Types.Length; i++)
            {
                if (pattern.Types[i] == 'l')
                {
                    SpawnLineBat();
                }
                else if (pattern.Types[i] == 'c')
                {
                    SpawnCurveBat();
                }
                // The pattern's Delay follows every character, including characters that are
                // neither 'l' nor 'c'.
                yield return new WaitForSeconds(pattern.Delay);
            }
        }
    }

    public void SpawnCurveBat()
    {
        // The bat starts at (100,100,100) until CalcCurvePath receives the two start points and
        // two end points.
        var obj = Instantiate(BatPrefab, Vector3.one * 100f, Quaternion.identity);
        var pathedBat = obj.GetComponent<PathedBat>();
        pathedBat.CalcCurvePath(CurveStartA.position, CurveStartB.position, CurveEndA.position, CurveEndB.position);
    }

    public void SpawnLineBat()
    {
        var obj = Instantiate(BatPrefab, Vector3.one * 100f, Quaternion.identity);
        var pathedBat = obj.GetComponent<PathedBat>();
        pathedBat.CalcLinePath(LineStartA.position, LineStartB.position, LineEndA.position, LineEndB.position);
    }

    void OnDrawGizmos()
    {
        if (CurveStartA && CurveStartB && CurveEndA && CurveEndB)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawLine(CurveStartA.position, CurveStartB.position);
            Gizmos.color = Color.red;
            Gizmos.DrawLine(CurveEndA.position, CurveEndB.position);
            // Line gizmos appear only when all four curve transforms and all four line transforms
            // are set.
            if (!LineStartA || !LineStartB || !LineEndA || !LineEndB) return;
            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(LineEndA.position, LineEndB.position);
            Gizmos.color = Color.magenta;
            Gizmos.DrawLine(LineStartA.position, LineStartB.position);
        }
    }
}

[System.Serializable]
public struct BatSpawnPattern
{
    /// <summary>
    /// Characters other than 'l' and 'c' spawn nothing but still wait Delay.
    /// </summary>
    public string Types;
    public float Delay;

    public BatSpawnPattern(string types, float delay)
    {
        Types = types;
        Delay = delay;
    }
}
