using System;
using System_GUI;
using System.Threading;
using System.IO.Ports;
using ApplicationSuiteLibrary;
using PLC_Message_Library;
using static System_GUI.Basic;
using Scripts;

/*
 * PHY PIBS Scripts
 */
namespace User_Scripts
{
    public class PHY_PIBS_Scripts : PLC_Script
    {
        /// <summary>
        /// Request all of the PHY PIBS
        /// </summary>
        [ScriptAttribute(ScriptTarget.PLC, "Request PHY PIBs", new ScriptType[] 
        { 
            ScriptType.Connect, 
            ScriptType.Disconnect, 
            ScriptType.Ping 
        })]
        public void Request_PHY_PIBs()
        {
            PLC_Host_Message_Library.Request_PHY_PIB request = CreateRequest();
            SendMessage(request);
        }

        public void ExecuteThisScript()
        {
            //make the request
            Request_PHY_PIBs();
        }

        public static PLC_Host_Message_Library.Request_PHY_PIB CreateRequest()
        {
            PLC_Host_Message_Library.Request_PHY_PIB request = new PLC_Host_Message_Library.Request_PHY_PIB();
            // Every member of the enum is requested, so a newly added PHY_PIB value is included
            // without changing this code.
            foreach (PLC_Host_Message_Library.PHY_PIB pib in Enum.GetValues(typeof(PLC_Host_Message_Library.PHY_PIB)))
            {
                request.AttributeIds.Add(pib);
            }
            return request;
        }
    }


    public class Clear_PHY_PIBS : PLC_Script
    {
        /// <summary>
        /// Clears all PHY PIBS
        /// </summary>
        [ScriptAttribute(ScriptTarget.PLC, "Clear PHY PIBs", new ScriptType[] 
        { 
            ScriptType.Connect, 
            ScriptType.Disconnect, 
            ScriptType.Ping 
        })]
        //when called, it is PLC only
        public void Clear_PHY_PIBs()
        {
            //make a new reset message
            PLC_Host_Message_Library.Clear_PHY_PIB reset_message = new PLC_Host_Message_Library.Clear_PHY_PIB();

            //get the attributes
            Type type = typeof(PLC_Host_Message_Library.PHY_PIB);
            // GetFields also returns the enum's instance value__ field, but that field carries no
            // PIB_DataAttribute, so the inner loop skips it.
            System.Reflection.FieldInfo[] fields = type.GetFields();
            //go through and find all the attributes
            foreach (System.Reflection.FieldInfo field in fields)
            {
                foreach (PLC_Attributes.PIB_DataAttribute attribute in field.GetCustomAttributes(typeof(PLC_Attributes.PIB_DataAttribute), false))
                {
                    //if it has the clearable flag, add it to the reset message
                    if (attribute.Clearable)
                    {
                        // GetValue ignores its argument for a static field, so each enum member's
                        // value is read here; the cast back to PHY_PIB is valid because the fields
                        // come from that enum type.
                        PLC_Host_Message_Library.PHY_PIB pib = (PLC_Host_Message_Library.PHY_PIB)field.GetValue(field);
                        reset_message.AttributeIds.Add(pib);
                    }
                }
            }

            //make sure there are some pibs to clear, if there is then send it
            if (reset_message.AttributeIds.Count > 0)
            {
                SendMessage(reset_message);

                // The fresh request is sent only after the device confirms the clear, so the
                // values read back reflect the reset; on timeout nothing more is sent.
                try
                {
                    //wait for the response
                    WaitForResponse(reset_message.Id, typeof(PLC_Host_Message_Library.Status_Reply), PLC_Message_Library.Origin.PLC);
                    //make a new request
                    PLC_Host_Message_Library.Request_PHY_PIB request = PHY_PIBS_Scripts.CreateRequest();
                    SendMessage(request);
                }
                catch (MessageTimeOutException)
                {
                    // This path runs on the background thread, so the timeout is reported on
                    // screen rather than thrown to the caller.
                    BasicForm.DisplayStatus(BasicForm._logStatus, "Clear PIB Message timed out");
                }
            }
        }

        //multi-thread because it sends two messages
        public void ExecuteThisScript()
        {
            // WaitForResponse blocks until the reply or a timeout, so running it here keeps the
            // caller free while both messages go out.
            Thread t = new Thread(new ThreadStart(Clear_PHY_PIBs));
            t.Name = "Clear PHY PIBS";
            // A background thread does not keep the process alive if the tool closes while still
            // waiting.
            t.IsBackground = true;
            t.Start();
        }
    }
}
