/*
 * Stand-in PLC modem (not part of the program), information area: Get_Info requests answered with
 * the TLV of that type as the host last set it with Set_Information (ModemSystem.cs keeps them), or
 * as a fresh set message of its class holds it (its defaults, with the Cenelec A tone mask); the get
 * and set TLVs share a layout.
 * The vendor/product id, the G3 and P1901.2 PHY TX/RX and test parameters and the TX attenuation/gain
 * are read back this way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;

namespace PLC_Modem
{
    public partial class Modem
    {
        /// <summary>
        /// The set message class of each TLV type the modem reads back.
        /// </summary>
        static readonly Dictionary<Get_Info_TLV_Id, Type> InformationTypes = new Dictionary<Get_Info_TLV_Id, Type>
        {
            { Get_Info_TLV_Id.G3_PHY_TX, typeof(Set_G3_PHY_TX_Parameters) },
            { Get_Info_TLV_Id.G3_PHY_RX, typeof(Set_G3_PHY_RX_Parameters) },
            { Get_Info_TLV_Id.G3_PHY_TX_Test, typeof(Set_G3_PHY_TX_Test_Parameters) },
            { Get_Info_TLV_Id.G3_PHY_RX_Test, typeof(Set_G3_PHY_RX_Test_Parameters) },
            { Get_Info_TLV_Id.Vendor_Product_Id, typeof(Set_Vendor_Product_Id) },
            { Get_Info_TLV_Id.TX_PHY_Attenuation_Gain, typeof(Set_PHY_AttenuationGain_TX_Parameters) },
        };

        [Handles(typeof(Get_Info_Request))]
        iBaseMessage[] GetInformation(Get_Info_Request request)
        {
            Set_Information set;
            Type type;
            if (!Settings.TryGetValue((Set_Info_TLV_Id)request.TLV_Id, out set))
            {
                if (!InformationTypes.TryGetValue(request.TLV_Id, out type))
                {
                    return new iBaseMessage[] { new Status_Reply(request.Id) { Status = StatusCode.Feature_Unsupported } };
                }
                set = (Information.Type == DeviceType.P1901_2 && request.TLV_Id == Get_Info_TLV_Id.G3_PHY_TX) ?
                    new Set_P19012_PHY_TX_Parameters() : (Set_Information)Activator.CreateInstance(type);
                PropertyInfo toneMask = set.GetType().GetProperty("ToneMask");
                if (toneMask != null)
                {
                    // At power-up the PHY uses the Cenelec A band: 36 tones from tone 23
                    new byte[] { 0x17, 0x24, 0xFF, 0xFF, 0xFF, 0xFF, 0x0F }.CopyTo(((ToneMask)toneMask.GetValue(set, null)).ToneMaskArray.Data, 0);
                }
            }
            MemoryStream tlv = new MemoryStream();
            set.MakeMessage(new MemoryStream(), tlv);
            return new iBaseMessage[] { new InformationReply(request.TLV_Id, tlv.ToArray()) };
        }
    }

    /// <summary>
    /// A Get_Info reply carrying a whole TLV (type, length, value) as given.
    /// </summary>
    class InformationReply : Get_Info_Response
    {
        readonly byte[] _tlv;

        public InformationReply(Get_Info_TLV_Id type, byte[] tlv)
        {
            Type = type;
            TLV_Length = (ushort)(tlv.Length - 4);
            _tlv = tlv;
        }

        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            messageStream.Write(_tlv, 0, _tlv.Length);
            return _tlv.Length;
        }
    }
}
