/*
 * Declares a MessageAttribute subtype holding a ROBO_Only flag and a description string, each kept
 * in a private backing field and reset by the constructor.
 */
using PLC_Attributes;

namespace PLC_Host_Message_Library 
{
    public class PRIME_Modulation_DataAttribute : MessageAttribute
    {
        public bool ROBO_Only
        {
            get { return __ROBO_Only; }
            set { __ROBO_Only = value; }
        }

        public string Description
        {
            get { return __Description; }
            set { __Description = value; }
        }
        
        /// <summary>
        /// Defaults are false and an empty string, so the description is never null unless a caller
        /// assigns null.
        /// </summary>
        public PRIME_Modulation_DataAttribute()
        {
            ROBO_Only = false;
            Description = "";
        }

        // Local Storage
        private bool __ROBO_Only;
        private string __Description;
    }
}
