/*
 * Shows the portrait parent and hides the landscape one when the screen is taller than wide, and
 * the reverse otherwise. It rechecks every frame, in edit mode as well, and switches only on a
 * change.
 */
using UnityEngine;

[ExecuteAlways]
[RequireComponent(typeof(RectTransform))]
public class OrientationSwitch : MonoBehaviour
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
        // The comparison is strict, so a square screen such as 1080 by 1080 counts as landscape.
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
        disable.gameObject.SetActive(false);
    }
}
