/*
 * Stand-in PLC modem (not part of the program), firmware area: the firmware image the modem keeps
 * (over a reset, as in flash memory) and its upload.
 * - A flash (the Firmware_Flash handler of ModemAnalyzer.cs) writes the 16-bit words of its data
 *   packets, [address u32][word count u16][words, high byte first], into a new image at their
 *   word address (a .bin's packets, payload type Binary, give a byte address). The image replaces
 *   the one kept when the end packet comes and no packet was lost; an abort keeps the old one.
 * - Upload (Firmware_Flash_Upload, id 0x99): the modem answers each packet with a
 *   Firmware_Flash_Upload_Reply it builds (the request's own Response() is a flash reply): packet
 *   0 gives the number of blocks (No Firmware Loaded without an image), packet n the nth block of
 *   at most 128 words of a run of consecutive words, [word address][words, high byte first],
 *   the last one End Of Firmware, any later one Out Of Range. A Firmware_Flash packet 0 of file
 *   size 0 opens the upload and leaves the image as it is.
 * PLC_MODEM_LOSE_FLASH=N (environment) loses data packet N of a flash once, after acknowledging
 * it, as a failed write would: the end packet then reports a missing packet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;

namespace PLC_Modem
{
    public partial class Modem
    {
        const int UploadBlockWords = 128;

        static int _loseFlashPacket = int.Parse(Environment.GetEnvironmentVariable("PLC_MODEM_LOSE_FLASH") ?? "0");

        /// <summary>
        /// The firmware kept and the one being flashed: the two bytes of each word by word address.
        /// </summary>
        SortedDictionary<uint, byte[]> _firmware = new SortedDictionary<uint, byte[]>();
        SortedDictionary<uint, byte[]> _firmwareFlashing;
        bool _firmwareLost;

        void StartFirmware()
        {
            _firmwareFlashing = new SortedDictionary<uint, byte[]>();
            _firmwareLost = false;
        }

        void FlashFirmware(int packetNumber, uint address, byte[] payload)
        {
            if (packetNumber == _loseFlashPacket)
            {
                _loseFlashPacket = 0;
                _firmwareLost = true;
                return;
            }
            uint wordAddress = (_flashType == PayloadType.FIRMWARE_FLASH_BIN_DATA) ? address / 2 : address;
            for (int i = 0; i < BitConverter.ToUInt16(payload, 4); i++)
            {
                _firmwareFlashing[wordAddress + (uint)i] = new byte[] { payload[6 + 2 * i], payload[7 + 2 * i] };
            }
        }

        void EndFirmware()
        {
            _firmware = _firmwareFlashing ?? _firmware;
            _firmwareFlashing = null;
        }

        /// <summary>
        /// The image in blocks: runs of consecutive words, cut at UploadBlockWords.
        /// </summary>
        List<KeyValuePair<uint, List<byte>>> FirmwareBlocks()
        {
            List<KeyValuePair<uint, List<byte>>> blocks = new List<KeyValuePair<uint, List<byte>>>();
            uint next = 0;
            foreach (KeyValuePair<uint, byte[]> word in _firmware)
            {
                if (blocks.Count == 0 || word.Key != next || blocks.Last().Value.Count == 2 * UploadBlockWords)
                {
                    blocks.Add(new KeyValuePair<uint, List<byte>>(word.Key, new List<byte>()));
                }
                blocks.Last().Value.AddRange(word.Value);
                next = word.Key + 1;
            }
            return blocks;
        }

        [Handles(typeof(Firmware_Flash_Upload))]
        iBaseMessage[] UploadFirmware(Firmware_Flash_Upload request)
        {
            List<KeyValuePair<uint, List<byte>>> blocks = FirmwareBlocks();
            Firmware_Flash_Upload_Reply reply = new Firmware_Flash_Upload_Reply { PacketNumber = request.PacketNumber, Status = UploadStatus.OK };
            if (blocks.Count == 0)
            {
                reply.Status = UploadStatus.No_Firmware_Loaded;
            }
            else if (request.PacketNumber == 0)
            {
                reply.Address = (uint)blocks.Count;
            }
            else if (request.PacketNumber > blocks.Count)
            {
                reply.Status = UploadStatus.Out_Of_Range;
            }
            else
            {
                reply.Address = blocks[request.PacketNumber - 1].Key;
                reply.Payload = blocks[request.PacketNumber - 1].Value.ToArray();
                reply.Status = (request.PacketNumber == blocks.Count) ? UploadStatus.End_Of_Firmware : UploadStatus.OK;
            }
            return new iBaseMessage[] { reply };
        }
    }
}
