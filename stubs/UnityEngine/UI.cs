// Stand-in for Unity's UI (UnityEngine.UI) and its event interfaces (UnityEngine.EventSystems).
// Positions are screen pixels; the Player sends the pointer events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour { }

    /// <summary>
    /// No onClick event exists here, unlike Unity's Button.
    /// </summary>
    public class Button : Selectable { }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// The value is neither clamped nor announced here, unlike Unity's Slider, which keeps it
        /// between minValue and maxValue and calls onValueChanged.
        /// </summary>
        public float value;
    }

    public class ToggleGroup : Behaviour
    {
        public IEnumerable<Toggle> ActiveToggles() =>
            Engine.Scene().SelectMany(g => g.GetComponents<Toggle>()).Where(t => t.group == this && t.isOn).ToList();
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent
        {
            readonly List<Action<bool>> listeners = new List<Action<bool>>();
            public void AddListener(Action<bool> call) => listeners.Add(call);
            internal void Invoke(bool value) => listeners.ForEach(l => l(value));
        }

        public ToggleGroup group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        // Setting it calls the listeners; in a group, turning one on turns the others off.
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (value && group != null)
                    foreach (var other in group.ActiveToggles())
                        if (other != this) other.isOn = false;
                onValueChanged.Invoke(value);
            }
        }

        // A click on the group's one toggle that is on leaves it on.
        public void OnPointerClick(PointerEventData eventData)
        {
            if (group == null || !isOn) isOn = !isOn;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
