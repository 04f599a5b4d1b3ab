/*
 * Holds, as an attribute, a message flag plus the processor type, source and device types a
 * message belongs to. Each string value is checked against a fixed list of upper-case names. The
 * constructors upper-case their string arguments and then run Validate, which throws
 * InvalidMessageException at the first value outside its list; null values pass. Processor,
 * Destination and Tags are aliases that upper-case on assignment, while Type, Source and
 * DeviceTypeArray store values as given. DeviceTypeValid later decides whether the attribute
 * applies to a given device name by comparing the upper-cased name with the stored values.
 */
using System;
using System.Linq;
using ApplicationSuiteLibrary;

namespace PLC_Attributes
{
    public class MessageAttribute : Attribute, iMessageAttribute
    {
        /// <summary>
        /// Allowed values for Type. ValidateType uses a case-sensitive Contains, so a value must
        /// already be upper case to pass.
        /// </summary>
        private string[] _validTypes = {"DIAGNOSTIC", "PLC", "ALL", "SNIFFER", "DC", "PHY_TEST"};
        private string[] _validSources = { "HOST", "DEVICE", "ALL" };
        /// <summary>
        /// Allowed names for DeviceTypeArray and ExcludedDeviceType. Some names contain a space or
        /// a dot, such as "FLEX LITE" and "P1901.2", and must be written that way to pass.
        /// </summary>
        private string[] _validDeviceTypes = {"PRIME", "G3", "FLEX", "FLEX LITE", "P1901.2", "ANALYZER", "PHY_TEST", "ALL"}; 

        #region constructors
        /// <summary>
        /// Starts with every value null, so Validate cannot throw here. The chaining constructors
        /// run this first and then fill in their own values.
        /// </summary>
        public MessageAttribute()
        {
            IsMessage = true;
            Type = null;
            Source = null;
            DeviceTypeArray = null;

            Validate();
        }

        public MessageAttribute(bool isMessage)
            : this()
        {
            // Replaces the true set by the chained constructor. No revalidation is needed because
            // only the flag changes.
            IsMessage = isMessage;
        }

        public MessageAttribute(string type)
            : this()
        {
            // type must not be null, since ToUpper is called on it. For example, "plc" is stored
            // as "PLC" and then accepted by ValidateType.
            Type = type.ToUpper();
            Validate();
        }

        public MessageAttribute(string type, string source)
            : this()
        {
            Type = type.ToUpper();
            Source = source.ToUpper();
            Validate();
        }

        /// <summary>
        /// Does not chain to the parameterless constructor, so it sets IsMessage itself. Every
        /// element of deviceTypeArray must be non-null for the ToUpper calls.
        /// </summary>
        public MessageAttribute(string type, string source, params string[] deviceTypeArray)
        {
            IsMessage = true;
            Type = type.ToUpper();
            Source = source.ToUpper();
            DeviceTypeArray = new string[deviceTypeArray.Length];
            for(int index = 0; index < deviceTypeArray.Length; index++)
            {
                DeviceTypeArray[index] = deviceTypeArray[index].ToUpper(); //change to uppercase... easy to compare
            }
            // Runs after upper-casing, so "g3" becomes "G3" and passes, while an unknown name
            // throws before the attribute is created.
            Validate();
        }

        /// <summary>
        /// The checks run in this order and stop at the first failing value. Each check lets a null
        /// value through.
        /// </summary>
        private void Validate()
        {
            ValidateType();
            ValidateSource();
            ValidateDeviceType();
            ValidateExcludedDeviceType();
        }

        private void ValidateType()
        {
            if(!((Type == null) || (_validTypes.Contains(Type))))
            {
                throw new InvalidMessageException("Invalid Message attribute Type = " + Type + ".\r\nShould be Diagnostic or PLC.");
            }
        }

        private void ValidateSource()
        {
            if (!((Source == null) || (_validSources.Contains(Source))))
            {
                throw new InvalidMessageException("Invalid Message attribute Source = " + Source + ".\r\nShould be Device or Host.");
            }
        }

