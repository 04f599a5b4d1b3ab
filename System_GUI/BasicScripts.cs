using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using PLC_Application_Suite.Properties;
using Scripts;

namespace System_GUI
{
    public partial class Basic
    {
        #region Scripts

        /// <summary>
        /// Set by the window's stop; ends the waits of the running scripts.
        /// </summary>
        private static EventWaitHandle _scriptExitEvent = new EventWaitHandle(false, EventResetMode.ManualReset, "PLC_Script_Exit_Event");

        /// <summary>
        /// The script methods by type: each method marked [Script] of the PLC_Script classes, with
        /// its class.
        /// </summary>
        private Dictionary<ScriptType, List<KeyValuePair<Type, MethodInfo>>> _scripts = new Dictionary<ScriptType, List<KeyValuePair<Type, MethodInfo>>>();
        private PLC_Script _script;
        private bool _fullMessageLog = true;
        private bool _condensedMessageLog;
        private bool _rawMessageLog;

        /// <summary>
        /// One menu per script type under Scripts, one entry per script method (its ShortName, else
        /// its name), and Stop. The raw frames are logged when a script asks for it.
        /// </summary>
        private void FillScriptMenu()
        {
            foreach (Type type in Assembly.GetExecutingAssembly().GetTypes())
            {
                if (!typeof(PLC_Script).IsAssignableFrom(type) || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
                {
                    continue;
                }
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    ScriptAttribute attribute = (ScriptAttribute)method.GetCustomAttributes(typeof(ScriptAttribute), false).FirstOrDefault();
                    if (attribute == null || method.GetParameters().Length > 0)
                    {
                        continue;
                    }
                    foreach (ScriptType scriptType in (attribute.TypeList.Count == 0) ? new List<ScriptType> { ScriptType.All } : attribute.TypeList)
                    {
                        if (!_scripts.ContainsKey(scriptType))
                        {
                            _scripts[scriptType] = new List<KeyValuePair<Type, MethodInfo>>();
                        }
                        _scripts[scriptType].Add(new KeyValuePair<Type, MethodInfo>(type, method));
                    }
                }
            }
            foreach (ScriptType scriptType in Enum.GetValues(typeof(ScriptType)).Cast<ScriptType>().Distinct().Where(t => _scripts.ContainsKey(t)))
            {
                ToolStripMenuItem groupItem = new ToolStripMenuItem(Print.Enum(scriptType)) { Name = scriptType.ToString() };
                foreach (KeyValuePair<Type, MethodInfo> script in _scripts[scriptType])
                {
                    ScriptAttribute attribute = (ScriptAttribute)script.Value.GetCustomAttributes(typeof(ScriptAttribute), false).First();
                    groupItem.DropDownItems.Add(new ToolStripMenuItem(attribute.ShortName ?? script.Value.Name, null,
                        (sender, e) => RunScript(script.Key, script.Value)) { Name = script.Key.Name + "." + script.Value.Name });
                }
                scriptsToolStripMenuItem.DropDownItems.Add(groupItem);
            }
            scriptsToolStripMenuItem.DropDownItems.Add(new ToolStripSeparator());
            scriptsToolStripMenuItem.DropDownItems.Add(new ToolStripMenuItem("Stop Scripts", null, (sender, e) => StopScripts()) { Name = "StopScripts" });
            _sendQueue.RawMessageEventHandler += (sender, frame) => LogRawMessage("Sent", frame);
            _receiveQueue.RawMessageEventHandler += (sender, frame) => LogRawMessage("Received", frame);
        }

        /// <summary>
        /// Runs the script method (PLC_Script.ExecuteScript) with the window's queues, port and log;
        /// an exception it lets escape is logged. With wait, it runs on the caller's thread and has
        /// ended on return.
        /// </summary>
        public PLC_Script RunScript(Type type, MethodInfo method, bool wait = false)
        {
            PLC_Script script = (PLC_Script)Activator.CreateInstance(type);
            script.SendMessageQueue = _sendQueue;
            script.ReceiveMessageQueue = _receiveQueue;
            script.LogQueue = _logQueue;
            script.SerialPort = _currentSerialPort;
            script.EnableLogToDisplayFunction += () => logControl.LogToScreen = true;
            script.DisableLogToDisplayFunction += () => logControl.LogToScreen = false;
            script.EnableFullMessageLogFunction += () => { _fullMessageLog = true; _condensedMessageLog = false; };
            script.DisableFullMessageLogFunction += () => _fullMessageLog = false;
            script.EnableCondensedMessageLogFunction += () => { _condensedMessageLog = true; _fullMessageLog = false; };
            script.DisableCondensedMessageLogFunction += () => _condensedMessageLog = false;
            script.EnableRawMessageLogFunction += () => _rawMessageLog = true;
            script.DisableRawMessageLogFunction += () => _rawMessageLog = false;
            script.ClearLogDisplayFunction += () => BeginInvoke(new Action(logControl.ToolStripMenuItem_ClearDisplay.PerformClick));
            script.LogToFileFunction += (filename) => { logControl.LogFilename = filename; logControl.LogToFile = true; };
            script.DisableLogToFileFunction += () => logControl.LogToFile = false;
            script.DeleteLogFileFunction += () => BeginInvoke(new Action(logControl.ToolStripMenuItem_ResetLogFile.PerformClick));
            _script = script;
            _logQueue.QueueMessage("Script: " + type.Name + "." + method.Name);
            if (!wait)
            {
                // Started from the window's thread, as the menu starts it
                BeginInvoke(new Action(() => script.ExecuteScript(method)));
                return script;
            }
            try
            {
                method.Invoke(script, null);
            }
            catch (TargetInvocationException e)
            {
                _logQueue.QueueMessage("Script " + method.Name + " failed: " + e.InnerException.Message);
            }
            return script;
        }

        /// <summary>
        /// Runs the scripts for the PLC that are marked with the event's type (Connect, Disconnect,
        /// Ping), when scripts are enabled.
        /// </summary>
        private void RunScriptHooks(ScriptType scriptType, bool wait = false)
        {
            List<KeyValuePair<Type, MethodInfo>> scripts;
            if (!Settings.Default.EnableScripts || !_scripts.TryGetValue(scriptType, out scripts))
            {
                return;
            }
            foreach (KeyValuePair<Type, MethodInfo> script in scripts)
            {
                ScriptAttribute attribute = (ScriptAttribute)script.Value.GetCustomAttributes(typeof(ScriptAttribute), false).First();
                if (attribute.Target == ScriptTarget.PLC)
                {
                    RunScript(script.Key, script.Value, wait);
                }
            }
        }

        /// <summary>
        /// Tells the running scripts to end: their waits return at once.
        /// </summary>
        public void StopScripts()
        {
            if (_script != null)
            {
                _script.ExitScript = true;
            }
            _scriptExitEvent.Set();
        }

        /// <summary>
        /// Logs a message whole, by its first line (condensed) or not, as the scripts chose.
        /// </summary>
        private void LogMessage(string direction, iBaseMessage msg)
        {
            if (_fullMessageLog || _condensedMessageLog)
            {
                string text = msg.ToString();
                _logQueue.QueueMessage(direction + (_fullMessageLog ? text : text.Split('\r', '\n')[0]));
            }
        }

        private void LogRawMessage(string direction, byte[] frame)
        {
            // (not the empty frames the waits queue behind their requests)
            if (_rawMessageLog && frame.Length > 0)
            {
                _logQueue.QueueMessage(direction + " (raw): " + BitConverter.ToString(frame).Replace("-", " "));
            }
        }

        #endregion
    }
}
