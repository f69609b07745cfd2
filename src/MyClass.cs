/*
 * Serializable data class edited in Unity's inspector, with a default id of 0 and a VerduraType
 * value, plus a serializable List subclass.
 */
using System;
using System.Collections.Generic;
using Dalvovo.Utils;
using UnityEngine;

[Serializable]
public class MyClass
{
    public enum VerduraType
    {
        berenjena,
        calabacin
    }
    
    public MyClass()
    {
        Id = 0;
    }

    [ReadOnly]
    public string name;

    [SerializeField]
    private int id;
    /// <summary>
    /// The setter is private, so code outside the class can read Id but cannot set it.
    /// </summary>
    public int Id { get => id; private set => id = value; }
    // Only allow private setting

    [SerializeField]
    private MyClass.VerduraType verdType= MyClass.VerduraType.berenjena;
    public MyClass.VerduraType VerdType{
    get { return verdType; }
    set { verdType = value; }
    }

    /// <summary>
    /// Sets name to the name of the enum member, e.g. VerduraType.calabacin gives "calabacin".
    /// </summary>
    private void onSerializedPropertyChange(){
    name= verdType.ToString();
    }
    
}

/// <summary>
/// Elements stored through the List&lt;T&gt; base are separate from the items field.
/// </summary>
[Serializable]
public class  MyGenericList<T> : List<T>    
{ 
    [SerializeField]
    public List<T> items;
}
