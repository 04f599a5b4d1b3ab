/*
 * Opens the PLC message monitor dialog and gives it this script. One entry point waits for the
 * dialog to close, the other returns at once.
 */
using System;
using System_GUI;

namespace User_Scripts
{
    public class MonitorMessageScript : Scripts.PLC_Script
    {
        [System_GUI.ScriptAttribute(Type = System_GUI.ScriptType.Modem, ShortName = "Monitor PLC Messages")]
        public void Monitor_PLC_Messages()
        {
            try
            {
                MonitorMessageDialog mm = new MonitorMessageDialog(this);
                mm.ShowDialog();
            }
            catch
            {

            }
        }

        public void ExecuteThisScript()
        {
            try
            {
                MonitorMessageDialog mm = new MonitorMessageDialog(this);
                // Show is modeless, so this returns straight away. The empty catch drops any error
                // from building or showing the dialog.
                mm.Show();
            }
            catch
            {

            }

        }
    }
}
