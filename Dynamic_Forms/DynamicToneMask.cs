using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using System.Reflection;
using PLC_Message_Library;
using PLC_Host_Message_Library;

namespace Dynamic_Forms
{
    /// <summary>
    /// Text box for a tone-mask property; the entered text is passed on as a hex string rather than
    /// parsed into a number here.
    /// </summary>
    public class DynamicToneMask : System.Windows.Forms.TextBox , iDynamicControl
    {

        private ulong _minValue;
        private ulong _maxValue;

        public DynamicToneMask(PropertyInfo propertyInfo, Type type, int x, int y, string name, string value, int tabIndex, int?index)
        {
            AutoSize = false;
            Location = new Point(x, y);
            this.Name = name;
            this.Tag = new DynamicTag(propertyInfo, index);

            // default settings
            MinValue = 0;
            // GetDefaultMaxValue sets MaxWidth to 200 and MaxValue to 0; the attribute below
            // overrides MaxValue when one is present.
            GetDefaultMaxValue(type);

            // Obtain the settings from the Message class.
            MessageDataAttribute[] attributeArray = propertyInfo.GetCustomAttributes(typeof(MessageDataAttribute), false) as MessageDataAttribute[];
            if (attributeArray != null && attributeArray.Length > 0) 
            {
                MinValue = attributeArray[0].Min;
                MaxValue = attributeArray[0].Max;
                // Width stays 200 whether or not the attribute is found, so the Size set below is
                // always 200 by 21.
                MaxWidth = 200;
                if (attributeArray[0].Prompt != null && attributeArray[0].Prompt.Length > 0)
                {
                    // The prompt is only a placeholder text; a non-null value below replaces it.
                    this.Text = attributeArray[0].Prompt;
                }
            }

            // initialize the location and size
            Size = new Size(MaxWidth, 21);
            TabIndex = tabIndex;

            if (value != null)
            {
                // prompt value?
                this.Text = value.ToString();
            }
            else if (propertyInfo.PropertyType == typeof(System.String))
            {
                // A string property with no value starts from this fixed mask text; other property
                // types start empty unless a prompt was set.
                this.Text = "0x17 24 FF FF FF FF 0F 00 00 00 00 00 00 00";
            }
            
            // The tag is assigned again with the same contents; SetValue reads PropertyInfo and
            // Index from it.
            this.Tag = new DynamicTag(propertyInfo, index);
        }

        private ulong GetDefaultMaxValue(Type type)
        {
            // force the size of the dynamic textbox (mask) to its default width...don't care about data type.
            MaxWidth = 200;

            // Given our protocol, what is the maximum value...indepent of data type
            MaxValue = 0x00;

            return MaxValue;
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

    
        /// <summary>
        /// Setting the value of the iBaseMessage with the dynamic control value.
        /// May need clarification as to the purpose of this function.
        /// </summary>
        /// <param name="msg"></param>
        public void SetValue(iBaseMessage msg)
        {
            DynamicTag tag = Tag as DynamicTag;
            PropertyInfo propertyInfo = tag.PropertyInfo;
            int? index = tag.Index;

            // Every 'x' becomes '0' and commas become spaces, so "0x17, 24" is passed on as "0017
            // 24"; the leading "0x" turns into extra zeros.
            string hexText = this.Text.Replace('x',
                        '0')
                        .Replace( ',', ' ');

            DynamicControl.SetValue(msg, propertyInfo, hexText, index);
        }

        /// <summary>
        /// Width of the description label that describes this control.
        /// </summary>
        public int MaxWidth
        {
            get { return Size.Width; }
            // Height is pinned at 21, so setting the width also resets any other height.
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
