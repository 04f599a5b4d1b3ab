/*
 * Maps a reflected message property to a WinForms editor control, and later writes the edited
 * values back into the message. CreateControl branches on the property type and its
 * MessageDataAttribute, and names each control "Control_" plus the caller's number, so the
 * caller's counters decide names and tab order. The SetValue overloads read the current property
 * value when they need it and pass the raw entry through Convert to get the target type. They then
 * store the result through an iDynamicField, into an array element, or through the property
 * setter. Convert reports a failure in a message box, and SetValue passes on whatever it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Attributes;


namespace Dynamic_Forms
{
    /// <summary>
    /// Chooses the editor control for a message property by its type and attribute, and converts
    /// entered values back into property types.
    /// </summary>
    public static class DynamicControl
    {
        /// <summary>
        /// Uses the property's declared type; the overload below takes the type as its own
        /// argument.
        /// </summary>
        public static Control CreateControl(PropertyInfo propertyInfo, MessageDataAttribute messageDataAttribute,
            int startingX, int startingY, int controlNumber, int tabIndex, int? index)
        {
            Type type = propertyInfo.PropertyType;

            return CreateControl(propertyInfo, messageDataAttribute, type, startingX, startingY, controlNumber, tabIndex, index);
        }

        /// <summary>
        /// Order matters: enums, then bool, then generics, then ToneMask, and a text box for
        /// everything else; a generic case that matches nothing returns null and the caller skips
        /// it.
        /// </summary>
        public static Control CreateControl(PropertyInfo propertyInfo, MessageDataAttribute mda, Type type,
            int startingX, int startingY, int controlNumber, int tabIndex, int? index)
        {
            Control control = null;
            if (type.IsEnum)
            {
                // MultipleSelect picks a checked list, where several values can be ticked, over a
                // combo box that holds one.
                if (mda.MultipleSelect)
                {
                    control = new DynamicCheckedListBox(propertyInfo, type, startingX, startingY, "Control_" +
                        controlNumber.ToString(), tabIndex, index);
                }
                else
                {
                    control = new DynamicComboBox(propertyInfo, type, startingX, startingY, "Control_" +
                        controlNumber.ToString(), tabIndex, index);
                }
            }
            else if (type == typeof(Boolean))
            {
                control = new DynamicCheckBox(propertyInfo, type, startingX, startingY, "Control_" +
                    controlNumber.ToString(), false, tabIndex, index);
            }
            else if (type.IsGenericType)
            {
                // The alarm list is matched before the attribute check, so it is shown as Alarms
                // values even when the attribute is a PIB_DataAttribute.
                if (type == typeof(List<Alarm_TLV>))
                {
                    // Items come from the Alarms enum rather than from Alarm_TLV; the SetValue
                    // overload taking a DynamicCheckedListBox reads their Tag values back as
                    // Alarms.
                    control = new DynamicCheckedListBox(propertyInfo, typeof(Alarms), startingX, startingY, "Control_" +
                        controlNumber.ToString(), tabIndex, index);
                    // Height fits all items with no scrolling: each row is the font height plus a
                    // quarter-and-a-bit spacing, e.g. 8 items at 13 px gives 8 × (13 + 2.89) ≈
                    // 127, plus 1.
                    float newHeight = ((DynamicCheckedListBox)control).Items.Count * (control.Font.GetHeight() +
                        (control.Font.Height / 4.5f));
                    control.Size = new System.Drawing.Size(control.Size.Width,
                        ((int)newHeight) + 1);
                }
                else if (mda.GetType() == typeof(PIB_DataAttribute))
                {
                    PIB_DataAttribute pibda = (PIB_DataAttribute)mda;
                    // Only the first generic argument is examined, for example the enum in a List
                    // of that enum.
                    Type[] types = type.GetGenericArguments();
                    if (types[0].IsEnum)
                    {
                        // A null or empty result leaves control null, so no field is made for this
                        // property.
                        List<object> pibList = pibda.GetValidList(types[0]);
                        if (pibList != null && pibList.Count > 0)
                        {
                            control = new DynamicCheckedListBox(propertyInfo, pibList, startingX, startingY,
                                "Control_" + controlNumber.ToString(), tabIndex, index);
                            // This branch sizes the list with PreferredHeight, the combined height
                            // of its items, rather than with the font-based formula.
                            control.Size = new System.Drawing.Size(control.Size.Width,
                            ((DynamicCheckedListBox)control).PreferredHeight);
                        }
                    }
                    else if (types[0] == typeof(MAC_PIB_TLV))
                    {
                        // The valid list is requested for MAC_PIB, not for the MAC_PIB_TLV element
                        // type.
                        List<object> macPibObjectList = pibda.GetValidList(typeof(MAC_PIB));
                        if (macPibObjectList != null && macPibObjectList.Count > 0)
                        {
                            // TLV lists number their own sub-controls through ref, but these
                            // locals are copies, so the caller's counters do not advance.
                            control = new DynamicTLVList(propertyInfo, macPibObjectList, startingX, startingY, "Control_",
                                ref controlNumber, ref tabIndex);
                            DynamicTLVList list = (DynamicTLVList)control;
                            // The width is set to the list's MaxWidth, and the form reads this
                            // width back when it sizes its control column.
                            control.Size = new System.Drawing.Size(list.MaxWidth, list.ClientSize.Height);
                        }
                    }
                    else if (types[0] == typeof(G3_MAC_PIB_TLV))
                    {
                        // G3 TLVs take their choices from G3_MAC_PIB.GetValidList, which is passed
                        // the attribute itself rather than a type.
                        List<object> macPibObjectList = G3_MAC_PIB.GetValidList(pibda);
                        if (macPibObjectList != null && macPibObjectList.Count > 0)
                        {
                            control = new DynamicTLVList(propertyInfo, macPibObjectList, startingX, startingY, "Control_",
                            ref controlNumber, ref tabIndex);
                            DynamicTLVList list = (DynamicTLVList)control;
                            control.Size = new System.Drawing.Size(list.MaxWidth, list.ClientSize.Height);
                        }
                    }
                }
                else
                {
                    // Every generic argument is tried, and each enum one replaces control, so with
                    // several enum arguments the last one wins; if none is an enum, control stays
                    // null.
                    Type[] types = type.GetGenericArguments();
                    foreach (Type genericArg in types)
                    {
                        if (genericArg.IsEnum)
                        {
                            control = new DynamicCheckedListBox(propertyInfo, genericArg, startingX, startingY, "Control_" +
                                controlNumber.ToString(), tabIndex, index);
                            float newHeight = ((DynamicCheckedListBox)control).Items.Count * (control.Font.GetHeight() +
                                (control.Font.Height / 4.5f));
                            control.Size = new System.Drawing.Size(control.Size.Width,
                                ((int)newHeight) + 1);
                        }
                    }
                }
            }
            else
            {
                // ToneMask is not generic, so it must be tested here before the text box fallback.
                if(type == typeof(PLC_Message_Library.ToneMask))
                {
                    control = new DynamicToneMask(propertyInfo, type, startingX, startingY, "Control_" + controlNumber.ToString(), null, tabIndex, index);
                }
                else
                    control = new DynamicTextBox(propertyInfo, type, startingX, startingY, "Control_" + controlNumber.ToString(), null, tabIndex, index);
            }
            return control;
        }

        /// <summary>
        /// The current value is read only for iDynamicField and array properties; any other
        /// property is replaced whole through its setter.
        /// </summary>
        public static void SetValue(iBaseMessage msg, PropertyInfo pi, object value, int? index)
        {
            Type type = pi.PropertyType;

            // Fields that implement iDynamicField convert and store values themselves, through
            // their own value type and the index.
            if (type.GetInterface("iDynamicField") != null)
            {
                iDynamicField df = (iDynamicField)pi.GetValue(msg, null);
                // The field's GetValueType, not the property type, decides what Convert produces.
                object newValue = Convert(df.GetValueType(), value);
                df.SetValue(newValue, index);
            }
            else
            {
                Type propertyType = pi.PropertyType;
                if (type.IsArray)
                {
                    Array a = pi.GetValue(msg, null) as System.Array;
                    // For arrays the target type is taken from the current element at that index,
                    // so index must be set and in range.
                    propertyType = a.GetValue(index.Value).GetType();
                }
                // For example, an int[] holding 5 at index 2 with the entry "0x0A" converts to the
                // int 10.
                object newValue = Convert(propertyType, value);
                if (type.IsArray)
                {
                    // The element is written into the array the getter returns; the property
                    // setter is not called for arrays.
                    Array a = pi.GetValue(msg, null) as System.Array;
                    a.SetValue(newValue, index.Value);
                }
                else
                {
                    pi.SetValue(msg, newValue, null);
                }
            }

        }

        /// <summary>
        /// Same as the message overload but works on any container object, such as an element
        /// inside a TLV list.
        /// </summary>
        public static void SetValue(object container, PropertyInfo propertyInfo, object value, int? index)
        {

            Type type = propertyInfo.PropertyType;

            if (type.GetInterface("iDynamicField") != null)
            {
                iDynamicField df = (iDynamicField)propertyInfo.GetValue(container, null);
                object newValue = Convert(df.GetValueType(), value);
                df.SetValue(newValue, index);
            }
            else
            {
                Type propertyType = propertyInfo.PropertyType;
                if (type.IsArray)
                {
                    Array a = propertyInfo.GetValue(container, null) as System.Array;
                    propertyType = a.GetValue(index.Value).GetType();
                }
                object newValue = Convert(propertyType, value);
                if (type.IsArray)
                {
                    Array a = propertyInfo.GetValue(container, null) as System.Array;
                    a.SetValue(newValue, index.Value);
                }
                else
                {
                    propertyInfo.SetValue(container, newValue, null);
                }
            }

        }

        /// <summary>
        /// Only Setup_Alarm_Request is handled; each checked alarm is appended as a DISABLED entry,
        /// so repeated sends add duplicates to AlarmList.
        /// </summary>
        public static void SetValue(iBaseMessage msg, DynamicCheckedListBox checkBox)
        {
            // This is an exact type check, so any other message, a subclass included, adds
            // nothing.
            if (msg.GetType() == typeof(Setup_Alarm_Request))
            {
                Setup_Alarm_Request sar = (Setup_Alarm_Request)msg;
                // CheckedIndices also lists indeterminate items, which the state test below skips.
                foreach (int index in checkBox.CheckedIndices)
                {
                    CheckState state = checkBox.GetItemCheckState(index);
                    if (state == CheckState.Checked)
                    {
                        DynamicComboBoxItem item = (DynamicComboBoxItem)checkBox.Items[index];
                        // ChangeType turns a boxed enum or any IConvertible number into an int
                        // before it is cast to Alarms.
                        int iValue = (int)System.Convert.ChangeType(item.Tag, typeof(int));
                        Alarms alarms = (Alarms)iValue;
                        Alarm_TLV a = new Alarm_TLV(alarms, AlarmState.DISABLED);
                        sar.AlarmList.Add(a);
                    }

                }
            }
        }

        /// <summary>
        /// Returns null after showing a message box when the value cannot be converted; callers get
        /// null rather than an exception.
        /// </summary>
        public static object Convert(Type type, object value)
        {
            object originalValue = null;
            try
            {
                // An entry already of the target type is returned unchanged, for example a bool
                // for a bool property.
                if (type == value.GetType())
                {
                    originalValue = value;
                }
                else if (type == typeof(PLC_Message_Library.ToneMask))
                {
                    // The cast expects a string; any other value type throws and is reported in
                    // the message box.
                    originalValue = new PLC_Message_Library.ToneMask((string)value);
                }
                else if (type.IsEnum)
                {
                    // Enum.ToObject takes integral or enum values, so a Tag of 3 gives the member
                    // whose value is 3; a string throws and is reported.
                    originalValue = Enum.ToObject(type, value);
                }
                else if (value.GetType() == typeof(string))
                {
                    bool hexNumber = false;
                    string newValue = value as string;
                    // A "0x" anywhere in the text, in any case, switches to hex parsing once it is
                    // removed, e.g. "0x1F" becomes 31.
                    if(newValue.ToUpper().Contains("0X"))
                    {
                        // Upper-casing is harmless to hex parsing, which accepts A to F in either
                        // case.
                        newValue = newValue.ToUpper().Replace("0X", "");
                        hexNumber = true;
                    }
                    // Each integral type uses its own Parse, so out-of-range text such as "300"
                    // for a byte throws OverflowException and is reported.
                    if (type == typeof(byte))
                    {
                        if (hexNumber)
                        {
                            originalValue = Byte.Parse(newValue, System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            // Decimal parsing uses the current culture and allows a leading sign
                            // and surrounding white space.
                            originalValue = Byte.Parse(newValue);
                        }
                    }
                    else if (type == typeof(sbyte))
                    {
                        if (hexNumber)
                        {
                            // Hex parsing of a signed type reads the bit pattern, so "0xFF" gives
                            // -1 for sbyte.
                            originalValue = SByte.Parse(newValue, System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            originalValue = SByte.Parse(newValue);
                        }
                    }
                    else if (type == typeof(ushort))
                    {
                        if (hexNumber)
                        {
                            originalValue = UInt16.Parse(newValue, System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            originalValue = UInt16.Parse(newValue);
                        }
                    }
                    else if (type == typeof(uint))
                    {
                        if (hexNumber)
                        {
                            originalValue = UInt32.Parse(newValue, System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            originalValue = UInt32.Parse(newValue);
                        }
                    }
                    else if (type == typeof(ulong))
                    {
                        if (hexNumber)
                        {
                            originalValue = UInt64.Parse(newValue, System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            originalValue = UInt64.Parse(newValue);
                        }
                    }
                    else if (type == typeof(Int16))
                    {
                        if (hexNumber)
                        {
                            // As with sbyte, hex text is read as two's complement, so "0xFFFF"
                            // gives -1.
                            originalValue = Int16.Parse(newValue, System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            originalValue = Int16.Parse(newValue);
                        }
                    }
                    else if (type == typeof(int))
                    {
                        if (hexNumber)
                        {
                            originalValue = Int32.Parse(newValue, System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            originalValue = Int32.Parse(newValue);
                        }
                    }
                    else if (type == typeof(long))
                    {
                        if (hexNumber)
                        {
                            originalValue = Int64.Parse(newValue, System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            originalValue = Int64.Parse(newValue);
                        }
                    }
                    else if (type == typeof(object))
                    {
                        if (hexNumber)
                        {
                            originalValue = Int64.Parse(newValue, System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            originalValue = Int64.Parse(newValue);
                        }
                    }
                }

                // Any type not matched above leaves null and is reported as an unknown data type
                // through the same message box.
                if(originalValue == null)
                {
                    throw new InvalidMsgDataException("Unknown data type.");
                }
            }
            catch (Exception ex)
            {
                // The text shows the exception message, then the source type, target type and
                // value, for example a String that could not become a Byte with the value 300.
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.AppendFormat("Invalid Value: {0}\r\n", ex.Message);
                sb.AppendFormat("Converting from {0} to {1} Value= {2}", value.GetType().ToString(), type.ToString(),
                    value.ToString());
                // The button pressed is not read, so Abort, Retry and Ignore all end the same way,
                // with null returned.
                MessageBox.Show(sb.ToString(), "Invalid Type Conversion", MessageBoxButtons.AbortRetryIgnore,
                    MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
            return originalValue;
        }
    }
}
