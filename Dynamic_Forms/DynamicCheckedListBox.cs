/*
 * Lists enum values as checkable items and writes the checked set back into a message property.
 * The first constructor reads an enum type's members by reflection and keeps those allowed for the
 * current device, while the second takes ready enum values. Both wrap each value in a
 * DynamicComboBoxItem whose Tag holds its number, and both size the box to the widest item and at
 * most ten rows. Double-click or Ctrl+A sets every item to the opposite of the first item's state.
 * SetValue fills a list property with enum values, builds alarm entries for an alarm setup
 * request, or ORs the checked numbers into one value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using ApplicationSuiteLibrary;
using System.Reflection;
using PLC_Attributes;
using PLC_Message_Library;
using PLC_Host_Message_Library;

namespace Dynamic_Forms
{
    public class DynamicCheckedListBox : CheckedListBox, iDynamicControl
    {
        /// <summary>
        /// These are the Windows message codes for ordinary and system key presses; ProcessCmdKey
        /// reacts only to these two.
        /// </summary>
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_SYSKEYDOWN = 0x0104;

        /// <summary>
        /// Holds the widest measured item text in pixels. The constructors grow it item by item and
        /// then use it for the control width.
        /// </summary>
        private int _maxWidth;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="propertyInfo"></param>
        public DynamicCheckedListBox(PropertyInfo propertyInfo, Type type, int x, int y, string name, int tabIndex, int? index)
        {
            // Only enum types are accepted, because the items are built from the type's fields.
            if (!type.IsEnum)
            {
                throw new InvalidMsgDataException("myComboBox Type not an enum");
            }

            // Members are filtered by the current PLC type's name in upper case. The branches
            // below substitute a shared name for some types, so their members are filtered as if
            // for that device.
            string deviceType = PLC_Message_Library.BaseMessage.PLC_Type.ToString().ToUpper();

            if ((PLC_Message_Library.BaseMessage.PLC_Type == PLC_Message_Library.DeviceType.DTRU) || 
                (PLC_Message_Library.BaseMessage.PLC_Type == PLC_Message_Library.DeviceType.M61G))
            {
                // need to fake it to support the same TLV dictionary as P500 devices
                deviceType = "PRIME";
            }
            else if (PLC_Message_Library.BaseMessage.PLC_Type == PLC_Message_Library.DeviceType.TARU)
            {
                // need to fake it to support the same TLV dictionary as 1901.2 devices
                deviceType = "P1901.2";
            }

            AutoSize = false;
            FormattingEnabled = false;
            Location = new Point(x, y);
            this.Name = name;

            this.TabIndex = tabIndex;

            CheckOnClick = true;

            MaxWidth = 0;

            // The description holds the information about the type (if present). 
            // Otherwise the enumeral description is used
            System.Reflection.FieldInfo[] fieldInfoArray = type.GetFields();
            List<string> attributeList = new List<string>(fieldInfoArray.Length);
            int numItems = 0;

            Tag = new DynamicTag(propertyInfo, index);

            this.DoubleClick += new EventHandler(DynamicCheckedListBox_DoubleClick);

            foreach (FieldInfo fieldInfo in fieldInfoArray)
            {
                var fieldType = fieldInfo.GetType();
                var fieldTypeString = fieldType.ToString();
                // Only fields whose reflection object's type name is MdFieldInfo are listed. On
                // the .NET Framework runtime this keeps the enum's literal members and skips its
                // backing instance field.
                if (fieldTypeString.CompareTo("System.Reflection.MdFieldInfo") == 0)
                {
                    string value = null;
                    int integral = 0;

                    object[] attributeArray = fieldInfo.GetCustomAttributes(typeof(MessageDataAttribute), false);
                    if (attributeArray.Length == 0)
                    {
                        // no attribute to check
                        value = fieldInfo.Name;
                        // For a static member the argument to GetValue is ignored. The boxed enum
                        // is unboxed as int, so the enum's underlying type must be int.
                        integral = (int) fieldInfo.GetValue(type); 
                    }
                    else
                    {
                        // A member is listed if any one of its attributes matches: it has no
                        // device list or a list containing the device, and it has no excluded
                        // device or one that differs. If no attribute matches, value stays null
                        // and the member is left out.
                        foreach (var item in attributeArray)
                        {
                            var messageAttribute = item as MessageDataAttribute;
                            if (((messageAttribute.DeviceTypeArray == null) || (messageAttribute.DeviceTypeArray.Contains(deviceType))) &&
                                ((messageAttribute.ExcludedDeviceType == null) || (messageAttribute.ExcludedDeviceType != deviceType)))
                            {
                                value = fieldInfo.Name;
                                integral = (int)fieldInfo.GetValue(type); 
                                break;
                            }
                        }
                    }

                    if (value != null)
                    {
                        numItems++;

                        DynamicComboBoxItem cbItem = new DynamicComboBoxItem(value, integral);

                        // Measuring uses this control's window handle and font, so MaxWidth ends
                        // as the widest listed text.
                        int maxWidth = cbItem.StringSize(this);
                        if (maxWidth > MaxWidth)
                        {
                            MaxWidth = maxWidth;
                        }

                        Items.Add(cbItem);
                    }
                }
            }

            // Example: 14 listed members with an ItemHeight of 13 give a height of 10 * (13 + 2) =
            // 150 pixels, and the width is the widest text plus 20.
            int maxNumberOfItems = numItems;
            // the maximum height is 10 items
            if (maxNumberOfItems > 10)
            {
                maxNumberOfItems = 10;
            }

            // find the height (number of item run down) and size the control appropriately.
            Size = new Size(MaxWidth + 20, maxNumberOfItems * (ItemHeight + 2));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="propertyInfo"></param>
        public DynamicCheckedListBox(PropertyInfo propertyInfo, List<object> valueList, int x, int y, string name, int tabIndex, int? index)
        {
            AutoSize = false;
            FormattingEnabled = false;
            Location = new Point(x, y);
            this.Name = name;

            this.TabIndex = tabIndex;

            CheckOnClick = true;

            MaxWidth = 0;

            this.DoubleClick += new EventHandler(DynamicCheckedListBox_DoubleClick);

            Tag = new DynamicTag(propertyInfo, index);

            // Each value must be an enum value, since Enum.GetName uses the value's own type. Its
            // number is converted to uint, so these items carry uint tags where the other
            // constructor stores int.
            foreach (var item in valueList)
            {
                var type = item.GetType();
                string value = Enum.GetName(type, item);
                uint integral = (uint)Convert.ChangeType(item, typeof(uint));
                DynamicComboBoxItem cbItem = new DynamicComboBoxItem(value, integral);

                int maxWidth = cbItem.StringSize(this);
                if (maxWidth > MaxWidth)
                {
                    MaxWidth = maxWidth;
                }

                Items.Add(cbItem);
            }

            int maxNumberOfItems = Items.Count;
            // the maximum height is 10 items
            if (maxNumberOfItems > 10)
            {
                maxNumberOfItems = 10;
            }

            // Here the 20-pixel margin is added to MaxWidth itself, so MaxWidth afterwards
            // includes it; the enum-type constructor leaves it out.
            MaxWidth += 20;

            // find the height (number of item run down) and size the control appropriately.
            Size = new Size(MaxWidth, maxNumberOfItems * (ItemHeight + 2));
        }

        /// <summary>
        /// Sets every item to the opposite of item 0's state. If item 0 is checked, all become
        /// unchecked; otherwise all become checked. An empty list is left as it is.
        /// </summary>
        private void DynamicCheckedListBox_DoubleClick(object sender, EventArgs e)
        {
            if (Items.Count > 0)
            {
                bool checkState = GetItemCheckState(0) == CheckState.Checked;

                for (int index = 0; index < Items.Count; index++)
                {
                    SetItemChecked(index, !checkState);
                }
            }
        }

        // Intercept key presses sent to the form before the application gets them,
        // CONTROL + A toggles every item...feature is needed by the user...
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // The toggle runs only while this box has focus and holds items. The key is always
            // passed on to the base handler, and its result is returned.
            if (Focused)
            {
                if (Items.Count > 0)
                {
                    bool checkState = GetItemCheckState(0) == CheckState.Checked;

                    // we are allowing both keydown and system keydown messages
                    if ((msg.Msg == WM_KEYDOWN) || (msg.Msg == WM_SYSKEYDOWN))
                    {
                        // Checks [Ctrl + A]
                        bool controlKey = (keyData & Keys.Control) == Keys.Control;
                        // keyData is not a single-bit flag, so only its key code part is
                        // compared with A.
                        bool aKey = (keyData & Keys.KeyCode) == Keys.A;

                        // This follows the same rule as double-click: every item takes the
                        // opposite of item 0's state, as read before the loop.
                        if (controlKey && aKey)
                        {
                            for (int index = 0; index < Items.Count; index++)
                            {
                                SetItemChecked(index, !checkState);
                            }
                        }
                    }
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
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
            ulong newValue = 0;

            DynamicTag dTag = Tag as DynamicTag;
            PropertyInfo propInfo = dTag.PropertyInfo;
            int? index = dTag.Index;

            Type type = propInfo.PropertyType;

            // A generic property type is treated as a list of enum values; any other type receives
            // one combined number.
            if (propInfo.PropertyType.IsGenericType)
            {
                // For an alarm setup request, each checked item becomes an alarm entry in the off
                // state, added to the request's AlarmList. Its tag is converted to int and cast to
                // the alarm enum.
                if (msg.GetType() == typeof(Setup_Alarm_Request))
                {
                    Setup_Alarm_Request sar = (Setup_Alarm_Request)msg;
                    foreach (var index2 in CheckedIndices)
                    {
                        // CheckedIndices also reports indeterminate items, so this test keeps only
                        // fully checked ones.
                        CheckState alarmCheckState = GetItemCheckState((int)index2);
                        if (alarmCheckState == CheckState.Checked)
                        {
                            DynamicComboBoxItem lbItem = (DynamicComboBoxItem)Items[(int)index2];
                            int alarm = (int)Convert.ChangeType(lbItem.Tag, typeof(int));
                            Alarms alarmType = (Alarms)alarm;
                            Alarm_TLV alarmTlv = new Alarm_TLV(alarmType, AlarmState.Alarm_Off);
                            sar.AlarmList.Add(alarmTlv);
                        }
                    }
                }
                else
                {
                    // The existing list object on the message is cleared and refilled with values
                    // of the list's element type. If the property is null, nothing is written.
                    System.Collections.IList ib = (System.Collections.IList)propInfo.GetValue(msg, null);

                    Type[] genericArguments = type.GetGenericArguments();

                    if (ib != null)
                    {
                        ib.Clear();

                        foreach (var index2 in CheckedIndices)
                        {
                            CheckState checkState = GetItemCheckState((int)index2);
                            if (checkState == CheckState.Checked)
                            {
                                DynamicComboBoxItem lbItem = (DynamicComboBoxItem)Items[(int)index2];
                                // Items of either constructor (int or uint tags) convert here.
                                var value = Enum.ToObject(genericArguments[0], Convert.ToUInt32(lbItem.Tag));
                                ib.Add(value);
                            }
                        }
                    }
                }
            }
            else
            {
                // Each checked tag is ORed into one value, so the enum acts as a flag set. For
                // example, checked items numbered 1 and 4 give 5, and with nothing checked the
                // value written is 0.
                foreach (var index2 in CheckedIndices)
                {
                    CheckState checkState = GetItemCheckState((int)index2);
                    if (checkState == CheckState.Checked)
                    {
                        DynamicComboBoxItem lbItem = (DynamicComboBoxItem)Items[(int)index2];
                        newValue |= (UInt64)Convert.ChangeType(lbItem.Tag, typeof(UInt64));
                    }
                }

                // The combined value is written together with the index taken from the tag.
                DynamicControl.SetValue(msg, propInfo, newValue, index);
            }
        }

        /// <summary>
        /// Width of the description label that describes this control.
        /// </summary>
        public int MaxWidth
        {
            get { return this._maxWidth; }
            set { this._maxWidth = value; }
        }

        ulong iDynamicControl.MinValue
        {
            // This control has no numeric range, so reading or setting MinValue or MaxValue
            // through the interface throws.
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
