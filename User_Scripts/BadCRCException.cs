/*
 * Exception for a bad CRC received from the PLC; constructing it writes a status line to the
 * form's log, and it can carry the firmware flash reply involved.
 */
using System;

using IP_Protocols;
using static System_GUI.Basic;

using PLC_Host_Message_Library;
using Scripts;
using PLC_Attributes;

namespace User_Scripts
{
    [Serializable()]
    public class BadCRCException : Exception 
    {
        #region Constructors:
        public BadCRCException()
        {
            BasicForm.DisplayStatus(BasicForm._logStatus, "Received bad crc from PLC");
        }
        
        /// <summary>
        /// The note becomes the exception message and is also logged as given.
        /// </summary>
        public BadCRCException(string note):base(note)
        {
            BasicForm.DisplayStatus(BasicForm._logStatus, note);
        }
        #endregion

        #region Public Properties:

        private Firmware_Flash_Reply _FirmwareFlashReply;

        /// <summary>
        /// Not set by either constructor, so it stays null unless assigned.
        /// </summary>
        public Firmware_Flash_Reply FirmwareFlashReply
        {
            get { return _FirmwareFlashReply; }
            set { _FirmwareFlashReply = value; }
        }
        #endregion
        
    }
}
