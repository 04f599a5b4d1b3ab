/*
 * Clears every clearable G3 MAC PIB and then reads each one back. Reflection lists the public
 * properties of G3_MAC_PIB, and each one is read as a static PIB value. For each clearable PIB, a
 * clear message goes out through the script's SendMessage, and the Status_Reply must arrive before
 * any read-back starts. The read-back uses BasicForm's send queue and wait: a scalar PIB is
 * requested once, and a table is requested row by row. ExecuteThisScript runs the whole walk on a
 * named background thread.
 */
namespace User_Scripts
{
    using ApplicationSuiteLibrary;
    using PLC_Message_Library;
    using PLC_Host_Message_Library;
    using Scripts;
    using System;
    using System.Data;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Drawing.Printing;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using System.Xml.XPath;
    using System_GUI;
    using static System_GUI.Basic;

    public class Clear_G3_MAC_PIBs : PLC_Script
    {
        //Wrapper to Generate the button
        [System_GUI.Script(Type=System_GUI.ScriptType.MenuItem, ShortName="Clear G3 MAC PIBs")]
        public void Clear_MAC_PIBs()
        {
            // This clear message serves the first PIB and is replaced at the end of the loop body
            // after each non-null PIB.
            Clear_G3_MAC_PIB clear_G3_PIB= new Clear_G3_MAC_PIB();
            Type TPIB = typeof(G3_MAC_PIB);
            // Each property is later read with a null target, so this walk needs the public
            // properties of G3_MAC_PIB to be static.
            PropertyInfo[] pibs = TPIB.GetProperties();

            foreach(PropertyInfo p in pibs)
            {
                // The cast needs each public property to hold a PIB. A null value skips the
                // property completely.
                PIB mp = (PIB)p.GetValue(null, null);

                if(mp != null)
                {
                    //try to clear the PIB
                    if(mp.Clearable)
                    {
                        clear_G3_PIB.PIB_ID = mp.ID;
                        SendMessage(clear_G3_PIB);

                        try
                        {
                            // A timeout here jumps to the outer catch, so this PIB gets no
                            // read-back. The walk then moves on to the next PIB.
                            WaitForResponse(clear_G3_PIB.Id, typeof(Status_Reply));

                            Request_G3_MAC_PIB hReq = new Request_G3_MAC_PIB();

                            // A scalar PIB is addressed by ID alone. A table row also needs an
                            // Index.
                            if(!mp.IsTable)
                            {
                                hReq.PIB_ID = mp.ID;

                                // Read-back requests go through BasicForm's queue and wait, not
                                // through the script's own SendMessage.
                                BasicForm._sendQueue.QueueMessage(hReq);
                                try
                                {
                                    BasicForm.WaitForResponse(hReq.Id, typeof(G3_MAC_PIB_Reply));
                                }
                                catch(MessageTimeOutException)
                                {
                                    BasicForm.DisplayStatus(BasicForm._logStatus, "Timeout waiting for G3 MAC PIB reply");
                                    // A read-back timeout on a scalar PIB is logged, and the walk
                                    // goes on to the next PIB, as for a table.
                                }

                                hReq = new Request_G3_MAC_PIB();
                            }
                            else
                            {
                                StatusCode status  = StatusCode.Success;
                                ushort idx = 0;
                                // Table rows are requested from index 0 upward. The loop runs
                                // while the modem replies with StatusCode.Success and stops on the
                                // first other status. For example, a table with 3 rows is read at
                                // 0, 1 and 2, and the request at 3 ends the loop.
                                while(status == StatusCode.Success)
                                {
                                    hReq.PIB_ID = mp.ID;
                                    hReq.Index  = idx;

                                    BasicForm._sendQueue.QueueMessage(hReq);
                                    try
                                    {
                                       G3_MAC_PIB_Reply mReply = BasicForm.WaitForResponse(hReq.Id, typeof(G3_MAC_PIB_Reply)) as G3_MAC_PIB_Reply;
                                       // The status of this reply is the only thing that ends the
                                       // loop normally.
                                       status = mReply.Status;
                                    }
                                    catch(MessageTimeOutException)
                                    {
                                        BasicForm.DisplayStatus(BasicForm._logStatus, "Timeout waiting for G3 MAC PIB reply");
                                        // A timeout on one row stops reading this table only. The
                                        // outer walk goes on.
                                        break;
                                    }

                                    // Each row is sent as a new request object. PIB_ID and Index
                                    // are set again at the top of the loop.
                                    hReq = new Request_G3_MAC_PIB();

                                    ++idx;
                                }
                            }
                        }
                        catch(MessageTimeOutException)
                        {
                            // A missing Status_Reply to the clear is logged here, and the walk
                            // continues with the next PIB.
                            BasicForm.DisplayStatus(BasicForm._logStatus, "Clear G3 MAC PIB Message timed out");
                        } //Catch MessageTimeOutException
                    }
                    
                    clear_G3_PIB = new Clear_G3_MAC_PIB();
                }
            }
        } //Clear_MAC_PIBs

        /// <summary>
        /// Running on a separate thread keeps the calling thread free during the many blocking
        /// waits. Because IsBackground is set, the walk does not keep the process alive at exit.
        /// </summary>
        public void ExecuteThisScript()
        {
            Thread T = new Thread(Clear_MAC_PIBs);
            T.Name = "Clear G3 MAC PIBS";
            T.IsBackground = true;
            T.Start();

        } //Execute ThisScript

    } //Clear_G3_MAC_PIBs

} //End of Namespace
