/*
 * Spins its RectTransform about the z axis at Speed degrees per second; scaling by deltaTime keeps
 * the rate the same at any frame rate.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class RotateConstantly : MonoBehaviour
{
    public float Speed = 10f;

    private RectTransform m_transform;

    void Start()
    {
        m_transform = (RectTransform)transform;
    }

    void Update()
    {
        var angles = m_transform.localEulerAngles;
        angles.z += Time.deltaTime * Speed;
        m_transform.localEulerAngles = angles;
    }
}
