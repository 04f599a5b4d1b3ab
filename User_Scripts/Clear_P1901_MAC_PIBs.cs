/*
 * Clears every clearable PIB that G3_MAC_PIB exposes, then reads each one back. Each public
 * property of G3_MAC_PIB is read and cast to PIB. For each PIB that is non-null and Clearable, a
 * Clear_G3_MAC_PIB goes out and a Status_Reply is awaited. The value is then requested again: once
 * for a plain PIB, or index by index for a table. Timeouts are logged to the status log and the
 * loop moves on to the next property. ExecuteThisScript runs the whole pass on a background
 * thread.
 */
using System;

using ApplicationSuiteLibrary;
using static System_GUI.Basic;
using System.Windows.Forms;
using Scripts;
using System_GUI;
using PLC_Message_Library;
using PLC_Host_Message_Library;
using System.Threading;
using System.Reflection;

namespace User_Scripts
{
    public class Clear_P1901_MAC_PIBs : PLC_Script
    {
        [ScriptAttribute(ShortName = "Clear P1901.2 MAC PIBs", Type = ScriptType._PLC)]
        public void Clear_MAC_PIBs()
        {
            var clearPIB = new Clear_G3_MAC_PIB();
            Type type = typeof(G3_MAC_PIB);
            PropertyInfo[] info = type.GetProperties();
            foreach (PropertyInfo pi in info)
            {
                // Null is passed as the target object, so each property read here has to be a
                // static one whose value is a PIB or null.
                PIB p = (PIB)pi.GetValue(null, null);
                if (p != null && p.Clearable)
                {
                    clearPIB.PIB_ID = p.ID;
                    SendMessage(clearPIB);
                    try
                    {
                        // If the Status_Reply times out, control jumps to the outer catch, so the
                        // read-back for this PIB is skipped.
                        WaitForResponse(clearPIB.Id, typeof(Status_Reply), Origin._PLC);
                        var pibRequestMessage = new Request_G3_MAC_PIB();
                        if (p.IsTable == false)
                        {
                            pibRequestMessage.PIB_ID = p.ID;
                            BasicForm._sendQueue.QueueMessage(pibRequestMessage);
                            try
                            {
                                BasicForm.WaitForResponse(pibRequestMessage.Id, typeof(G3_MAC_PIB_Reply), Origin._PLC);
                            }
                            catch (MessageTimeOutException ex)
                            {
                                BasicForm.DisplayStatus(BasicForm._logStatus, "Timeout waiting for P1901.2 MAC PIB reply");
                                // A read-back timeout is logged, and the loop goes on with the
                                // rest, as after a clear timeout.
                            }
                            pibRequestMessage = new Request_G3_MAC_PIB();
                        }
                        else
                        {
                            ushort Index = 0;
                            StatusCode replyStatus = StatusCode.Success;
                            G3_MAC_PIB_Reply reply;
                            // Reads table entries from index 0 until a reply's Status is not
                            // Success or a reply times out: if indexes 0, 1 and 2 succeed and 3
                            // does not, four requests go out.
                            while (replyStatus == StatusCode.Success)
                            {
                                pibRequestMessage.PIB_ID = p.ID;
                                pibRequestMessage.Index = Index++;
                                BasicForm._sendQueue.QueueMessage(pibRequestMessage);
                                try
                                {
                                    reply = BasicForm.WaitForResponse(pibRequestMessage.Id, typeof(G3_MAC_PIB_Reply), Origin._PLC) as G3_MAC_PIB_Reply;
                                    replyStatus = reply.Status;
                                }
                                catch (MessageTimeOutException ex)
                                {
                                    BasicForm.DisplayStatus(BasicForm._logStatus, "Timeout waiting for P1901.2 MAC PIB reply");
                                    break;
                                }
                                // Each request is sent as a new object, since the reply wait is
                                // matched on the request's Id.
                                pibRequestMessage = new Request_G3_MAC_PIB();
                            }
                        }
                    }
                    catch (MessageTimeOutException ex)
                    {
                        BasicForm.DisplayStatus(BasicForm._logStatus, "Clear P1901.2 MAC PIB Message timed out");
                    }
                }
                clearPIB = new Clear_G3_MAC_PIB();
            }
        }

        public void ExecuteThisScript()
        {
            // Marked as background, so the pass does not keep the process alive once the
            // application closes.
            Thread clearMac = new Thread(Clear_MAC_PIBs) { Name = "Clear P1901.2 MAC PIBS", IsBackground = true };
            clearMac.Start();
        }
    }
}
