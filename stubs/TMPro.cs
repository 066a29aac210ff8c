// Stand-in for TextMesh Pro (TMPro): texts that keep their string, colour and visible characters, and an input field.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextOverflowModes { Overflow = 0, Page = 5 }

    /// <summary>Filled when read: lines are not wrapped, so only the page count is laid out.</summary>
    public class TMP_TextInfo
    {
        public int pageCount = 1;
    }

    public class TMP_Text : Graphic
    {
        [SerializeField] string m_text = "";
        public string text { get => m_text; set => m_text = value; }
        public float alpha { get => color.a; set { var c = color; c.a = value; color = c; } }
        [field: SerializeField] public bool autoSizeTextContainer { get; set; }
        [field: SerializeField] public int maxVisibleCharacters { get; set; } = 99999;
        [field: SerializeField] public int pageToDisplay { get; set; } = 1;
        [field: SerializeField] public float fontSize { get; set; } = 36;
        [field: SerializeField] public TextOverflowModes overflowMode { get; set; }
        readonly TMP_TextInfo info = new TMP_TextInfo();

        /// <summary>In Page mode a page holds as many lines (ends of line or &lt;br&gt;) of fontSize as the rect is high.</summary>
        public TMP_TextInfo textInfo
        {
            get
            {
                int lines = Regex.Split((text ?? "").TrimEnd('\n'), "\n|<br>").Length, perPage = Math.Max(1, (int)(rectTransform.sizeDelta.y / fontSize));
                info.pageCount = overflowMode == TextOverflowModes.Page ? (lines + perPage - 1) / perPage : 1;
                return info;
            }
        }

        /// <summary>Puts the number into each {0} or {0:format} of the format, as string.Format would.</summary>
        public void SetText(string format, float arg0)
            => text = Regex.Replace(format ?? "", @"\{0(?::([^}]*))?\}",
                m => arg0.ToString(m.Groups[1].Success ? m.Groups[1].Value : null, CultureInfo.InvariantCulture));
    }

    public class TextMeshPro : TMP_Text { }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [field: SerializeField] public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        [SerializeField] string m_Text = "";

        /// <summary>A change fires onValueChanged.</summary>
        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (value == m_Text) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }


        public void ActivateInputField() { }
    }
}
