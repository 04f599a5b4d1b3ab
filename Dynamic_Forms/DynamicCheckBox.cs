/*
 * Maps one boolean message property onto a check box. The constructor stores the property and an
 * optional index in a DynamicTag, and SetValue later reads that tag to write the checked state
 * back into a message through DynamicControl.SetValue.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ApplicationSuiteLibrary;
using System.Reflection;
using PLC_Attributes;
using PLC_Message_Library;

namespace Dynamic_Forms
{
    public class DynamicCheckBox : CheckBox, iDynamicControl
    {
        public DynamicCheckBox(PropertyInfo propertyInfo, Type type, int x, int y, string name, bool value, int tabIndex, int? index)
        {
            AutoSize = false;
            this.Name = name;
            Location = new Point(x, y);

            // SetValue depends on this tag being a DynamicTag, and the index, null or not, is
            // passed unchanged to DynamicControl.SetValue.
            Tag = new DynamicTag(propertyInfo, index);
            TabIndex = tabIndex;

            // default value
            Checked = value;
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
            DynamicTag dTag = Tag as DynamicTag;
            PropertyInfo propInfo = dTag.PropertyInfo;
            int? index = dTag.Index;

            DynamicControl.SetValue(msg, propInfo, Checked, index);
        }

        /// <summary>
        /// Width of the description label that describes this control.
        /// </summary>
        public int MaxWidth
        {
            // Reports the control's current client width; assigned values are discarded.
            get { return this.ClientSize.Width; }
            set {}
        }

        public ulong MinValue
        {
            // The range is fixed at 0 to 1 to match a boolean, and the setters ignore any assigned
            // value.
            get { return 0; }
            set { }
        }

        public ulong MaxValue
        {
            get { return 1; }
            set { }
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
