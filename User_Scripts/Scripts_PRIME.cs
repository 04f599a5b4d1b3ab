/*
 * Groups five PRIME command scripts, each of which builds one dialog, shows it modally and returns
 * when it closes. Every exception from building or showing a dialog is caught and dropped. A
 * failing dialog therefore ends its script silently, with no message or log entry.
 */
using System;
using Scripts;
using System_GUI;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using PLC_Attributes;

namespace User_Scripts
{
    public class Scripts_PRIME : PLC_Script
    {   
        [Script(Type=ScriptType.Prime_Commands, ShortName = "Enter PRIME PHY Parameters")]
        public void Enter_PRIME_PHY_Parameters()
        {
                try
                {
                    PRIME_PHY_Parameters_Dialog d = new PRIME_PHY_Parameters_Dialog();
                    // ShowDialog blocks until the user closes the form, so this method returns
                    // only after the dialog's work is done.
                    d.ShowDialog();
                }
                catch (Exception)
                { } 
        }

        [Script(Type = ScriptType.Prime_Commands, ShortName = "Set PRIME Configuration")]
        public void Set_PRIME_Configuration()
        {
            try
            {
                // A new dialog is built on each call, so no form instance is reused between runs
                // of the script.
                PRIME_Load_Config_Dialog sps = new PRIME_Load_Config_Dialog();
                sps.ShowDialog();                
            }
            catch (Exception)
            { }

        }

        [Script(Type = ScriptType.Prime_Commands, ShortName = "Set PRIME MAC PIBs")]
        public void Set_PRIME_MAC_PIBs()
        {
            try
            {
                PRIME_Set_MAC_PIB_Dialog sps = new PRIME_Set_MAC_PIB_Dialog();
                sps.ShowDialog();
            }
            catch (Exception)
            { }

        }
        
        [Script(Type = ScriptType.Prime_Commands, ShortName = "Send bad PRIME Message")]
        public void Send_Bad_PRIME_Message()
            {
                try
                {
                    // Unlike the other dialogs in this class, this one is given this script
                    // instance when it is built.
                    SendBadMessage p = new SendBadMessage(this);
                    p.ShowDialog();
                }
                catch(Exception)
                    { }
            
        }
        [Script(Type = ScriptType.Prime_Commands, ShortName = "Enter SAR and MAC Control Priority PIBS")]
        public void Enter_SAR_PIBS()
        {
                try
                {
                    // The method name mentions only SAR, while the dialog and ShortName also cover
                    // MAC control priority.
                    Set_SAR_and_MAC_Priority_PIB sap = new Set_SAR_and_MAC_Priority_PIB();
                    sap.ShowDialog();
                }
                catch (Exception)
                { }
            
        }

                            
    }
}
