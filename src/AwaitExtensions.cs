using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class AwaitExtensions
{
    public static Task Catch(this Task task, Action<Exception> handler) { throw new System.NotImplementedException(); }
    public static TaskAwaiter GetAwaiter(this AsyncOperation op) { throw new System.NotImplementedException(); }
    public static Task Then(this Task task, Action<Task> continuation) { throw new System.NotImplementedException(); }
    public static Task Then<TIn>(this Task<TIn> task, Action<Task<TIn>> continuation) { throw new System.NotImplementedException(); }
    public static Task<TOut> Then<TIn, TOut>(this Task<TIn> task, Func<Task<TIn>, TOut> continuation) { throw new System.NotImplementedException(); }
    public static Task<TOut> Then<TOut>(this Task task, Func<Task, TOut> continuation) { throw new System.NotImplementedException(); }
    public static void WrapErrors(this Task task) { throw new System.NotImplementedException(); }
}
