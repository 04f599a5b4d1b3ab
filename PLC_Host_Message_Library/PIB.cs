using System;

namespace PLC_Host_Message_Library
{
    /// <summary>
    /// PIB Class definition
    /// This class contains all attributes related to a PIB:
    /// ID: PIB ID
    /// Display: Determines if the PIB is visibile or not
    /// DataType: PIB DataType
    /// ReadOnly: Determines if the PIB is read only
    /// IsTable: This variable defined if a given PIB is a column of a PIB table
    /// Setable: Determines if the PIB is settable
    /// Clearable: Determines if the PIB is clearable (aasigned to the clear function)
    /// Format: C# string format to display the PIB according to MAC Specifications
    /// Mode: Indicates if the PIB belongs to the core or the extended PIB set
    /// ArraySize: Number of elements if the PIB is an array
    /// Length: Length (size in bytes) of the PIB data type, 0 for an array
    /// </summary>
    public class PIB
    {
        private bool _IsTable;
        private bool _ReadOnly, _Setable;

        //Description for GUI
        public String Mode;

        public UInt32 ID
        {
            get;
            set;
        }

        /// <summary>
        /// Reports the stored flag only for firmware 5.x or later (major version in the top byte,
        /// so 0x05000000 and up) or a P19012 device; otherwise always false.
        /// </summary>
        public bool IsTable
        {
            get
            {
                bool res = false;

                if (PLC_Message_Library.BaseMessage.FirmwareVersion >= (5 << 24) || System_Information.DeviceType == PLC_Message_Library.DeviceType.P19012)
                {
                    //PIB Table supported
                    res = _IsTable;
                }

                return res;
            }
            set
            {
                _IsTable = value;
            }
        }

        public bool ReadOnly
        {
            get
            {
                return _ReadOnly;
            }
            set
            {
                //Read only and setable are mutually exclusives
                _ReadOnly = value;
                _Setable = !_ReadOnly;
            }
        }

        public bool Clearable
        {
            get;
            set;
        }

        public bool Display
        {
            get;
            set;
        }

        public bool Setable
        {
            get
            {
                return _Setable;
            }
            set
            {
                //Read only and setable are mutually exclusives
                _Setable = value;
                _ReadOnly = !_Setable;
            }
        }

        public String Format
        {
            get;
            set;
        }

        public UInt16 Length
        {
            get;
            set;
        }

        private Type _Type;
        public Type DataType
        {
            get
            {
                return _Type;
            }
            // Assigning the type overwrites Length, so Length must be set after DataType to keep a
            // custom value. Arrays, null and unlisted types give 0.
            set
            {
                _Type = value;
                if (_Type == typeof(byte) || _Type == typeof(bool))
                {
                    Length = 1;
                }
                else if (_Type == typeof(UInt16) || _Type == typeof(Int16))
                {
                    Length = 2;
                }
                else if (_Type == typeof(UInt32) || _Type == typeof(Int32))
                {
                    Length = 4;
                }
                else if (_Type == typeof(UInt64) || _Type == typeof(Int64))
                {
                    Length = 8;
                }
                else if (_Type != null && _Type.IsArray)
                {
                    Length = 0;
                }
                else
                {
                    Length = 0;
                }
            }
        }

        public int ArraySize
        {
            get;
            set;
        }

        public PIB()
        {
            ID = 0;
            Display = true;
            DataType = null;
            // Setable is assigned after ReadOnly, so a new instance ends up read-only and not
            // settable.
            ReadOnly = false;
            Setable = false;
            Clearable = false;
            Format = "";
            Mode = "core";
            Length = 0;
            IsTable = false;
            ArraySize = 0; //Not an Array
        }

        /// <summary>
        /// ArraySize defaults to -1 here but to 0 in the parameterless constructor.
        /// </summary>
        public PIB(UInt32 Id,
                   Type DataType,
                   Int32 ArraySize = -1,
                   bool ReadOnly = true,
                   bool Setable = false,
                   Boolean Clearable = false,
                   bool Display = true,
                   String Format = "",
                   String Mode = "core",
                   Boolean IsTable = false)
        {
            this.ID = Id;
            this.DataType = DataType;
            this.Display = Display;
            // Setable is applied after ReadOnly and decides both flags; passing false for both
            // yields a read-only PIB.
            this.ReadOnly = ReadOnly;
            this.Setable = Setable;
            this.Clearable = Clearable;
            this.Format = Format;
            this.Mode = Mode;
            this.ArraySize = ArraySize;
            this.IsTable = IsTable;
            if (DataType != null && DataType.IsArray)
            {
                this.ArraySize = ArraySize;
            }
        }
    }
}
