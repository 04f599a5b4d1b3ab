/*
 * Stand-in PLC modem (not part of the program), data-transfer area: the line between the modems.
 * A data transfer request from the host is confirmed to it and put on the line; every other modem
 * of the same kind of frame (G3; PRIME, also used by P1901.2; FLEX LITE) hands it to its host as
 * an indication. A frame takes LineDelay milliseconds on the line, as a power line is slow; frames
 * arrive in the order sent. Each modem counts what it sends and receives for its reports
 * (ModemReports.cs).
 * PLC_MODEM_LOSE=N (environment) makes the line lose the Nth transfer put on it, once, as a noisy
 * line would; the sender is confirmed all the same.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;

namespace PLC_Modem
{
    public partial class Modem
    {
        const int LineDelay = 50;
        static int _lineTransfers;
        static readonly BlockingCollection<Action> _onTheLine = StartLine();

        /// <summary>
        /// Delivers what is put on the line, one frame after another, each after the line's delay.
        /// </summary>
        static BlockingCollection<Action> StartLine()
        {
            BlockingCollection<Action> frames = new BlockingCollection<Action>();
            new Thread(() =>
            {
                foreach (Action deliver in frames.GetConsumingEnumerable())
                {
                    Thread.Sleep(LineDelay);
                    deliver();
                }
            }) { IsBackground = true, Name = "Line" }.Start();
            return frames;
        }
        static readonly int LoseTransfer = int.Parse(Environment.GetEnvironmentVariable("PLC_MODEM_LOSE") ?? "0");

        /// <summary>
        /// The data-transfer frames this modem's host uses.
        /// </summary>
        Type TransferKind
        {
            get
            {
                return (Information.Type == DeviceType.G3) ? typeof(Data_Transfer_Request_G3)
                    : (Information.Type == DeviceType.FLEX_Lite) ? typeof(Data_Transfer_LITE) : typeof(Data_Transfer_Request_PRIME);
            }
        }

        /// <summary>
        /// The modem's short address on the line: the last byte of its EUI.
        /// </summary>
        ushort Address
        {
            get { return EUI[EUI.Length - 1]; }
        }

        /// <summary>
        /// Puts the host's transfer on the line, counted, unless the line loses it.
        /// </summary>
        void Transmit(HostBaseMessage request)
        {
            CountTransmitted();
            if (++_lineTransfers == LoseTransfer)
            {
                Console.WriteLine("{0:HH:mm:ss.fff} {1} transfer {2} lost on the line", DateTime.Now, PortName, _lineTransfers);
                return;
            }
            _onTheLine.Add(() => Line.Transmit(this, request));
        }

        [Handles(typeof(Data_Transfer_Request_G3))]
        iBaseMessage[] TransferG3(Data_Transfer_Request_G3 request)
        {
            Transmit(request);
            Data_Transfer_Confirm_G3 confirm = (Data_Transfer_Confirm_G3)request.Response()[0];
            confirm.NSDU_Handle = request.NSDU_Handle;
            return new iBaseMessage[] { confirm };
        }

        [Handles(typeof(Data_Transfer_Request_PRIME))]
        iBaseMessage[] TransferPrime(Data_Transfer_Request_PRIME request)
        {
            Transmit(request);
            return request.Response();
        }

        [Handles(typeof(Data_Transfer_LITE))]
        iBaseMessage[] TransferLite(Data_Transfer_LITE request)
        {
            Transmit(request);
            return request.Response();
        }

        [FromLine(typeof(Data_Transfer_Request_G3))]
        void IndicationG3(Modem sender, Data_Transfer_Request_G3 request)
        {
            if (TransferKind == typeof(Data_Transfer_Request_G3))
            {
                CountReceived(request.UDP_Packet.Length);
                Send(new Data_Transfer_Indication_G3 { Origin = Origin.Device, LinkQualityIndicator = LinkQuality, SecurityFlag = request.SEC,
                    IPv6_Header = request.IPv6_Header, UDP_Packet = request.UDP_Packet });
            }
        }

        [FromLine(typeof(Data_Transfer_Request_PRIME))]
        void IndicationPrime(Modem sender, Data_Transfer_Request_PRIME request)
        {
            if (TransferKind == typeof(Data_Transfer_Request_PRIME))
            {
                CountReceived(request.Data.Length);
                Send(new Data_Transfer_Indication_PRIME { Mode = PRIME_PushMode.DataTransferIndication, Destination_LSAP = request.Destination_LSAP,
                    Source_LSAP = request.Source_LSAP, DestinationAddress = request.DestinationAddress, SourceAddress = sender.Address, Data = request.Data });
            }
        }

        [FromLine(typeof(Data_Transfer_LITE))]
        void IndicationLite(Modem sender, Data_Transfer_LITE request)
        {
            if (TransferKind == typeof(Data_Transfer_LITE))
            {
                CountReceived(request.Data.Length);
                Send(new Data_Transfer_LITE { Origin = Origin.Device, Mode = PRIME_PushMode.DataTransferIndication, Data = request.Data });
            }
        }
    }
}
