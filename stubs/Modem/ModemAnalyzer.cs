/*
 * Stand-in PLC modem (not part of the program), channel analyzer area (family CHANNEL_ANALYZER): a
 * device that sends a signal on the line and captures the line's samples.
 * - Its generator sends the chirp of the last Set_Analyzer_TX_Parameters (kept by the system area
 *   in Settings): the tone rises from the start tone to the end tone over the chirp length (tone k
 *   is k cycles per chirp length; equal tones give a pure tone), its amplitude TX level x 64 ADC
 *   counts (before any is set: 512, tones 86 to 182, level 16, what the window sets for a receiver
 *   test). Between Start and Stop Waveform it sends the waveform flashed to it instead.
 * - A waveform .bin comes in Firmware_Flash packets: packet 0 gives the file size, each data packet
 *   [byte address u32][word count u16][words, high byte first], 0xFFFE ends the flash (all bytes
 *   must have come) and 0xFFFF aborts it. The file's little-endian 16-bit words are the samples;
 *   once flashed, the analyzer is in its custom waveform mode. (A modem of another family takes
 *   a flash the same way.) Firmware (.sbin/.srec) comes the same way with the firmware flash data
 *   payload type and a word address; its words are kept in the flash (any number of them).
 * - A Data Upload captures 10 symbols of 512 samples of the line through the receiver of the last
 *   Set_Analyzer_RX_Parameters (gain in dB, or with AGC the gain that brings the peak to half the
 *   range of the 12-bit ADC) and sends them as Data_Transfer_Indication_Channel_Analyzer frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using System_GUI;

namespace PLC_Modem
{
    public partial class Modem
    {
        const int SymbolLength = 512;
        const int CaptureSymbols = 10;

        /// <summary>
        /// The waveform flashed (kept over a reset, as in flash memory), and the one being flashed.
        /// </summary>
        short[] _waveform = new short[0];
        Dictionary<uint, ushort> _firmwareFlash = new Dictionary<uint, ushort>();
        bool _flashingFirmware;
        byte[] _flashData;
        int _flashReceived;
        ushort _flashNextPacket;
        bool _waveformOn;

        [Reset]
        void ResetAnalyzer()
        {
            _flashData = null;
            _waveformOn = false;
        }

        [Handles(typeof(Firmware_Flash))]
        iBaseMessage[] FlashWaveform(Firmware_Flash request)
        {
            Firmware_Flash_Reply reply = new Firmware_Flash_Reply() { PacketNumber = request.PacketNumber, Status = Firmware_Flash_Reply.FirmwareStatus.OK };
            if (request.PacketNumber == 0)
            {
                _flashData = new byte[request.FileSize];
                _flashReceived = 0;
                _flashNextPacket = 1;
                _flashingFirmware = false;
            }
            else if (request.PacketNumber == 0xFFFF || _flashData == null)
            {
                reply.Status = Firmware_Flash_Reply.FirmwareStatus.Abort;
                _flashData = null;
            }
            else if (request.PacketNumber == 0xFFFE)
            {
                if (_flashingFirmware)
                {
                }
                else if (_flashReceived < _flashData.Length)
                {
                    reply.Status = Firmware_Flash_Reply.FirmwareStatus.Missing_Packet;
                }
                else
                {
                    _waveform = Enumerable.Range(0, _flashData.Length / 2).Select(i => BitConverter.ToInt16(_flashData, 2 * i)).ToArray();
                    if (Family == ModemFamily.CHANNEL_ANALYZER)
                    {
                        Information.Mode = DeviceMode.Channel_Analyzer_Custom_Waveform;
                    }
                }
                _flashData = null;
            }
            else if (request.PacketNumber != _flashNextPacket)
            {
                reply.Status = Firmware_Flash_Reply.FirmwareStatus.Missing_Packet;
            }
            else if (request.PayloadType == PayloadType.FIRMWARE_FLASH_DATA)
            {
                uint address = BitConverter.ToUInt32(request.Payload, 0);
                int words = BitConverter.ToUInt16(request.Payload, 4);
                if (6 + 2 * words != request.Payload.Length)
                {
                    reply.Status = Firmware_Flash_Reply.FirmwareStatus.Abort;
                    _flashData = null;
                    return new iBaseMessage[] { reply };
                }
                for (int i = 0; i < words; i++)
                {
                    _firmwareFlash[address + (uint)i] = (ushort)((request.Payload[6 + 2 * i] << 8) | request.Payload[6 + 2 * i + 1]);
                }
                _flashingFirmware = true;
                _flashNextPacket++;
            }
            else
            {
                uint address = BitConverter.ToUInt32(request.Payload, 0);
                int words = BitConverter.ToUInt16(request.Payload, 4);
                if (address + 2 * words > _flashData.Length || 6 + 2 * words > request.Payload.Length)
                {
                    reply.Status = Firmware_Flash_Reply.FirmwareStatus.Abort;
                    _flashData = null;
                    return new iBaseMessage[] { reply };
                }
                for (int i = 0; i < words; i++)
                {
                    _flashData[address + 2 * i] = request.Payload[6 + 2 * i + 1];
                    _flashData[address + 2 * i + 1] = request.Payload[6 + 2 * i];
                }
                _flashReceived += 2 * words;
                _flashNextPacket++;
            }
            return new iBaseMessage[] { reply };
        }

        [Handles(typeof(Diagnositc_Start_Waveform))]
        iBaseMessage[] StartWaveform(Diagnositc_Start_Waveform request)
        {
            _waveformOn = true;
            return new iBaseMessage[] { new Diagnositc_Start_Waveform() { Origin = Origin.Device, Reply = Reply.Diag_Message_End_Of_Sequence } };
        }

        [Handles(typeof(Diagnositc_Stop_Waveform))]
        iBaseMessage[] StopWaveform(Diagnositc_Stop_Waveform request)
        {
            _waveformOn = false;
            return new iBaseMessage[] { new Diagnositc_Stop_Waveform() { Origin = Origin.Device, Reply = Reply.Diag_Message_End_Of_Sequence } };
        }

        [Handles(typeof(Diagnositc_Data_Upload))]
        iBaseMessage[] DataUpload(Diagnositc_Data_Upload request)
        {
            double[] line = Enumerable.Range(0, SymbolLength * CaptureSymbols).Select(LineSample).ToArray();
            Set_Information setting;
            Set_Analyzer_RX_Parameters rx = Settings.TryGetValue(Set_Info_TLV_Id.Analyzer_RX_Parameters, out setting) ? (Set_Analyzer_RX_Parameters)setting : new Set_Analyzer_RX_Parameters();
            double peak = line.Max(sample => Math.Abs(sample));
            double gain = (rx.AGC == AGC.On) ? ((peak == 0) ? 1 : 1024 / peak) : Math.Pow(10, rx.GainValue / 20.0);

            iBaseMessage[] frames = new iBaseMessage[CaptureSymbols];
            for (int symbol = 0; symbol < CaptureSymbols; symbol++)
            {
                frames[symbol] = new Data_Transfer_Indication_Channel_Analyzer()
                {
                    Mode = DataTransferMode.Channel_Analyzer,
                    SymbolLength = SymbolLength,
                    TotalSymbols = CaptureSymbols,
                    SymbolNumber = (ushort)symbol,
                    DataPayload = line.Skip(symbol * SymbolLength).Take(SymbolLength)
                        .Select(sample => (short)Math.Max(-2048, Math.Min(2047, Math.Round(sample * gain)))).ToArray()
                };
            }
            return frames;
        }

        /// <summary>
        /// Sample n of what the generator sends, in ADC counts.
        /// </summary>
        double LineSample(int n)
        {
            if (_waveformOn && _waveform.Length > 0)
            {
                return _waveform[n % _waveform.Length];
            }
            Set_Information setting;
            Set_Analyzer_TX_Parameters tx = Settings.TryGetValue(Set_Info_TLV_Id.Analyzer_TX_Parameters, out setting) ? (Set_Analyzer_TX_Parameters)setting
                : new Set_Analyzer_TX_Parameters() { ChirpLength = 512, ToneStart = 86, ToneEnd = 182, TX_Level = 16 };
            int length = Math.Max(1, (int)tx.ChirpLength);
            int m = n % length;
            double cycles = (tx.ToneStart * m + (tx.ToneEnd - tx.ToneStart) * (double)m * m / (2 * length)) / length;
            return tx.TX_Level * 64 * Math.Sin(2 * Math.PI * cycles);
        }
    }
}
