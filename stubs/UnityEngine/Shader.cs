// Stand-in for UnityEngine.Shader
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Global shader values are kept by name (arrays copied, as the GPU upload would); nothing draws them.</summary>
    public sealed class Shader : UnityEngine.Object
    {
        static readonly Dictionary<string, object> s_Globals = new Dictionary<string, object>();

        public static void SetGlobalFloatArray(string name, float[] values) { s_Globals[name] = values.Clone(); }
        public static void SetGlobalFloat(string name, float value) { s_Globals[name] = value; }
        public static void SetGlobalInt(string name, int value) { s_Globals[name] = value; }
        public static void SetGlobalVectorArray(string name, Vector4[] values) { s_Globals[name] = values.Clone(); }
        public static void SetGlobalVector(string name, Vector4 value) { s_Globals[name] = value; }
    }
}
