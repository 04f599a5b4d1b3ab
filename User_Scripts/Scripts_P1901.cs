/*
 * Offers four P1901.2 configuration dialogs as PLC scripts, each marked with ScriptAttribute
 * giving a ShortName and the _PLC script type. Each method creates a new dialog and shows it, and
 * returns only once the dialog has closed. The methods share no state and need no order of calls.
 */
using ApplicationSuiteLibrary;
using PLC_Message_Library;
using System;
using System_GUI;
using Scripts;
using static System_GUI.Basic;
using PLC_Host_Message_Library;
using System.Windows.Forms;

namespace User_Scripts
{
    /// <summary>
    /// Each script opens a modal configuration dialog, and every exception is discarded, so a
    /// failure shows nothing to the user.
    /// </summary>
    public class Scripts_P1901 : PLC_Script
    {
        [ScriptAttribute(ShortName = "Set P1901.2 MAC PIBs", Type = ScriptType._PLC)]
        public void Set_P1901_MAC_PIBs()
        {
            try
            {
                P1901_Set_MAC_PIB_Dialog setMacPib = new P1901_Set_MAC_PIB_Dialog();
                // ShowDialog blocks this script until the dialog closes.
                setMacPib.ShowDialog();
            }
            catch (Exception )
            {}
        }

        [ScriptAttribute(ShortName = "Set P1901.2 Configuration", Type = ScriptType._PLC)]
        public void Set_P1901_Configuration()
        {
            try
            {
                P1901_Load_Config_Dialog loadConfig = new P1901_Load_Config_Dialog();
                // The DialogResult is ignored, so closing with OK or Cancel ends the script the
                // same way.
                loadConfig.ShowDialog();
            }
            catch (Exception ex)
            {}
        }

        [ScriptAttribute(ShortName = "Set P1901.2 ADP NIBs", Type = ScriptType._PLC)]
        public void Set_P1901_ADP_NIBs()
        {
            try
            {
                P1901_Set_ADP_NIB_Dialog formADP = new P1901_Set_ADP_NIB_Dialog();
                formADP.ShowDialog();
            }
            catch (Exception ex)
            {}
        }

        [ScriptAttribute(ShortName = "P1901.2 PHY Parameters", Type = ScriptType._PLC)]
        public void Set_P1901_PHY_Parameters()
        {
            try
            {
                P1901_PHY_Parameters_Dialog dialog = new P1901_PHY_Parameters_Dialog();
                // Only the dialog itself acts on the PHY parameters; this method passes it nothing
                // and reads nothing back.
                dialog.ShowDialog();
            }
            catch (Exception ex)
            {}
        }
    }
}
