// A chunk prefab's root: End marks where the next chunk starts
using UnityEngine;

public class ChunkObject : MonoBehaviour
{
    public Transform End;
}
