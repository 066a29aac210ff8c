// Stand-in for NaughtyAttributes: Inspector attributes, no effect outside the editor.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public class BoxGroupAttribute : Attribute
    {
        public string Name { get; }

        public BoxGroupAttribute(string name = "")
        {
            Name = name;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public string Text { get; }

        public ButtonAttribute(string text = null)
        {
            Text = text;
        }
    }
}
