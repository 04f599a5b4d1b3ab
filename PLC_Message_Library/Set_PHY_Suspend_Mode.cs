using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace PLC_Message_Library
{
    /// <summary>This message makes the PHY processor stop processing state machine events above the physical layer.
    /// This is essential when implementing a new state machine in the upper layers.
    /// It prevents the PHY from continuing to queue indication and confirm messages from having a detrimental impact.
    /// The only message that is processed by the PHY in this suspended mode is the Resume_PHY_Activity Diagnostic.
    /// Suspend modes can be set to implement different behaviors in the system.
    /// For example the PHY could be suspended but the MAC layer instructed to set its P/LID registers
    /// and/or TX CELTP flags to get different behaviors.
    /// Then the PHY is re-enabled, the system will behave differently, but the MAC can be reset to normal
    /// without power cycling the device.</summary>
    [Message("Diagnostic", "Host")]
    public class Set_PHY_Suspend_Mode : BaseMessage, iMessageFactory
    {
        #region Private members

        /// <summary>Enumeration to set the different allowed states of the physical layer.</summary>
        private PHY_SuspendMode suspendMode;

        #endregion

        #region Constructor

        /// <summary>Create a Set_PHY_Suspend_Mode sub-class of BaseMessage.  This message is used to set the PHY suspend mode.</summary>
        public Set_PHY_Suspend_Mode()
        {
            // Host-to-device command whose body is a single 16-bit suspend mode.
            Id = (UInt32)MsgId.Diag_Set_PHY_SuspendMode;
            Reply = PLC_Message_Library.Reply.Diag_Message_Reply_Expected;
            Origin = PLC_Message_Library.Origin.Host;

            MessageBodyLength = 2; //sizeof(UInt16)
            suspendMode = PHY_SuspendMode.Normal;
        }

        /// <summary>Create a Set_PHY_Suspend_Mode sub-class of BaseMessage.  This message is used to set the PHY suspend mode.</summary>
        /// <param name="dataArray">Buffer containing the data stream.</param>
        /// <param name="offset">Offset to the starting position of this message within the buffer.</param>
        public Set_PHY_Suspend_Mode(Byte[] dataArray, Int32 offset)
            : this()
        {
            ReadMessage(dataArray, offset);
        }

        #endregion

        #region Public members

        /// <summary>Method to deserialize a Set_PHY_Suspend_Mode message.</summary>
        /// <param name="serialData">Byte array containing a serial stream of bytes.</param>
        /// <param name="offset">Offset to the starting position of this message within the byte array.</param>
        /// <returns>Offset to the last byte of the message in the byte array.</returns>
        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);

            // Any 16-bit value is cast to the enum without checking, so unknown modes are kept as
            // numbers.
            SuspendMode = (PHY_SuspendMode)BitConverter.ToUInt16(serialData, offset);
            offset += 2;

            return offset;
        }

        /// <summary>Serializes a Diagnostic Set Suspend Mode message.</summary>
        /// <param name="ms">MemoryStream where the message is to be serialized to.</param>
        /// <returns>Length of the serialized message = Header length + Body length.</returns>
        public override Int32 MakeMessage(MemoryStream ms)
        {
            // The base writes the header and returns its size, and the two body bytes are added to
            // that count.
            int size = base.MakeMessage(ms);

            ms.Write(BitConverter.GetBytes((ushort)SuspendMode), 0, 2);
            size += 2; // Size of UShort

            return size;
        }

        /// <summary>Override that returns a String with this objects properties.</summary>
        /// <returns>String with the objects property values.</returns>
        public override string ToString()
        {
            return string.Format("Set TX PHY Suspend Mode:  Suspend Mode= {0}\r", Print.Enum(SuspendMode));
        }

        /// <summary>
        /// Simulated device answer: always a success status for this diagnostic, whatever mode was
        /// requested.
        /// </summary>
        public override iBaseMessage[] Response()
        {
            DiagnositcStatus ds = new DiagnositcStatus(DiagMessageId.Set_PHY_SuspendMode);
            ds.Status = StatusCode.Success;
            return new iBaseMessage[] {ds};
        }


        #endregion

        #region Message properties

        /// <summary>Enumerated suspend state.</summary>  
        [MessageData]
        public PHY_SuspendMode SuspendMode
        {
            get { return suspendMode; }
            set { suspendMode = value; }
        }

        #endregion

        #region iMessageFactory Members

        /// <summary>Creates a new instance of Set_PHY_Suspend_Mode and loads it with the appropriate data.</summary>
        /// <param name="data">Byte array containing a serial stream of bytes.</param>
        /// <param name="offset">Offset to the starting position of this message within the byte array.</param>
        /// <returns>Reference to a new instance of Set_PHY_Suspend_Mode.</returns>
        public iBaseMessage CreateMessage(Byte[] data, Int32 offset)
        {
            // Ack or DiagStatus depending if its host/device

            iBaseMessage ibm = null;
            PLC_MessageHeader plh = new PLC_MessageHeader();
            plh.ReadHeader(data, offset);
            // The same id is used in both directions, so the origin field decides whether the
            // bytes are the host command or the device's status reply.
            if (plh.Origin == Origin.Host)
            {
                ibm = new Set_PHY_Suspend_Mode(data, offset);
            }
            else
            {
                ibm = new DiagnositcStatus(data, offset);
            }
            return ibm;
        }

        /// <summary>Registers Set_PHY_Suspend_Mode with the Message Factory.</summary>
        /// <returns>A KeyValuePair that contains a ulong, iMessageFactory pair that can be used to create this message type.</returns>
        public KeyValuePair<UInt64, iMessageFactory>[] RegisterMessage()
        {
            // Register the Set_PHY_Suspend_Mode Message
            KeyValuePair<UInt64, iMessageFactory>[] kvpArray =
                new KeyValuePair<UInt64, iMessageFactory>[] { 
                    new KeyValuePair<UInt64,iMessageFactory>(ExtendedId, this) };

            return kvpArray;
        }

        #endregion
    }
}
