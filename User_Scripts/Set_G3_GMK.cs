/*
 * Opens Set_GMK_Dialog modally and passes it this script instance. The dialog can be opened from
 * the menu item, or through ExecuteThisScript on a named background thread. Any exception while
 * the dialog is shown is swallowed silently.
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
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using System.Xml.XPath;
    using System_GUI;

    public class Set_G3_GMK : PLC_Script
    {
        //Wrapper to Generate the button
        [System_GUI.Script(Type=System_GUI.ScriptType.MenuItem, ShortName="Set G3 GMK")]
        public void Set_G3_GMK_PIB()
        {
            try
            {
                Set_GMK_Dialog gmk_dialog = new Set_GMK_Dialog(this);
                gmk_dialog.ShowDialog();
            }
            catch(Exception)
            {
            } //Catch Exceptions

        } //Set_G3_GMK_PIB

        public void ExecuteThisScript()
        {
            // The thread runs the same method as the menu item. Because IsBackground is set, an
            // open dialog does not keep the process alive at exit.
            Thread T = new Thread(Set_G3_GMK_PIB);
            T.Name = "Set G3 GMK" ;
            T.IsBackground = true;
            T.Start();

        } //Execute ThisScript

    } //Set_G3_GMK
} //End of Namespace Class
