/*
 * Stand-in PLC modem: not part of the program. A console program that plays the PLC modems the
 * program talks to, each on the modem end of a socat pty pair (stubs/start-modems.sh makes the pairs
 * and starts it). It decodes the host's frames and encodes its answers with the program's own
 * message classes.
 *
 *   mono Modem.exe [--family F] [--eui 00:80:E1:00:00:01] [--firmware 1.4.0.0] PORT [[--family F] ... PORT]
 *
 * F is G3, PRIME (= PRIME_LLC), PRIME_IPv4, PRIME_IPv6, FLEX_LITE, P1901_2 or CHANNEL_ANALYZER. Options apply to the
 * ports after them; a port without its own --eui gets 00:80:E1:00:00:0n (n = its place). The modems
 * of one run share one line (Line.cs). Each frame in and out is logged on stdout, one line each.
 */
using System;
using System.Threading;
using PLC_Host_Message_Library;

namespace PLC_Modem
{
    static class Program
    {
        static int Main(string[] args)
        {
            // The program registers its message factories there; nothing decodes before
            typeof(HostBaseMessage).Assembly.GetType("System_GUI.Program").GetMethod("RegisterMessages").Invoke(null, null);

            Line line = new Line();
            ModemFamily family = ModemFamily.G3;
            string eui = null;
            uint firmwareVersion = 0x01040000;
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    switch (args[i])
                    {
                        case "--family":
                            family = (ModemFamily)Enum.Parse(typeof(ModemFamily), args[++i], true);
                            break;
                        case "--eui":
                            eui = args[++i];
                            break;
                        case "--firmware":
                            // major.minor.revision.build, the order the program shows it in
                            Version version = new Version(args[++i]);
                            firmwareVersion = (uint)((version.Major << 24) | (version.Minor << 16) | (version.Build << 8) | version.Revision);
                            break;
                        default:
                            line.Modems.Add(new Modem(line, args[i], family, eui ?? string.Format("00:80:E1:00:00:{0:X2}", line.Modems.Count + 1), firmwareVersion));
                            eui = null;
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                line.Modems.Clear();
            }
            if (line.Modems.Count == 0)
            {
                Console.Error.WriteLine("usage: Modem.exe [--family G3|PRIME|PRIME_IPv4|PRIME_IPv6|FLEX_LITE|P1901_2|CHANNEL_ANALYZER] [--eui 00:80:E1:00:00:01] [--firmware 1.4.0.0] PORT ...");
                return 2;
            }
            foreach (Modem modem in line.Modems)
            {
                modem.Start();
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
