/*
 * Offers one settings-menu script that opens the RSSI dialog modally; a reply timeout or any other
 * exception escaping the dialog is shown in a message box instead of ending the script.
 */
using System;
using Scripts;
using System_GUI;
using ApplicationSuiteLibrary;
using System.Reflection;
using PLC_Host_Message_Library;
using PLC_Attributes;
using System.Windows.Forms;


namespace User_Scripts
{
    public class ControlSetup : PLC_Script
    {
        [Script(Type = ScriptType.Settings, ShortName = "Request Link Quality Report")]
        public void RequestLinkQualityReport()
        {
            try
            {
                // Display the RSSI Dialog
                UserScriptDialogs.RSSI_Dialog dialog = new UserScriptDialogs.RSSI_Dialog();
                dialog.ShowDialog();
            }
            catch (MessageTimeOutException)
            {
                // A reply timeout thrown while the modal dialog runs is caught here first, because
                // this catch comes before the general one.
                Basic.BasicForm.BasicMessageBox("Missing a reply message.");
            }
            catch (Exception ex)
            {
                // Any other failure shows the exception's message, and the method then returns
                // without reopening the dialog.
                Basic.BasicForm.BasicMessageBox("Exiting Script: " + ex.Message);
            }
        }
    }
}
