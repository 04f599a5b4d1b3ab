/*
 * Runs a transmit or receive physical-layer test on a connected P1901.2 device from a Windows
 * Forms panel, sending every request through the shared send queue of Basic.BasicForm. Each start
 * button raises PHY_TestStarted, sets the Basic test flags, hides the other button, swaps its own
 * Click handler to an end handler, and starts a worker thread. That thread sends a chain of
 * parameter messages and waits for a Status_Reply after each one; any status other than success
 * aborts the chain. Ending a test, or any setup failure, queues a device shutdown and
 * reinitializes the device with the modulation stored in the shared field, which only the transmit
 * setup writes. The buttons are then restored by a reset method that marshals onto the UI thread
 * and raises PHY_TestCompleted.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;

using PLC_Host_Message_Library;
using PLC_Message_Library;
using ApplicationSuiteLibrary;
using Dynamic_Forms;
using AutomatedTestMiddleware.Messages;

namespace System_GUI
{
    /// <summary>
    /// Hosts the two large test buttons and a statistics panel; whether it is shown is decided
    /// once, in the constructor, from BaseMessage.PLC_Type.
    /// </summary>
    internal class P1901_PHY_Test : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Parameterless signature used with Invoke so the reset methods can re-run themselves on
        /// the UI thread.
        /// </summary>
        public delegate void ChangeStateDelegate();
        private Button button_TX_Control;
        private Button button_RX_Control;
        /// <summary>
        /// Written by StartTransmiting from the device's reply and read by both end methods when
        /// reinitializing the device; until a transmit test has started, it holds the default value
        /// of ModulationType.
        /// </summary>
        private ModulationType modulation;

        /// <summary>
        /// Handlers receive a short text message; both events are checked for null before being
        /// raised, so nothing happens when no handler is attached.
        /// </summary>
        public delegate void PHYTestEvent(string msg);
        /// <summary>
        /// Raised on the UI thread from a start button's Click handler, only after the
        /// file-transfer check has passed.
        /// </summary>
        public event PHYTestEvent PHY_TestStarted;
        /// <summary>
        /// Raised from ResetPHY_Test or ResetReceivePHY_Test, always on the UI thread because both
        /// marshal with Invoke first.
        /// </summary>
        public event PHYTestEvent PHY_TestCompleted;

        /// <summary>
        /// One entry per subband: the first 18 are disabled and the last 6 enabled. This array is
        /// not sent anywhere in this class.
        /// </summary>
        private SubbandIndicator[] subBands = new SubbandIndicator[]
        {
            SubbandIndicator.Disabled,SubbandIndicator.Disabled,SubbandIndicator.Disabled,
            SubbandIndicator.Disabled,SubbandIndicator.Disabled,SubbandIndicator.Disabled,
            SubbandIndicator.Disabled,SubbandIndicator.Disabled,SubbandIndicator.Disabled,
            SubbandIndicator.Disabled,SubbandIndicator.Disabled,SubbandIndicator.Disabled,
            SubbandIndicator.Disabled,SubbandIndicator.Disabled,SubbandIndicator.Disabled,
            SubbandIndicator.Disabled,SubbandIndicator.Disabled,SubbandIndicator.Disabled,
            SubbandIndicator.Enabled,SubbandIndicator.Enabled,SubbandIndicator.Enabled,
            SubbandIndicator.Enabled,SubbandIndicator.Enabled,SubbandIndicator.Enabled
        };

        /// <summary>
        /// Constructed with the arguments 0 and true; its Active property is switched on only while
        /// a receive test runs.
        /// </summary>
        private PHY_Test_Statistics_UserControl statisticsPanel;

        /// <summary>
        /// Constructor
        /// </summary>
        public P1901_PHY_Test()
        {
            // AutoSize lets the control grow to fit the buttons, whose bottom edge is at y 480.
            AutoSize = true;

            button_RX_Control = new Button();
            button_TX_Control = new Button();

            // The panel is created before the buttons are configured, but it is positioned only
            // after them.
            statisticsPanel = new PHY_Test_Statistics_UserControl(0, true);

            // 
            // button_TX_Control
            // 
            button_TX_Control.BackColor = Color.PaleGreen;
            // Both buttons use the same bold 20.25-point font; the final byte argument is the GDI
            // character set.
            button_TX_Control.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // The buttons sit side by side: TX spans x 10 to 260 and RX spans x 300 to 550, both
            // from y 400 to 480 (400 plus the 80-pixel height).
            button_TX_Control.Location = new System.Drawing.Point(10, 400);
            button_TX_Control.Name = "button_TX_Control";
            button_TX_Control.Size = new System.Drawing.Size(250, 80);
            button_TX_Control.TabIndex = 0;
            button_TX_Control.Text = "Start P1901.2 PHY Transmit Test";
            button_TX_Control.UseVisualStyleBackColor = false;
            // This is the starting handler; during a test it is replaced by
            // button_TX_Control_Click_EndTest.
            button_TX_Control.Click += new System.EventHandler(this.button_TX_Control_Click);

            // 
            // button_RX_Control
            // 
            button_RX_Control.BackColor = Color.LightSalmon;
            button_RX_Control.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            button_RX_Control.Location = new System.Drawing.Point(300, 400);
            button_RX_Control.Name = "button_RX_Control";
            button_RX_Control.Size = new System.Drawing.Size(250, 80);
            button_RX_Control.TabIndex = 1;
            button_RX_Control.Text = "Start P1901.2 PHY Receive Test";
            button_RX_Control.UseVisualStyleBackColor = false;
            button_RX_Control.Click += new System.EventHandler(this.button_RX_Control_Click);
    
            // The statistics panel sits at the top, above the buttons at y 400.
            statisticsPanel.Location = new System.Drawing.Point(0, 10);
            statisticsPanel.AutoSize = true;
            statisticsPanel.Visible = true;

            // All three children are added even when the control is hidden below.
            this.Controls.Add(button_RX_Control);
            this.Controls.Add(button_TX_Control);
            this.Controls.Add(statisticsPanel);

            // The control is hidden by default, so any device type other than P1901_PHY leaves it
            // invisible.
            this.Visible = false;
            // The control shows only when the connected device type is a P1901.2 PHY; otherwise it
            // stays hidden but still exists.
            if (BaseMessage.PLC_Type == DeviceType.P1901_PHY)
            {
                this.Visible = true;
            }
        }



        /// <summary>
        /// Starts the transmit test from the UI thread, or refuses to start it with a message box
        /// while a file transfer is active.
        /// </summary>
        private void button_TX_Control_Click(System.Object sender, System.EventArgs e)
        {
            // A PHY test cannot start during a file transfer, since both drive the same device
            // message queue.
            if (Basic.BasicForm.FileTransferActive)
            {
                Basic.BasicForm.BasicMessageBox("A file transfer is in progress.\r\nCancel or complete the file transfer before starting the PHY test");
            }
            else
            {
                // Listeners are notified before any flag or button changes.
                if (PHY_TestStarted != null)
                {
                    PHY_TestStarted("P1901.2 PHY TX test started");
                }
                // Hiding the receive button keeps a receive test from starting while the transmit
                // test owns the device.
                button_RX_Control.Visible = false;
                // The flags are set on the UI thread before the worker starts, so other code that
                // reads them sees the test as active during setup.
                Basic.TX_PHY_TestEnabled = true;
                Basic.PHY_TestActive = true;
                button_TX_Control.Text = "End PHY test";
                // The Click handler is swapped so the same button ends the test; ResetPHY_Test
                // swaps it back.
                button_TX_Control.Click -= button_TX_Control_Click;
                button_TX_Control.Click += button_TX_Control_Click_EndTest;
                // The statistics panel is hidden for the whole transmit test and shown again by
                // ResetPHY_Test.
                statisticsPanel.Visible = false;
                // Device setup waits on replies, so it runs off the UI thread to keep the form
                // responsive.
                Thread tx_phy_transmit_thread = new Thread(() => StartTransmiting());
                // The thread keeps the default foreground setting, so it runs to completion even
                // if the form closes.
                tx_phy_transmit_thread.Start();
            }
        }

        /// <summary>
        /// Runs on a worker thread and sends four requests in order: read the TX parameters, set
        /// the TX parameters, disable RX test mode, and enable continuous TX test mode. Each
        /// request waits for its reply, and any failure falls to the catch blocks.
        /// </summary>
        private void StartTransmiting()
        {
            try
            {
                // The same tone mask is used by the receive test below; the two must change
                // together.
                byte[] tone_mask_array = new byte[] { 0x17, 0x24, 0xff, 0xff, 0xff, 0xff, 0x0f, 0, 0, 0, 0, 0, 0, 0 };

                // WaitForResponse is matched by the request Id and the expected reply type; the
                // reply is cast with 'as'.
                PLC_Host_Message_Library.Get_Info_Request pHY_Request = new Get_Info_Request();
                pHY_Request.TLV_Id = Get_Info_TLV_Id.P19012_TX_PHY_Parameters;
                Basic.BasicForm._sendQueue.QueueMessage(pHY_Request);
                iBaseMessage bm = Basic.BasicForm.WaitForResponse(pHY_Request.Id, typeof(Get_P19012_PHY_TX_Parameters), Origin.Host_Originated);
                // This only reads the current modulation so the Set message keeps it unchanged.
                Get_P19012_PHY_TX_Parameters pHY_TX_Parameters = bm as Get_P19012_PHY_TX_Parameters;
                // Stored for EndTransmiting and EndReceiveTest, which pass it as an int to
                // InitializeP1901.
                modulation = (ModulationType)pHY_TX_Parameters.Modulation;

                Set_P19012_PHY_TX_Parameters set_PHY_TX_Parameters = new Set_P19012_PHY_TX_Parameters();

                // Every setting except Modulation is fixed here and does not come from the values
                // that were read.
                set_PHY_TX_Parameters.TMR = ToneMapRequestMode.Calculated;

                set_PHY_TX_Parameters.COH = CoherentModulation.Coherent;
                set_PHY_TX_Parameters.BandSelection = BandSelection.Low;
                set_PHY_TX_Parameters.Modulation = pHY_TX_Parameters.Modulation;

                // The transmit level is a fixed value that is sent as it stands.
                set_PHY_TX_Parameters.TransmitLevel = 0x20;
                // The array is assigned into the existing ToneMask object; the receive path builds
                // a new ToneMask from the same bytes.
                set_PHY_TX_Parameters.ToneMask.ToneMaskArray = tone_mask_array;

                // A non-success status throws a plain Exception, whose text the general catch
                // block shows.
                Basic.BasicForm._sendQueue.QueueMessage(set_PHY_TX_Parameters);
                bm = Basic.BasicForm.WaitForResponse(set_PHY_TX_Parameters.Id, typeof(Status_Reply),
                    Origin.Host_Originated);
                Status_Reply statusReply = bm as Status_Reply;
                if (statusReply.Status != StatusCode.STATUS_SUCCESS)
                {
                    throw new Exception("Unable to set TX PHY Parameters");
                }

                // RX test mode is switched off before TX test mode is switched on, so the device
                // is never asked to run both.
                Set_G3_PHY_RX_Test_Parameters srtp = new Set_G3_PHY_RX_Test_Parameters();

                srtp.TestMode = TestMode.Disabled;
                Basic.BasicForm._sendQueue.QueueMessage(srtp);
                bm = Basic.BasicForm.WaitForResponse(srtp.Id, typeof(Status_Reply),
                    Origin.Host_Originated);
                statusReply = bm as Status_Reply;
                if (statusReply.Status != StatusCode.STATUS_SUCCESS)
                {
                    throw new Exception("Unable to set RX Test PHY Parameters");
                }

                // Sweeping is off for both MCS and PPDU, so every frame uses the same settings.
                Set_G3_PHY_TX_Test_Parameters tx_test_parameters = new PLC_Host_Message_Library.Set_G3_PHY_TX_Test_Parameters();

                tx_test_parameters.TestMode = TestMode.TX_Enabled;
                tx_test_parameters.Sweep_MCS = false;
                tx_test_parameters.Sweep_PPDU = false;
                // Continuous mode with Number_PPDU 0 keeps transmitting until the shutdown in
                // EndTransmiting.
                tx_test_parameters.Continuous = true;
                tx_test_parameters.ZeroCrossingEnabled = false;
                tx_test_parameters.ZeroCrossingDelay = 0;
                // 0x80 is 128.
                tx_test_parameters.PPDU_Length = 0x80;
                tx_test_parameters.Number_PPDU = 0;
                // The same preset pattern is used by the receive test, there cast to byte instead
                // of int.
                tx_test_parameters.DataPattern = (int)DataPattern.Preset_Symbol_Repeated;
                tx_test_parameters.Inter_PPDU_Time = 0;

                // A fixed tone map value, sent as it stands.
                tx_test_parameters.ToneMap = 0x3f;
                Basic.BasicForm._sendQueue.QueueMessage(tx_test_parameters);
                bm = Basic.BasicForm.WaitForResponse(tx_test_parameters.Id, typeof(Status_Reply),
                    Origin.Host_Originated);
                statusReply = bm as Status_Reply;
                if (statusReply.Status != StatusCode.STATUS_SUCCESS)
                {
                    throw new Exception("Unable to set TX Test PHY Parameters");
                }
            }
            catch (MessageTimeOutException ex)
            {
                // A timeout gets a fixed message; every other failure shows its own text in the
                // next catch block.
                Basic.BasicForm.BasicMessageBox("PHY Test Mode Message Timed out");
                // The flags are cleared before the buttons are reset, so the test is marked
                // inactive from this point.
                Basic.TX_PHY_TestEnabled = false;
                Basic.PHY_TestActive = false;
                ResetPHY_Test();
                // After a failure, the device is reset and reinitialized so it does not stay in a
                // partial test mode; EndTransmiting calls ResetPHY_Test again, so
                // PHY_TestCompleted fires twice.
                EndTransmiting();
            }
            catch (System.Exception ex)
            {
                // Shows the message of the exception that was thrown, such as "Unable to set TX
                // PHY Parameters".
                Basic.BasicForm.BasicMessageBox(ex.Message);
                Basic.TX_PHY_TestEnabled = false;
                Basic.PHY_TestActive = false;
                ResetPHY_Test();
                EndTransmiting();
            }
        } // StartTransmiting()



        /// <summary>
        /// Restores the transmit button to its start state and shows the RX button and the
        /// statistics panel again.
        /// </summary>
        private void ResetPHY_Test()
        {
            // This is called from worker threads, so control updates are marshalled to the UI
            // thread.
            if (this.InvokeRequired)
            {
                // Invoke is synchronous, so the worker thread waits until the UI thread has
                // finished the reset.
                this.Invoke(new ChangeStateDelegate(this.ResetPHY_Test), null);
            }
            else
            {
                if (PHY_TestCompleted != null)
                {
                    // The message says TX even when reached from a failed start.
                    PHY_TestCompleted("PHY TX test completed");
                }
                button_RX_Control.Visible = true;
                button_TX_Control.Text = "Start P1901.2 PHY Transmit Test";
                button_TX_Control.Click -= button_TX_Control_Click_EndTest;
                // Both handlers are removed before one is added, so repeated resets never stack
                // duplicate Click handlers.
                button_TX_Control.Click -= button_TX_Control_Click;
                // After this, exactly one start handler is attached, whichever handlers were
                // attached before.
                button_TX_Control.Click += new System.EventHandler(this.button_TX_Control_Click);
                statisticsPanel.Visible = true;
            }
        }



        /// <summary>
        /// Clears both flags at once on the UI thread; the button keeps the text "End PHY test"
        /// until ResetPHY_Test runs in EndTransmiting's finally block.
        /// </summary>
        private void button_TX_Control_Click_EndTest(System.Object sender, System.EventArgs e)
        {
            Basic.TX_PHY_TestEnabled = false;
            Basic.PHY_TestActive = false;
            // Shutdown and reinitialize block, so they run on a worker thread.
            Thread phy_end_transmit = new Thread(() => EndTransmiting());
            phy_end_transmit.Start();
        }


        /// <summary>
        /// Called from the transmit end handler's worker thread or from StartTransmiting's catch
        /// blocks; it shuts the device down, reinitializes it, and then resets the buttons.
        /// </summary>
        private void EndTransmiting()
        {
            try
            {
                PLC_Host_Message_Library.Request_Shut_Down request_Shutdown = new Request_Shut_Down();
                // The reset type is ResetNVM, and the device is then reinitialized with the
                // modulation read when the transmit test started.
                request_Shutdown.ResetType = ResetType.ResetNVM;   // reset on error
                // No reply is awaited for the shutdown request; only the fixed 100 ms pause
                // separates it from reinitialization.
                Basic.BasicForm._sendQueue.QueueMessage(request_Shutdown);
                // Pause before reinitializing so the device can restart; the receive path has no
                // such delay.
                Thread.Sleep(100);   // wait for P1901.2 PHY to come up
                // Reinitialization uses the modulation read at transmit start, so the device comes
                // back with that setting.
                Basic.BasicForm.InitializeP1901((int)modulation);
            }
            catch (System.Exception e1)
            {
                // The exception text is kept only in this local variable, so no message box is
                // shown for it.
                string msg = e1.Message;
            }
            finally
            {
                // The button always returns to start state, even when shutdown or reinitialize
                // throws; that exception is swallowed.
                ResetPHY_Test();

            }
        } // EndTransmiting()



        /// <summary>
        /// Starts the receive test; it mirrors the transmit handler but makes the statistics panel
        /// active.
        /// </summary>
        private void button_RX_Control_Click(System.Object sender, System.EventArgs e)
        {
            if (Basic.BasicForm.FileTransferActive)
            {
                Basic.BasicForm.BasicMessageBox("A file transfer is in progress.\r\nCancel or complete the file transfer before starting the PHY test");
            }
            else
            {
                if(PHY_TestStarted!=null)
                {
                    PHY_TestStarted("PHY receive test started");
                }
                // Sets the RX flag instead of the TX flag; PHY_TestActive is set by both paths.
                Basic.RX_PHY_TestEnabled = true;
                Basic.PHY_TestActive = true;
                button_TX_Control.Visible = false;
                button_RX_Control.Text = "End PHY test";
                // This swaps the Click handler to the end handler; ResetReceivePHY_Test swaps it
                // back.
                button_RX_Control.Click -= button_RX_Control_Click;
                button_RX_Control.Click += button_RX_Control_Click_EndTest;
                // Statistics are shown and made active only for the receive test; the transmit
                // test hides them.
                statisticsPanel.Active = true;
                statisticsPanel.Visible = true;
                // Setup waits on device replies, so it runs on a worker thread.
                Thread rx_phy_transmit_thread = new Thread(() => StartReceiveTest());
                rx_phy_transmit_thread.Start();
            }
        }




        /// <summary>
        /// Runs on a worker thread: disables TX test mode, requests the RX parameters, sets the RX
        /// parameters, enables RX test mode, and starts the link quality report. The steps run in
        /// that order, and any failure falls to the catch blocks.
        /// </summary>
        private void StartReceiveTest()
        {
            try
            {
                // TX test mode is disabled first, so a transmit test left running on the device is
                // stopped before receiving.
                PLC_Host_Message_Library.Set_G3_PHY_TX_Test_Parameters set_TX_Test_Parameters = new PLC_Host_Message_Library.Set_G3_PHY_TX_Test_Parameters();
                set_TX_Test_Parameters.TestMode = TestMode.Disabled;
                Basic.BasicForm._sendQueue.QueueMessage(set_TX_Test_Parameters);
                iBaseMessage bm = Basic.BasicForm.WaitForResponse(set_TX_Test_Parameters.Id, typeof(Status_Reply),
                    Origin.Host_Originated);
                Status_Reply statusReply = bm as Status_Reply;
                if (statusReply.Status != StatusCode.STATUS_SUCCESS)
                {
                    throw new Exception("Unable to reset TX Test PHY Parameters");
                }
                Get_Info_Request pHY_Request = new Get_Info_Request();
                pHY_Request.TLV_Id = Get_Info_TLV_Id.P19012_RX_PHY_Parameters;
                // This request's reply is not awaited, so it may be consumed by a later
                // WaitForResponse.
                Basic.BasicForm._sendQueue.QueueMessage(pHY_Request);
                // These are the same bytes as the transmit tone mask.
                byte[] tone_mask = { 0x17, 0x24, 0xff, 0xff, 0xff, 0xff,0x0f, 0, 0, 0, 0, 0, 0, 0 };

                Set_G3_PHY_RX_Parameters set_PHY_RX_Parameters = new Set_G3_PHY_RX_Parameters();
                set_PHY_RX_Parameters.AGC = AGC.enable;
                // A new ToneMask is built from the array instead of writing into an existing one.
                set_PHY_RX_Parameters.ToneMask = new ToneMask(tone_mask);
                // The RX settings are all fixed; none of them is read back from the device.
                set_PHY_RX_Parameters.ROBO = ROBO.Auto_Auto;
                set_PHY_RX_Parameters.BLI = BlockLevelInterLeaver.Auto;
                set_PHY_RX_Parameters.COH = CoherentModulation.Coherent;
                set_PHY_RX_Parameters.BandSelection = BandSelection.Low;
                Basic.BasicForm._sendQueue.QueueMessage(set_PHY_RX_Parameters);
                bm = Basic.BasicForm.WaitForResponse(set_PHY_RX_Parameters.Id, typeof(Status_Reply),
                    Origin.Host_Originated);
                statusReply = bm as Status_Reply;
                if (statusReply.Status != StatusCode.STATUS_SUCCESS)
                {
                    throw new Exception("Unable to set RX PHY Parameters");
                }

                // RX test mode uses the same preset data pattern as the transmit test, with the
                // static pattern set to 0.
                PLC_Host_Message_Library.Set_G3_PHY_RX_Test_Parameters set_RX_Test_Parameters = new PLC_Host_Message_Library.Set_G3_PHY_RX_Test_Parameters();
                set_RX_Test_Parameters.TestMode = TestMode.RX_Enabled;
                set_RX_Test_Parameters.DataPattern = (byte)DataPattern.Preset_Symbol_Repeated;
                set_RX_Test_Parameters.StaticPattern = 0;
                Basic.BasicForm._sendQueue.QueueMessage(set_RX_Test_Parameters);
                bm = Basic.BasicForm.WaitForResponse(set_RX_Test_Parameters.Id, typeof(Status_Reply),
                    Origin.Host_Originated);
                statusReply = bm as Status_Reply;
                if (statusReply.Status != StatusCode.STATUS_SUCCESS)
                {
                    throw new Exception("Unable to set RX PHY Test Parameters");
                }
                // The link quality report feeds the statistics panel; it is stopped in
                // ResetReceivePHY_Test.
                Basic.BasicForm.StartLinkQualityReport(2);
            }
            catch (MessageTimeOutException ex)
            {
                // Same recovery as the transmit path: a message, the flags cleared, the buttons
                // reset, and then a shutdown and reinitialize.
                Basic.BasicForm.BasicMessageBox("PHY Test Mode Message Timed out");
                Basic.PHY_TestActive = false;
                Basic.RX_PHY_TestEnabled = false;
                // EndReceiveTest calls this reset again in its finally block, so PHY_TestCompleted
                // fires twice after a failed start.
                ResetReceivePHY_Test();
                EndReceiveTest();
            }
            catch (System.Exception ex)
            {
                Basic.BasicForm.BasicMessageBox(ex.Message);
                Basic.PHY_TestActive = false;
                Basic.RX_PHY_TestEnabled = false;
                ResetReceivePHY_Test();
                EndReceiveTest();
            }
        } // StartReceiveTest()



        /// <summary>
        /// Restores the receive button to its start state, shows the TX button, deactivates the
        /// statistics panel, and stops the link quality report.
        /// </summary>
        private void ResetReceivePHY_Test()
        {
            if (this.InvokeRequired)
            {
                // Invoke blocks the calling worker until the UI thread has finished this reset.
                this.Invoke(new ChangeStateDelegate(this.ResetReceivePHY_Test), null);
            }
            else
            {
                if(PHY_TestCompleted!=null)
                {
                    PHY_TestCompleted("PHY receive test completed");
                }
                // This re-enables the button that the end handler disabled, to block double clicks
                // while shutting down.
                button_RX_Control.Enabled = true;
                button_TX_Control.Visible = true;
                button_RX_Control.Text = "Start P1901.2 PHY Receive Test";
                // Removing the start handler, adding it back, and then removing the end handler
                // leaves exactly one start handler attached.
                button_RX_Control.Click -= button_RX_Control_Click;
                button_RX_Control.Click += new System.EventHandler(this.button_RX_Control_Click);
                button_RX_Control.Click -= button_RX_Control_Click_EndTest;
                // The panel stays visible but inactive, so it keeps showing the last statistics.
                statisticsPanel.Active = false;
                // The report is stopped on every reset, including after a setup failure that came
                // before StartLinkQualityReport ran.
                Basic.BasicForm.StopLinkQualityReport();
            }
        }



        /// <summary>
        /// Clears both flags on the UI thread and starts the shutdown on a worker thread.
        /// </summary>
        private void button_RX_Control_Click_EndTest(System.Object sender, System.EventArgs e)
        {
            Basic.RX_PHY_TestEnabled = false;
            Basic.PHY_TestActive = false;
            // The button stays disabled until ResetReceivePHY_Test enables it, from
            // EndReceiveTest's finally block.
            button_RX_Control.Enabled = false;
            Thread phy_end_transmit = new Thread(() => EndReceiveTest());
            phy_end_transmit.Start();
        }



        /// <summary>
        /// Shuts down and reinitializes the device, then always resets the receive buttons; any
        /// exception from shutdown or reinitialization is caught and not shown.
        /// </summary>
        private void EndReceiveTest()
        {
            try
            {
                Request_Shut_Down request_Shutdown = new Request_Shut_Down();
                request_Shutdown.ResetType = ResetType.ResetNVM;   // reset on error
                Basic.BasicForm._sendQueue.QueueMessage(request_Shutdown);
                // This passes the modulation from the last transmit setup, or the default value of
                // ModulationType if no transmit test has run.
                Basic.BasicForm.InitializeP1901((int)modulation);
            }
            catch (System.Exception e1)
            {
                string msg = e1.Message;
            }
            finally
            {
                // This runs whether or not shutdown and reinitialization succeed, so the button
                // always returns to its start state.
                this.ResetReceivePHY_Test();
            }
        } // EndReceiveTest()


    } /* class P1901_PHY_Test : UserControl */
}
