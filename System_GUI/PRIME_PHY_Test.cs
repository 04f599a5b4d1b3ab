/*
 * A WinForms panel with two large buttons that start and stop a PRIME PHY transmit or receive test
 * on the connected PLC device. A start click checks that no file transfer is running, raises
 * PHY_TestStarted, sets the test flags on Basic, and swaps the button's Click handler so the same
 * button ends the test. The device exchange then runs on a background thread, which queues request
 * messages and waits for each reply before sending the next. Ending the test, by button or after a
 * reply timeout, queues a software-reset shut-down, reinitialises PRIME with the stored
 * modulation, and then restores the buttons on the UI thread and raises PHY_TestCompleted.
 */
using System;
using ApplicationSuiteLibrary;
using PLC_Message_Library;
using PLC_Host_Message_Library;
using System.Windows.Forms;
using System.Threading;

namespace System_GUI
{
	/// <summary>
	/// Apart from the modulation field, whether a test is running is not kept here but in the flags
	/// on Basic.
	/// </summary>
	internal class PRIME_PHY_Test : System.Windows.Forms.UserControl
	{
		public delegate void ChangeStateDelegate();
		/// <summary>
		/// Both events are raised only on the UI thread, from a click handler or from a reset
		/// method after its Invoke check.
		/// </summary>
		public delegate void PHYTestEvent(string msg);

		private System.Windows.Forms.Button button_TX_Control;
		private System.Windows.Forms.Button button_RX_Control;
		public event PHYTestEvent PHY_TestStarted;
		public event PHYTestEvent PHY_TestCompleted;

		private PHY_Test_Statistics_UserControl statisticsPanel;

		/// <summary>
		/// Holds the modulation the device reported when the last test started. The end path passes
		/// it to InitializePrime as an int. If a test ends before the parameters reply has arrived,
		/// the value left from an earlier test, or the default, is used instead.
		/// </summary>
		private ModulationType modulation;

		public PRIME_PHY_Test()
		{
			this.AutoSize = true;
			this.button_RX_Control = new System.Windows.Forms.Button();
			this.button_TX_Control = new System.Windows.Forms.Button();
			this.statisticsPanel = new PHY_Test_Statistics_UserControl(3, false);
			this.Name = "ZCG_PRIME_PHY_Test_Panel";
			//
			// button_TX_Control
			// 
			this.button_TX_Control.BackColor = System.Drawing.Color.PaleGreen;
			this.button_TX_Control.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.button_TX_Control.Location = new System.Drawing.Point(10, 350);
			this.button_TX_Control.Name = "button_TX_Control";
			this.button_TX_Control.Size = new System.Drawing.Size(265, 80);
			this.button_TX_Control.TabIndex = 0;
			this.button_TX_Control.Text = "Start PRIME PHY Transmit Test";
			this.button_TX_Control.UseVisualStyleBackColor = false;
			this.button_TX_Control.Click += new System.EventHandler(this.button_TX_Control_Click);
			// 
			// button_RX_Control
			// 
			this.button_RX_Control.BackColor = System.Drawing.Color.LightSalmon;
			this.button_RX_Control.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.button_RX_Control.Location = new System.Drawing.Point(290, 350);
			this.button_RX_Control.Name = "button_RX_Control";
			this.button_RX_Control.Size = new System.Drawing.Size(265, 80);
			this.button_RX_Control.TabIndex = 1;
			this.button_RX_Control.Text = "Start PRIME PHY Receive Test";
			this.button_RX_Control.UseVisualStyleBackColor = false;
			this.button_RX_Control.Click += new System.EventHandler(this.button_RX_Control_Click);
			// statisticsPanel
			// 
			this.statisticsPanel.Location = new System.Drawing.Point(0, 30);
			this.statisticsPanel.AutoSize = true;
			this.statisticsPanel.Visible = true;
			//
			// Add controls to containter
			//
			this.Controls.Add(this.button_RX_Control);
			this.Controls.Add(this.button_TX_Control);
			this.Controls.Add(this.statisticsPanel);
			// Hide CRC errors label
			Control fch_crc_errors = statisticsPanel.Controls["fch_crc_errors"];
			if (fch_crc_errors != null)
			{
				fch_crc_errors.Visible = false;
			}
			Control fch_crc_errorsLabel = statisticsPanel.Controls["fch_crc_errorsLabel"];
			if (fch_crc_errorsLabel != null) 
			{
				fch_crc_errorsLabel.Visible = false;
			}
			// Visibility is decided once, at construction. The panel stays hidden unless the
			// device type is one of the two PRIME types.
			this.Visible = false;
			if ((BaseMessage.PLC_Type == DeviceType.YODA_PRIME_IP) || (BaseMessage.PLC_Type == DeviceType.YODA_PRIME_Serial))
			{
				this.Visible = true;
			}
		}
		#region Transmit

