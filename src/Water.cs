/*
 * Assigns the renderer a random texture from Textures at start.
 */
using UnityEngine;

public class Water : MonoBehaviour
{
    public Texture[] Textures;

    void Start()
    {
        GetComponent<Renderer>().material.mainTexture = Textures[Random.Range(0, Textures.Length)];
    }
}
