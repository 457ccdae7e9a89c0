/*
 * Holds one named, described option whose value falls back to its default when unset, plus an
 * input kind whose descriptions name an editor control.
 */
using System;
using System.ComponentModel;

namespace MiveZa.CodeGenerator
{
    [Serializable]
    [DefaultProperty("Name")]
    public class OutputOption
    {
        public OutputOption()
        {
        }

        private string _val;

        public string DefaultValue { get; set; }

        public string Name { get; set; }  = "option";
        public string Description { get; set; }
        public InputType InputType { get; set; }

        public bool Required { get; set; }

        /// <summary>
        /// Hidden from property-grid browsing.
        /// </summary>
        [Browsable(false)]
        public string Value
        {
            get
            {
                // An empty string counts as unset, so assigning "" makes the getter return
                // DefaultValue rather than a blank.
                if (string.IsNullOrEmpty(_val))
                {
                    return DefaultValue;
                }

                return _val;
            }
            set { _val = value; }
        }
    }

    public enum InputType
    {
        [Description("TextBox")] Text = 0,
        [Description("MultiLine TextBox")] TextArea,
        [Description("DateTimePicker")] Date
    }
}
