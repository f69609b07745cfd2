/*
 * MonoBehaviour keeping MyClass items in a plain List and in a MyGenericList for the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Verduras : MonoBehaviour
{
    public List<MyClass> myClassUnityList = new List<MyClass>();

    [SerializeField]
    public MyGenericList<MyClass> classGenericList = new MyGenericList<MyClass>();
}
