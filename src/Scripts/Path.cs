// A curve of nodes with tangents, sampled as cubic Bezier segments in the GameObject's space
using UnityEngine;
using System.Collections.Generic;

public class Path : ScriptBase
{
  [System.Serializable]
  public class Node
  {
    public Vector2 Position;
    public Vector2 LeftTangent;
    public Vector2 RightTangent;
  }

  public List<Node> Nodes = new List<Node>();
  public bool IsLoop;

  public int NodesCount
  {
    get { return Nodes.Count; }
  }

  int segmentsCount
  {
    get { return IsLoop ? Nodes.Count : Nodes.Count - 1; }
  }

  public void AddNode(Vector2 position)
  {
    Nodes.Add(new Node { Position = position, LeftTangent = position, RightTangent = position });
  }

  public Vector2 GetNodePosition(int i)
  {
    return Nodes[i].Position;
  }

  // the left tangent mirrors the right one around the node
  public void SetNodeRightTangent(int i, Vector2 tangent)
  {
    Node node = Nodes[i];
    node.RightTangent = tangent;
    node.LeftTangent = node.Position * 2 - tangent;
  }

  public void RemoveMedianNodes()
  {
    if (Nodes.Count > 2)
      Nodes.RemoveRange(1, Nodes.Count - 2);
  }

  // f in node units: clamped on open paths, wrapped on loops
  public Vector2 SamplePosition(float f)
  {
    int segments = segmentsCount;
    if (IsLoop)
      f -= Mathf.FloorToInt(f / segments) * segments;
    else
      f = Mathf.Clamp(f, 0, segments);
    int i = Mathf.FloorToInt(f);
    if (i >= segments)
      i = segments - 1;
    float t = f - i;
    float u = 1 - t;
    Node a = Nodes[i];
    Node b = Nodes[(i + 1) % Nodes.Count];
    Vector2 p = a.Position * (u * u * u) + a.RightTangent * (3 * u * u * t) +
                b.LeftTangent * (3 * u * t * t) + b.Position * (t * t * t);
    return (Vector2)transform.position + p;
  }

  public Vector2 SamplePositionNormalized(float n)
  {
    return SamplePosition(Mathf.Clamp01(n) * segmentsCount);
  }
}
