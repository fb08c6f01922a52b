// Base of scripts that cache their Transform in a field they (or others) may set
using UnityEngine;

public class ScriptBase : MonoBehaviour
{
    [HideInInspector]
    public new Transform transform;

    protected virtual void Awake()
    {
        transform = base.transform;
    }
}
