/*
 * Registers a system script named "Send Raw Data" that opens the raw data dialog modally;
 * ExecuteThisScript runs the same method on a named background thread, so the dialog's modal loop
 * runs there instead of on the caller's thread.
 */
using System;
using System.Threading;
using A=ApplicationSuiteLibrary;
using BF = System_GUI.Basic.BasicForm;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using Scripts;
using System_GUI;
using System.Windows.Forms;
using IP_Protocols;

namespace User_Scripts
{
    public class SendRawData : PLC_Script
    {
        #region Interface

        [ScriptAttribute(Type = ScriptType.System, ShortName = "Send Raw Data")]
        public void Send_Raw_Data()
        {
            SendRawDataDialog srdd = new SendRawDataDialog();
            srdd.ShowDialog();            
        }

        public void ExecuteThisScript()
        {            
            Thread t = new Thread(Send_Raw_Data);
            t.Name = "Send Raw Data";
            // As a background thread it does not keep the process alive once foreground threads
            // end.
            t.IsBackground = true;
            t.Start();
            
            return;
        }               
        #endregion
    }
}
