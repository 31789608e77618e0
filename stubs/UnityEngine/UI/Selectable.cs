// Stand-in for UnityEngine.UI.Selectable
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A control that can hold the selection and passes it on along its navigation.</summary>
    public class Selectable : UnityEngine.EventSystems.UIBehaviour, UnityEngine.EventSystems.IMoveHandler, UnityEngine.EventSystems.ISelectHandler, UnityEngine.EventSystems.IDeselectHandler
    {
        // Active and enabled selectables, the candidates of positional navigation.
        private static readonly List<Selectable> enabledSelectables = new List<Selectable>();

        [SerializeField]
        private Navigation m_Navigation = new Navigation { mode = Navigation.Mode.Automatic };
        [SerializeField]
        private ColorBlock m_Colors = new ColorBlock { highlightedColor = new Color(0.9608f, 0.9608f, 0.9608f, 1f) };
        [SerializeField]
        private bool m_Interactable = true;

        public ColorBlock colors { get => m_Colors; set => m_Colors = value; }

        /// <summary>Turning it off while it is selected drops the selection.</summary>
        public bool interactable
        {
            get => m_Interactable;
            set
            {
                if (m_Interactable == value)
                {
                    return;
                }
                m_Interactable = value;
                if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
            }
        }

        public Navigation navigation { get => m_Navigation; set => m_Navigation = value; }

        /// <summary>Its own flag and every enabled CanvasGroup above it (or on it) allow interaction.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            // Every ancestor's groups count here; Unity stops climbing after a group whose
            // ignoreParentGroups is set, so a group below can allow interaction that this stub
            // still blocks.
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            enabledSelectables.Add(this);
        }

        protected override void OnDisable()
        {
            enabledSelectables.Remove(this);
            base.OnDisable();
        }

        // Selection, deselection and hover change only the look, which nothing draws here.
        public virtual void OnDeselect(BaseEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting)
            {
                return;
            }
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnMove(AxisEventData eventData)
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Left:
                    Navigate(eventData, FindSelectableOnLeft());
                    break;
                case MoveDirection.Right:
                    Navigate(eventData, FindSelectableOnRight());
                    break;
                case MoveDirection.Up:
                    Navigate(eventData, FindSelectableOnUp());
                    break;
                case MoveDirection.Down:
                    Navigate(eventData, FindSelectableOnDown());
                    break;
            }
        }

        public virtual Selectable FindSelectableOnLeft() { return FindAlong(m_Navigation.selectOnLeft, Navigation.Mode.Horizontal, -1f, 0f); }
        public virtual Selectable FindSelectableOnRight() { return FindAlong(m_Navigation.selectOnRight, Navigation.Mode.Horizontal, 1f, 0f); }
        public virtual Selectable FindSelectableOnUp() { return FindAlong(m_Navigation.selectOnUp, Navigation.Mode.Vertical, 0f, 1f); }
        public virtual Selectable FindSelectableOnDown() { return FindAlong(m_Navigation.selectOnDown, Navigation.Mode.Vertical, 0f, -1f); }

        private static void Navigate(AxisEventData eventData, Selectable next)
        {
            if (next != null && next.IsActive())
            {
                eventData.selectedObject = next.gameObject;
            }
        }

        private Selectable FindAlong(Selectable explicitTarget, Navigation.Mode axis, float dx, float dy)
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit)
            {
                return explicitTarget;
            }
            return (m_Navigation.mode & axis) != 0 ? FindNearest(dx, dy) : null;
        }

        /// <summary>The interactable selectable ahead in world direction (dx, dy) that is nearest and most
        /// straight ahead: least squared distance over distance along the direction.</summary>
        private Selectable FindNearest(float dx, float dy)
        {
            Vector3 here = transform.position;
            Selectable best = null;
            float bestScore = float.MaxValue;
            foreach (Selectable other in enabledSelectables)
            {
                if (other == this || other.navigation.mode == Navigation.Mode.None || !other.IsInteractable())
                {
                    continue;
                }
                Vector3 there = other.transform.position;
                float x = there.x - here.x, y = there.y - here.y, z = there.z - here.z;
                // Positions are transform pivots and the direction is a fixed world axis; Unity
                // turns the direction by the object's rotation and measures from the edge of its
                // own rect to the centres of the other rects.
                float ahead = x * dx + y * dy;
                if (ahead <= 0f)
                {
                    continue;
                }
                float score = (x * x + y * y + z * z) / ahead;
                if (score < bestScore)
                {
                    bestScore = score;
                    best = other;
                }
            }
            return best;
        }
    }
}
