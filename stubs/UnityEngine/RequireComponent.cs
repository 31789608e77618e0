// Stand-in for UnityEngine.RequireComponent
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : System.Attribute
    {
        /// <summary>
        /// The type is dropped here, so nothing adds the required component, unlike Unity, which
        /// adds it along with this one.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }
}
