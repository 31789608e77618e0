/*
 * Copies followTransform's world position onto this object every frame.
 */
using UnityEngine;

public class FollowTransform : MonoBehaviour
{
    public Transform followTransform;

    private void Update()
    {
        transform.position = followTransform.position;
    }
}
