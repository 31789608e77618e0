/*
 * Each frame, in LateUpdate, copies the main camera's background colour onto the Image on this
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ApplyCameraBackgroundColor : MonoBehaviour
{
    Image image;

    private void Awake()
    {
        image = GetComponent<Image>();
    }

    private void LateUpdate()
    {
        image.color = Camera.main.backgroundColor;
    }
}