        private void ValidateDeviceType()
        {
            if (DeviceTypeArray != null)
            {
                foreach (string device in DeviceTypeArray)
                {
                    if (!_validDeviceTypes.Contains(device))
                    {
                        throw new InvalidMessageException("Invalid Message attribute Device Type = " + device + ".");
                    }
                }
            }
        }

        /// <summary>
        /// Compares the stored value as given, without upper-casing, against the device list.
        /// </summary>
        private void ValidateExcludedDeviceType()
        {
            if(ExcludedDeviceType != null)
            {
                if (!_validDeviceTypes.Contains(ExcludedDeviceType))
                {
                    throw new InvalidMessageException("Invalid Message attribute Excluded Device Type = " + ExcludedDeviceType + ".");
                }
            }
        }

        #endregion

        #region Properties

        private bool isMessage;
        /// <summary>
        /// Is message.
        /// </summary>
        public bool IsMessage
        {
            get { return isMessage; }
            set { isMessage = value;}
        }

        private string type;
        /// <summary>
        /// Type of message (ALL, DIAGNOSTIC, or PLC).
        /// </summary>
        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        private string source;
        /// <summary>
        /// source of message (DEVICE, HOST, or ALL).
        /// </summary>
        public string Source
        {
            get { return source; }
            set { source = value; }
        }
        /// <summary>
        /// deviceTypeArray
        /// </summary>
        private string[] deviceTypeArray;
        /// <summary>
        /// device types that the message is part of.
        /// </summary>
        public string[] DeviceTypeArray
        {
            get { return deviceTypeArray; }
            set { deviceTypeArray = value; }
        }

        /// <summary>
        /// Alias of Type that upper-cases on set. No setter calls Validate, so names assigned this
        /// way are not checked against the lists.
        /// </summary>
        public string Processor
        {
            get { return Type; }
            set { Type = value.ToUpper(); }
        }

        public string Destination
        {
            get { return Source; }
            set { Source = value.ToUpper(); }
        }

        /// <summary>
        /// Alias of DeviceTypeArray that stores an upper-cased copy of each tag.
        /// </summary>
        public string[] Tags
        {
            get { return DeviceTypeArray; }
            set { DeviceTypeArray = Array.ConvertAll(value, tag => tag.ToUpper()); }
        }

        private string excludedDeviceType;
        /// <summary>
        /// device types that the message is not part of.
        /// </summary>
        public string ExcludedDeviceType
        {
            get { return excludedDeviceType; }
            set { excludedDeviceType = value; }
        }

        #endregion

        /// <summary>
        /// Upper-cases the argument and takes the first rule that matches. With no Type, exclusion
        /// or device list, it applies to every device. Otherwise a Type equal to the argument
        /// matches, then an equal ExcludedDeviceType rejects, and last the device list must contain
        /// the argument or "ALL".
        /// </summary>
        public bool DeviceTypeValid(string deviceType)
        {
            string upperCaseDeviceType = deviceType.ToUpper();
            bool result = false;

            if ((Type == null) && (ExcludedDeviceType == null) && (DeviceTypeArray == null))
            {
                result = true;
            }
            else
            {
                // Example: Type "PLC", ExcludedDeviceType "G3" and DeviceTypeArray {"ALL"}. The
                // argument "g3" becomes "G3", misses Type, hits the exclusion and returns false.
                // The argument "prime" falls through to "ALL" and returns true.
                if ((Type != null) && (Type.CompareTo(upperCaseDeviceType) == 0))
                {
                    result = true;
                }
                else if ((ExcludedDeviceType != null) && (ExcludedDeviceType.CompareTo(upperCaseDeviceType) == 0))
                {
                    result = false;
                }
                else if ((DeviceTypeArray != null) && (DeviceTypeArray.Contains(upperCaseDeviceType)))
                {
                    result = true;
                }
                else if((DeviceTypeArray != null) && (DeviceTypeArray.Contains("ALL")))
                {
                    result = true;
                }
            }
            // Stays false when no branch matched. For example, Type "PLC" with no list and the
            // argument "G3" gives false.
            return result;
        }
    }
}
