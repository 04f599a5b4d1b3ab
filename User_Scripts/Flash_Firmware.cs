/*
 * Two script entry points for reading and writing PLC firmware, each opening a modal dialog that
 * carries out the work. The attribute on each method gives it a modem script type and a short
 * name. Only the flash path handles errors: a reply timeout shows a missing-reply notice, and any
 * other exception shows its message and ends the script.
 */
using System;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using Scripts;
using static System_GUI.Basic;
using PLC_Message_Library;
using System_GUI;
using User_Scripts.UserScriptDialogs;

[assembly: CLSCompliant(true)]
namespace User_Scripts
{
    public class Flash_Firmware : Scripts.PLC_Script 
    {

        [System_GUI.ScriptAttribute(Type = System_GUI.ScriptType.Modem, ShortName = "Flash PLC Firmware")]
        public void Flash_PLC_Firmware()
        {
            FirmwareFlashDialog firmwareloader;
            try
            {
                firmwareloader = new FirmwareFlashDialog();
                // ShowDialog blocks until the dialog closes, so exceptions raised on this thread
                // while it is open reach the catches below.
                firmwareloader.ShowDialog();
            }
            catch (MessageTimeOutException)
            {
                BasicForm.BasicMessageBox(new object[] { "Missing a reply message."});
            }
            catch (Exception e)
            {
                BasicForm.BasicMessageBox(new object[] { "Exiting Script: " + e.Message });
            }
        }

        /// <summary>
        /// Reads the PLC's firmware back into a file (UploadFirmwareDialog).
        /// </summary>
        [System_GUI.ScriptAttribute(Type = System_GUI.ScriptType.Modem, ShortName = "Upload PLC Firmware")]
        public void Upload_PLC_Firmware()
        {
            // No handler here, so any exception from the upload dialog goes to the caller.
            new UploadFirmwareDialog().ShowDialog();
        }

    }
}
