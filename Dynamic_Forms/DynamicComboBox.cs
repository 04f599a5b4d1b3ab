using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using ApplicationSuiteLibrary;
using System.Reflection;
using PLC_Attributes;

namespace Dynamic_Forms
{
    /// <summary>
    /// Drop-down list of the members of an enum property; members whose attribute names other
    /// devices are left out. The chosen member is written back to the message.
    /// </summary>
    public class DynamicComboBox : ComboBox, iDynamicControl
    {
        private int _maxWidth;

        public DynamicComboBox(PropertyInfo propertyInfo, Type type, int x, int y, string name, int tabIndex, int? index)
        {
            if (!type.IsEnum)
            {
                throw new InvalidMsgDataException("myComboBox Type not an enum");
            }

            string deviceType = PLC_Message_Library.BaseMessage.PLC_Type.ToString().ToUpper();

            DropDownStyle = ComboBoxStyle.DropDownList;
            Location = new Point(x, y);
            this.Name = name;
            this.TabIndex = tabIndex;
            Tag = new DynamicTag(propertyInfo, index);
            MaxWidth = 0;

            foreach (FieldInfo fieldInfo in type.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                MessageDataAttribute[] attributeArray = (MessageDataAttribute[])fieldInfo.GetCustomAttributes(typeof(MessageDataAttribute), false);
                // Members with no attribute are always listed; otherwise one attribute must allow
                // this device.
                if (attributeArray.Length == 0 || attributeArray.Any(a =>
                    (a.DeviceTypeArray == null || a.DeviceTypeArray.Contains(deviceType)) &&
                    (a.ExcludedDeviceType == null || a.ExcludedDeviceType != deviceType)))
                {
                    DynamicComboBoxItem cbItem = new DynamicComboBoxItem(fieldInfo.Name, fieldInfo.GetValue(null));
                    MaxWidth = Math.Max(MaxWidth, cbItem.StringSize(this) + 25);
                    Items.Add(cbItem);
                }
            }

            if (Items.Count > 0)
            {
                SelectedIndex = 0;
            }
            Size = new Size(Math.Max(MaxWidth, 80), Size.Height);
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
            DynamicComboBoxItem item = SelectedItem as DynamicComboBoxItem;
            if (item != null)
            {
                DynamicControl.SetValue(msg, dTag.PropertyInfo, item.Tag, dTag.Index);
            }
        }

        /// <summary>
        /// Width of the widest member text.
        /// </summary>
        public int MaxWidth
        {
            get { return this._maxWidth; }
            set { this._maxWidth = value; }
        }

        ulong iDynamicControl.MinValue
        {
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
