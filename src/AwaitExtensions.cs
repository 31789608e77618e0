using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine;

// Temporary: the third-party AwaitExtensions comes with stubs/AsyncAwaitUtil; delete this file then.
public static class AwaitExtensions
{
    public static TaskAwaiter GetAwaiter(this AsyncOperation op) { throw new System.NotImplementedException(); }
    public static void WrapErrors(this Task task) { throw new System.NotImplementedException(); }
}
