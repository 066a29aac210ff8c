// Stand-in for UnityEngine.UI (Unity's UI): graphics keep their colour and sprite; buttons, toggles and sliders hold their state and fire their events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        [field: SerializeField] public Sprite sprite { get; set; }
        [field: SerializeField] public bool preserveAspect { get; set; }
        [field: SerializeField] public bool useSpriteMesh { get; set; }

        /// <summary>Sizes the rect to the sprite's pixels.</summary>
        public void SetNativeSize()
        {
            if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        [field: SerializeField] public bool interactable { get; set; } = true;
        [field: SerializeField] public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white };

        /// <summary>Keyboard focus has nothing to show here.</summary>
        public virtual void Select() { }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [field: SerializeField] public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    /// <summary>
    /// In an active group, turning a toggle on turns the group's other active toggles off, and the
    /// last one on cannot be turned off unless the group allows switch-off.
    /// </summary>
    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [field: SerializeField] public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;

        public ToggleGroup group
        {
            get => m_Group;
            set { m_Group = value; if (value != null) value.Register(this); }
        }

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                bool old = m_IsOn;
                m_IsOn = value;
                if (m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled
                    && (m_IsOn || (!m_Group.allowSwitchOff && !m_Group.AnyOn(this))))
                {
                    m_IsOn = true;
                    m_Group.TurnOffOthers(this);
                }
                if (m_IsOn != old) onValueChanged.Invoke(m_IsOn);
            }
        }

        // Clones keep m_Group without the setter, so they join here.
        void OnEnable() => m_Group?.Register(this);
    }

    public class ToggleGroup : UIBehaviour
    {
        [field: SerializeField] public bool allowSwitchOff { get; set; }
        readonly List<Toggle> toggles = new List<Toggle>();

        internal void Register(Toggle t)
        {
            if (!toggles.Contains(t)) toggles.Add(t);
        }

        List<Toggle> Others(Toggle except)
        {
            toggles.RemoveAll(t => t == null);
            return toggles.FindAll(t => t != except && t.group == this && t.isActiveAndEnabled);
        }

        internal bool AnyOn(Toggle except) => Others(except).Exists(t => t.isOn);

        internal void TurnOffOthers(Toggle on)
        {
            foreach (var t in Others(on)) t.isOn = false;
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [field: SerializeField] public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        [field: SerializeField] public float minValue { get; set; }
        [field: SerializeField] public float maxValue { get; set; } = 1;
        [SerializeField] float m_Value;

        /// <summary>Clamped to minValue..maxValue; a change fires onValueChanged.</summary>
        public float value
        {
            get => m_Value;
            set
            {
                float v = Math.Max(minValue, Math.Min(maxValue, value));
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
