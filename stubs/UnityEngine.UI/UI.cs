// Stands in for Unity's uGUI components (UnityEngine.UI) that the game drives: Button, Slider,
// Image, Text and ScrollRect, on minimal versions of their bases. Nothing is drawn; each keeps
// its state, and the members marked "stand-in only" let the host do the event system's part
// (a click, a drag). UI objects are made with a RectTransform (new GameObject(name,
// typeof(RectTransform), ...)), as Unity's are.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        /// <summary>Enabled and on an active GameObject.</summary>
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = string.Empty;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        public virtual bool IsInteractable() => interactable;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        // Listeners added at run time are not copied by Instantiate, as in Unity.
        [System.NonSerialized] ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => _onClick;
            set => _onClick = value;
        }

        /// <summary>Stand-in only: the event system's click. As Unity's Button does, it invokes
        /// onClick only while the button is active and interactable; returns whether it did.</summary>
        public bool Click()
        {
            if (!IsActive() || !IsInteractable()) return false;
            onClick.Invoke();
            return true;
        }
    }

    public class Slider : Selectable
    {
        float _minValue;
        float _maxValue = 1f;
        float _value;

        public float minValue
        {
            get => _minValue;
            set { _minValue = value; _value = Clamp(_value); }
        }

        public float maxValue
        {
            get => _maxValue;
            set { _maxValue = value; _value = Clamp(_value); }
        }

        /// <summary>Always between minValue and maxValue.</summary>
        public virtual float value
        {
            get => _value;
            set => _value = Clamp(value);
        }

        float Clamp(float v) => v < _minValue ? _minValue : v > _maxValue ? _maxValue : v;
    }

    public class ScrollRect : UIBehaviour
    {
        public bool horizontal = true;
        public bool vertical = true;

        /// <summary>0 is the left (bottom) end of the content, 1 the right (top) end.</summary>
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; }

        /// <summary>Stand-in only: how far the content reaches beyond the viewport sideways, in
        /// screen pixels (Unity works it out from the content and viewport rectangles); the scene
        /// sets it.</summary>
        public float scrollableWidth;

        /// <summary>Stand-in only: the event system's drag of a finger by dx pixels across the
        /// list. With horizontal on, the content follows the finger (a drag to the left shows more
        /// of the right), kept within its ends; otherwise nothing moves.</summary>
        public void Drag(float dxPixels)
        {
            if (!horizontal || !IsActive() || scrollableWidth <= 0f) return;
            float p = horizontalNormalizedPosition - dxPixels / scrollableWidth;
            horizontalNormalizedPosition = p < 0f ? 0f : p > 1f ? 1f : p;
        }
    }
}
