/*
 * Shows caption text ending in a colon, placed five pixels below the given y and sized
 * automatically. The caption comes either from a property or from a given string, and both pass
 * through Print.FormatCamelCase. As a caption only, the label writes no message data and has no
 * numeric range.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using System.Reflection;

namespace Dynamic_Forms
{
    public class DynamicLabel : Label, iDynamicControl
    {
        public DynamicLabel(PropertyInfo propertyInfo, int x, int y, string name)
        {
            AutoSize = true;
            Location = new Point(x, y + 5);
            this.Name = name;
            
            // The first MessageDataAttribute's Prompt is used when it is non-empty; otherwise the
            // property name is shown.
            MessageDataAttribute[] attributeArray = propertyInfo.GetCustomAttributes(typeof(MessageDataAttribute), false) as MessageDataAttribute[];
            string txt = propertyInfo.Name;
            if (attributeArray != null && attributeArray.Length > 0)
            {
                if (attributeArray[0].Prompt != null && attributeArray[0].Prompt.Length > 0)
                {
                    txt = attributeArray[0].Prompt;
                }
            }

            this.Text = Print.FormatCamelCase(txt) + ":";
        }

        public DynamicLabel(string label, int x, int y, string name)
        {
            AutoSize = true;
            
            Location = new Point(x, y + 5);
            this.Name = name;
            this.Text = Print.FormatCamelCase(label) + ":";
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
            // A label carries no message value, so any attempt to write one throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Width of the description label that describes this control.
        /// </summary>
        public int MaxWidth
        {
            // Reports the width of the auto-sized client area; assigned values are ignored.
            get { return ClientRectangle.Width; }
            set { }
        }

        ulong iDynamicControl.MinValue
        {
            // The interface range members are not supported and throw on both get and set.
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        ulong iDynamicControl.MaxValue
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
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
