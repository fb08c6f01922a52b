/*
 * Builds two meshes from the sibling Path and draws them every frame with Graphics.DrawMesh: a
 * ground body filled from the path down to -Height, and a thin strip offset sideways along the
 * path. The body pass also writes the PolygonCollider2D outline and adds a kinematic Rigidbody2D
 * if none exists. UpdateMesh rebuilds both on Start and, in the editor, whenever the object is
 * selected, so path edits show at once.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Creates mesh(es) to be rendered instead of SpriteRenderer
/// 
/// Why don't we use SpriteRenderer?
/// It will be slow on thousands of gameobjects
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(PolygonCollider2D))]
[RequireComponent(typeof(Path))]
public class GroundMesh : ScriptBase
{
  // scene data
  public int Subdivisions = 10;
  public Material MainMaterial;
  public float Height = 10;
  public Material StripMaterial;
  public float StripWidth = 0.1f;
  public float StripOffset = 0;
  public float MainUvScale = 1;
  public float StripUvScale = 20;

  // generated information
  [HideInInspector]
  public Mesh MainMesh;
  [HideInInspector]
  public Mesh StripMesh;

  // private
  Path _path;
  PolygonCollider2D _collider;

  void Start()
  {
    UpdateMesh();
  }

  // public
  public void UpdateMesh()
  {
    createMainMesh();
    createStripMesh();
  }

  // internal logic
  void createMainMesh()
  {
    // The mesh is reused and cleared, so each rebuild keeps the same Mesh object.
    if (!MainMesh) MainMesh = new Mesh();
    MainMesh.Clear();

    _path = GetComponent<Path>();
    transform = GetComponent<Transform>();
    _path.transform = transform;
    _path.IsLoop = false;

    _collider = GetComponent<PolygonCollider2D>();
    if (!GetComponent<Rigidbody2D>())
    {
      gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
    }

    // Vertex 2i is the path point and 2i+1 the point below it at y = -Height; UVs are local
    // positions times MainUvScale, so the texture tiles by position.
    Vector3[] vertices = new Vector3[Subdivisions * 2];
    Vector2[] uvs = new Vector2[Subdivisions * 2];
    // The collider takes the Subdivisions top points followed by 10 bottom points.
    Vector2[] colvertices = new Vector2[(Subdivisions) + 10];


    for (int i = 0; i < Subdivisions; i++)
    {
      // n runs 0..1, so the first and last samples land on the path ends; with Subdivisions below
      // 2 this divides by zero.
      float n = i / (Subdivisions - 1f);
      Vector2 p = _path.SamplePositionNormalized(n) - (Vector2)transform.position;
      vertices[i * 2] = p;
      uvs[i * 2] = p * MainUvScale;

      colvertices[i] = p;

      p.y = -Height;
      vertices[i * 2 + 1] = p;
      uvs[i * 2 + 1] = p * MainUvScale;
    }

    int len = colvertices.Length;
    // Filled from the end backwards: the last slot gets sample 0 and slot Subdivisions gets sample
    // 1, so the outline runs along the top and then back along the bottom.
    for (int i = 0; i < 10; i++)
    {
      colvertices[len - (i + 1)] = _path.SamplePositionNormalized(i / 9f) - (Vector2)transform.position;
      colvertices[len - (i + 1)].y =
      colvertices[colvertices.Length - 2].y = -Height;
    }

    List<int> tri = new List<int>(Subdivisions * 6);
    // Two triangles per quad between samples i and i+1; Subdivisions 10 gives 20 vertices, 9 quads
    // and 54 indices.
    for (int i = 0; i < Subdivisions - 1; i++)
    {
      tri.Add(i * 2 + 1);
      tri.Add(i * 2 + 0);
      tri.Add(i * 2 + 2);

      tri.Add(i * 2 + 3);
      tri.Add(i * 2 + 1);
      tri.Add(i * 2 + 2);
    }

    MainMesh.vertices = vertices;
    MainMesh.SetIndices(tri.ToArray(), MeshTopology.Triangles, 0);
    MainMesh.uv = uvs;
    _collider.points = colvertices;
    MainMesh.RecalculateBounds();
  }

  void createStripMesh()
  {
    if (!StripMesh) StripMesh = new Mesh();
    StripMesh.Clear();

    _path = GetComponent<Path>();
    transform = GetComponent<Transform>();
    _path.IsLoop = false;

    Vector3[] vertices = new Vector3[Subdivisions * 2];
    Vector2[] uvs = new Vector2[Subdivisions * 2];

    for (int i = 0; i < Subdivisions; i++)
    {
      float n = i / (Subdivisions - 1f);
      // The side direction comes from the path tangent, estimated by sampling 0.01 either side of
      // n and turned by Util.PerpendicularRight.
      Vector2 add = Util.PerpendicularRight(_path.SamplePositionNormalized(n - 0.01f) - _path.SamplePositionNormalized(n + 0.01f)).normalized;
      Vector2 p = _path.SamplePositionNormalized(n) - (Vector2)transform.position;
      p += add * StripOffset;
      vertices[i * 2 + 1] = p;
      uvs[i * 2 + 1] = new Vector2(n * StripUvScale, 0.05f);

      // The outer edge lies StripWidth beyond the inner edge at StripOffset and sits 0.1 toward
      // -z; v runs from 0.05 inside to 0.9 outside, and u repeats StripUvScale times along the
      // path.
      p += add * StripWidth;
      vertices[i * 2] = new Vector3(p.x, p.y, -0.1f);
      uvs[i * 2] = new Vector2(n * StripUvScale, 0.9f);
    }

    List<int> tri = new List<int>(Subdivisions * 6);
    for (int i = 0; i < Subdivisions - 1; i++)
    {
      tri.Add(i * 2 + 1);
      tri.Add(i * 2 + 0);
      tri.Add(i * 2 + 2);

      tri.Add(i * 2 + 3);
      tri.Add(i * 2 + 1);
      tri.Add(i * 2 + 2);
    }

    StripMesh.vertices = vertices;
    StripMesh.SetIndices(tri.ToArray(), MeshTopology.Triangles, 0);
    StripMesh.uv = uvs;
    StripMesh.RecalculateBounds();
  }

  void Update()
  {
    Graphics.DrawMesh(MainMesh, transform.localToWorldMatrix, MainMaterial, gameObject.layer);
    Graphics.DrawMesh(StripMesh, transform.localToWorldMatrix, StripMaterial, gameObject.layer);
  }

  void OnDrawGizmosSelected()
  {
    UpdateMesh();
  }
}
