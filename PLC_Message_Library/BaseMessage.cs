using System;
using System.IO;
using ApplicationSuiteLibrary;

namespace PLC_Message_Library
{
    /// <summary>
    /// This is the base class for a PLC Message
    /// </summary>
    /// <remarks>
    /// Note that this is always the Message Body; the MessageHeader is prefixed to this.
    /// </remarks>
    public abstract class BaseMessage : PLC_MessageHeader, iMessageHeader, iBaseMessage
    {
        #region Internal Variables

        // Device type - ignores the States for OFDM_G3G3
        // It will also map flex/ofdm->G3
        static   DeviceType _deviceType;

        /// <summary>
        /// The static constructor sets this to 0x01040000 before any message is created, so the 0
        /// here is never seen.
        /// </summary>
        static UInt32 _firmwareVersion = 0;
        static UInt32 _hardwareVersion = 0;

        // Used to let anyone who deals with versions know
        // when things have changed
        public delegate void FirmwareVersionChangedEvent(UInt32 newVersion);
        public static event FirmwareVersionChangedEvent FirmwareVersionChanged;
        public delegate void DeviceTypeChangedEvent(DeviceType deviceType);
        public static event DeviceTypeChangedEvent DeviceTypeChanged;
        static DeviceMode _deviceMode;  // The Mode (AMI/APP or Bootloader)

        #endregion Internal Variables

        /// <summary>
        ///  Default constructor that sets the Id to 0xFF
        /// </summary>
        public BaseMessage()
        {
            // 0xFF is the default Id until a derived constructor or ReadHeader sets a real one.
            Id = 0xFF;
        }

        static BaseMessage()
        {
            // Setting the type through the property raises DeviceTypeChanged only if the new value
            // differs from the field's default.
            PLC_Type = DeviceType.Invalid_Type;
            // This goes through the setter, so FirmwareVersionChanged fires if a handler is
            // already attached when the static constructor runs.
            FirmwareVersion = 0x01040000;
        }

        /// <summary>
        /// Generic message header and generic tail creator for all derived messages
        /// </summary>
        /// <returns>header length</returns>
        public virtual int MakeMessage(MemoryStream ms)
        {
            int headerLength = MakeHeader(ms);

            return headerLength;
        }

        public virtual byte[] MakeSerialMessage(MemoryStream ms)
        {
            // The frame is padded with one zero byte to an even total length, so a 5-byte stream
            // comes back as 6 bytes.
            if ((ms.Length & 0x01) == 0x01)
            {
                ms.WriteByte(0);
            }

            return ms.ToArray();
        }

        public virtual int ReadMessage(byte[] serialData, int offset)
        {
            return ReadHeader(serialData, offset);
        }

        public virtual iBaseMessage[] Response()
        {
            // A null result means no reply messages are expected for this message.
            return null;
        }

        /// <summary>
        /// This is all things PLC version information
        /// </summary>
        #region PLC versioning

        /// <summary> 
        /// Used by messages to understand some basic message variants based on
        /// device type.
        /// </summary>
        public static DeviceType PLC_Type
        {
            get { return _deviceType; }
            set
            {
                DeviceType newDeviceType = value;
                // FLEX_OFDM is never stored; it is saved as G3, so readers never see FLEX_OFDM and
                // both spellings are treated as the same type.
                if (value == DeviceType.FLEX_OFDM)
                {
                    newDeviceType = DeviceType.G3;
                }

                // The event fires only on a real change, so setting the same value again, or
                // FLEX_OFDM while already G3, raises nothing.
                if (_deviceType != newDeviceType)
                {
                    _deviceType = newDeviceType;
                    // The handler is read from the static event without a local copy, so
                    // unsubscribing from another thread between the check and the call can cause a
                    // null call.
                    if (DeviceTypeChanged != null)
                    {
                        DeviceTypeChanged(newDeviceType);
                    }
                }
            }
        }

        /// <summary> 
        /// Used to understand Application  or Device
        /// </summary>
        public static DeviceMode PLC_Mode
        {
            set { _deviceMode = value; }
            get { return _deviceMode; }
        }

        /// <summary>
        /// This allows messages to understand the version capability of the part.  They
        /// can default to the oldest version but query use the newest capabilities.  VersionChanged 
        /// event fires whenver the value is changed.
        /// </summary>
        public static UInt32 FirmwareVersion
        {
            get { return _firmwareVersion; }
            set
            {
                // As with the device type, only a changed value raises FirmwareVersionChanged.
                if (_firmwareVersion != value)
                {
                    _firmwareVersion = value;
                    if (FirmwareVersionChanged != null)
                    {
                        FirmwareVersionChanged(value);
                    }
                }
            }
        }

        public static UInt32 HardwareVersion
        {
            get { return _hardwareVersion; }
            set { _hardwareVersion = value; }
        }

        #endregion PLC versioning

        public abstract override string ToString();
    }
}
