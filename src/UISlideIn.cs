/*
 * Slides a RectTransform on or off screen along one axis. Visible sets a target of 1 or 0, and
 * Update eases a private scale toward it, placing the anchored position between the off and on
 * coordinates for the chosen direction. The easing uses unscaled time, so it also runs while
 * timeScale is zero.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class UISlideIn : MonoBehaviour
{
    public enum Direction
    {
        Up,
        Down,
        Left,
        Right
    }

    [Sirenix.OdinInspector.InfoBox("Make sure to set the anchor point to the right extreme of the screen!")]
    public Direction SlideDirection;

    public float Margin;

    [ShowInInspector]
    public bool Visible { get => m_visible; set => m_visible = value; }

    private RectTransform m_transform;
    private float m_scale;
    private bool m_visible;

    /// <summary>
    /// On-screen coordinate: Up and Left add the element's own size plus Margin, while Down and
    /// Right use -Margin.
    /// </summary>
    private float TargetOn
    {
        get
        {
            switch (SlideDirection)
            {
                case Direction.Up:
                    return m_transform.rect.height + Margin;
                case Direction.Down:
                    return -Margin;
                case Direction.Left:
                    return m_transform.rect.width + Margin;
                case Direction.Right:
                    return -Margin;
                default:
                    throw new System.Exception("invalid SlideDirection");
            }
        }
    }

    /// <summary>
    /// Mirror of TargetOn: for Up with height 100 and Margin 10, the off position is -10 and the on
    /// position is 110.
    /// </summary>
    private float TargetOff
    {
        get
        {
            switch (SlideDirection)
            {
                case Direction.Up:
                    return -Margin;
                case Direction.Down:
                    return m_transform.rect.height + Margin;
                case Direction.Left:
                    return -Margin;
                case Direction.Right:
                    return m_transform.rect.width + Margin;
                default:
                    throw new System.Exception("invalid SlideDirection");
            }
        }
    }

    private bool AnimateX
    {
        get
        {
            switch (SlideDirection)
            {
                case Direction.Left:
                case Direction.Right:
                    return true;
                default:
                    return false;
            }
        }
    }

    private void Awake()
    {
        m_transform = GetComponent<RectTransform>();
        m_scale = 0;
        m_visible = false;
    }

    private void Update()
    {
        float targetScale = Visible ? 1 : 0;

        // Once the scale has snapped to the target, Update stops writing the position.
        if (m_scale == targetScale) { return; }

        AnimateTowards(targetScale, ref m_scale);

        var pos = m_transform.anchoredPosition;
        // Example: at m_scale 0.5 with off -10 and on 110, the position is 50.
        float p = Mathf.Lerp(TargetOff, TargetOn, m_scale);

        if (AnimateX)
        {
            pos.x = p;
        }
        else
        {
            pos.y = p;
        }

        m_transform.anchoredPosition = pos;
    }

    private static bool AnimateTowards(float target, ref float val)
    {
        // Closes dt times 10 of the remaining gap, so at 60 fps going from 0 toward 1 reaches
        // about 0.167 after the first frame.
        val += (target - val) * Time.unscaledDeltaTime * 10;
        // Snapping within 0.01 lets the exact equality check in Update end the animation.
        bool done = Mathf.Abs(target - val) < 0.01f;
        if (done)
        {
            val = target;
        }
        return done;
    }
}
