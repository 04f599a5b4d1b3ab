/*
 * Models a device-sent reply whose body is one 16-bit status code. ReadMessage lets the base class
 * consume the header, then decodes the status at the offset it returns. MakeMessage writes only
 * that status into the body stream.
 */
using System;
using System.Text;
using System.IO;

using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
	[PLC_Attributes.Message("PLC", "Device")]
	public class Data_Transfer_Reply_MAC_Mode : HostBaseMessage
	{
		public Data_Transfer_Reply_MAC_Mode()
		{
			this.Id = 0;
			this.Origin = PLC_Message_Library.Origin.device;
			this.MessageBodyLength = 6;
		}

		/// <summary>
		/// The offset that ReadMessage returns is discarded here, so a caller that needs the next
		/// position in the buffer must call ReadMessage itself.
		/// </summary>
		public Data_Transfer_Reply_MAC_Mode(byte[] serialData, int offset) : this()
		{
			this.ReadMessage(serialData, offset);
		}

		public override int ReadMessage(byte[] serialData, int offset)
		{
			try
			{
				offset = base.ReadMessage (serialData, offset);
				// The status is read at the offset returned by base.ReadMessage, and the
				// returned offset then points past these 2 status bytes.
				this.Status = (StatusCode)BitConverter.ToUInt16(serialData, offset); offset += 2;
			}
			catch (Exception e)
			{
				// A failure while reading, such as a buffer too short for the two status bytes, is
				// rethrown with the message Id and body length, and the original error is kept as
				// the inner exception.
				throw new ApplicationSuiteLibrary.InvalidMessageException("ReadMessage: Invalid Message format: "
					+ "Id= " + ApplicationSuiteLibrary.Print.Enum(this.Id)
					+ " - Len= " + this.MessageBodyLength.ToString(), e);
			}
			
			return offset;
		}

		public override String ToString()
		{
			StringBuilder str = new StringBuilder();

			str.AppendFormat("MAC DataTransfer.Reply:  Status = {0}\r", ApplicationSuiteLibrary.Print.Enum(this.Status));
			
			return str.ToString();
		}

		public override int MakeMessage (MemoryStream headerStream, MemoryStream messageStream)
		{
			try
			{
				messageStream.Write(BitConverter.GetBytes((UInt16)this.Status), 0, 2);
			}
			catch
			{
				throw new ApplicationSuiteLibrary.InvalidMessageException("MakeMessage: Invalid Message format: "
					+ "Id= " + ApplicationSuiteLibrary.Print.Enum(this.Id)
					+ " - Len= " + this.MessageBodyLength.ToString());
			}
			
			// Returns the base class's total length, not the count of bytes written here, and
			// headerStream is left untouched.
			return this.TotalMessageLength;
		}

		[PLC_Attributes.MessageData()]
		public StatusCode Status
		{
			get
			{
				return this._Status;
			}
			set
			{
				this._Status = value;
			}
		}
		private StatusCode _Status;
	}
}