		private void button_TX_Control_Click(object sender, System.EventArgs e)
		{
			if (Basic.BasicForm.FileTransferActive == true)
			{
				Basic.BasicForm.BasicMessageBox("A file transfer is in progress.\r\nCancel or complete the file transfer before starting the PHY test");
			}
			else
			{
				if (PHY_TestStarted != null)
				{
					this.PHY_TestStarted("PRIME PHY TX test started");
				}
				// These flags are set before the worker thread starts, so they already read as
				// active while the device is being configured.
				Basic.TX_PHY_TestEnabled = true;
				Basic.PHY_TestActive = true;
				button_RX_Control.Visible = false;
				button_TX_Control.Text = "End PHY test";
				// Removing a freshly created delegate works because delegate equality compares
				// target and method. ResetPHY_Test reverses this swap.
				button_TX_Control.Click -= new System.EventHandler(this.button_TX_Control_Click);
				button_TX_Control.Click += new System.EventHandler(this.button_TX_Control_Click_EndTest);

				statisticsPanel.Visible = false;

				// The device exchange runs here so the UI stays responsive while WaitForResponse
				// waits for replies.
				Thread BackgroundThread = new Thread(new ThreadStart(() => StartTransmiting()));
				BackgroundThread.Start();
			}
		}

		private void StartTransmiting()
		{
			try
			{
				// The device's current parameters are read first, so the test keeps the modulation
				// the device is already using.
				Request_PHY_Parameters phyParameters = new Request_PHY_Parameters();
				Basic.BasicForm._sendQueue.QueueMessage(phyParameters);
				iBaseMessage rxMessage = Basic.BasicForm.WaitForResponse(phyParameters.Id, typeof(PHY_Parameters), Origin.PLC_Device);
				PHY_Parameters returnMessage = rxMessage as PHY_Parameters;
				modulation = returnMessage.Modulation;

				// Get results from link quality report
				Basic.BasicForm.StartLinkQualityReport(2);

				Set_PHY_TX_Test_Mode phyTXTest = new Set_PHY_TX_Test_Mode();
				// With Number_Of_PPDU at 0, the device keeps transmitting until the shut-down
				// queued in EndTransmiting resets it.
				phyTXTest.Flags = PHY_Flags.REPEAT_MESSAGE | PHY_Flags.CLIPPING | PHY_Flags.MODIFY_PA;
				phyTXTest.Modulation = returnMessage.Modulation;
				phyTXTest.TransmitLevel = TransmitLevelDB.dbMin8;
				phyTXTest.PPDU_Length = 256;
				phyTXTest.Number_Of_PPDU = 0;				// 0 = Continuous
				phyTXTest.DataPattern = 2;
				Basic.BasicForm._sendQueue.QueueMessage(phyTXTest);
				// Waits up to 10000 for the status reply; a timeout lands in the catch, which
				// clears the test flags and resets the device.
				rxMessage = Basic.BasicForm.WaitForResponse(phyTXTest.Id, typeof(DiagnositcStatus), Origin.PLC_Device, 10000);
			}
			catch (MessageTimeOutException)
			{
				// Only a MessageTimeOutException is handled here. This worker thread then runs
				// EndTransmiting itself, and that ends by marshalling the UI reset.
				Basic.BasicForm.BasicMessageBox("PHY Test Mode Message Timed out");
				Basic.TX_PHY_TestEnabled = false;
				Basic.PHY_TestActive = false;
				EndTransmiting();
			}
		}

