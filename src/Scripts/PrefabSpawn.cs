using UnityEngine;

// No more manual clone and clear inspector make. Just add to empty game object and set what to spawn.
// Adds obvious gizmos in editor to see what you're going to create.
[ExecuteInEditMode]
public class PrefabSpawn : MonoBehaviour
{
    public GameObject Prefab;

    GameObject _lastPrefab;
    GameObject _obj;

    void Start()
    {
        if (Application.isPlaying)
        {
            var t = transform;
            Instantiate(Prefab, t.position, t.rotation)
                .transform.parent = t.parent;
            Destroy(gameObject);
        }
    }

    void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            if (_obj)
            {
                _obj.transform.position = transform.position;
                _obj.transform.rotation = transform.rotation;
            }
            if (_lastPrefab != Prefab || _obj == null)
            {
                if (_obj)
                {
                    DestroyImmediate(_obj);
                }
                if (Prefab)
                {
                    _obj = Instantiate(Prefab, transform.position, transform.rotation);
                    _obj.hideFlags = HideFlags.HideAndDontSave;
                }
            }
            _lastPrefab = Prefab;
        }
    }

    void OnDisable()
    {
        if (!Application.isPlaying)
        {
            if (_obj)
            {
                DestroyImmediate(_obj);
            }
        }
    }
}
