using System;
using Scripts;
using System.Threading;
using System_GUI;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using PLC_Attributes;
using System.Reflection;

namespace User_Scripts
{
    public class Clear_PRIME_MAC_PIBs : PLC_Script
    {
        [Script(Type = ScriptType.Prime_Commands, ShortName = "Clear MAC PIBs")]
        public void Clear_MAC_PIBs()
        {
            Clear_MAC_PIB cmp = new Clear_MAC_PIB();

            // Create a temporary type of MAC_PIB to read off
            // the custom attributes
            Type t = MAC_PIB.State.GetType();          
            FieldInfo[] pi = t.GetFields();
            // Get all of the custom attributes for the MAC_PIB
            foreach (FieldInfo p in pi)
            {
                PIB_DataAttribute[] attribs = (PIB_DataAttribute[])p.GetCustomAttributes(typeof(PIB_DataAttribute), false);
                foreach (PIB_DataAttribute attrib in attribs)
                {
                    // Make sure that the attribute is clearable and is a MAC PIB
                    if (attrib.Clearable && attrib.DeviceType == PIB_DeviceType.MAC_PIB)
                    {
                        // The member is static, so the argument passed to GetValue is ignored.
                        MAC_PIB pt = (MAC_PIB)p.GetValue(p);
                        // Add the attribute Ids that are to be cleared to the list 
                        // that is stored withing the Clear_MAC_PIB message                                                              
                        cmp.AttributeIds.Add(pt);
                    }
                }
            }
                        
            // Make sure that there are pibs to clear
            if (cmp.AttributeIds.Count > 0)
            {

                SendMessage(cmp);
                try
                {

                    // Reads the PIBs back only after the clear is acknowledged; a timeout skips
                    // the readback.
                    WaitForResponse(cmp.Id, typeof(Status_Reply), Origin.Device);
                    Request_MAC_PIB rmp = new Request_MAC_PIB();
                    // Shares the same list instance, so both messages request identical attribute
                    // ids.
                    rmp.AttributeIds = cmp.AttributeIds;
                    SendMessage(rmp);
                }
                catch (MessageTimeOutException)
                {
                    Basic.BasicForm.DisplayStatus(Basic.BasicForm._logStatus,
                        "Clear MAC PIB Message timed out");
                }
            }
        }

        public void ExecuteThisScript()
        {          
            // Runs on a background thread so the waits for replies do not block the caller, and
            // the thread does not keep the process alive.
            Thread n = new Thread(new ThreadStart(Clear_MAC_PIBs));
            n.Name = "Clear MAC PIBS";
            n.IsBackground = true;
            n.Start();            
        }
        
    }
}
