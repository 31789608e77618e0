/*
 * Shakes its own transform by a random offset each frame, shrinking linearly from the given
 * strength to zero over the duration, then puts it back where it started; a new shake cancels the
 * running one and restores the rest position before starting.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the camera rig it sits on: random offsets that fade out over the shake's duration.
/// </summary>
public class CameraShake : MonoBehaviour
{
    [Serializable]
    public class ShakeProperties
    {
        public float strength = 0.3f;
        public float duration = 0.4f;
    }

    private Coroutine shakeCoroutine;
    private Vector3 restPosition;

    public void StartShake(ShakeProperties properties)
    {
        if (shakeCoroutine != null)
        {
            StopCoroutine(shakeCoroutine);
            // Restores before restarting, else the new shake would take the offset position as its
            // rest position.
            transform.localPosition = restPosition;
        }
        shakeCoroutine = StartCoroutine(Shake(properties));
    }

    private IEnumerator Shake(ShakeProperties properties)
    {
        restPosition = transform.localPosition;
        float t = 0f;
        while (t < properties.duration)
        {
            // With strength 0.3 and duration 0.4, at t 0.2 each axis offset falls within ±0.15.
            float strength = properties.strength * (1f - t / properties.duration);
            transform.localPosition = restPosition + new Vector3(
                UnityEngine.Random.Range(-strength, strength),
                UnityEngine.Random.Range(-strength, strength),
                UnityEngine.Random.Range(-strength, strength));
            yield return null;
            t += Time.deltaTime;
        }
        transform.localPosition = restPosition;
        shakeCoroutine = null;
    }
}
