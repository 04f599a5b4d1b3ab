/*
 * Gives the FLEX LITE test scripts their entry points: four of them open a dialog modally, and a
 * nested script clears LITE MAC PIBs on the device. The dialog methods swallow every exception, so
 * a failure to build or show a form ends the script without any message. The clear script finds
 * its PIB ids by reflection, sends one Clear_MAC_PIB request, waits for the device's Status_Reply
 * and only then sends one read-back query per cleared id.
 */
using System;
using System_GUI;

namespace User_Scripts
{
    public class Scripts_FLEX_LITE : Scripts.PLC_Script
    {

        [System_GUI.Script(Type = ScriptType.Button, ShortName = "Enter FLEX LITE PHY Parameters")]
        public void Enter_FLEX_LITE_PHY_Parameters()
        {
            try
            {
                FLEX_LITE_PHY_Parameters_Dialog form = new FLEX_LITE_PHY_Parameters_Dialog();
                form.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        [System_GUI.Script(Type = ScriptType.Form, ShortName = "Set Flex Lite MAC PIBs")]
        public void Set_LITE_MAC_PIBs()
        {
            try
            {
                FLEX_LITE_Set_MAC_PIB_Dialog PIB_Dialog = new FLEX_LITE_Set_MAC_PIB_Dialog();
                PIB_Dialog.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        [System_GUI.Script(Type = ScriptType.Button, ShortName = "Load FLEX LITE Configuration")]
        public void Load_FLEX_LITE_Configuration()
        {
            try
            {
                FLEX_LITE_Load_Config_Dialog form = new FLEX_LITE_Load_Config_Dialog();
                // Hands this script instance to the dialog before it is shown.
                form.Script = this;
                form.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        [System_GUI.Script(Type = ScriptType.Button, ShortName = "Send bad FLEX LITE Message")]
        public void Send_Bad_FLEX_LITE_Message()
        {
            try
            {
                // The dialog gets this script instance through its constructor instead of through
                // a property.
                SendBadFlexLiteMessage form = new SendBadFlexLiteMessage(this);
                form.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        #region Clear PLC LITE MAC PIBs
        /// <summary>
        /// Derives from PLC_Script itself rather than from the outer class, so it reaches
        /// SendMessage and WaitForResponse directly.
        /// </summary>
        public class Clear_PLC_LITE_MAC_PIBs : Scripts.PLC_Script
        {
            /// <summary>
            /// Clear PLC LITE MAC PIBs
            /// </summary>
            [System_GUI.Script(Type = ScriptType.Button, ShortName = "Clear MAC PIBs")]
            public void Clear_MAC_PIBs()
            {
                PLC_Host_Message_Library.Clear_MAC_PIB request = new PLC_Host_Message_Library.Clear_MAC_PIB();

                // GetValue(null) below reads the field with no instance, so only static fields of
                // MAC_PIB can yield a value here.
                foreach (System.Reflection.FieldInfo field in typeof(PLC_Host_Message_Library.MAC_PIB).GetFields())
                {
                    foreach (PLC_Attributes.PIB_DataAttribute attribute in field.GetCustomAttributes(typeof(PLC_Attributes.PIB_DataAttribute), false))
                    {
                        // Both conditions must hold: a clearable PIB of another device type, or a
                        // LITE PIB not marked clearable, is left out.
                        if (attribute.Clearable && attribute.DeviceType == PLC_Attributes.PIB_DeviceType.LITE)
                        {
                            PLC_Host_Message_Library.MAC_PIB PIBValue = (PLC_Host_Message_Library.MAC_PIB)field.GetValue(null);
                            request.AttributeIds.Add(PIBValue);
                        }
                    }
                }

                // Only send the Clear MAC PIB request if there are CLEARABLE PIB matching the Device Type
                if (request.AttributeIds.Count > 0)
                {
                    SendMessage(request);

                    try
                    {
                        // The read-back queries are sent only after this Status_Reply arrives from
                        // the device; a timeout skips them all and goes to the catch.
                        WaitForResponse(request.Id, typeof(PLC_Host_Message_Library.Status_Reply), PLC_Message_Library.Origin.Device);

                        PLC_Host_Message_Library.Request_MAC_PIB query = new PLC_Host_Message_Library.Request_MAC_PIB();
                        // Send queries according to MAC_PIB list
                        foreach (PLC_Host_Message_Library.MAC_PIB PIB in request.AttributeIds)
                        {
                            PLC_Host_Message_Library.MAC_PIB PIBValue = PIB;
                            // One query object is reused, so it is emptied each time and every
                            // sent query carries exactly one id; the replies to these queries are
                            // not awaited here.
                            query.AttributeIds.Clear();
                            query.AttributeIds.Add(PIBValue);
                            SendMessage(query);
                        }
                    }
                    catch (ApplicationSuiteLibrary.MessageTimeOutException)
                    {
                        System_GUI.Basic.BasicForm.DisplayStatus(Basic.BasicForm._logStatus, "Clear MAC PIB Message timed out");
                    }
                }
            }

            /// <summary>
            /// Test Entry Point
            /// </summary>
            public void ExecuteThisScript()
            {
                // Runs the clear on a named background thread, so the caller returns at once and
                // the thread does not keep the process alive.
                new System.Threading.Thread(new System.Threading.ThreadStart(Clear_MAC_PIBs)) { Name = "Clear MAC PIBS", IsBackground = true }.Start();
            }
        }
        #endregion
    }
}
