/*
 * Shows a small window of buttons that write deliberately malformed frames straight to the serial
 * port held by BasicForm. One further button sends a well-formed system information request
 * through the script and waits for its reply. The three Set_PRIME_PHY_TX_Parameters handlers build
 * the same message with fixed settings and serialize it with MakeMessage into a MemoryStream. Each
 * then corrupts the bytes in its own way before a raw write. Raw writes bypass _Script, while the
 * request path goes through its SendMessage and WaitForResponse.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using static System_GUI.Basic;
namespace User_Scripts
{
	public class SendBadMessage : ApplicationSuiteLibrary.ApplicationForm
	{
		/// <summary>
		/// Used only by the system info request; it is set once in the constructor.
		/// </summary>
		private Scripts.PLC_Script _Script;

		private Button button_SendJunk;

		private Button button_SendSetInfoBadCRC;

		private Button button_SendSetInfoShortBytes;

		private Button button_SendInfoTooManyBytes;

		private Button button_RequestSysInfo;

		private System.ComponentModel.IContainer components = null;

		public SendBadMessage(Scripts.PLC_Script script)
		{
			this._Script = script;
			this.InitializeComponent();
		}

		private void button_SendJunk_Click(object sender, EventArgs e)
		{
			byte[] b = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14 };
			// Writes the fixed 14 bytes raw, with no message framing from the library.
			BasicForm._currentSerialPort.Write(b, 0, b.Length);
		}

		private void button_RequestSysInfo_Click(object sender, EventArgs e)
		{
			(new Thread(new ThreadStart(() => this.RequestSystemInfo()))
			{
				Name = "Request System Info Thread"
			}).Start();
		}

		/// <summary>
		/// Sends the request and then waits for the response that matches s.Id. A timeout gets its
		/// own dialog, and any other exception shows its message text.
		/// </summary>
		private void RequestSystemInfo()
		{
			try
			{
				PLC_Host_Message_Library.Request_System_Information s = new PLC_Host_Message_Library.Request_System_Information();
				this._Script.SendMessage(s);
				this._Script.WaitForResponse(s.Id);
			}
			catch (ApplicationSuiteLibrary.MessageTimeOutException)
			{
				base.ShowMessage("System Request Messaged Timed Out", "Message Time Out", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			catch (Exception ex)
			{
				base.ShowMessage(ex.Message, "Request System Info", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void button_SendSetInfoBadCRC_Click(object sender, EventArgs e)
		{
			PLC_Host_Message_Library.Set_PRIME_PHY_TX_Parameters s = new PLC_Host_Message_Library.Set_PRIME_PHY_TX_Parameters();
			s.Modulation = PLC_Host_Message_Library.TX_Modulation_Type.DBPSK;
			s.FEC = PLC_Host_Message_Library.FEC.NO_FEC;
			s.ROBO = PLC_Host_Message_Library.ROBO.BPSK;
			s.TransmitLevel = PLC_Message_Library.TransmitLevelDB.MINUS_6_DB;
			s.PRM = PLC_Host_Message_Library.PRM.PRM_00;
			MemoryStream stream = new MemoryStream();
			s.MakeMessage(stream);
			byte[] list = stream.ToArray();
			// Adds one to the bytes at offsets 4 and 5, and the byte cast wraps 255 to 0. The
			// serialized message must be at least 6 bytes long, or indexing throws.
			int s1 = list[4] + 1;
			list[4] = (byte)s1;
			int num = list[5] + 1;
			list[5] = (byte)num;
			BasicForm._currentSerialPort.Write(list, 0, list.Length);
		}

		private void button_SendSetInfoShortBytes_Click(object sender, EventArgs e)
		{
			PLC_Host_Message_Library.Set_PRIME_PHY_TX_Parameters s = new PLC_Host_Message_Library.Set_PRIME_PHY_TX_Parameters();
			s.Modulation = PLC_Host_Message_Library.TX_Modulation_Type.DBPSK;
			s.FEC = PLC_Host_Message_Library.FEC.NO_FEC;
			s.ROBO = PLC_Host_Message_Library.ROBO.BPSK;
			s.TransmitLevel = PLC_Message_Library.TransmitLevelDB.MINUS_6_DB;
			s.PRM = PLC_Host_Message_Library.PRM.PRM_00;
			MemoryStream stream = new MemoryStream();
			s.MakeMessage(stream);
			byte[] list = stream.ToArray();
			// Omits the last two bytes. A message shorter than two bytes would give a negative
			// count, which Write rejects.
			BasicForm._currentSerialPort.Write(list, 0, list.Length - 2);
		}

		private void button_SendInfoTooManyBytes_Click(object sender, EventArgs e)
		{
			PLC_Host_Message_Library.Set_PRIME_PHY_TX_Parameters s = new PLC_Host_Message_Library.Set_PRIME_PHY_TX_Parameters();
			s.Modulation = PLC_Host_Message_Library.TX_Modulation_Type.DBPSK;
			s.FEC = PLC_Host_Message_Library.FEC.NO_FEC;
			s.ROBO = PLC_Host_Message_Library.ROBO.BPSK;
			s.TransmitLevel = PLC_Message_Library.TransmitLevelDB.MINUS_6_DB;
			s.PRM = PLC_Host_Message_Library.PRM.PRM_00;
			MemoryStream stream = new MemoryStream();
			s.MakeMessage(stream);
			byte[] bytes = stream.ToArray();
			// The buffer is 10 bytes longer than the message. After the index fill, BlockCopy
			// overwrites the front with the message, so the trailer holds the indices. For a
			// 20-byte message the trailer holds 20 through 29.
			byte[] b = new byte[bytes.Length + 10];
			for (int i = 0; i < b.Length; i++)
			{
				b[i] = (byte)i;
			}
			Buffer.BlockCopy(bytes, 0, b, 0, bytes.Length);
			BasicForm._currentSerialPort.Write(b, 0, b.Length);
		}

		protected override void Dispose(bool disposing)
		{
			// Disposes components only when disposing is true and the container exists.
			if ((!disposing ? false : this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.button_SendJunk = new Button();
			this.button_SendSetInfoBadCRC = new Button();
			this.button_SendSetInfoShortBytes = new Button();
			this.button_SendInfoTooManyBytes = new Button();
			this.button_RequestSysInfo = new Button();
			base.SuspendLayout();
			this.button_SendJunk.Location = new Point(13, 13);
			this.button_SendJunk.Name = "button_SendJunk";
			this.button_SendJunk.Size = new Size(0xb0, 23);
			this.button_SendJunk.TabIndex = 0;
			this.button_SendJunk.Text = "Send Junk (14 bytes)";
			this.button_SendJunk.UseVisualStyleBackColor = true;
			this.button_SendJunk.Click += new EventHandler(this.button_SendJunk_Click);
			this.button_SendSetInfoBadCRC.Location = new Point(13, 43);
			this.button_SendSetInfoBadCRC.Name = "button_SendSetInfoBadCRC";
			this.button_SendSetInfoBadCRC.Size = new Size(0xb0, 23);
			this.button_SendSetInfoBadCRC.TabIndex = 1;
			this.button_SendSetInfoBadCRC.Text = "Send Set Info - Bad CRC";
			this.button_SendSetInfoBadCRC.UseVisualStyleBackColor = true;
			this.button_SendSetInfoBadCRC.Click += new EventHandler(this.button_SendSetInfoBadCRC_Click);
			this.button_SendSetInfoShortBytes.Location = new Point(13, 73);
			this.button_SendSetInfoShortBytes.Name = "button_SendSetInfoShortBytes";
			this.button_SendSetInfoShortBytes.Size = new Size(0xb0, 23);
			this.button_SendSetInfoShortBytes.TabIndex = 2;
			this.button_SendSetInfoShortBytes.Text = "Send Set Info Short Bytes";
			this.button_SendSetInfoShortBytes.UseVisualStyleBackColor = true;
			this.button_SendSetInfoShortBytes.Click += new EventHandler(this.button_SendSetInfoShortBytes_Click);
			this.button_SendInfoTooManyBytes.Location = new Point(13, 103);
			this.button_SendInfoTooManyBytes.Name = "button_SendInfoTooManyBytes";
			this.button_SendInfoTooManyBytes.Size = new Size(0xb0, 23);
			this.button_SendInfoTooManyBytes.TabIndex = 3;
			this.button_SendInfoTooManyBytes.Text = "Send Set Info Too Many Bytes";
			this.button_SendInfoTooManyBytes.UseVisualStyleBackColor = true;
			this.button_SendInfoTooManyBytes.Click += new EventHandler(this.button_SendInfoTooManyBytes_Click);
			this.button_RequestSysInfo.BackColor = Color.Lime;
			this.button_RequestSysInfo.FlatAppearance.BorderSize = 0;
			this.button_RequestSysInfo.FlatStyle = FlatStyle.Flat;
			this.button_RequestSysInfo.Location = new Point(13, 231);
			this.button_RequestSysInfo.Name = "button_RequestSysInfo";
			this.button_RequestSysInfo.Size = new Size(0xb0, 23);
			this.button_RequestSysInfo.TabIndex = 4;
			this.button_RequestSysInfo.Text = "Request Sys Info";
			this.button_RequestSysInfo.UseVisualStyleBackColor = false;
			this.button_RequestSysInfo.Click += new EventHandler(this.button_RequestSysInfo_Click);
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.White;
			base.ClientSize = new Size(292, 266);
			base.Controls.Add(this.button_RequestSysInfo);
			base.Controls.Add(this.button_SendInfoTooManyBytes);
			base.Controls.Add(this.button_SendSetInfoShortBytes);
			base.Controls.Add(this.button_SendSetInfoBadCRC);
			base.Controls.Add(this.button_SendJunk);
			base.Name = "SendBadMessage";
			this.Text = "SendBadMessage";
			base.ResumeLayout(false);
		}
	}
}
