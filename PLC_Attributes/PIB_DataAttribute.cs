/*
 * Describes one enum member as a data item: its value type and byte length, whether it is shown,
 * cleared or set, its mode and its device family. Setting TLV derives Length from the type's size.
 * The constructor fills in defaults and then checks that Mode is one of "core", "switch" or
 * "connected". GetValidList reads an enum's fields by reflection and returns the members whose
 * attribute shares a true flag with this instance.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ApplicationSuiteLibrary;

namespace PLC_Attributes
{
    public class PIB_DataAttribute : MessageDataAttribute
    {
        private Type _type;

        public Type TLV
        {
            get { return _type; }
            // The value types map to their size in bytes. Arrays and any other type get 0. For
            // example, typeof(uint) gives Length 4.
            set {
               _type = value;
               if (_type == typeof(byte) || _type == typeof(bool))
               {
                   Length = 1;
               }
               else if (_type == typeof(ushort) || _type == typeof(short))
               {
                   Length = 2;
               }
               else if (_type == typeof(uint) || _type == typeof(int))
               {
                   Length = 4;
               }
               else if (_type == typeof(ulong) || _type == typeof(long))
               {
                   Length = 8;
               }
               else if (_type.IsArray)
               {
                   Length = 0;
               }
               else
               {
                   Length = 0; 
               }
            }
        }
        /// <summary>
        /// Byte count of the value. It is set by TLV, but a later direct assignment overrides it.
        /// </summary>
        private ushort _length;

        public ushort Length
        {
            get { return _length; }
            set { _length = value; }
        }

        private bool _display;

        public bool Display
        {
            get { return _display; }
            set { _display = value; }
        }

        private bool _clearable;

        public bool Clearable
        {
            get { return _clearable; }
            set { _clearable = value; }
        }

        private bool _setable;

        public bool Setable
        {
            get { return _setable; }
            set { _setable = value; }
        }

        private string _mode;

        public string Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        private PIB_DeviceType _deviceType;

        /// <summary>
        /// Firmware family applicability
        /// </summary>
        public PIB_DeviceType DeviceType
        {
            get { return _deviceType; }
            set { _deviceType = value; }
        }

        public PIB_DataAttribute()
        {
            DeviceType = PIB_DeviceType.PRIME;
            Display = true;
            Clearable = false;
            Setable = false;
            ReadOnly = false;
            Format = "";
            // TLV is set before Length, so that the explicit Length of 1 is the final value.
            TLV = typeof(byte);
            Length = 1;
            Mode = "core";
            ValidateAttribute();
        }

        private void ValidateAttribute()
        {
            // The check ignores case. Any mode other than the three listed throws
            // InvalidMsgDataException.
            string mod = Mode.ToLower();
            if (mod.CompareTo("core") == 0)
            {
                return;
            }
            else if (mod.CompareTo("switch") == 0)
            {
                return;
            }
            else if (mod.CompareTo("connected") == 0)
            {
                return;
            }
            else
            {
                throw new InvalidMsgDataException("Invalid PID Data Attribute: " + Mode + ".");
            }
        }

        /// <summary>
        /// Flags are tried in the order Clearable, Setable, Display, ReadOnly, and a field is added
        /// once at most. For example, with only Display true here, a member whose attribute has
        /// Display true is included, and one with Display false is not.
        /// </summary>
        public List<object> GetValidList(Type enumType)
        {
            // The enum's instance field value__ carries no PIB_DataAttribute, so the attribute
            // check below skips it.
            FieldInfo[] fieldInfo = enumType.GetFields();
            List<object> valid = new List<object>();

            foreach (FieldInfo fi in fieldInfo)
            {
                object[] attrs = fi.GetCustomAttributes(typeof(PIB_DataAttribute), false);
                if (attrs != null && attrs.Length > 0)
                {
                    PIB_DataAttribute attr = (PIB_DataAttribute)attrs[0];
                    if (Clearable && attr.Clearable)
                    {
                        // Enum members are static fields, so the argument is ignored and the
                        // member's boxed value is added.
                        valid.Add(fi.GetValue(enumType));
                    }
                    else if (Setable && attr.Setable)
                    {
                        valid.Add(fi.GetValue(enumType));
                    }
                    else if (Display && attr.Display)
                    {
                        valid.Add(fi.GetValue(enumType));
                    }
                    else if (ReadOnly && attr.ReadOnly)
                    {
                        valid.Add(fi.GetValue(enumType));
                    }
                }
            }

            return valid;
        }
    }
}
