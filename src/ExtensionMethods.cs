using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public static class ExtensionMethods
{
    /// <summary>
    /// The value wrapped into [0, length): length wraps to 0 and -1 to the last index. 0 if length
    /// is not positive.
    /// </summary>
    public static int Wrap(this int value, int length)
    {
        if (length <= 0)
        {
            return 0;
        }
        int wrapped = value % length;
        return wrapped < 0 ? wrapped + length : wrapped;
    }

    /// <summary>
    /// Snaps the transform's position onto the integer grid.
    /// </summary>
    public static void RoundPosition(this Transform transform)
    {
        Vector3 position = transform.position;
        position.RoundPosition();
        transform.position = position;
    }

    /// <summary>
    /// Snaps the vector onto the integer grid in place.
    /// </summary>
    public static void RoundPosition(ref this Vector3 position)
    {
        position.x = (float)Math.Round(position.x);
        position.y = (float)Math.Round(position.y);
        position.z = (float)Math.Round(position.z);
    }

    /// <summary>
    /// Sorts the objects by the distance of their initial position in the level to the given
    /// position. Reads no engine objects, so it can run on a worker thread.
    /// </summary>
    public static void SortByDistanceToPosition(this List<LevelObject> levelObjects, Vector3 position, bool ascending)
    {
        levelObjects.Sort((a, b) =>
        {
            float distanceA = (a.InitialLocalPositionInLevel - position).sqrMagnitude;
            float distanceB = (b.InitialLocalPositionInLevel - position).sqrMagnitude;
            return ascending ? distanceA.CompareTo(distanceB) : distanceB.CompareTo(distanceA);
        });
    }

    /// <summary>
    /// Calls the action after the delay in scaled seconds, as a coroutine of the behaviour.
    /// </summary>
    public static Coroutine Invoke(this MonoBehaviour behaviour, Action action, float delay)
    {
        return behaviour.StartCoroutine(InvokeAfterDelay(action, delay));
    }

    static IEnumerator InvokeAfterDelay(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action();
    }

    /// <summary>
    /// Seconds since 1970-01-01 UTC.
    /// </summary>
    public static long GetEpochSeconds(this DateTime time)
    {
        return new DateTimeOffset(time.ToUniversalTime()).ToUnixTimeSeconds();
    }

    // Continuations run on the main thread, since they touch engine objects.
    public static Task Then(this Task task, Action<Task> continuation)
    {
        return task.ContinueWith(continuation, TaskScheduler.FromCurrentSynchronizationContext());
    }

    public static Task<TResult> Then<TResult>(this Task task, Func<Task, TResult> continuation)
    {
        return task.ContinueWith(continuation, TaskScheduler.FromCurrentSynchronizationContext());
    }

    public static Task Then<T>(this Task<T> task, Action<Task<T>> continuation)
    {
        return task.ContinueWith(continuation, TaskScheduler.FromCurrentSynchronizationContext());
    }

    public static Task<TResult> Then<T, TResult>(this Task<T> task, Func<Task<T>, TResult> continuation)
    {
        return task.ContinueWith(continuation, TaskScheduler.FromCurrentSynchronizationContext());
    }

    /// <summary>
    /// Calls onError on the main thread with the exception if the task fails.
    /// </summary>
    public static Task Catch(this Task task, Action<Exception> onError)
    {
        return task.ContinueWith(t =>
        {
            if (t.IsFaulted)
            {
                onError(t.Exception.InnerException);
            }
        }, TaskScheduler.FromCurrentSynchronizationContext());
    }
}
