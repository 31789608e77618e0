// Stand-in for the AsyncAwaitUtil helper library's AwaitExtensions (await on Unity objects, task error logging)
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine;

public static class AwaitExtensions
{
    /// <summary>Fire and forget: an exception the task ends with goes to the log instead of being lost.</summary>
    public static async void WrapErrors(this Task task)
    {
        try
        {
            await task;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>Completes when the operation's completed event fires, or at once if it is done.</summary>
    public static TaskAwaiter GetAwaiter(this AsyncOperation op)
    {
        if (op.isDone)
            return Task.CompletedTask.GetAwaiter();
        var done = new TaskCompletionSource<bool>();
        op.completed += _ => done.TrySetResult(true);
        return ((Task)done.Task).GetAwaiter();
    }
}
