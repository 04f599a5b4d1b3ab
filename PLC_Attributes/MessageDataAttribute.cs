/*
 * Describes how a data member of a message is presented and limited. It holds the device types it
 * applies to, a value range, a prompt, a default, an XML tag and a format, plus read-only,
 * multiple-select and force-XML flags. The device-list constructor checks the given names against
 * a fixed list without regard to case and throws InvalidMsgDataException on the first unknown one.
 * IsValidDeviceType decides whether the member applies to a given device name. Its overload
 * accepts several names and succeeds if any one of them does.
 */
using System;
using System.Linq;
using ApplicationSuiteLibrary;

namespace PLC_Attributes
{
    public class MessageDataAttribute : Attribute
    {
        /// <summary>
        /// The same names as the message attribute's device list except PHY_TEST. Each candidate is
        /// upper-cased before lookup, so "g3" is accepted.
        /// </summary>
        private string[] _validDeviceTypes = {"PRIME", "G3", "P1901.2", "FLEX", "FLEX LITE", "ANALYZER", "ALL"}; 

        #region constructors
        /// <summary>
        /// Runs no validation. DeviceTypeArray stays null, so IsValidDeviceType accepts every
        /// device.
        /// </summary>
        public MessageDataAttribute()
        {
            ForceXML = false;
            IsMessageData = true;
            ReadOnly = false;
            Min = 0;
            // uint.MaxValue (4294967295) is widened into the ulong property, so the default range
            // is 0 to 4294967295 rather than the full ulong range.
            Max = uint.MaxValue;
            Prompt = "";
            MultipleSelect = false;
            DeviceTypeArray = null;
        }

        public MessageDataAttribute(params string[] deviceTypeArray)
        {
            IsMessageData = true;
            ReadOnly = false;
            Min = 0;
            Max = uint.MaxValue;
            Prompt = "";
            MultipleSelect = false;
            // The array is stored as given, not upper-cased. ValidateDeviceType and the list
            // lookups in IsValidDeviceType ignore case, so "Prime" is kept as "Prime" and still
            // matches.
            DeviceTypeArray = deviceTypeArray;
            ValidateDeviceType();
            ForceXML = false;
        }

        private void ValidateDeviceType()
        {
            if (DeviceTypeArray != null)
            {
                foreach (string device in DeviceTypeArray)
                {
                    if (!_validDeviceTypes.Contains(device.ToUpper()))
                    {
                        throw new InvalidMsgDataException("Invalid message data attribute Device Type = " + device + ".");
                    }
                }
            }

            // Upper-cases only for the lookup; the stored value keeps its case. That matters for
            // the case-sensitive exclusion test in IsValidDeviceType.
            if (ExcludedDeviceType != null)
            {
                if (!_validDeviceTypes.Contains(ExcludedDeviceType.ToUpper()))
                {
                    throw new InvalidMsgDataException("Invalid message data attribute: Excluded Device Type = " + ExcludedDeviceType + ".");
                }
            }
        }


        #endregion

        #region Properties

        private bool isMessageData;
        /// <summary>
        /// Is message data.
        /// </summary>
        public bool IsMessageData
        {
            get { return isMessageData; }
            set { isMessageData = value;}
        }

        /// <summary>
        /// deviceTypeArray
        /// </summary>
        private string[] deviceTypeArray;
        /// <summary>
        /// device types that the message data is part of.
        /// </summary>
        public string[] DeviceTypeArray
        {
            get { return deviceTypeArray; }
            set { deviceTypeArray = value; }
        }

        private string excludedDeviceType;
        /// <summary>
        /// device type that the message data is not part of.
        /// </summary>
        public string ExcludedDeviceType
        {
            get { return excludedDeviceType; }
            set { excludedDeviceType = value; }
        }

        private bool readOnly;
        /// <summary>
        /// read only field (must use server to write to field)
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; }
        }

        private ulong min;
        /// <summary>
        /// the minimum value
        /// </summary>
        public ulong Min
        {
            get { return min; }
            set { min = value; }
        }

        private ulong max;
        /// <summary>
        /// the maximum value
        /// </summary>
        public ulong Max
        {
            get { return max; }
            set { max = value; }
        }

        private string prompt;
        /// <summary>
        /// prompt passed to property provider
        /// </summary>
        public string Prompt
        {
            get { return prompt; }
            set { prompt = value; }
        }

        private object defaultValue;
        /// <summary>
        /// default value
        /// </summary>
        public object DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        private bool multipleSelect;
        /// <summary>
        /// multiple select will be provided
        /// </summary>
        public bool MultipleSelect
        {
            get { return multipleSelect; }
            set { multipleSelect = value; }
        }

        private string xmlTag;
        /// <summary>
        /// xml tag passed to property provider
        /// </summary>
        public string XML_Tag
        {
            get { return xmlTag; }
            set { xmlTag = value; }
        }
        /// <summary>
        /// Format string passed to the property provider.
        /// </summary>
        private string format;
        /// <summary>
        /// Format string passed to the property provider.
        /// </summary>
        public string Format
        {
            get { return format; }
            set { format = value; }
        }

        private bool forceXML;
        public bool ForceXML
        {
            get { return forceXML; }
            set { forceXML = value; }
        }
        #endregion

        /// <summary>
        /// The result is true when the list is null or empty, when it contains "ALL", or when it
        /// contains the argument ignoring case. A true result then becomes false if
        /// ExcludedDeviceType equals the upper-cased argument.
        /// </summary>
        public bool IsValidDeviceType(string deviceType)
        {
            // Maps the underscore spelling to the dotted one used in the list. The lower-case "p"
            // does no harm because later comparisons upper-case or ignore case. Only this exact
            // spelling is mapped.
            if (deviceType == "P1901_2") deviceType = "p1901.2";
            bool result = false;

            if ((DeviceTypeArray == null) || (DeviceTypeArray.Length == 0))
            {
                result = true;
            }
            else
            {
                if (DeviceTypeArray.Contains("ALL", StringComparer.OrdinalIgnoreCase))
                {
                    result = true;
                }
                else
                {
                    // For example, the list {"g3"} and the argument "G3" match, because the
                    // comparer ignores case.
                    if (DeviceTypeArray.Contains(deviceType.ToUpper(), StringComparer.OrdinalIgnoreCase))
                    {
                        result = true;
                    }
                }
            }

            // The exclusion wins even over "ALL". With list {"ALL"}, ExcludedDeviceType "G3" and
            // argument "g3", the result is true and then false here. An exclusion stored as "g3"
            // would not match, because CompareTo is case-sensitive.
            if (result == true && ExcludedDeviceType != null)
            {
                if (ExcludedDeviceType.CompareTo(deviceType.ToUpper()) == 0)
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Tries device first, then each extra name in order, and stops at the first valid one.
        /// With no extra names it returns the single-name result.
        /// </summary>
        public bool IsValidDeviceType(string device, params string [] deviceType)
        {
            bool valid = IsValidDeviceType(device);

            for (int index = 0; !valid && (index < deviceType.Length); index++ )
            {
                valid = IsValidDeviceType(deviceType[index]);
            }

            return valid;
        }
    }
}
