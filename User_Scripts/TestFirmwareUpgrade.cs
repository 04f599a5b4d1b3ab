/*
 * Offers one settings-menu script that opens the flash test dialog modally and reports any
 * exception escaping it in a message box.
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
    public class TestFirmwareUpgrade : PLC_Script
    {
        [Script(Type = ScriptType.Settings, ShortName = "Test PLC Flash")]
        public void Test_PLC_Flash()
        {
            try
            {
                // Display the flash test dialog
                UserScriptDialogs.TestFlashDialog dialog = new UserScriptDialogs.TestFlashDialog();
                dialog.ShowDialog();
            }
            catch (MessageTimeOutException)
            {
                // This catch must stay above the general Exception catch, because C# rejects a
                // catch of a derived type placed after its base type.
                Basic.BasicForm.BasicMessageBox("Missing a reply message.");
            }
            catch (Exception ex)
            {
                Basic.BasicForm.BasicMessageBox("Exiting Script: " + ex.Message);
            }
        }
    }
}
