/*
 * Runs two mutually exclusive PHY tests, transmit and receive, on a FLEX_LITE device, each started
 * and ended with its own button. A start click refuses to run during a file transfer, raises
 * PHY_TestStarted, sets the shared Basic test flags, hides the other button and swaps its own
 * Click handler for the end-test handler. It then configures the modem on a new thread: it asks
 * for the PHY parameters, keeps their modulation, queues the test-mode messages and waits for each
 * DiagnositcStatus reply. Ending the test, by button or on a timeout, clears the flags, sends a
 * CLEAR shutdown and re-initializes the PLC with the stored modulation. It then marshals to the UI
 * thread to restore the buttons, raise PHY_TestCompleted and stop the link quality report.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using PLC_Message_Library;
using PLC_Host_Message_Library;
using ApplicationSuiteLibrary;

namespace System_GUI
{
    class LITE_PHY_Test : UserControl
    {
        Button button_TX_Control;
        Button button_RX_Control;
        PHY_Test_Statistics_UserControl statisticsPanel;
        /// <summary>
        /// Set from the PHY_Parameters reply when either test starts, and cast to int for
        /// Initialize_PLC_LITE when the test ends, so the modem is re-initialized with the
        /// modulation it reported. If a start fails before that reply, the value from the previous
        /// run (or the enum default) is used.
        /// </summary>
        ModulationType modulation; 

        public delegate void PHYTestEvent(string msg);

        /// <summary>
        /// Both events are raised on the UI thread: the start event from the click handlers, the
        /// completed event from the reset methods after they marshal through Invoke.
        /// </summary>
        public event PHYTestEvent PHY_TestStarted;
        public event PHYTestEvent PHY_TestCompleted;

        public LITE_PHY_Test()
        {
            this.AutoSize = true;
            button_RX_Control = new Button();
            button_TX_Control = new Button();

            statisticsPanel = new PHY_Test_Statistics_UserControl(3, false);

            //initialize transmit
            button_TX_Control.BackColor = Color.PaleGreen;
            button_TX_Control.Font = new Font("Microsoft Sans Serif", 20.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            button_TX_Control.Location = new Point(10, 350);
            button_TX_Control.Name = "button_TX_Control";
            button_TX_Control.Size = new Size(265, 80);
            button_TX_Control.TabIndex = 0;
            button_TX_Control.Text = "Start Flex Lite PHY Transmit Test";
            button_TX_Control.UseVisualStyleBackColor = false;
            button_TX_Control.Click += new System.EventHandler(button_TX_Control_Click);
            
            //initialize receive
            button_RX_Control.BackColor = Color.LightSalmon;
            button_RX_Control.Font = new Font("Microsoft Sans Serif", 20.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            button_RX_Control.Location = new Point(290, 350);
            button_RX_Control.Name = "button_RX_Control";
            button_RX_Control.Size = new Size(265, 80);
            button_RX_Control.TabIndex = 1;
            button_RX_Control.Text = "Start Flex Lite PHY Receive Test";
            button_RX_Control.UseVisualStyleBackColor = false;
            button_RX_Control.Click += new System.EventHandler(button_RX_Control_Click);

            //initialize link statistics
            statisticsPanel.Location = new Point(0, 30);
            statisticsPanel.AutoSize = true;
            statisticsPanel.Visible = true;

            this.Controls.Add(button_RX_Control);
            this.Controls.Add(button_TX_Control);
            this.Controls.Add(statisticsPanel);

			// The device type is checked once, at construction, so the control stays hidden for
			// any other PLC type.
			this.Visible = false;
			if( BaseMessage.PLC_Type == DeviceType.FLEX_LITE )
				this.Visible = true;
		}


        #region Start_LITE_PHY_Transmit_Test
        private void button_TX_Control_Click(object sender, EventArgs e)
        {

			// This check comes before any flag or UI change, so refusing the test leaves nothing
			// to undo.
			if (Basic.BasicForm.FileTransferActive)
			{
				Basic.BasicForm.BasicMessageBox("A file transfer is in progress.\r\nCancel or complete the file transfer before starting the PHY test");
				return;
			}

            //let other classes know that test has started
            if (this.PHY_TestStarted != null) this.PHY_TestStarted("FLEX LITE PHY test started");

			// These shared flags stay set until the end-test handler or the timeout path in
			// StartTransmiting clears them.
			Basic.TX_PHY_TestEnabled = true;
            Basic.PHY_TestActive = true;

            button_RX_Control.Visible = false;
            button_TX_Control.Text = "End PHY test";
 			// Removing with a new delegate instance works because delegates compare equal by
 			// target and method. After the swap, the next click ends the test instead of starting
 			// a second one.
 			button_TX_Control.Click -= new System.EventHandler(button_TX_Control_Click);
			button_TX_Control.Click += new System.EventHandler(button_TX_Control_Click_EndTest);

			// During the transmit test the whole statistics panel is hidden. The FCH CRC child
			// controls are looked up by name, and the lookup yields null when no child has that
			// name, hence the checks.
			statisticsPanel.Visible = false;
			Control fch_crc_errors = statisticsPanel.Controls["fch_crc_errors"];
			if (fch_crc_errors != null)
			{
				fch_crc_errors.Visible = false;
			}
			Control fch_crc_errorsLabel = statisticsPanel.Controls["fch_crc_errorsLabel"];
			if (fch_crc_errorsLabel != null) fch_crc_errorsLabel.Visible = false;

			// WaitForResponse waits for the PLC's reply, so the message exchange runs off the UI
			// thread to keep the form responsive.
			Thread readerThread = new Thread(delegate() { StartTransmiting(); });
			readerThread.Start();
		}

		private void StartTransmiting()
		{
			try
			{
				// Get the modulation type
				Request_PHY_Parameters rpp = new Request_PHY_Parameters();

				Basic.BasicForm._sendQueue.QueueMessage(rpp);
				// Throws MessageTimeOutException when no reply arrives, which the catch below
				// turns into the end-of-test path.
				iBaseMessage response = Basic.BasicForm.WaitForResponse(rpp.Id, typeof(PHY_Parameters), Origin.PLC);

				PHY_Parameters phyParams = response as PHY_Parameters;
				modulation = phyParams.Modulation;

				// Kick off the link quality report to see the results coming in real-time
				Basic.BasicForm.StartLinkQualityReport(3); //use ping method for tests

				// A 100 ms pause between queued messages, as after each step of this sequence.
				System.Threading.Thread.Sleep(100);

				// set the PHY to transmit mode
				Set_PHY_TX_Test_Mode phytm = new Set_PHY_TX_Test_Mode();

				phytm.Flags = (PHY_Flags.NN | PHY_Flags.RootDecodeLevel);
				// The test transmits with the modulation the modem just reported, not a fixed one.
				phytm.Modulation = phyParams.Modulation;
				phytm.TransmitLevel = TransmitLevelDB.dbMin2;
				phytm.PPDU_Length = 100;
				phytm.Number_Of_PPDU = 0;
				phytm.DataPattern = 2;
				phytm.StaticPattern = 0;


				Basic.BasicForm._sendQueue.QueueMessage(phytm);

				// Only the arrival of the status reply matters; its content is not inspected, and
				// the longer 10000 timeout is passed explicitly.
				response = Basic.BasicForm.WaitForResponse(phytm.Id, typeof(DiagnositcStatus), Origin.PLC, 10000); //wait a bit longer than usual

				System.Threading.Thread.Sleep(100);

				// set the PHY receive parameters
				Set_PHY_RX_Parameters prxp = new Set_PHY_RX_Parameters();

				// Once the transmit test mode is confirmed, the receiver is enabled with gain 0.
				prxp.Flags = PHY_RX_Flags.RX_Enable;
				prxp.Gain = 0;

				Basic.BasicForm._sendQueue.QueueMessage(prxp);

				response = Basic.BasicForm.WaitForResponse(prxp.Id, typeof(DiagnositcStatus), Origin.PLC);
			}
			catch (ApplicationSuiteLibrary.MessageTimeOutException)
			{
				// On timeout the test flags are cleared and the modem is reset, which also puts
				// the buttons back.
				Basic.BasicForm.BasicMessageBox("PHY Test Mode Message Timed out");
				Basic.TX_PHY_TestEnabled = false;
				Basic.PHY_TestActive = false;
				// Called directly on this worker thread. It ends in ResetPHY_Test, which marshals
				// to the UI thread itself.
				EndTransmiting();
			}
		}

		/// <summary>
		/// Matches the parameterless reset methods so they can re-invoke themselves through
		/// Control.Invoke.
		/// </summary>
		public delegate void ChangeStateDelegate();
		private void ResetPHY_Test()
		{
			// True when called from the worker threads that run EndTransmiting. Invoke blocks the
			// worker until the UI thread has run the reset.
			if (this.InvokeRequired)
			{
				// Queue a call to ourselves in the UI thread
				this.Invoke(new ChangeStateDelegate(ResetPHY_Test), null);

			}
			else
			{
                //let other classes know that test has completed
                if (this.PHY_TestCompleted != null) this.PHY_TestCompleted("FLEX LITE PHY test completed");
								
                button_RX_Control.Visible = true;
                button_TX_Control.Text = "Start Flex Lite PHY Transmit Test";
                // Reverses the swap made by the start handler, so only the start handler remains
                // attached.
                button_TX_Control.Click += new System.EventHandler(button_TX_Control_Click);
                button_TX_Control.Click -= new System.EventHandler(button_TX_Control_Click_EndTest);
                // Re-enables the button that the end handler disabled while the reset ran.
                button_TX_Control.Enabled = true;
                statisticsPanel.Visible = true;
                Basic.BasicForm.StopLinkQualityReport();

			}
		}

        /// <summary>
        /// The flags are cleared at once on the UI thread, and the button is disabled so it cannot
        /// be clicked again before the reset finishes.
        /// </summary>
        private void button_TX_Control_Click_EndTest(object sender, EventArgs e)
        {
			Basic.TX_PHY_TestEnabled = false;
			Basic.PHY_TestActive = false;

			button_TX_Control.Enabled = false;
            Thread readerThread = new Thread(delegate() { EndTransmiting(); });
            readerThread.Start();
        }

		/// <summary>
		/// Any exception is swallowed so that the finally block always restores the UI and stops
		/// the report, even if re-initialization fails.
		/// </summary>
		private void EndTransmiting()
		{
			try
			{
				// Send a reset command, which should re-establish communications with the PLC
				Request_Shut_Down shutDown = new Request_Shut_Down();
				
				shutDown.ResetType = ResetType.CLEAR;

				Basic.BasicForm._sendQueue.QueueMessage(shutDown);

				System.Threading.Thread.Sleep(100);

				// Re-initializes using the modulation captured when the test started.
				Basic.BasicForm.Initialize_PLC_LITE((int)modulation);
			}
			catch (Exception)
			{
			}
			finally
			{
				ResetPHY_Test();
			}
			
		}
        #endregion Start_LITE_PHY_Transmit_Test


        #region Start_LITE_PHY_Receive_Test
        private void button_RX_Control_Click(object sender, EventArgs e)
        {
			if (Basic.BasicForm.FileTransferActive)
			{
				Basic.BasicForm.BasicMessageBox("A file transfer is in progress.\r\nCancel or complete the file transfer before starting the PHY test");
				return;
			}

            //let other classes know that test has started
            if (this.PHY_TestStarted != null) this.PHY_TestStarted("FLEX LITE PHY receive test started");

			// Sets the receive flag, not the transmit flag, alongside the shared PHY_TestActive.
			Basic.RX_PHY_TestEnabled = true;
            Basic.PHY_TestActive = true;

            button_TX_Control.Visible = false;
			button_RX_Control.Text = "End PHY test";
			button_RX_Control.Click -= new System.EventHandler(button_RX_Control_Click);
			button_RX_Control.Click += new System.EventHandler(button_RX_Control_Click_EndTest);

            // For the receive test the statistics panel is activated and shown. Only Active is
            // turned back off at reset.
            statisticsPanel.Active = true;
            statisticsPanel.Visible = true;

            Thread readerThread = new Thread(delegate() { StartReceiveTest(); });
            readerThread.Start();
        }

        private void StartReceiveTest()
        {
            try
            {
                // Get the modulation type
                Request_PHY_Parameters rpp = new Request_PHY_Parameters();

                Basic.BasicForm._sendQueue.QueueMessage(rpp);
                iBaseMessage response = Basic.BasicForm.WaitForResponse(rpp.Id, typeof(PHY_Parameters), Origin.PLC);

                PHY_Parameters phyParams = response as PHY_Parameters;
                modulation = phyParams.Modulation;


                // Set up part of the PHY TX environment
                Set_PHY_TX_Parameters ptp = new Set_PHY_TX_Parameters();

                // Before entering receive test mode, the transmit side is set up with the same
                // modulation and with the enable, root decode and scrambling flags.
                ptp.Flags = (PHY_TX_Flags.TxEnable | PHY_TX_Flags.RootDecode | PHY_TX_Flags.TxScrambling);
                ptp.Modulation = phyParams.Modulation;
                ptp.TransmitLevel = TransmitLevelDB.dbMin2;

                Basic.BasicForm._sendQueue.QueueMessage(ptp);

                response = Basic.BasicForm.WaitForResponse(ptp.Id, typeof(DiagnositcStatus), Origin.PLC);


                System.Threading.Thread.Sleep(100);

                // set the PHY to receive mode
                Set_PHY_RX_Test_Mode prxtm = new Set_PHY_RX_Test_Mode();

                prxtm.Flags = (PHY_RX_Flags.RX_Enable | PHY_RX_Flags.NN | PHY_RX_Flags.RootDecodeLevel);
                // Pattern 2 matches the DataPattern the transmit test sends.
                prxtm.DataPattern = 2;

                Basic.BasicForm._sendQueue.QueueMessage(prxtm);

                response = Basic.BasicForm.WaitForResponse(prxtm.Id, typeof(DiagnositcStatus), Origin.PLC, 10000); //wait a bit longer than usual

                // Kick off the link quality report to see the results coming in real-time
                Basic.BasicForm.StartLinkQualityReport(2); //use CRC method for tests
            }
            catch (ApplicationSuiteLibrary.MessageTimeOutException)
            {
                Basic.BasicForm.BasicMessageBox("PHY Test Mode Message Timed out");
                // On timeout the test flags are cleared and the modem is reset, which also
                // restores the UI and stops link quality reporting.
                Basic.PHY_TestActive = false;
                Basic.RX_PHY_TestEnabled = false;
                // Runs on this worker thread. Its finally block calls ResetReceivePHY_Test, which
                // marshals to the UI thread.
                EndReceiveTest();
            }
            
        }

        /// <summary>
        /// Mirrors ResetPHY_Test for the receive buttons. It deactivates the statistics panel
        /// rather than changing its visibility.
        /// </summary>
        private void ResetReceivePHY_Test()
        {
            if (this.InvokeRequired)
            {
                // Queue a call to ourselves in the UI thread
                this.Invoke(new ChangeStateDelegate(ResetReceivePHY_Test), null);

            }
            else
            {
                //let other classes know that test has completed
                if (this.PHY_TestCompleted != null) this.PHY_TestCompleted("FLEX LITE PHY receive test completed");

                button_TX_Control.Visible = true;
				button_RX_Control.Text = "Start Flex Lite PHY Receive Test";
				button_RX_Control.Enabled = true;
				button_RX_Control.Click += new System.EventHandler(button_RX_Control_Click);
				button_RX_Control.Click -= new System.EventHandler(button_RX_Control_Click_EndTest);

                statisticsPanel.Active = false;
               
                // Stops the report started by StartReceiveTest. The transmit reset path stops
                // its report as well.
                Basic.BasicForm.StopLinkQualityReport();
            }
        }

        /// <summary>
        /// Same pattern as the transmit end handler: flags cleared on the UI thread, button
        /// disabled, and the shutdown done on a worker thread.
        /// </summary>
        private void button_RX_Control_Click_EndTest(object sender, EventArgs e)
        {
            Basic.PHY_TestActive = false;
			Basic.RX_PHY_TestEnabled = false;
			button_RX_Control.Enabled = false;

            Thread readerThread = new Thread(delegate() { EndReceiveTest(); });
            readerThread.Start();
        }

        private void EndReceiveTest()
        {
            try
            {
                // Send a reset command, which should re-establish communications with the PLC
                Request_Shut_Down shutDown = new Request_Shut_Down();
                
				shutDown.ResetType = ResetType.CLEAR;
                
				Basic.BasicForm._sendQueue.QueueMessage(shutDown);

                System.Threading.Thread.Sleep(100);

				// Failures here are swallowed by the empty catch, so the finally block still
				// restores the buttons.
				Basic.BasicForm.Initialize_PLC_LITE((int)modulation);
            }
            catch (Exception)
            {
            }
            finally
            {
                ResetReceivePHY_Test();
            }

        }
        #endregion Start_LITE_PHY_Receive_Test


    }//END of Class LITE_PHY_Test
}
