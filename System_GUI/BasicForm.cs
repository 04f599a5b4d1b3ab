/*
 * Gives the panels and dialogs static access to the running main window by forwarding each call to
 * _instance, the one Basic window. The queues, the serial port, the status label and the flags are
 * read from it at call time, and the wait, display and initialization calls run on it unchanged.
 * So _instance must be set before any member other than IsDebugBuild is used.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using PLC_Message_Library;

namespace System_GUI
{
    public partial class Basic
    {
        /// <summary>
        /// The running main window's members for the panels and dialogs, as Basic.BasicForm.X, or
        /// bare X after "using static System_GUI.Basic.BasicForm;".
        /// </summary>
        public static class BasicForm
        {
            /// <summary>
            /// Each getter reads _instance when called, so a caller sees the window's current queue
            /// or port rather than one captured earlier. Before _instance is set, accessing a
            /// member on it throws.
            /// </summary>
            public static MessageQueue _sendQueue { get { return _instance._sendQueue; } }
            public static MessageQueue _receiveQueue { get { return _instance._receiveQueue; } }
            public static StringQueue _logQueue { get { return _instance._logQueue; } }
            public static ToolStripStatusLabel _logStatus { get { return _instance._logStatus; } }
            public static SerialPort _currentSerialPort { get { return _instance._currentSerialPort; } }
            public static string SerialPortName { get { return _instance.SerialPortName; } }
            public static bool InitializedComplete { get { return _instance.InitializedComplete; } }
            /// <summary>
            /// This reads the static Basic.IsDebugBuild directly and does not touch _instance, so
            /// it works before the window exists.
            /// </summary>
            public static bool IsDebugBuild { get { return Basic.IsDebugBuild; } }

            public static bool FileTransferActive
            {
                // The setter writes through to the window, so a panel that sets the flag changes
                // it for every other reader of the window.
                get { return _instance.FileTransferActive; }
                set { _instance.FileTransferActive = value; }
            }

            /// <summary>
            /// Every argument is passed explicitly, so the defaults here (any origin,
            /// DefaultTimeout) are the ones that apply, not any defaults on the window's own
            /// overload.
            /// </summary>
            public static iBaseMessage WaitForResponse(uint id, Type type = null, Origin origin = Origin.ANY, int timeout = DefaultTimeout)
            {
                return _instance.WaitForResponse(id, type, origin, timeout);
            }

            public static iBaseMessage WaitForResponse(uint id, int timeout)
            {
                // Only the id and the timeout are given, so the type and origin are left to the
                // window's two-parameter overload.
                return _instance.WaitForResponse(id, timeout);
            }

            public static iBaseMessage WaitForResponse(Enum id, Type type, Origin origin = Origin.ANY, int timeout = DefaultTimeout)
            {
                return _instance.WaitForResponse(id, type, origin, timeout);
            }

            public static iBaseMessage WaitForResponse(List<uint> idList, Origin origin, int timeout)
            {
                return _instance.WaitForResponse(idList, origin, timeout);
            }

            public static void WaitForACK() { _instance.WaitForACK(); }
            public static void WaitForConfirm() { _instance.WaitForConfirm(); }
            public static void DisplayStatus(ToolStripStatusLabel status, string text) { _instance.DisplayStatus(status, text); }
            public static void DisplayMessage(string text) { _instance.DisplayMessage(text); }
            public static void StartLinkQualityReport(ushort mask) { _instance.StartLinkQualityReport(mask); }
            public static void StopLinkQualityReport() { _instance.StopLinkQualityReport(); }
            public static void InitializePLC() { _instance.InitializePLC(); }
            public static void InitializePrime(int modulation) { _instance.InitializePrime(modulation); }
            public static void InitializeP1901(int modulation) { _instance.InitializeP1901(modulation); }
            public static void Initialize_PLC_LITE(int modulation) { _instance.Initialize_PLC_LITE(modulation); }

            public static void BasicMessageBox(string text, string caption = "", MessageBoxButtons buttons = MessageBoxButtons.OK,
                MessageBoxIcon icon = MessageBoxIcon.Information)
            {
                // An omitted caption arrives as an empty string, with an OK button and the
                // information icon.
                _instance.BasicMessageBox(text, caption, buttons, icon);
            }

            public static void BasicMessageBox(object[] parameters) { _instance.BasicMessageBox(parameters); }
        }
    }
}
