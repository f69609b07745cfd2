using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An asset that holds the objects of type T alive at run time; each is held once.
/// </summary>
public class RuntimeCollection<T> : ScriptableObject
{
    public List<T> Items = new List<T>();

    public void Add(T item)
    {
        if (!Items.Contains(item))
        {
            Items.Add(item);
        }
    }

    public void Remove(T item)
    {
        Items.Remove(item);
    }
}
