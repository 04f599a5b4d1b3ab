using System;
using System.Text;

using PLC_Attributes;
using ApplicationSuiteLibrary;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
	/// <summary>
	/// Confirmation of a G3 path discovery, sent from the PLC to the Host.
	/// </summary>
	[MessageAttribute("PLC", "Device", "G3", "P1901.2")]
    [MiddleWareAttribute(MessageType.MessageTarget, 0x2007, MiddlewareDevices.HPGP, MiddlewareDevices.G3)]
	public class Path_Discover_Confirm : HostBaseMessage
	{
        /// <summary>
        /// Status of the path discovery
        /// </summary>
        [MessageDataAttribute]
        public StatusCode Status { get; set; }

        /// <summary>
        /// Address of the destination device
        /// </summary>
        [MessageDataAttribute(Format = "0x{0:X4}")]
        public UInt16 DestinationAddress { get; set; }

        /// <summary>
        /// Number of devies in the array.
        /// </summary>
        [MessageDataAttribute]
        public UInt16 NumberOfDevices { get; set; }
        
        /// <summary>
        /// Device Addresses.
        /// </summary>
        [MessageDataAttribute]
        public WordArray DeviceAddress { get; set; }

		/// <summary>
		/// Construct a Path_Discover_Confirm message, initialize it to sensible values.
		/// </summary>
		public Path_Discover_Confirm()
			: base()
		{
            Id = (uint)HostMessageId.Path_Discovery;

            Origin = Origin.PLC;
            MessageBodyLength = 0;											// Message has no body
            Reply = Reply.MessageOnly;

            // An empty array with a count of 0 lets ToString and MakeMessage work before any
            // parse.
            DeviceAddress = new WordArray(0);
            NumberOfDevices = 0;
        }

        /// <summary>
        /// Construct a Path_Discover_Confirm message, and parse write message from the buffer.
        /// </summary>
        /// <param name="serialData">Binary Buffer containing serialized data to create Path_Discover_Confirm.</param>
        /// <param name="offset">Location of begining of message data</param>
        public Path_Discover_Confirm(byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        /// <summary>
        /// Serialized data to the id and total length of the message in the byte buffer.
        /// </summary>
        /// <param name="serialData">Binary containing serialized data to create Path_Discover_Confirm</param>
        /// <param name="offset">Location of begining of message data</param>
        /// <returns>Updated offset of last byte read from buffer</returns>
        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            Status = (StatusCode)BitConverter.ToUInt16(serialData, offset);
            offset += 2;
            DestinationAddress = BitConverter.ToUInt16(serialData, offset);
            offset += 2;
            // The count comes straight from the frame; a count larger than the remaining buffer
            // makes the loop below throw when it reads past the end.
            NumberOfDevices = BitConverter.ToUInt16(serialData, offset);
            offset += 2;
            // This replaces the array from the constructor so its size always matches the parsed
            // count.
            DeviceAddress = new WordArray((int)NumberOfDevices);
            for (int i = 0; i < DeviceAddress.Length; ++i)
            {
                // Each address is a 16-bit little-endian word, so 3 devices take 6 bytes after the
                // count.
                DeviceAddress.Data[i] = BitConverter.ToUInt16(serialData, offset);
                offset += 2;
            }

            return offset;
        }

        /// <summary>
        /// General purpose routine that returns the very first response to this message.
        /// </summary>
        /// <returns>First response to this message.  Used for Test/Diagnostic purposes.</returns>
        public override iBaseMessage[] Response()
        {
            // No test reply is produced for this message; callers get null, not an empty array.
            return null;
        }

        /// <summary>
        /// Return all attributes of Path_Discover_Confirm
        /// </summary>
        /// <returns>String containing a multi-line description of Path_Discover_Confirm</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("G3 Path Discover.Confirm\r");
            sb.AppendFormat("     Status:\t\t{0}\r", Print.Enum(Status));
            sb.AppendFormat("     Number of Devices:\t{0}\r", NumberOfDevices);
            if (NumberOfDevices > 0)
                sb.AppendFormat("     Device Address:\t{0}\r", DeviceAddress.ToString());

            return sb.ToString();
        }

        /// <summary>
        /// Serialize Path_Discover_Confirm class into a byte array to be sent to a remote device.
        /// </summary>
        /// <param name="headerStream">Memory stream with only the message serial data</param>
        /// <param name="messageStream">Memory stream with header and message serial data</param>
        /// <returns>Number of bytes written into byte buffer</returns>
        public override int MakeMessage(System.IO.MemoryStream headerStream, System.IO.MemoryStream messageStream)
        {
            messageStream.Write(BitConverter.GetBytes((UInt16)Status), 0, 2);
            messageStream.Write(BitConverter.GetBytes(DestinationAddress), 0, 2);
            messageStream.Write(BitConverter.GetBytes(NumberOfDevices), 0, 2);
            if (NumberOfDevices > 0)
                DeviceAddress.MakeMessage(messageStream);

            // Returns 0 whatever number of bytes was actually written.
            return 0;
        }
    }
}
