using System;
using System.Text;
using System.IO;
using ApplicationSuiteLibrary;
using PLC_Message_Library;
using PLC_Attributes;

namespace PLC_Host_Message_Library
{
    /// <summary>
    /// This load system configuration message is used by the host 
    /// application to send system configuration data to the PLC. The 
    /// message includes the device serial number, which is evaluated 
    /// by the PLC to validate the system configuration. In addition, an 
    /// option is included to request a either a Load System 
    /// Configuration.Confirmation message or a health Report.Request 
    /// message, which are sent from the PLC to the Host to indicate success 
    /// or failure of the system configuration data update
    /// </summary>
    /// <example>  Example:
    /// 
    /// Load_Configuration config = new Load_Configuration();
    ///
    /// config.SerialNumber = new ByteArray(this.plcSerial.Text);   // Byte array of device serial number
    /// config.EUI = new ByteArray(this.euiTextBox.Text);
    /// 
    /// config.DeviceMode = DeviceMode.Coordinator;  // Mode Coordinator/Non_Coordinator
    /// config.AutoMode = AutoMode.Manual;           // If set to FullyAutomatic, and starts
    ///                                              // up as a coordinator.
    /// 
    /// config.AppyReply = true;
    /// 
    /// NetworkPacket np = new NetworkPacket((ushort)config.TotalMessageLength);
    /// config.MakeMessage(np.MessageStream);
    /// IComPort guiSerialTststPort = PLC_HostOps.GetPort("Serial");
    /// guiSerialTststPort.Write(np);
    /// 
    /// </example>
    [MessageAttribute("PLC", "Host")]
    [MiddleWareAttribute(MessageType.Command, 4101,
        MiddlewareDevices.RTS_092,
        MiddlewareDevices.RTxVL,
        MiddlewareDevices.RTS_102,
        MiddlewareDevices.RTS_120,
        MiddlewareDevices.RTS_130_SG,
        MiddlewareDevices.RTS_132_SG,
        MiddlewareDevices.RTS_132_N_SG)]
    public class Load_Configuration : HostBaseMessage, iLoad_System_Config
    {
        /// <summary>
        /// Body layout: ConfigType (2), Length (2), SerialNumberLength (2), SerialNumber (16), EUI
        /// (6), DeviceMode (1), settings byte (1).
        /// </summary>
        private LoadSystemConfigType configType;
        private UInt16 length;
        private UInt16 serialLength;
        private ByteArray serialNumber;
        private ByteArray eui;
        private DeviceMode deviceMode = DeviceMode.NonCoordinator;
        private bool appyReply = false;
        private AutoMode autoMode = AutoMode.Manual;

        /// <summary>
        /// This field shows the current or next configuration of PLC_Config.
        /// (Available but Deprecated in RTS_00.72.00 subordered to 
        /// Core B draft 8)
        /// </summary>
        [MessageData(ReadOnly = true)]
        public LoadSystemConfigType ConfigType
        {
            get { return this.configType; }
            set { this.configType = value; }
        }

        /// <summary>
        /// The length of the LoadSystemConfig message, starting after 
        /// this field.
        /// (Available but Deprecated in RTS_00.72.00 subordered to 
        /// Core B draft 8)
        /// </summary>
        [MessageData(ReadOnly = true)]
        public UInt16 Length
        {
            get { return this.length; }
            set { this.length = value; }
        }
        /// <summary>
        /// The length of the SerialNumber. If less then 16 bytes then
        /// SerialNumber will be padded with 0's to what's specified.
        /// </summary>
        [MessageData()]
        public UInt16 SerialNumberLength
        {
            get { return this.serialLength; }
            set { this.serialLength = value; }
        }

        /// <summary>
        /// A byte array of up to 16 bytes representing a serial number.
        /// The SerialNumberLength must be set such that it represents
        /// the number of bytes to be copied from SerialNumber.
        /// </summary>
        [MessageData()]
        public ByteArray SerialNumber
        {
            get { return this.serialNumber; }
            set { this.serialNumber = value; }
        }

        /// <summary>
        /// The Extended Unique Identifier (EUI-48) of the PLC
        /// </summary>
        [MessageData()]
        public ByteArray EUI
        {
            get { return this.eui; }
            set { this.eui = value; }
        }

        /// <summary>
        /// Sets the device to either a coordinator or a non-coordinator
        /// 
        /// 0x00 = Non-Coordinatory
        /// 0x01 = Coordinator
        /// </summary>
        [MessageData()]
        public DeviceMode DeviceMode
        {
            get { return this.deviceMode; }
            set { this.deviceMode = value; }
        }

        /// <summary>
        /// Sent a R Load System Configuration.Confirmation at the
        /// appropriate time.
        /// </summary>
        [MessageData()]
        public bool AppyReply
        {
            get { return this.appyReply; }
            set { this.appyReply = value; }
        }

        /// <summary>
        /// Auto mode of the device, carried in bit 0x20 of the settings byte.
        /// </summary>
        [MessageData()]
        public AutoMode AutoMode
        {
            get { return this.autoMode; }
            set { this.autoMode = value; }
        }

        /// <summary>
        /// Load Configuration Message Constructor.
        /// </summary>
        public Load_Configuration()
        {
            this.Id = (uint)HostMessageId.Load_System_Config;
            this.Origin = Origin.Host;
            MessageBodyLength = 0;

            // Fixed sizes: 16 bytes for the serial number and 6 bytes for the EUI-48. ReadData
            // allocates the same sizes.
            serialNumber = new ByteArray(16);
            eui = new ByteArray(6);

            // Length counts the bytes after the Length field: 2 + 16 + 6 + 1 + 1 = 26.
            Length = 26;
            ConfigType = LoadSystemConfigType.System_Configuration;
        }

