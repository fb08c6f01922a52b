/*
 * Scrolls a material's texture offset every frame at a constant speed, starting from whatever
 * offset the material already has.
 */
using UnityEngine;

public class UVScroll : MonoBehaviour
{
    public Material Material;
    public string TextureName = "_MainTex";
    public Vector2 ScrollSpeed = Vector2.zero;
    private Vector2 _offset = Vector2.zero;

    void Start()
    {
        if (!Material)
        {
            Material = GetComponent<Renderer>().material;
        }
        // Starting from the current offset keeps any offset set on the material rather than
        // snapping it to zero.
        _offset = Material.GetTextureOffset(TextureName);
    }

    void Update()
    {
        _offset += ScrollSpeed * Time.deltaTime;
        Material.SetTextureOffset(TextureName, _offset);
    }
}
