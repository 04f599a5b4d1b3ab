using System;
using System.IO;
using System.Text;
using PLC_Attributes;
using PLC_Message_Library;
using ApplicationSuiteLibrary;


namespace PLC_Host_Message_Library
{
	/// <summary>
	/// Summary description for Data_Transfer_Confirm_LITE.
	/// </summary>
    [MessageAttribute("PLC", "Host", "FLEX LITE")]
	public class Data_Transfer_Confirm_LITE : HostBaseMessage
	{
		//private data members
		private PRIME_PushMode		mode;
		private	StatusCode			status;

		[MessageDataAttribute]
		public PRIME_PushMode Mode 
		{
			get { return this.mode; }
			set	{ this.mode = value; }
		}

		[MessageDataAttribute]
		public StatusCode Status 
		{
			get { return this.status; }
			set	{ this.status = value; }
		}		

		/// <summary>
		/// Constructor for class Data_Transfer_Confirm_LITE
		/// </summary>
		public Data_Transfer_Confirm_LITE()
		{
			base.Id					= 0;
			base.Origin				= Origin.MASTER;
			base.Reply				= Reply.CONFIRM;
			base.MessageBodyLength	= 8;
		}

		/// <summary>
		/// Overloaded.  Constructor for class Data_Transfer_Confirm_LITE that builds PLC Data Transfer Message object from serialized data. 
		/// </summary>
		/// <param name="serialData">	Serialized (array of bytes) data that represents the "FLEX LITE" message.</param>
		/// <param name="offset">Offset of message in the byte stream</param>
		public Data_Transfer_Confirm_LITE(byte[] serialData, Int32 offset) : this()
		{
			this.ReadMessage(serialData, offset);
		}

		/// <summary>
		/// Method to build a Data_Transfer message object from raw data read from device
		/// </summary>
		/// <param name="serialData">The message in a byte array</param>
		/// <param name="offset">Offset of message in the byte stream</param>
		public override Int32 ReadMessage(byte[] serialData, Int32 offset) 
		{
			try
			{
				//Read all common data first
				offset			= base.ReadMessage(serialData, offset);
				//read out the mode
				this.mode = (PRIME_PushMode)BitConverter.ToUInt16(serialData, offset);
				// Each field is two bytes in the machine's byte order, as BitConverter uses, so
				// the next field starts two bytes on.
				offset +=2;
				//read out the status
				this.status = (StatusCode)BitConverter.ToUInt16(serialData, offset);
				offset +=2;
				
			}
			catch(Exception e)
			{
				// Any read failure, such as fewer than two bytes left at offset, is rethrown with
				// the Id and length, keeping the cause as inner exception.
				throw new InvalidMessageException
					("ReadMessage: Invalid Message format: Id= " + 
					Print.Enum(base.Id) + 
					" - Len= " + 
					base.MessageBodyLength.ToString(), e);
			}
			//return the offset
			return offset;
		}

		/// <summary>
		/// Method to display to human format.
		/// </summary>
		/// <returns>A string that contains the data member in a form presetable to screen.</returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			// Lines end with a bare carriage return.
			sb.Append( "PLC LITE DataTransfer.Confirm\r");
			sb.AppendFormat("     Mode:\t\t\t{0}\r", Print.Enum(this.mode));
			sb.AppendFormat("     Status:\t\t{0}\r", Print.Enum(this.status));
			return sb.ToString();
		}
		public override iBaseMessage[] Response()
		{
			iBaseMessage[] ret = new iBaseMessage[1];
			// The response is a new full-protocol confirmation; Mode and Status are not copied
			// into it.
			ret[0] = new Data_Transfer_Confirm_PRIME();
			return ret;
		}

		public override Int32 MakeMessage(MemoryStream headerStream, MemoryStream messageStream) 
		{
			try
			{
				// Mode is written before Status, two bytes each, matching the order ReadMessage
				// reads them. The UInt16 cast keeps only the low 16 bits of each value.
				messageStream.Write(System.BitConverter.GetBytes((UInt16)this.mode), 0, 2); 
				messageStream.Write(System.BitConverter.GetBytes((UInt16)this.status), 0, 2); 
			}
			catch
			{
				throw new InvalidMessageException
					("MakeMessage: Invalid Message format: Id= " + 
					Print.Enum(base.Id) + 
					" - Len= " + 
					base.MessageBodyLength.ToString());
			}
			// Only the body is written here; headerStream is not touched.
			return base.TotalMessageLength;
		}

	}
}
