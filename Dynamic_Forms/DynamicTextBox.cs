using System;
using System.Windows.Forms;
using System.Drawing;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using System.Reflection;

namespace Dynamic_Forms
{
    /// <summary>
    /// Text box for a number or string property (or one element of an array property). The text
    /// is converted to the property type on SetValue; an empty box leaves the message's value as
    /// it is.
    /// </summary>
    public class DynamicTextBox : System.Windows.Forms.TextBox, iDynamicControl
    {
        private ulong _minValue;
        private ulong _maxValue;

        public DynamicTextBox(PropertyInfo propertyInfo, Type type, int x, int y, string name, string value, int tabIndex, int? index)
        {
            AutoSize = false;
            Location = new Point(x, y);
            this.Name = name;
            this.Tag = new DynamicTag(propertyInfo, index);
            TabIndex = tabIndex;

            // The width follows the largest value of the type: two hex digits of a byte need less
            // room than a string.
            MinValue = 0;
            MaxValue = ulong.MaxValue;
            MaxWidth = 200;
            if (type == typeof(byte) || type == typeof(sbyte))
            {
                MaxValue = byte.MaxValue;
                MaxWidth = 40;
            }
            else if (type == typeof(ushort) || type == typeof(short))
            {
                MaxValue = ushort.MaxValue;
                MaxWidth = 60;
            }
            else if (type == typeof(uint) || type == typeof(int))
            {
                MaxValue = uint.MaxValue;
                MaxWidth = 100;
            }

            // Obtain the settings from the Message class.
            MessageDataAttribute[] attributeArray = propertyInfo.GetCustomAttributes(typeof(MessageDataAttribute), false) as MessageDataAttribute[];
            if (attributeArray != null && attributeArray.Length > 0)
            {
                if (attributeArray[0].Max != 0)
                {
                    MinValue = attributeArray[0].Min;
                    MaxValue = attributeArray[0].Max;
                }
                if (value == null && attributeArray[0].DefaultValue != null)
                {
                    value = attributeArray[0].DefaultValue.ToString();
                }
            }

            if (value != null)
            {
                this.Text = value;
            }
        }

        #region Properties

        /// <summary>
        /// Location of the control.
        /// </summary>
        public Point Dynamic_Location
        {
            get { return this.Location; }
            set { this.Location = value; }
        }

        public void SetValue(iBaseMessage msg)
        {
            DynamicTag tag = Tag as DynamicTag;
            if (this.Text.Trim().Length > 0)
            {
                DynamicControl.SetValue(msg, tag.PropertyInfo, this.Text.Trim(), tag.Index);
            }
        }

        /// <summary>
        /// Width of the text box.
        /// </summary>
        public int MaxWidth
        {
            get { return Size.Width; }
            set { Size = new Size(value, 21); }
        }

        public ulong MinValue
        {
            get { return _minValue; }
            set { _minValue = value; }
        }

        public ulong MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Add this control to the parents container
        /// </summary>
        /// <param name="form"></param>
        public void AddControl(Form form)
        {
            form.Controls.Add(this);
        }

        #endregion
    }
}