		/// <summary>
		/// When called from a worker thread, Invoke re-enters this method on the UI thread and
		/// blocks the caller until the reset finishes.
		/// </summary>
		private void ResetPHY_Test()
		{
			if (this.InvokeRequired) 
			{
				this.Invoke(new ChangeStateDelegate(ResetPHY_Test));
			}
			else
			{
				if (this.PHY_TestCompleted != null)
				{
					this.PHY_TestCompleted("PRIME PHY test completed");
				}
				this.button_RX_Control.Visible = true;
				this.button_RX_Control.Enabled = true;
				this.button_TX_Control.Enabled = true;
				this.button_TX_Control.Text = "Start PRIME PHY Transmit Test";
				button_TX_Control.Click += new System.EventHandler(this.button_TX_Control_Click);
				button_TX_Control.Click -= new System.EventHandler(this.button_TX_Control_Click_EndTest);
				// The transmit test hides the statistics panel while it runs, and this line shows
				// it again.
				statisticsPanel.Visible = true;
				Basic.BasicForm.StopLinkQualityReport();
			}
		}

		/// <summary>
		/// The button is disabled so that a second click cannot queue another shut-down while one
		/// is in progress. ResetPHY_Test enables it again.
		/// </summary>
		private void button_TX_Control_Click_EndTest(object sender, System.EventArgs e)
		{
			Basic.TX_PHY_TestEnabled = false;
			Basic.PHY_TestActive = false;
			button_TX_Control.Enabled = false;
			Thread BackgroundThread = new Thread(new ThreadStart(() => EndTransmiting()));
			BackgroundThread.Start();
		}

		/// <summary>
		/// The button handler and the timeout path share this method. Any exception from the
		/// shut-down or from reinitialisation is caught, and finally always restores the UI.
		/// </summary>
		private void EndTransmiting()
		{
			try {
				Request_Shut_Down shutDown = new Request_Shut_Down();
				shutDown.ResetType = ResetType.SOFTWARE_RESET;
				Basic.BasicForm._sendQueue.QueueMessage(shutDown);
				Basic.BasicForm.InitializePrime((int)modulation);
			}
			catch (Exception ex)
			{
				string str = ex.Message;
			}
			finally
			{
				ResetPHY_Test();
			}
		}
		#endregion

		#region Receive
		/// <summary>
		/// Mirrors the transmit start, except that the TX button is hidden and the statistics panel
		/// is made active and visible.
		/// </summary>
		private void button_RX_Control_Click(object sender, System.EventArgs e)
		{
			if (Basic.BasicForm.FileTransferActive == true)
			{
				Basic.BasicForm.BasicMessageBox("A file transfer is in progress.\r\nCancel or complete the file transfer before starting the PHY test");
			}
			else
			{
				if (PHY_TestStarted != null)
				{
					this.PHY_TestStarted("PRIME PHY receive test started");
				}
				Basic.RX_PHY_TestEnabled = true;
				Basic.PHY_TestActive = true;
				button_TX_Control.Visible = false;
				button_RX_Control.Text = "End PHY test";
				button_RX_Control.Click -= new System.EventHandler(this.button_RX_Control_Click);
				button_RX_Control.Click += new System.EventHandler(this.button_RX_Control_Click_EndTest);
				// Active is true only during a receive test; ResetReceivePHY_Test sets it back to
				// false.
				statisticsPanel.Active = true;
				statisticsPanel.Visible = true;

				Thread BackgroundThread = new Thread(new ThreadStart(() => StartReceiveTest()));
				BackgroundThread.Start();
			}
		}

