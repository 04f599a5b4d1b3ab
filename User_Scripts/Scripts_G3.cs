/*
 * Adds G3 menu items, and each one opens a modal configuration dialog. The MAC PIB and PHY items
 * choose between a pre-V5 dialog and a V5 dialog by comparing the global
 * BaseMessage.FirmwareVersion with 0x05000000. Each method swallows any exception from creating or
 * showing its dialog, with no message or log. MultiCastMessageTest has no Script attribute, and it
 * hands this script to its dialog.
 */
namespace User_Scripts
{
    using ApplicationSuiteLibrary;
    using PLC_Message_Library;
    using PLC_Host_Message_Library;
    using Scripts;
    using System;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Drawing.Printing;
    using System.Net.Sockets;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using System.Xml.XPath;
    using System_GUI;

    public class Scripts_G3 : PLC_Script
    {
        [System_GUI.Script(Type=System_GUI.ScriptType.MenuItem, ShortName="Set G3 MAC PIBs")]
        public void Set_G3_MAC_PIBs()
        {
            // Any exception from building or showing the dialog is caught and dropped, so a
            // failure here gives no feedback.
            try
            {
                // Only values strictly below the threshold get the older dialog. For example,
                // 0x04FF0000 opens G3_Set_MAC_PIB_Dialog, while 0x05000000 itself opens the V5
                // dialog.
                if (PLC_Message_Library.BaseMessage.FirmwareVersion < 0x05000000)
                {
                    G3_Set_MAC_PIB_Dialog dialog = new G3_Set_MAC_PIB_Dialog();
                    // ShowDialog blocks this method until the user closes the dialog.
                    dialog.ShowDialog();
                }
                else
                {
                    G3_Set_MAC_PIB_Dialog_V5 dialog = new G3_Set_MAC_PIB_Dialog_V5();
                    dialog.ShowDialog();
                }
            }
            catch(Exception)
            {
            } //Catch Exceptions
        } //Set_G3_MAC_PIBs

        [System_GUI.Script(Type=System_GUI.ScriptType.MenuItem, ShortName="Set G3 Configuration")]
        public void Set_G3_Configuration()
        {
            try
            {
                //Run G3_Load_Config scripts
                G3_Load_Config_Dialog dialog = new G3_Load_Config_Dialog();
                // As in the other menu methods, an exception thrown while the dialog runs is
                // swallowed.
                dialog.ShowDialog();
                
            }
            catch(Exception)
            {
            } //Catch Exceptions
        }//Set_G3_Configuration

        [System_GUI.Script(Type=System_GUI.ScriptType.MenuItem, ShortName="Set G3 ADP NIBs")]
        public void Set_G3_ADP_NIBs()
        {
            try
            {
                G3_Set_ADP_NIB_Dialog dialog = new G3_Set_ADP_NIB_Dialog();
                dialog.ShowDialog();
                
            }
            catch(Exception)
            {
            } //Catch Exceptions
        }//Set_G3_ADP_NIBs

        [System_GUI.Script(Type = System_GUI.ScriptType.MenuItem, ShortName = "G3 PHY Parameters")]
        public void Set_G3_PHY_Parameters()
        {
            try
            {
                // The split matches the one in Set_G3_MAC_PIBs: values below 0x05000000 open
                // G3_PHY_Parameters_Dialog, and all others open the V5 dialog.
                if (PLC_Message_Library.BaseMessage.FirmwareVersion < 0x05000000)
                {
                    G3_PHY_Parameters_Dialog dialog = new G3_PHY_Parameters_Dialog();
                    dialog.ShowDialog();
                }
                else
                {
                    G3_PHY_Parameters_Dialog_V5 dialog = new G3_PHY_Parameters_Dialog_V5();
                    dialog.ShowDialog();
                }
            }
            catch (Exception)
            {
            } //Catch Exceptions
        }
    
        /// <summary>
        /// Unlike the methods above, this one carries no Script attribute.
        /// </summary>
        public void MultiCastMessageTest()
        {
            try
            {
                // The dialog receives this script instance.
                MultiCastTestDialog dialog = new MultiCastTestDialog(this);
                dialog.ShowDialog();
            }
            catch (Exception)
            {
            } //Catch Exceptions
        } //MultiCastMessageTest
    }
}
