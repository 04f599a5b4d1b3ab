/*
 * Defines host messages whose bodies are parsed from and written to raw byte buffers: an alarm
 * setup request holding a list of alarm TLVs, a PRIME alarm message that reuses that body under
 * another id, and a G3 network start request carrying a PAN id. Each ReadMessage lets the base
 * read first and parses from the offset it returns. Each MakeMessage writes only the body to
 * messageStream and returns its byte count. The byte-buffer constructors run the parameterless
 * ones first, so id, origin and the alarm list are set before parsing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
    /// <summary>
    /// Setup Alarm.Request (id 6): one Alarm_TLV per alarm, its value the AlarmState wanted.
    /// </summary>
    [MessageAttribute("PLC", "Host", "PRIME")]
    public class Setup_Alarm_Request : HostBaseMessage
    {
        [MessageData]
        public List<Alarm_TLV> AlarmList { get; set; }

        public Setup_Alarm_Request()
        {
            Id = (uint)HostMessageId.Setup_Alarm;
            Origin = Origin.Host;
            AlarmList = new List<Alarm_TLV>();
        }

        public Setup_Alarm_Request(byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }

        /// <summary>
        /// Puts every alarm in the list with the given state.
        /// </summary>
        public void RequestAllAlarms(AlarmState state)
        {
            // Clearing first means repeated calls leave exactly one entry per Alarms value instead
            // of piling up entries.
            AlarmList.Clear();
            foreach (Alarms alarm in Enum.GetValues(typeof(Alarms)))
            {
                AlarmList.Add(new Alarm_TLV(alarm, state));
            }
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            // The end is offset minus 4 plus MessageBodyLength, so the body length counts 4 bytes
            // lying before the offset the base returns; with offset 10 and a body length of 14,
            // end is 20.
            int end = offset - 4 + MessageBodyLength;
            // A TLV is read only while at least 4 bytes remain before end; a shorter tail is left
            // unread and the returned offset stops before it.
            while (offset + 4 <= end)
            {
                Alarm_TLV alarm = new Alarm_TLV();
                // ReadAlarm returns the offset past the TLV it read, which moves the loop on;
                // entries are appended to whatever AlarmList already holds.
                offset = alarm.ReadAlarm(serialData, offset);
                AlarmList.Add(alarm);
            }
            return offset;
        }

        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            // An empty list writes nothing and returns 0.
            int length = 0;
            foreach (Alarm_TLV alarm in AlarmList)
            {
                length += alarm.MakeMessage(messageStream);
            }
            return length;
        }

        public override iBaseMessage[] Response()
        {
            return new iBaseMessage[] { new Status_Reply(Id) };
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(string.Format("{0}.Request:\r", Print.Enum((HostMessageId)Id)));
            foreach (Alarm_TLV alarm in AlarmList)
            {
                sb.Append(alarm.ToString());
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Alarm (id 7) of a PRIME device, as Alarm_TLVs: the alarms it raises, and the host's reply
    /// to them (Test_Alarm_Reply), which the device acknowledges with a Status_Reply. One the host
    /// builds is its reply.
    /// </summary>
    [MessageAttribute("PLC", "Host", "PRIME")]
    public class PRIME_Alarm_Reply : Setup_Alarm_Request
    {
        /// <summary>
        /// The base constructor runs first and sets the Setup_Alarm id; this one replaces it, so
        /// the inherited ToString prints the Alarm name.
        /// </summary>
        public PRIME_Alarm_Reply()
        {
            Id = (uint)HostMessageId.Alarm;
            Origin = Origin.Host;
        }

        public PRIME_Alarm_Reply(byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }

        public override iBaseMessage[] Response()
        {
            // Returning null gives no response messages for this one, unlike the Status_Reply of
            // the base class.
            return null;
        }
    }

    /// <summary>
    /// Network Start.Request (id 0x0A): [PAN id u16] of the network a coordinator starts.
    /// </summary>
    [MessageAttribute("PLC", "Host", "G3")]
    public class Network_Start_Request : HostBaseMessage
    {
        [MessageData(Format = "0x{0:X4}")]
        public ushort PAN_Id { get; set; }

        public Network_Start_Request()
        {
            Id = (uint)HostMessageId.Network_Start;
            Origin = Origin.Host;
        }

        public Network_Start_Request(byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            // BitConverter reads the two bytes in the host's byte order, the same order
            // MakeMessage writes them in.
            PAN_Id = BitConverter.ToUInt16(serialData, offset);
            return offset + 2;
        }

        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            messageStream.Write(BitConverter.GetBytes(PAN_Id), 0, 2);
            return 2;
        }

        public override iBaseMessage[] Response()
        {
            return new iBaseMessage[] { new Status_Reply(Id) };
        }

        public override string ToString()
        {
            return string.Format("Network Start.Request:\r     PAN Id:\t0x{0:X4}\r", PAN_Id);
        }
    }
}
