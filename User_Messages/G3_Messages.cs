namespace User_Messages
{
	using System;

	/// <summary>
	/// G3 text message as the text panels send it, and the acknowledgement of a received one. It
	/// goes out in the G3_Text_Indication layout with origin host, which the modem reads as a
	/// DataTransfer.Request.
	/// </summary>
	public class G3_Text_Message : G3_Text_Indication
	{
		/// <summary>
		/// New text with a five-second delivery timer, disabled until the sender starts it
		/// </summary>
		public G3_Text_Message()
			: base()
		{
			MessageType = MessageType.Text;
			MessageSubtype = MessageSubtype.Transfer;
			((iDataTransfer)this).MessageTimer = new System.Timers.Timer(5000);
		}

		/// <summary>
		/// Acknowledgement of a received text
		/// </summary>
		public G3_Text_Message(G3_Text_Indication gti)
			: base()
		{
			UserMessageHeader.Ack(gti, this);
		}
	}


	/// <summary>
	/// G3 file-transfer message as the sender makes it (start, pages, query, cancel), and the
	/// acknowledgement of a received one.
	/// </summary>
	public class G3_File_Transfer : G3_File_Indication
	{
		public G3_File_Transfer()
			: base()
		{
			MessageData = new byte[0];
		}

		/// <summary>
		/// Acknowledgement of a received file-transfer message
		/// </summary>
		public G3_File_Transfer(G3_File_Indication gfi)
			: this()
		{
			UserMessageHeader.Ack(gfi, this);
		}

		public override int MakeMessage(System.IO.MemoryStream header, System.IO.MemoryStream body)
		{
			MessageData = UserMessageHeader.Payload(this);
			return base.MakeMessage(header, body);
		}
	}
}
