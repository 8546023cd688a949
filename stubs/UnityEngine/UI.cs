// Stand-in for the engine's UI: UnityEngine.UI (Graphic, Image, RawImage, Selectable with its
// navigation, Button, Toggle, Slider) and RectTransform and CanvasGroup. Nothing is drawn:
// components keep their values; Button/Toggle/Slider act on submit, click and move events.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>anchoredPosition is the local position's x and y (anchors at the parent's centre).</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>Centred on the pivot, sizeDelta wide and high.</summary>
        public Rect rect => new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y);
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }
        public RectTransform rectTransform => GetComponent<RectTransform>();
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        private float m_FillAmount = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class RawImage : MaskableGraphic { }

    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    public class Selectable : MonoBehaviour, IMoveHandler, ISelectHandler, IDeselectHandler
    {
        private static readonly List<Selectable> s_Selectables = new List<Selectable>();

        public Navigation navigation { get; set; } = Navigation.defaultNavigation;
        public bool interactable { get; set; } = true;

        public virtual bool IsInteractable() => interactable;
        public bool IsActive() => isActiveAndEnabled;

        protected virtual void OnEnable() { if (!s_Selectables.Contains(this)) s_Selectables.Add(this); }
        protected virtual void OnDisable() => s_Selectables.Remove(this);

        public virtual void Select()
        {
            if (EventSystem.current != null && !EventSystem.current.alreadySelecting)
                EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }

        public virtual void OnMove(AxisEventData eventData)
        {
            var next = eventData.moveDir == MoveDirection.Left ? FindSelectableOnLeft()
                : eventData.moveDir == MoveDirection.Right ? FindSelectableOnRight()
                : eventData.moveDir == MoveDirection.Up ? FindSelectableOnUp()
                : eventData.moveDir == MoveDirection.Down ? FindSelectableOnDown() : null;
            if (next != null && next.IsActive()) eventData.selectedObject = next.gameObject;
        }

        public virtual Selectable FindSelectableOnLeft() => Find(navigation.selectOnLeft, Navigation.Mode.Horizontal, Vector3.left);
        public virtual Selectable FindSelectableOnRight() => Find(navigation.selectOnRight, Navigation.Mode.Horizontal, Vector3.right);
        public virtual Selectable FindSelectableOnUp() => Find(navigation.selectOnUp, Navigation.Mode.Vertical, Vector3.up);
        public virtual Selectable FindSelectableOnDown() => Find(navigation.selectOnDown, Navigation.Mode.Vertical, Vector3.down);

        /// <summary>The explicit target, or else the active interactable Selectable that lies most
        /// nearly in that direction from this one's position.</summary>
        private Selectable Find(Selectable explicitTarget, Navigation.Mode axis, Vector3 direction)
        {
            var mode = navigation.mode;
            if (mode == Navigation.Mode.Explicit) return explicitTarget;
            if (mode != Navigation.Mode.Automatic && mode != axis) return null;
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            foreach (var other in s_Selectables)
            {
                if (other == this || other == null || !other.IsActive() || !other.IsInteractable() || other.navigation.mode == Navigation.Mode.None) continue;
                // Measures between transform positions, whereas Unity measures from this rect's
                // edge toward the other's rect centre.
                Vector3 toOther = other.transform.position - transform.position;
                float dot = Vector3.Dot(direction, toOther);
                if (dot <= 0f) continue;
                float score = dot / toOther.sqrMagnitude;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = other;
                }
            }
            return best;
        }

        internal static void ClearStatics() => s_Selectables.Clear();
    }

    public class Button : Selectable, ISubmitHandler, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnSubmit(BaseEventData eventData) => Press();
        /// <summary>
        /// Any pointer button presses here; Unity's Button ignores all but the left one.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) => Press();

        private void Press()
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, ISubmitHandler, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        private bool m_IsOn;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnSubmit(BaseEventData eventData) => Flip();
        /// <summary>
        /// Any pointer button flips here; Unity's Toggle ignores all but the left one.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) => Flip();

        private void Flip()
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    /// <summary>A left-to-right slider: moving left or right changes the value by one step when
    /// navigation finds nothing on that side (always, with automatic navigation).</summary>
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        private float m_Value, m_MinValue, m_MaxValue = 1f;
        private bool m_WholeNumbers;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value); } }
        public float value { get => m_Value; set => Set(value); }

        private void Set(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = System.MathF.Round(v);
            if (v == m_Value) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }

        private float stepSize => m_WholeNumbers ? 1f : (m_MaxValue - m_MinValue) * 0.1f;

        public override Selectable FindSelectableOnLeft() => navigation.mode == Navigation.Mode.Automatic ? null : base.FindSelectableOnLeft();
        public override Selectable FindSelectableOnRight() => navigation.mode == Navigation.Mode.Automatic ? null : base.FindSelectableOnRight();

        public override void OnMove(AxisEventData eventData)
        {
            if (IsActive() && IsInteractable() && eventData.moveDir == MoveDirection.Left && FindSelectableOnLeft() == null) Set(m_Value - stepSize);
            else if (IsActive() && IsInteractable() && eventData.moveDir == MoveDirection.Right && FindSelectableOnRight() == null) Set(m_Value + stepSize);
            else base.OnMove(eventData);
        }
    }
}
