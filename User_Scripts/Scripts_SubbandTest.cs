/*
 * Provides two test entries that hand control to a modal Transmitter or Receiver dialog. Each one
 * first closes the script's serial port if it is open. It then waits for the dialog to close and
 * exits the application. A reply timeout or any other exception is shown in a message box instead.
 */
using ApplicationSuiteLibrary;
using PLC_Message_Library;
using System;
using static System_GUI.Basic;
using Scripts;
using System_GUI;
using System.Windows.Forms;
using PLC_Host_Message_Library;

namespace User_Scripts
{
    public class Scripts_SubbandTest : PLC_Script
    {
        [ScriptAttribute(ShortName = "Subband Transmitter", Type = ScriptType._Test)]
        public void SubbandTransmitter()
        {
            try
            {
                if (SerialPort != null && SerialPort.IsOpen)
                    SerialPort.Close();

                Transmitter t = new Transmitter();
                t.ShowDialog();

                // Runs only after the modal dialog returns, and ends the whole application rather
                // than returning to the caller.
                Application.Exit();
            }
            catch (MessageTimeOutException)
            {
                BasicForm.BasicMessageBox("Missing a reply message.");
            }
            catch (Exception ex)
            {
                BasicForm.BasicMessageBox("Exiting Script: " + ex.Message);
            }
            
        }
        [ScriptAttribute(ShortName = "Subband Receiver", Type = ScriptType._Test)]
        public void SubbandReceiver()
        {
            try
            {
                if (SerialPort != null && SerialPort.IsOpen)
                    SerialPort.Close();

                Receiver r = new Receiver();
                r.ShowDialog();

                Application.Exit();
            }
            catch (MessageTimeOutException)
            {
                BasicForm.BasicMessageBox("Missing a reply message.");
            }

            catch (Exception ex)
            {
                BasicForm.BasicMessageBox("Exiting Script: " + ex.Message);
            }
        }
    }

}
