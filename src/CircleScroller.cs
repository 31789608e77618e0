/*
 * Pushes Colors into the Image material's colour array on enable or from the inspector button, and
 * sends the unscaled time every frame.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class CircleScroller : MonoBehaviour
{
    public Color[] Colors = new Color[8];
    public float Wipe;

    private void OnEnable()
    {
        FlushColors();
    }

    [Button]
    private void FlushColors()
    {
        GetComponent<Image>().material.SetColorArray("_Colors", Colors);
    }

    private void Update()
    {
        // Unscaled time keeps the shader moving while timeScale is zero.
        GetComponent<Image>().material.SetFloat("_TTime", Time.unscaledTime);
    }
}