		private void StartReceiveTest()
		{
			try
			{
				Request_PHY_Parameters phyParameters = new Request_PHY_Parameters();
				Basic.BasicForm._sendQueue.QueueMessage(phyParameters);
				iBaseMessage rxMessage = Basic.BasicForm.WaitForResponse(phyParameters.Id, typeof(PHY_Parameters), Origin.PLC_Device);
				PHY_Parameters returnMessage = rxMessage as PHY_Parameters;
				modulation = returnMessage.Modulation;
				// Transmit parameters are set before receive mode is entered. Each step waits for
				// its DiagnositcStatus reply, so the device handles the requests in order. These
				// earlier waits use WaitForResponse's default timeout.
				Set_PHY_TX_Parameters phyTXParams = new Set_PHY_TX_Parameters();
				phyTXParams.Flags = PHY_TX_Flags.HIGH_CARRIERS_NOTCHED | PHY_TX_Flags.DO_NOT_CACHE;
				phyTXParams.Modulation = returnMessage.Modulation;
				phyTXParams.TransmitLevel = TransmitLevelDB.dbMin2;
				Basic.BasicForm._sendQueue.QueueMessage(phyTXParams);
				rxMessage = Basic.BasicForm.WaitForResponse(phyTXParams.Id, typeof(DiagnositcStatus), Origin.PLC_Device);
				Set_PHY_RX_Test_Mode phyRXTest = new Set_PHY_RX_Test_Mode();
				phyRXTest.Flags = PHY_RX_Flags.CHECK_DATA | PHY_RX_Flags.CHECK_CRC;
				phyRXTest.DataPattern = 2;
				phyRXTest.StaticPattern = 0;
				Basic.BasicForm._sendQueue.QueueMessage(phyRXTest);
				// Like the transmit path, waits up to 10000 for the receive-mode status; a timeout
				// clears the test flags and resets the device.
				rxMessage = Basic.BasicForm.WaitForResponse(phyRXTest.Id, typeof(DiagnositcStatus), Origin.PLC_Device, 10000);
				// Get results from link quality report
				Basic.BasicForm.StartLinkQualityReport(2);
			}
			catch (MessageTimeOutException)
			{
				Basic.BasicForm.BasicMessageBox("PHY Test Mode Message Timed out");
				Basic.PHY_TestActive = false;
				Basic.RX_PHY_TestEnabled = false;
				EndReceiveTest();
			}
		}

		/// <summary>
		/// Unlike ResetPHY_Test, this reset leaves the statistics panel visible and only
		/// deactivates it.
		/// </summary>
		private void ResetReceivePHY_Test()
		{
			if (this.InvokeRequired) 
			{
				this.Invoke(new ChangeStateDelegate(ResetReceivePHY_Test));
			}
			else
			{
				if (this.PHY_TestCompleted != null)
				{
					this.PHY_TestCompleted("PRIME PHY receive test completed");
				}
				this.button_TX_Control.Visible = true;
				this.button_RX_Control.Text = "Start PRIME PHY Receive Test";
				this.button_RX_Control.Enabled = true;
				button_RX_Control.Click += new System.EventHandler(this.button_RX_Control_Click);
				button_RX_Control.Click -= new System.EventHandler(this.button_RX_Control_Click_EndTest);
				statisticsPanel.Active = false;
				Basic.BasicForm.StopLinkQualityReport();
			}
		}

		/// <summary>
		/// The button is disabled until ResetReceivePHY_Test runs, which blocks repeated end
		/// requests.
		/// </summary>
		private void button_RX_Control_Click_EndTest(object sender, System.EventArgs e)
		{
			Basic.RX_PHY_TestEnabled = false;
			Basic.PHY_TestActive = false;
			button_RX_Control.Enabled = false;
			Thread BackgroundThread = new Thread(new ThreadStart(() => EndReceiveTest()));
			BackgroundThread.Start();
		}

		/// <summary>
		/// Performs the same reset sequence as EndTransmiting. finally guarantees that the receive
		/// UI is restored even if the shut-down or reinitialisation throws.
		/// </summary>
		private void EndReceiveTest()
		{
			try {
				Request_Shut_Down shutDown = new Request_Shut_Down();
				shutDown.ResetType = ResetType.SOFTWARE_RESET;
				Basic.BasicForm._sendQueue.QueueMessage(shutDown);
				Basic.BasicForm.InitializePrime((int)modulation);
			}
			catch (Exception ex)
			{
				string str = ex.Message;
			}
			finally
			{
				ResetReceivePHY_Test();
			}
		}
		#endregion

	}
}
