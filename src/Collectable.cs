/*
 * Collectable base: name defaults to the transform's name, and SetCollectable does nothing here.
 */
using System;
using UnityEngine;

[Serializable]
public class Collectable : MonoBehaviour
{
    public virtual string GetName()
    {
        return transform.name;
    }

    public virtual void SetCollectable(bool isCollectable)
    {
        
    }
}