        // Wrapper.
        public Load_Configuration(byte[] serialData, int offset)
            :this()
        {
            ReadMessage(serialData, offset);  
        }
        /// <summary>
        /// Parse a incoming PLC message Load_Configuration object.
        /// </summary>
        /// <param name="serialData">Serialized Message</param>
        /// <param name="offset">Location in the buffer of the start of the message.</param>
        public override int ReadMessage(byte[] serialData, int offset)
        {
            // The header is parsed first. ReadData then reads the body, the same routine
            // CreateConfigMessage uses on data that has no header.
            offset = base.ReadMessage(serialData, offset);
            offset = this.ReadData(serialData, offset);
            return offset;
        }

        /// <summary>
        /// Creates a human readable string of the message properties.
        /// </summary>
        public override string ToString()
        {
            StringBuilder ret = new StringBuilder();
            ret.Append("Load System Configuration.Request\r");
            ret.AppendFormat("     Configuration Type:\t{0}\r", Print.Enum(ConfigType));
            ret.AppendFormat("     Length:\t\t{0}\r", Length);
            ret.AppendFormat("     Serial Number Length:\t{0}\r", SerialNumberLength);
            ret.AppendFormat("     Serial Number:\t\t{0}\r", Print.ByteArray(SerialNumber));
            ret.AppendFormat("     EUI:\t\t\t{0}\r", Print.ByteArray(EUI));
            ret.AppendFormat("     Device Mode:\t\t{0}\r", Print.Enum(DeviceMode));
            ret.AppendFormat("     Apply Reply:\t\t{0}\r", AppyReply);
            ret.AppendFormat("     Auto Mode:\t\t{0}", Print.Enum(AutoMode));
            return ret.ToString();
        }

        /// <summary>
        /// Takes the object and serializes it.
        /// </summary>
        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            // Fields are written in the order ReadData reads them.
            messageStream.Write(BitConverter.GetBytes((UInt16)this.ConfigType), 0, 2);
            // Length is written as stored, not recomputed. Keep it at 26 unless the layout
            // changes.
            messageStream.Write(BitConverter.GetBytes(this.Length), 0, 2);
            // SerialNumberLength is not derived from SerialNumber; the caller must set it to the
            // number of meaningful bytes.
            messageStream.Write(BitConverter.GetBytes(this.SerialNumberLength), 0, 2);
            // Written as a fixed 16-byte field, which the 16-byte read in ReadData relies on.
            this.SerialNumber.MakeMessage(messageStream, 16);
            this.EUI.MakeMessage(messageStream);
            messageStream.WriteByte((byte)this.DeviceMode);
            // Settings byte: 0x80 requests the reply, 0x20 selects FullyAutomatic, and all other
            // bits stay zero. Both set gives 0xA0.
            byte temp = 0;
            if(this.AppyReply == true)
            {
                temp |= 0x80;
            }
            // Any AutoMode other than FullyAutomatic leaves bit 0x20 clear, so it reads back as
            // Manual.
            if(this.AutoMode == AutoMode.FullyAutomatic)
            {
                temp |= 0x20;
            }
            messageStream.WriteByte(temp);
            // Returns ConfigLength, which is 30 with the default Length, not the bytes written
            // here.
            return ConfigLength;
        }
        #region Dynamic Configuration
        /// <summary>
        /// For configuration data with no message header. Returns the offset just past the settings
        /// byte.
        /// </summary>
        public int CreateConfigMessage(byte[] serialData, int offset)
        {
            offset = this.ReadData(serialData, offset);
            return offset;
        }

        /// <summary>
        /// Read serial config data
        /// </summary>
        /// <param name="serialData"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public int ReadData(byte[] serialData, int offset)
        {
            try
            {
                ConfigType = (LoadSystemConfigType)BitConverter.ToUInt16(serialData, offset);
                offset += 2;

                Length = BitConverter.ToUInt16(serialData, offset);
                offset += 2;

                SerialNumberLength = BitConverter.ToUInt16(serialData, offset);
                offset += 2;

                // Fresh fixed-size buffers on every parse, so earlier contents never carry over.
                serialNumber = new ByteArray(16);
                offset = serialNumber.ReadMessage(serialData, offset);
                eui = new ByteArray(6);
                offset = eui.ReadMessage(serialData, offset);

                // The byte is cast without a range check, so a value outside DeviceMode is kept as
                // a bare number.
                DeviceMode = (DeviceMode)serialData[offset];
                offset++;

                byte appSettings = serialData[offset];
                offset++;
                // Only bits 0x80 and 0x20 are read; other bits in the settings byte are ignored.
                this.appyReply = ((appSettings & (byte)0x80) == 0x80);
                // Reset to Manual first, so a reused object does not keep FullyAutomatic when the
                // bit is clear.
                this.autoMode = AutoMode.Manual;
                if ((appSettings & (byte)0x20) == 0x20)
                {
                    this.autoMode = AutoMode.FullyAutomatic;
                }
            }
            catch (Exception er)
            {
                // Every parse failure, including a short buffer, is wrapped with the original as
                // the inner exception.
                throw new InvalidMessageException("ReadMessage: Invalid Message format: " +
                                                        "Id= " + Print.Enum(Id) +
                                                        " - Len= " + MessageBodyLength, er);
            }
            return offset;
        }

        /// <summary>
        /// Configuration Length
        /// </summary>
        public int ConfigLength
        {
            get 
            {
                // Adds the 2-byte ConfigType and 2-byte Length fields that Length itself does not
                // count. The default 26 gives 30.
                return this.Length + 2 + 2;
            }
        }

        #endregion
    }

}
