/*
 * Holds a named tone mask with its tone map code and band, and builds the mask from a byte array
 * only when that array has the expected length; the name doubles as its display text.
 */
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using Scripts;
using System.Windows.Forms;
using System.IO.Ports;

namespace User_Scripts
{
    class LocalToneMask
    {

        string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        ToneMask _mask;
        public ToneMask Mask
        {
            get { return _mask; }
            set { _mask = value; }
        }
        string _toneMapCode;
        public string ToneMap
        {
            get { return _toneMapCode; }
            set { _toneMapCode = value; }
        }
        BandSelection _band;
        public BandSelection Band
        {
            get { return _band; }
            set { _band = value; }
        }
        public LocalToneMask(string name, ByteArray byteArray, string toneMap, BandSelection band)
        {
            Name = name;
            ToneMap = toneMap;
            Mask = null;
            Band = band;
            // Mask stays null from the assignment above unless exactly 14 bytes are supplied, so a
            // 13- or 15-byte array yields no mask.
            if (byteArray.Length == 14)
            {
                Mask = new ToneMask((byte[])byteArray);
            }
        }
        public LocalToneMask(System.Xml.XmlNode node)
        {

        }

        /// <summary>
        /// Returning Name means that a null name gives null text.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
