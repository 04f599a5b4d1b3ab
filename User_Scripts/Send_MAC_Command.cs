/*
 * Reads a MAC command typed as hex bytes, turns it into a byte array and sends it as a MAC_Command
 * message through the script. ExecuteThisScript runs the same flow on a background thread, so its
 * caller is not held by the modal dialog.
 */
using System;
using Scripts;
using System.Windows.Forms;
using static System_GUI.Basic;
using PLC_Message_Library;
using User_Scripts.UserScriptDialogs;
using System.Threading;
using ApplicationSuiteLibrary;
using System_GUI;

namespace User_Scripts
{
    public class Send_MAC_Command : PLC_Script
    {
        [System_GUI.Script(Type = System_GUI.ScriptType.Modem, ShortName = "MacCmd")]
        public void SendMacCommand()
        {


            // The main window's MAC command dialog, with no queue: it only returns the text.
            System_GUI.SendMacCommand dlg = new System_GUI.SendMacCommand(null);
            dlg.ShowDialog();

            // Null or empty text sends nothing.
            if (dlg.CmdText != null && dlg.CmdText.Length > 0)
            {
                char[] delimiters = { ' ', ',', ':', '\t', '\r', '\n' };
                // Every "0x" is removed before splitting on spaces, commas, colons, tabs and line
                // breaks. For example "0x01,0x02" and "01:02" both give bytes 01 and 02.
                string[] c = dlg.CmdText.ToLower().Replace("0x", "").Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

                // The array is sized to the token count before any token is parsed.
                byte[] values = new byte[c.Length];
                int index = 0;
                try
                {
                    foreach (string s in c)
                    {
                        // Base-16 parse of each token. A non-hex token such as "zz" or a value
                        // above FF such as "100" throws, and nothing is sent, even if earlier
                        // tokens parsed.
                        values[index++] = Convert.ToByte(s, 16);
                    }


                    PLC_Message_Library.MAC_Command mc = new PLC_Message_Library.MAC_Command();
                    // The count equals the number of tokens, because any failed token throws
                    // before this line.
                    mc.NumberOfItems = (ushort)index;
                    mc.Command = values;
                    SendMessage(mc);
                }
                catch (Exception ex)
                {
                    BasicForm.BasicMessageBox(new object[] { "Invalid command: " + ex.Message, "Invalid command", MessageBoxButtons.OK, MessageBoxIcon.Hand });
                }
            }

        }

        public void ExecuteThisScript()
        {
            // A background thread does not keep the process alive when the application exits.
            Thread sendMacCommand = new Thread(SendMacCommand);
            sendMacCommand.Name = "Send MAC Command";
            sendMacCommand.IsBackground = true;
            sendMacCommand.Start();
        }

    }
}
