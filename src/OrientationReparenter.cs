/*
 * Moves this RectTransform under the portrait or landscape parent, depending on whether the screen
 * is taller than wide. It activates the chosen parent and deactivates the other, checking every
 * frame in edit mode too and acting only when the orientation flips.
 */
using UnityEngine;

[ExecuteAlways]
[RequireComponent(typeof(RectTransform))]
public class OrientationReparenter : MonoBehaviour
{
    public RectTransform LandscapeParent;
    public RectTransform PortraitParent;

    private bool m_portrait;

    private void OnEnable()
    {
        m_portrait = Screen.width < Screen.height;
        UpdateOrientation();
    }

    private void Update()
    {
        bool portrait = Screen.width < Screen.height;

        if (portrait != m_portrait)
        {
            m_portrait = portrait;
            UpdateOrientation();
        }
    }

    private void UpdateOrientation()
    {
        if (!PortraitParent || !LandscapeParent) { return; }

        RectTransform enable = m_portrait ? PortraitParent : LandscapeParent;
        RectTransform disable = !m_portrait ? PortraitParent : LandscapeParent;

        enable.gameObject.SetActive(true);
        // With worldPositionStays false the local layout values are kept relative to the new
        // parent.
        this.transform.SetParent(enable, false);

        disable.gameObject.SetActive(false);
    }
}
