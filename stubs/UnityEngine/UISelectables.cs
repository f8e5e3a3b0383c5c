// Stand-in for UnityEngine.UI's controls: Selectable, Button, Toggle and Slider. They keep their
// values and raise their events as Unity does: a click on an interactable button, a toggle or slider
// value that changes (a click on an interactable toggle switches it).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        /// <summary>
        /// Only the flag counts here; Unity also returns false when an enclosing CanvasGroup blocks
        /// interaction.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>
        /// Any pointer button clicks here, as in Toggle's handler below; Unity acts only on the
        /// left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        bool on = true;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke(on);
                }
            }
        }

        /// <summary>A tap on an interactable toggle switches it.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        float min;
        float max = 1f;
        float current;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public bool wholeNumbers { get; set; }

        public float minValue
        {
            get { return min; }
            set { min = value; Set(current); }
        }

        public float maxValue
        {
            get { return max; }
            set { max = value; Set(current); }
        }

        public float value
        {
            get { return wholeNumbers ? Mathf.Round(current) : current; }
            set { Set(value); }
        }

        void Set(float input)
        {
            float v = min <= max ? Mathf.Clamp(input, min, max) : Mathf.Clamp(input, max, min);
            if (wholeNumbers)
            {
                v = Mathf.Round(v);
            }
            if (current != v)
            {
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
