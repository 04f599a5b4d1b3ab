/*
 * Tracks, per channel name, whether that channel's log output is shown and whether its entry
 * survives a Clear. Every public method takes the same private lock, so channels can be added,
 * toggled, listed and cleared from different threads. GetLogTable hands out an array snapshot, so
 * callers can walk the entries without holding the lock. An entry lives from AddChannel until
 * RemoveChannel, or until Clear, which drops every entry not added as permanent.
 */
using System;
using System.Collections.Generic;
using ApplicationSuiteLibrary;


namespace AutomatedTestMiddleware
{
    public class LogTable
    {
        //Object for lock
        private object _Lock;
        /// <summary>
        /// Keyed by iCommunicationChannel.Name, so two channel objects with the same name share one
        /// entry.
        /// </summary>
        private Dictionary<string, LogStatus> _LogDictionary;

        public LogTable()
        {
            _Lock = new object();
            _LogDictionary = new Dictionary<string, LogStatus>();
        }

        /// <summary>
        /// A name that is already present is left untouched, so the first call's isPerm wins and a
        /// later call cannot make an entry permanent.
        /// </summary>
        public void AddChannel(iCommunicationChannel cc, bool isPerm = false)
        {
            lock (_Lock)
            {
                if (!_LogDictionary.ContainsKey(cc.Name))
                {
                    _LogDictionary.Add(cc.Name, new LogStatus(cc, isPerm));
                }
            }
        }

        public void RemoveChannel(iCommunicationChannel cc)
        {
            lock (_Lock)
            {
                _LogDictionary.Remove(cc.Name);
            }
        }

        /// <summary>
        /// The array is new on each call, but its elements are the live LogStatus objects, so later
        /// SetDisplay changes show through it. The order follows the dictionary's enumeration.
        /// </summary>
        public LogStatus[] GetLogTable()
        {
            LogStatus[] retVal;
            int i = 0;

            lock (_Lock)
            {
                retVal = new LogStatus[_LogDictionary.Count];
                foreach (KeyValuePair<string, LogStatus> kvp in _LogDictionary)
                {
                    retVal[i++] = kvp.Value;
                }
            }
            return retVal;
        }

        /// <summary>
        /// A channel with no entry reports true, so an unregistered channel is displayed by
        /// default.
        /// </summary>
        public bool Display(iCommunicationChannel cc)
        {
            bool retVal = true;

            lock (_Lock)
            {
                LogStatus temp = null;
                if (_LogDictionary.TryGetValue(cc.Name, out temp))
                {
                    retVal = temp._Display;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Does nothing for a channel with no entry; it never adds one.
        /// </summary>
        public void SetDisplay(iCommunicationChannel cc, bool display = true)
        {
            lock (_Lock)
            {
                LogStatus temp = null;
                if (_LogDictionary.TryGetValue(cc.Name, out temp))
                {
                    temp._Display = display;
                }
            }
        }

        /// <summary>
        /// Builds a fresh dictionary holding only the permanent entries, keyed again by each
        /// channel's Name, and swaps it in while still holding the lock, so no reader sees a
        /// half-built table.
        /// </summary>
        public void Clear()
        {
            lock (_Lock)
            {
                Dictionary<string, LogStatus> tempDictionary = new Dictionary<string, LogStatus>();

                foreach (var value in _LogDictionary)
                {
                    LogStatus ls = value.Value;
                    if (ls._IsPerm)
                    {
                        tempDictionary.Add(ls._CommChannel.Name, ls);
                    }
                }

                _LogDictionary = null;
                _LogDictionary = tempDictionary;
            }
        }
    }

    public class LogStatus
    {
        public Boolean _IsPerm;
        public Boolean _Display;
        public iCommunicationChannel _CommChannel;
        public LogStatus(iCommunicationChannel cc, bool isPerm = false)
        {
            _IsPerm = isPerm;
            _CommChannel = cc;
            _Display = true;
        }
    }
}
