// A data asset holding a named list of items, loaded from Resources
using System.Collections.Generic;
using UnityEngine;

public class CollectionBase<T> : ScriptableObject where T : ICollectionItem
{
    [SerializeField]
    List<T> Items = new List<T>();

    public int Count
    {
        get { return Items.Count; }
    }

    public T this[int index]
    {
        get { return Items[index]; }
    }

    public T FindWithName(string name)
    {
        return Items.Find(item => item.Name == name);
    }
}
