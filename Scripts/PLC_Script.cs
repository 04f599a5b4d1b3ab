/*
 * Serves as the base for PLC test scripts: it puts outgoing messages on SendMessageQueue, blocks
 * on ReceiveMessageQueue until a matching message, a timeout or an abort signal, and writes text
 * to LogQueue. The host must assign the three queues before any send, wait or log call, or those
 * calls fail with a NullReferenceException. Log-control commands such as clearing the display or
 * starting a log file are not carried out here; each public command method invokes the handlers
 * the host subscribed through the matching event. A shutdown event, an exit event and an exit flag
 * are static, so every script instance in the process sees the same abort state. ExecuteScript
 * runs one script method on its own thread, or on the window thread under Mono, and logs any
 * exception the method throws.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

using ApplicationSuiteLibrary;
using PLC_Message_Library;
using System_GUI;

namespace Scripts
{
    public class PLC_Script : iScript, IDisposable
    {
        /// <summary>
        /// One generator shared by every instance and created once per process, so scripts built in
        /// quick succession do not each get a generator seeded from the same clock value.
        /// </summary>
        protected static Random _randNumberGenerator = new Random();

        /// <summary>
        /// Named, manual-reset event: once set it stays signalled and wakes every WaitForResponse
        /// call until something resets it. The name lets any code that opens an event of the same
        /// name set it.
        /// </summary>
        protected static EventWaitHandle _shutdownEvent = new EventWaitHandle(false, EventResetMode.ManualReset, "PLC_GUI_Test_Application");
        /// <summary>
        /// Also signalled by name; a set here makes every pending WaitForResponse throw. It is
        /// static, so each new PLC_Script resets it for all instances, including scripts that are
        /// still running.
        /// </summary>
        protected static EventWaitHandle ExitScriptEvent = new EventWaitHandle(false, EventResetMode.ManualReset, "PLC_Script_Exit_Event");

        /// <summary>
        /// Volatile so a value written on one thread, such as the UI, is seen at once by script
        /// threads that poll ExitScript; static so all instances share one flag.
        /// </summary>
        protected static volatile bool _exitScript = false;

        /// <summary>
        /// Backing fields for the log-command events below. Each stays null until a handler
        /// subscribes, is called only by its matching public method, and is set back to null by
        /// Dispose.
        /// </summary>
        private LogCommandDelegate _EnableLogToDisplay;
        private LogCommandDelegate _DisableLogToDisplay;
        private LogCommandDelegate _EnableFullMessageLog;
        private LogCommandDelegate _DisableFullMessageLog;
        private LogCommandDelegate _EnableCondensedMessageLog;
        private LogCommandDelegate _DisableCondensedMessageLog;
        private LogCommandDelegate _EnableRawMessageLog;
        private LogCommandDelegate _DisableRawMessageLog;
        private LogCommandDelegate _ClearLogDisplay;
        /// <summary>
        /// The one command that takes an argument: LogToFile passes its file name to each handler
        /// in this list.
        /// </summary>
        private LogCommandFileDelegate _LogToFile;
        private LogCommandDelegate _DisableLogToFile;
        private LogCommandDelegate _DeleteLogFile;

        /// <summary>
        /// Read by SendMessage; must be set by the host before the first send.
        /// </summary>
        public MessageQueue SendMessageQueue { get; set; }
        /// <summary>
        /// Each WaitForResponse call builds a monitor on this queue, and the message callbacks are
        /// attached to it, so it must be set before either is used.
        /// </summary>
        public MessageQueue ReceiveMessageQueue { get; set; }
        public StringQueue LogQueue { get; set; }
        /// <summary>
        /// In milliseconds; used by every WaitForResponse overload that takes no timeout argument.
        /// </summary>
        public int DefaultMessageMonitorTimeout { get; set; }
        public SerialPort SerialPort { get; set; }

        //*************************************************************************************************
        //* ParseString
        //*    text - Takes an input text string an converts it to the appropriate uint value.
        //*    
        //*    Notes - PLC tests often send values as part of the test that are actually text.  For example,
        //*          the Part Number Command has a value that is actually a 3 or 4 character text Part Number.
        //*          This routine is designed to deal with those conditions.
        //*            
        //*          1. If the text is nothing a 0 will be returned.
        //*          2. If the text has a length - all leading and trailing white spaced will be removed.
        //*             If the remaining text stings starts with 0x or x it is taken as a hex value.  It it
        //*             starts with any other character it is taken as a decimal value.
        //*          3. If 0x or x is specified it will be removed before converstion.
        //*          4. If all else fails a conversion attempt will be attempted to be converted to a Decimal and then a Hex value.
        //*          5. If fails an Exception will be thrown.
        //*          
        //************************************************************************************************* 
        public uint ParseString(string text)
        {
            // Starts at 0 so empty text returns 0 without entering the parse branch. A null text
            // throws NullReferenceException on the Length check.
            uint u;
            u = 0;

            // Whitespace-only text passes this check, trims to an empty string, and then returns 0
            // through the s.Length == 0 branch.
            if (text.Length > 0)
            {
                // Lowercasing lets "0X1F" and "X1F" match the lowercase prefix tests below.
                string s = text.Trim().ToLower();
                int radix = 10;


                if (s.StartsWith("0x"))
                {
                    // Replace drops every "0x" in the string, not only the leading one. Example:
                    // "0x10" becomes "10" and parses in base 16 to 16.
                    s = s.Replace("0x", "");
                    radix = 16;
                }
                else if (s.StartsWith("x"))
                {
                    radix = 16;
                    // Replace drops every "x" in the string. Example: "x1F" becomes "1f", which
                    // parses in base 16 to 31.
                    s = s.Replace("x", "");
                }

                try
                {
                    // A bare "0x" or "x" prefix leaves an empty string here, which
                    // Convert.ToUInt32 would reject, so that case returns 0 instead.
                    if (s.Length > 0)
                    {
                        try
                        {
                            // Digits with no prefix are tried as decimal first, so "10" gives 10
                            // and is never read as hex. "1f" fails in base 10 and the fallback
                            // below returns 31.
                            u = Convert.ToUInt32(s, radix);
                        }
                        catch (Exception)
                        {
                            // When radix is already 16, this retry repeats the same conversion and
                            // throws again. Example: "4294967296" overflows in base 10 and has too
                            // many hex digits for base 16, so both attempts fail.
                            u = Convert.ToUInt32(s, 16);
                        }
                    }
                    else
                    {
                        u = 0;  // 0x - Was given by itself.
                    }
                }
                catch(Exception ex)
                {
                    // The caller receives a plain Exception. The original error appears only as
                    // text inside its message and is not set as InnerException, so a handler
                    // cannot catch FormatException or OverflowException by type.
                    throw new Exception(String.Format("Invalid value: {0} - {1}", text, ex));
                }


            }

            return u;
        }

        /// <summary>
        /// Reads and writes the static flag, so setting it on one instance sets it for every
        /// script.
        /// </summary>
        public bool ExitScript { get { return _exitScript; } set { _exitScript = value; } }

        public PLC_Script()
        {
            // In milliseconds.
            DefaultMessageMonitorTimeout = 5000;  // 5 Seconds is the default
            ExitScript = false;
            // Clears a leftover exit signal so this script's waits are not aborted at once.
            // Because the event is shared, this also cancels an exit request aimed at any other
            // running script.
            ExitScriptEvent.Reset();
        }

        /// <summary>
        /// Only enqueues and returns; the reply has to be awaited with WaitForResponse.
        /// </summary>
        public void SendMessage(iBaseMessage bm)
        {
            SendMessageQueue.QueueMessage(bm);
        }

        /// <summary>
        /// Builds a monitor on the receive queue for the given id, type and origin, then blocks
        /// until the monitor signals, the timeout passes, or the shutdown or exit event is set. A
        /// null type or Origin.NotSet is passed straight to the monitor. The using block disposes
        /// the monitor on every path, including the throws, so it does not stay attached to the
        /// queue.
        /// </summary>
        public iBaseMessage WaitForResponse(uint id, Type type, Origin origin, int timeout)
        {
            iBaseMessage rm = null;

            using (System_GUI_MessageMonitor mm = new System_GUI_MessageMonitor(id, type, origin, ReceiveMessageQueue))
            {
                // WaitAny returns the lowest index among signalled handles, so a message that has
                // arrived wins over a shutdown or exit signalled at the same moment. Passing
                // Timeout.Infinite (-1) waits with no limit.
                int rc = WaitHandle.WaitAny(new WaitHandle[] { mm.MessageEvent, _shutdownEvent, ExitScriptEvent }, timeout);

                // On timeout, the message includes the id formatted by Print.Enum and adds the
                // type name only when a type was given.
                if (rc == WaitHandle.WaitTimeout)
                {
                    StringBuilder sb = new StringBuilder(256);
                    if (type != null)
                    {
                        sb.AppendFormat("Timeout waiting for Message Id = {0}  Type = {1}", Print.Enum(id), type.Name);
                    }
                    else
                    {
                        sb.AppendFormat("Timeout waiting for Message Id = {0}", Print.Enum(id));
                    }
                    throw new MessageTimeOutException(sb.ToString());
                }
                else if (rc == 0)
                {
                    // Index 0 is the monitor's MessageEvent, so the message it captured is
                    // returned.
                    rm = mm.Message;
                }
                else
                {
                    // Index 1 (shutdown) or 2 (script exit). This is a plain Exception, not
                    // MessageTimeOutException, so a script can tell an abort from a timeout.
                    throw new Exception("Application or script is exiting");
                }
            }

            return rm;
        }

        /// <summary>
        /// The shorter overloads fill in Origin.NotSet, a null type or DefaultMessageMonitorTimeout
        /// and all forward to the four-argument form, so they share its timeout and abort
        /// behaviour.
        /// </summary>
        public iBaseMessage WaitForResponse(uint id, Type type, Origin origin)
        {
            return WaitForResponse(id, type, origin, DefaultMessageMonitorTimeout);
        }

        public iBaseMessage WaitForResponse(uint id, Type type)
        {
            return WaitForResponse(id, type, Origin.NotSet, DefaultMessageMonitorTimeout);
        }

        public iBaseMessage WaitForResponse(uint id)
        {
            return WaitForResponse(id, null, Origin.NotSet, DefaultMessageMonitorTimeout);
        }

        public iBaseMessage WaitForResponse(uint id, Type type, int timeout)
        {
            return WaitForResponse(id, type, Origin.NotSet, timeout);
        }

        public iBaseMessage WaitForResponse(uint id, int timeout)
        {
            return WaitForResponse(id, null, Origin.NotSet, timeout);
        }

        /// <summary>
        /// Same wait as the single-id form, except the monitor is built from the whole list. The
        /// timeout text joins the ids as decimal numbers, e.g. "1, 5, 9", and does not pass them
        /// through Print.Enum.
        /// </summary>
        public iBaseMessage WaitForResponse(List<uint> idList, Origin origin, int timeout)
        {
            iBaseMessage rm = null;

            using (System_GUI_MessageMonitor mm = new System_GUI_MessageMonitor(idList, origin, ReceiveMessageQueue))
            {
                int rc = WaitHandle.WaitAny(new WaitHandle[] { mm.MessageEvent, _shutdownEvent, ExitScriptEvent }, timeout);

                if (rc == WaitHandle.WaitTimeout)
                {
                    StringBuilder sb = new StringBuilder(256);
                    sb.AppendFormat("Timeout waiting for Message Ids = {0}", string.Join(", ", idList));
                    throw new MessageTimeOutException(sb.ToString());
                }
                else if (rc == 0)
                {
                    rm = mm.Message;
                }
                else
                {
                    throw new Exception("Application or script is exiting");
                }
            }

            return rm;
        }

        /// <summary>
        /// Convenience forms that forward to the list-and-origin overload above.
        /// </summary>
        public iBaseMessage WaitForResponse(List<uint> idList, int timeout)
        {
            return WaitForResponse(idList, Origin.NotSet, timeout);
        }

        public iBaseMessage WaitForResponse(List<uint> idList)
        {
            return WaitForResponse(idList, Origin.NotSet, DefaultMessageMonitorTimeout);
        }

        public iBaseMessage WaitForResponse(uint[] idArray, Origin origin, int timeout)
        {
            // Copies the array into a list for the monitor. A null array throws
            // ArgumentNullException here, before any wait starts.
            List<uint> idList = new List<uint>(idArray);

            return WaitForResponse(idList, origin, timeout);
        }

        public iBaseMessage WaitForResponse(uint[] idArray, int timeout)
        {
            List<uint> idList = new List<uint>(idArray);

            return WaitForResponse(idList, Origin.NotSet, timeout);
        }

        public iBaseMessage WaitForResponse(uint[] idArray)
        {
            List<uint> idList = new List<uint>(idArray);

            return WaitForResponse(idList, Origin.NotSet, DefaultMessageMonitorTimeout);
        }

        /// <summary>
        /// Only enqueues the text; it is shown or written by whatever drains LogQueue. The text is
        /// not treated as a format string, so braces are safe here.
        /// </summary>
        public void Log(string displayText)
        {
            LogQueue.QueueMessage(displayText);
        }

        public void Sleep(int milliSeconds)
        {
            // Blocks the calling thread for the whole period; it does not wake early when the
            // shutdown or exit event is set.
            Thread.Sleep(milliSeconds);
        }

        public void Log(string formatString, params object[] values)
        {
            StringBuilder sb = new StringBuilder(256);
            // The format string follows String.Format rules, so unmatched braces or an index
            // beyond values throw FormatException. Text with literal braces should go through the
            // single-argument Log.
            sb.AppendFormat(formatString, values);
            LogQueue.QueueMessage(sb.ToString());
        }

        /// <summary>
        /// Custom accessors that update the backing field without a lock: read the current list,
        /// build a new combined list, and store it with CompareExchange only if the field has not
        /// changed meanwhile. If another thread changed it first, the loop retries with the newer
        /// list, so two concurrent subscribes cannot lose one another.
        /// </summary>
        public event LogCommandDelegate EnableLogToDisplayFunction
        {
            add
            {
                LogCommandDelegate _tempDelegate = _EnableLogToDisplay;
                LogCommandDelegate _oldDelegate;
                do
                {
                    _oldDelegate = _tempDelegate;
                    LogCommandDelegate _newDelegate = (LogCommandDelegate)Delegate.Combine(_oldDelegate, value);
                    _tempDelegate = System.Threading.Interlocked.CompareExchange<LogCommandDelegate>(ref _EnableLogToDisplay, _newDelegate, _oldDelegate);
                }
                while (_tempDelegate != _oldDelegate);
            }
            // Same retry loop using Delegate.Remove. Removing a handler that was never added
            // leaves the list unchanged; removing the last one sets the field to null, which the
            // invoking methods treat as no handlers.
            remove
            {
                LogCommandDelegate _tempDelegate = _EnableLogToDisplay;
                LogCommandDelegate _oldDelegate;
                do
                {
                    _oldDelegate = _tempDelegate;
                    LogCommandDelegate _newDelegate = (LogCommandDelegate)Delegate.Remove(_oldDelegate, value);
                    _tempDelegate = System.Threading.Interlocked.CompareExchange<LogCommandDelegate>(ref _EnableLogToDisplay, _newDelegate, _oldDelegate);
                }
                while (_tempDelegate != _oldDelegate);
            }
        }

        /// <summary>
        /// Same lock-free add and remove as EnableLogToDisplayFunction, on its own backing field.
        /// </summary>
        public event LogCommandDelegate DisableLogToDisplayFunction
        {
            add
            {
                LogCommandDelegate _tempDelegate = _DisableLogToDisplay;
                LogCommandDelegate _oldDelegate;
                do
                {
                    _oldDelegate = _tempDelegate;
                    LogCommandDelegate _newDelegate = (LogCommandDelegate)Delegate.Combine(_oldDelegate, value);
                    _tempDelegate = System.Threading.Interlocked.CompareExchange<LogCommandDelegate>(ref _DisableLogToDisplay, _newDelegate, _oldDelegate);
                }
                while (_tempDelegate != _oldDelegate);
            }
            remove
            {
                LogCommandDelegate _tempDelegate = _DisableLogToDisplay;
                LogCommandDelegate _oldDelegate;
                do
                {
                    _oldDelegate = _tempDelegate;
                    LogCommandDelegate _newDelegate = (LogCommandDelegate)Delegate.Remove(_oldDelegate, value);
                    _tempDelegate = System.Threading.Interlocked.CompareExchange<LogCommandDelegate>(ref _DisableLogToDisplay, _newDelegate, _oldDelegate);
                }
                while (_tempDelegate != _oldDelegate);
            }
        }

        /// <summary>
        /// Same lock-free pattern; each event must name its own backing field in both the read and
        /// the CompareExchange, or subscriptions would land on the wrong command.
        /// </summary>
        public event LogCommandDelegate EnableFullMessageLogFunction
        {
            add
            {
                LogCommandDelegate _tempDelegate = _EnableFullMessageLog;
                LogCommandDelegate _oldDelegate;
                do
                {
                    _oldDelegate = _tempDelegate;
                    LogCommandDelegate _newDelegate = (LogCommandDelegate)Delegate.Combine(_oldDelegate, value);
                    _tempDelegate = System.Threading.Interlocked.CompareExchange<LogCommandDelegate>(ref _EnableFullMessageLog, _newDelegate, _oldDelegate);
                }
                while (_tempDelegate != _oldDelegate);
            }
            remove
            {
                LogCommandDelegate _tempDelegate = _EnableFullMessageLog;
                LogCommandDelegate _oldDelegate;
                do
                {
                    _oldDelegate = _tempDelegate;
                    LogCommandDelegate _newDelegate = (LogCommandDelegate)Delegate.Remove(_oldDelegate, value);
                    _tempDelegate = System.Threading.Interlocked.CompareExchange<LogCommandDelegate>(ref _EnableFullMessageLog, _newDelegate, _oldDelegate);
                }
                while (_tempDelegate != _oldDelegate);
            }
        }

        /// <summary>
        /// Same lock-free pattern on _DisableFullMessageLog.
        /// </summary>
        public event LogCommandDelegate DisableFullMessageLogFunction
        {
            add
            {
                LogCommandDelegate _tempDelegate = _DisableFullMessageLog;
                LogCommandDelegate _oldDelegate;
                do
                {
                    _oldDelegate = _tempDelegate;
                    LogCommandDelegate _newDelegate = (LogCommandDelegate)Delegate.Combine(_oldDelegate, value);
                    _tempDelegate = System.Threading.Interlocked.CompareExchange<LogCommandDelegate>(ref _DisableFullMessageLog, _newDelegate, _oldDelegate);
                }
                while (_tempDelegate != _oldDelegate);
            }
            remove
            {
                LogCommandDelegate _tempDelegate = _DisableFullMessageLog;
                LogCommandDelegate _oldDelegate;
                do
                {
                    _oldDelegate = _tempDelegate;
                    LogCommandDelegate _newDelegate = (LogCommandDelegate)Delegate.Remove(_oldDelegate, value);
                    _tempDelegate = System.Threading.Interlocked.CompareExchange<LogCommandDelegate>(ref _DisableFullMessageLog, _newDelegate, _oldDelegate);
                }
                while (_tempDelegate != _oldDelegate);
            }
        }

        /// <summary>
        /// Same lock-free pattern on _EnableCondensedMessageLog.
        /// </summary>
        public event LogCommandDelegate EnableCondensedMessageLogFunction
        {
            add
            {
                LogCommandDelegate _tempDelegate = _EnableCondensedMessageLog;
                LogCommandDelegate _oldDelegate;
                do
                {
                    _oldDelegate = _tempDelegate;
                    LogCommandDelegate _newDelegate = (LogCommandDelegate)Delegate.Combine(_oldDelegate, value);
                    _tempDelegate = System.Threading.Interlocked.CompareExchange<LogCommandDelegate>(ref _EnableCondensedMessageLog, _newDelegate, _oldDelegate);
                }
                while (_tempDelegate != _oldDelegate);
            }
            remove
            {
                LogCommandDelegate _tempDelegate = _EnableCondensedMessageLog;
                LogCommandDelegate _oldDelegate;
                do
                {
                    _oldDelegate = _tempDelegate;
                    LogCommandDelegate _newDelegate = (LogCommandDelegate)Delegate.Remove(_oldDelegate, value);
                    _tempDelegate = System.Threading.Interlocked.CompareExchange<LogCommandDelegate>(ref _EnableCondensedMessageLog, _newDelegate, _oldDelegate);
                }
                while (_tempDelegate != _oldDelegate);
            }
        }

        /// <summary>
        /// Same lock-free pattern on _DisableCondensedMessageLog.
        /// </summary>
        public event LogCommandDelegate DisableCondensedMessageLogFunction
        {
            add
            {
                LogCommandDelegate _tempDelegate = _DisableCondensedMessageLog;
                LogCommandDelegate _oldDelegate;
                do
                {
                    _oldDelegate = _tempDelegate;
                    LogCommandDelegate _newDelegate = (LogCommandDelegate)Delegate.Combine(_oldDelegate, value);
                    _tempDelegate = System.Threading.Interlocked.CompareExchange<LogCommandDelegate>(ref _DisableCondensedMessageLog, _newDelegate, _oldDelegate);
                }
                while (_tempDelegate != _oldDelegate);
            }
            remove
            {
                LogCommandDelegate _tempDelegate = _DisableCondensedMessageLog;
                LogCommandDelegate _oldDelegate;
                do
                {
                    _oldDelegate = _tempDelegate;
                    LogCommandDelegate _newDelegate = (LogCommandDelegate)Delegate.Remove(_oldDelegate, value);
                    _tempDelegate = System.Threading.Interlocked.CompareExchange<LogCommandDelegate>(ref _DisableCondensedMessageLog, _newDelegate, _oldDelegate);
                }
                while (_tempDelegate != _oldDelegate);
            }
        }

        /// <summary>
        /// Same lock-free pattern on _EnableRawMessageLog.
        /// </summary>
        public event LogCommandDelegate EnableRawMessageLogFunction
        {
            add
            {
                LogCommandDelegate _tempDelegate = _EnableRawMessageLog;
                LogCommandDelegate _oldDelegate;
                do
                {
                    _oldDelegate = _tempDelegate;
                    LogCommandDelegate _newDelegate = (LogCommandDelegate)Delegate.Combine(_oldDelegate, value);
                    _tempDelegate = System.Threading.Interlocked.CompareExchange<LogCommandDelegate>(ref _EnableRawMessageLog, _newDelegate, _oldDelegate);
                }
                while (_tempDelegate != _oldDelegate);
            }
            remove
            {
                LogCommandDelegate _tempDelegate = _EnableRawMessageLog;
                LogCommandDelegate _oldDelegate;
                do
                {
                    _oldDelegate = _tempDelegate;
                    LogCommandDelegate _newDelegate = (LogCommandDelegate)Delegate.Remove(_oldDelegate, value);
                    _tempDelegate = System.Threading.Interlocked.CompareExchange<LogCommandDelegate>(ref _EnableRawMessageLog, _newDelegate, _oldDelegate);
                }
                while (_tempDelegate != _oldDelegate);
            }
        }

        /// <summary>
        /// Same lock-free pattern on _DisableRawMessageLog.
        /// </summary>
        public event LogCommandDelegate DisableRawMessageLogFunction
        {
            add
            {
                LogCommandDelegate _tempDelegate = _DisableRawMessageLog;
                LogCommandDelegate _oldDelegate;
                do
                {
                    _oldDelegate = _tempDelegate;
                    LogCommandDelegate _newDelegate = (LogCommandDelegate)Delegate.Combine(_oldDelegate, value);
                    _tempDelegate = System.Threading.Interlocked.CompareExchange<LogCommandDelegate>(ref _DisableRawMessageLog, _newDelegate, _oldDelegate);
                }
                while (_tempDelegate != _oldDelegate);
            }
            remove
            {
                LogCommandDelegate _tempDelegate = _DisableRawMessageLog;
                LogCommandDelegate _oldDelegate;
                do
                {
                    _oldDelegate = _tempDelegate;
                    LogCommandDelegate _newDelegate = (LogCommandDelegate)Delegate.Remove(_oldDelegate, value);
                    _tempDelegate = System.Threading.Interlocked.CompareExchange<LogCommandDelegate>(ref _DisableRawMessageLog, _newDelegate, _oldDelegate);
                }
                while (_tempDelegate != _oldDelegate);
            }
        }

        /// <summary>
        /// Same lock-free pattern on _ClearLogDisplay.
        /// </summary>
        public event LogCommandDelegate ClearLogDisplayFunction
        {
            add
            {
                LogCommandDelegate _tempDelegate = _ClearLogDisplay;
                LogCommandDelegate _oldDelegate;
                do
                {
                    _oldDelegate = _tempDelegate;
                    LogCommandDelegate _newDelegate = (LogCommandDelegate)Delegate.Combine(_oldDelegate, value);
                    _tempDelegate = System.Threading.Interlocked.CompareExchange<LogCommandDelegate>(ref _ClearLogDisplay, _newDelegate, _oldDelegate);
                }
                while (_tempDelegate != _oldDelegate);
            }
            remove
            {
                LogCommandDelegate _tempDelegate = _ClearLogDisplay;
                LogCommandDelegate _oldDelegate;
                do
                {
                    _oldDelegate = _tempDelegate;
                    LogCommandDelegate _newDelegate = (LogCommandDelegate)Delegate.Remove(_oldDelegate, value);
                    _tempDelegate = System.Threading.Interlocked.CompareExchange<LogCommandDelegate>(ref _ClearLogDisplay, _newDelegate, _oldDelegate);
                }
                while (_tempDelegate != _oldDelegate);
            }
        }

        /// <summary>
        /// Same lock-free pattern, typed with LogCommandFileDelegate because its handlers take the
        /// file name.
        /// </summary>
        public event LogCommandFileDelegate LogToFileFunction
        {
            add
            {
                LogCommandFileDelegate _tempDelegate = _LogToFile;
                LogCommandFileDelegate _oldDelegate;
                do
                {
                    _oldDelegate = _tempDelegate;
                    LogCommandFileDelegate _newDelegate = (LogCommandFileDelegate)Delegate.Combine(_oldDelegate, value);
                    _tempDelegate = System.Threading.Interlocked.CompareExchange<LogCommandFileDelegate>(ref _LogToFile, _newDelegate, _oldDelegate);
                }
                while (_tempDelegate != _oldDelegate);
            }
            remove
            {
                LogCommandFileDelegate _tempDelegate = _LogToFile;
                LogCommandFileDelegate _oldDelegate;
                do
                {
                    _oldDelegate = _tempDelegate;
                    LogCommandFileDelegate _newDelegate = (LogCommandFileDelegate)Delegate.Remove(_oldDelegate, value);
                    _tempDelegate = System.Threading.Interlocked.CompareExchange<LogCommandFileDelegate>(ref _LogToFile, _newDelegate, _oldDelegate);
                }
                while (_tempDelegate != _oldDelegate);
            }
        }

        /// <summary>
        /// Same lock-free pattern on _DisableLogToFile.
        /// </summary>
        public event LogCommandDelegate DisableLogToFileFunction
        {
            add
            {
                LogCommandDelegate _tempDelegate = _DisableLogToFile;
                LogCommandDelegate _oldDelegate;
                do
                {
                    _oldDelegate = _tempDelegate;
                    LogCommandDelegate _newDelegate = (LogCommandDelegate)Delegate.Combine(_oldDelegate, value);
                    _tempDelegate = System.Threading.Interlocked.CompareExchange<LogCommandDelegate>(ref _DisableLogToFile, _newDelegate, _oldDelegate);
                }
                while (_tempDelegate != _oldDelegate);
            }
            remove
            {
                LogCommandDelegate _tempDelegate = _DisableLogToFile;
                LogCommandDelegate _oldDelegate;
                do
                {
                    _oldDelegate = _tempDelegate;
                    LogCommandDelegate _newDelegate = (LogCommandDelegate)Delegate.Remove(_oldDelegate, value);
                    _tempDelegate = System.Threading.Interlocked.CompareExchange<LogCommandDelegate>(ref _DisableLogToFile, _newDelegate, _oldDelegate);
                }
                while (_tempDelegate != _oldDelegate);
            }
        }

        /// <summary>
        /// Same lock-free pattern on _DeleteLogFile.
        /// </summary>
        public event LogCommandDelegate DeleteLogFileFunction
        {
            add
            {
                LogCommandDelegate _tempDelegate = _DeleteLogFile;
                LogCommandDelegate _oldDelegate;
                do
                {
                    _oldDelegate = _tempDelegate;
                    LogCommandDelegate _newDelegate = (LogCommandDelegate)Delegate.Combine(_oldDelegate, value);
                    _tempDelegate = System.Threading.Interlocked.CompareExchange<LogCommandDelegate>(ref _DeleteLogFile, _newDelegate, _oldDelegate);
                }
                while (_tempDelegate != _oldDelegate);
            }
            remove
            {
                LogCommandDelegate _tempDelegate = _DeleteLogFile;
                LogCommandDelegate _oldDelegate;
                do
                {
                    _oldDelegate = _tempDelegate;
                    LogCommandDelegate _newDelegate = (LogCommandDelegate)Delegate.Remove(_oldDelegate, value);
                    _tempDelegate = System.Threading.Interlocked.CompareExchange<LogCommandDelegate>(ref _DeleteLogFile, _newDelegate, _oldDelegate);
                }
                while (_tempDelegate != _oldDelegate);
            }
        }

        /// <summary>
        /// Starts the method at once on a background thread named after the method. The params
        /// array is passed as one object, so the method receives an object[] and must cast it.
        /// Unlike ExecuteScript, nothing wraps the method, so an exception escaping it is unhandled
        /// on that thread.
        /// </summary>
        public void CreateThread(ParameterizedThreadStart method, params object[] parameters)
        {
            Thread t;
            t = new Thread(method);
            t.Name = method.Method.Name;
            // Background threads do not keep the process alive once the foreground threads have
            // ended.
            t.IsBackground = true;
            t.Start(parameters);
        }

        /// <summary>
        /// Parameterless form with the same naming and background setting as the overload above.
        /// </summary>
        public void CreateThread(ThreadStart method)
        {
            Thread t;
            t = new Thread(method);
            t.Name = method.Method.Name;
            t.IsBackground = true;
            t.Start();
        }

        /// <summary>
        /// Adds the handler to the receive queue's event; it stays attached until it is
        /// deregistered with the same delegate instance.
        /// </summary>
        public void RegisterMessageCallback(MessageQueue.MessageHanderEvent eventHandler)
        {
            ReceiveMessageQueue.MessageEventHandler += eventHandler;
        }

        /// <summary>
        /// Removes only a delegate equal to one that was registered; any other delegate leaves the
        /// event unchanged.
        /// </summary>
        public void DeregisterMessageCallback(MessageQueue.MessageHanderEvent eventHandler)
        {
            ReceiveMessageQueue.MessageEventHandler -= eventHandler;
        }

        /// <summary>
        /// Runs a parameterless instance method of this script on a new background thread. It
        /// returns at once and does not wait for the script to finish. Under Mono, windows shown
        /// from a second thread hang the drawing of the first, so a script started on a window's
        /// thread runs there instead, once the current message is handled.
        /// </summary>
        public void ExecuteScript(System.Reflection.MethodInfo mi)
        {
            // Type.GetType("Mono.Runtime") returns non-null only under Mono. The context test is
            // true only when the caller is on a Windows Forms message-loop thread.
            if (Type.GetType("Mono.Runtime") != null && SynchronizationContext.Current is System.Windows.Forms.WindowsFormsSynchronizationContext)
            {
                // Post queues MethodHander on that window thread and returns without waiting, so
                // the script runs after the current message is handled.
                SynchronizationContext.Current.Post(state => MethodHander(mi), null);
                return;
            }

            Thread t;
            // mi must be parameterless and callable on this instance.
            t = new Thread(() => MethodHander(mi));
            // Single-threaded apartment, which Windows Forms dialogs and the clipboard need if the
            // script shows or uses them.
            t.SetApartmentState(ApartmentState.STA);

            t.Name = mi.Name;
            t.IsBackground = true;
            t.Start();
        }

        /// <summary>
        /// An exception the script lets escape comes out wrapped in TargetInvocationException and
        /// is logged, so it does not end the process.
        /// </summary>
        private void MethodHander(MethodInfo mi)
        {
            // Invoke passes no arguments. Exceptions that Invoke raises itself, such as for a
            // wrong parameter count, are not TargetInvocationException and are not caught here.
            try
            {
                mi.Invoke(this, null);
            }
            catch (TargetInvocationException ex)
            {
                // Only the inner exception's message is logged, not its type or stack trace.
                Log("Script {0} failed: {1}", mi.Name, ex.InnerException.Message);
            }
        }

        /// <summary>
        /// Calls every subscribed handler in order; with no subscribers the field is null and the
        /// call does nothing.
        /// </summary>
        public void EnableLogToDisplay()
        {
            if (_EnableLogToDisplay != null)
            {
                _EnableLogToDisplay();
            }
        }

        /// <summary>
        /// Same null-guarded call of the subscribed handlers.
        /// </summary>
        public void DisableLogToDisplay()
        {
            if (_DisableLogToDisplay != null)
            {
                _DisableLogToDisplay();
            }
        }

        /// <summary>
        /// Same pattern as EnableLogToDisplay, for the full-message log.
        /// </summary>
        public void EnableFullMessageLog()
        {
            if (_EnableFullMessageLog != null)
            {
                _EnableFullMessageLog();
            }
        }

        /// <summary>
        /// Same null-guarded call of the subscribed handlers.
        /// </summary>
        public void DisableFullMessageLog()
        {
            if (_DisableFullMessageLog != null)
            {
                _DisableFullMessageLog();
            }
        }

        /// <summary>
        /// Same null-guarded call of the subscribed handlers.
        /// </summary>
        public void EnableCondensedMessageLog()
        {
            if (_EnableCondensedMessageLog != null)
            {
                _EnableCondensedMessageLog();
            }
        }

        /// <summary>
        /// Same null-guarded call of the subscribed handlers.
        /// </summary>
        public void DisableCondensedMessageLog()
        {
            if (_DisableCondensedMessageLog != null)
            {
                _DisableCondensedMessageLog();
            }
        }

        /// <summary>
        /// Same null-guarded call of the subscribed handlers.
        /// </summary>
        public void EnableRawMessageLog()
        {
            if (_EnableRawMessageLog != null)
            {
                _EnableRawMessageLog();
            }
        }

        /// <summary>
        /// Same null-guarded call of the subscribed handlers.
        /// </summary>
        public void DisableRawMessageLog()
        {
            if (_DisableRawMessageLog != null)
            {
                _DisableRawMessageLog();
            }
        }

        /// <summary>
        /// Does nothing unless the host has subscribed to ClearLogDisplayFunction.
        /// </summary>
        public void ClearLogDisplay()
        {
            if (_ClearLogDisplay != null)
            {
                _ClearLogDisplay();
            }
        }

        /// <summary>
        /// Passes filename unchanged to each handler; this class does not check or open the file.
        /// </summary>
        public void LogToFile(string filename)
        {
            if (_LogToFile != null)
            {
                _LogToFile(filename);
            }
        }

        /// <summary>
        /// Same null-guarded call of the subscribed handlers.
        /// </summary>
        public void DisableLogToFile()
        {
            if (_DisableLogToFile != null)
            {
                _DisableLogToFile();
            }
        }

        /// <summary>
        /// Same null-guarded call of the subscribed handlers.
        /// </summary>
        public void DeleteLogFile()
        {
            if (_DeleteLogFile != null)
            {
                _DeleteLogFile();
            }
        }

        /// <summary>
        /// Drops every log-command subscription, so later command calls do nothing and the script
        /// no longer holds references to the host's handlers. The queues, the serial port and the
        /// static events are left as they are.
        /// </summary>
        public void Dispose()
        {
            _EnableLogToDisplay = null;
            _DisableLogToDisplay = null;
            _EnableFullMessageLog = null;
            _DisableFullMessageLog = null;
            _EnableCondensedMessageLog = null;
            _DisableCondensedMessageLog = null;
            _EnableRawMessageLog = null;
            _DisableRawMessageLog = null;
            _ClearLogDisplay = null;
            _LogToFile = null;
            _DisableLogToFile = null;
            _DeleteLogFile = null;
        }
    }
}
