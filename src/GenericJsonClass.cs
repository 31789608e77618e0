using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public abstract class GenericJsonClass<T, TStorage> : UnityEngine.ISerializationCallbackReceiver
{
    protected GenericJsonClass() { }
    public static string FileExtension { get; }
    public static T Load(string path) { throw new System.NotImplementedException(); }
    public virtual void OnAfterDeserialize() { throw new System.NotImplementedException(); }
    public virtual void OnBeforeSerialize() { throw new System.NotImplementedException(); }
    public void Save(string path) { throw new System.NotImplementedException(); }
}
