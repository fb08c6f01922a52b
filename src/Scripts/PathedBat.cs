// A bat flying its own path between random points of a start and an end segment
using UnityEngine;

public class PathedBat : HazardFollowPath
{
  public float CurveDip = 2;

  public void CalcCurvePath(Vector3 startA, Vector3 startB, Vector3 endA, Vector3 endB)
  {
    Vector2 start = Vector3.Lerp(startA, startB, Random.Range(0f, 1f));
    Vector2 end = Vector3.Lerp(endA, endB, Random.Range(0f, 1f));
    Vector2 middle = (start + end) * 0.5f - new Vector2(0, CurveDip);
    createPath(start, middle, end);
    Path.SetNodeRightTangent(0, start + (middle - start) * 0.5f);
    Path.SetNodeRightTangent(1, middle + (end - start) * 0.25f);
    Path.SetNodeRightTangent(2, end + (end - middle) * 0.5f);
    Play();
  }

  public void CalcLinePath(Vector3 startA, Vector3 startB, Vector3 endA, Vector3 endB)
  {
    Vector2 start = Vector3.Lerp(startA, startB, Random.Range(0f, 1f));
    Vector2 end = Vector3.Lerp(endA, endB, Random.Range(0f, 1f));
    createPath(start, end);
    Path.SetNodeRightTangent(0, start + (end - start) * 0.33f);
    Path.SetNodeRightTangent(1, end + (end - start) * 0.33f);
    Play();
  }

  // the path stays in the world while the bat flies along it
  void createPath(params Vector2[] points)
  {
    Loop = false;
    Path = new GameObject("BatPath").AddComponent<Path>();
    foreach (Vector2 p in points)
      Path.AddNode(p);
  }

  public override void Stop()
  {
    base.Stop();
    Destroy(gameObject);
  }

  void OnDestroy()
  {
    if (Path)
      Destroy(Path.gameObject);
  }
}
