/*
 * Builds and draws a flat ring mesh in the local XY plane. It has an inner band from Radius to
 * Radius+Fade and an outer band out to Radius+Fade+Size, with UV y running 0, 0.75 and 1 across
 * the three edges. The mesh is rebuilt on Start and while selected in the editor, and is submitted
 * for drawing every Update. The last instance to wake is kept in Instance.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class VisibilityFX : MonoBehaviour
{
    public int Segments = 12;
    public float Radius = 4f; // Radius of the visibility area.
    public float Fade = 1f; // Radius of the fading part.
    public float Size = 5f; // Radius of the outer part.
    public static VisibilityFX Instance;
    public Material Material;

    private Mesh _mesh;

    public void UpdateMesh()
    {
        if (!_mesh)
        {
            _mesh = new Mesh();
        }

        _mesh.Clear();

        // With 12 segments, each spoke is 30 degrees from the next.
        float segmentAngle = Mathf.PI * 2 / Segments;
        Vector3[] vertices = new Vector3[Segments * 3];
        Vector2[] uv = new Vector2[Segments * 3];
        float currentAngle = 0;
        for (int i = 0; i < Segments; ++i)
        {
            // The direction starts straight up (0,1) and turns toward +x; the Vector2 becomes a
            // Vector3 with z 0.
            Vector2 dir = new Vector2(Mathf.Sin(currentAngle), Mathf.Cos(currentAngle));
            // Spoke i stores its inner, fade-end and outer vertices at i*3+0, i*3+1 and i*3+2.
            vertices[i * 3 + 0] = dir * Radius;
            vertices[i * 3 + 1] = dir * (Radius + Fade);
            vertices[i * 3 + 2] = dir * (Radius + Fade + Size);
            uv[i * 3 + 0] = Vector2.zero;
            uv[i * 3 + 1] = Vector2.up * 0.75f;
            uv[i * 3 + 2] = Vector2.up;
            currentAngle += segmentAngle;
        }

        // Each segment needs two quads, or four triangles, which makes twelve indices.
        List<int> indices = new List<int>(Segments * 12);
        int last = Segments - 1;
        for (int i = 0; i < last; ++i)
        {
            // Spoke i+1 starts at i*3+3, so for i=0 the inner quad is 0,1,4 and 0,4,3.
            indices.Add(i * 3 + 0);
            indices.Add(i * 3 + 1);
            indices.Add(i * 3 + 4);
            indices.Add(i * 3 + 0);
            indices.Add(i * 3 + 4);
            indices.Add(i * 3 + 3);
            indices.Add(i * 3 + 1);
            indices.Add(i * 3 + 2);
            indices.Add(i * 3 + 5);
            indices.Add(i * 3 + 1);
            indices.Add(i * 3 + 5);
            indices.Add(i * 3 + 4);
        }
        // The closing segment joins the last spoke back to spoke 0 (vertices 0, 1 and 2),
        // completing the ring.
        indices.Add(last * 3 + 0);
        indices.Add(last * 3 + 1);
        indices.Add(1);
        indices.Add(last * 3 + 0);
        indices.Add(1);
        indices.Add(0);
        indices.Add(last * 3 + 1);
        indices.Add(last * 3 + 2);
        indices.Add(2);
        indices.Add(last * 3 + 1);
        indices.Add(2);
        indices.Add(1);

        _mesh.vertices = vertices;
        _mesh.SetIndices(indices.ToArray(), MeshTopology.Triangles, 0);
        _mesh.uv = uv;
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        UpdateMesh();
    }

    void Update()
    {
        // DrawMesh draws for a single frame only, so it is reissued every Update.
        Graphics.DrawMesh(_mesh, transform.localToWorldMatrix, Material, gameObject.layer);
    }

    void OnDrawGizmosSelected()
    {
        // Rebuilding here lets changes to the radii or Segments show while the object is selected
        // in the editor.
        UpdateMesh();
    }
}
