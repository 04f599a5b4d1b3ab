using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using Xunit;

namespace PLC_Application_Suite.Tests
{
    /// <summary>
    /// The program's serial channel on the stand-in modems (stubs/start-modems.sh): system
    /// information of the family with the EUI given, configuration read back, reset, and a frame
    /// with a bad CRC refused. Mono's SerialPort opens the pty only with the shim
    /// (LD_PRELOAD=stubs/ptyshim/ptyshim.so, which .ci/run sets for the test host).
    /// Every test that starts the stand-in modems is in the "Stand-in modem" collection, so that
    /// they don't run at once.
    /// </summary>
    [Collection("Stand-in modem")]
    public class ModemLinkTests
    {
        static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));

        static ModemLinkTests()
        {
            System_GUI.Program.RegisterMessages();
        }

        static void StartModems(string arguments)
        {
            Process script = Process.Start(new ProcessStartInfo("bash", Path.Combine(Root, "stubs/start-modems.sh") + " " + arguments) { UseShellExecute = false });
            script.WaitForExit();
            Assert.Equal(0, script.ExitCode);
        }

        [Fact]
        public void ModemsAnswerThroughTheSerialChannel()
        {
            StartModems("G3 PRIME");
            try
            {
                using (Link g3 = new Link("/dev/ttyUSB10"))
                {
                    System_Information_G3 info = g3.Request<System_Information_G3>(new Request_System_Information());
                    Assert.Equal(new byte[] { 0x00, 0x80, 0xE1, 0x00, 0x00, 0x01 }, info.EUI.Data);
                    Assert.Equal(DeviceType.G3, info.Type);

                    Load_System_Config config = new Load_System_Config();
                    config.ConfigurationList.Add(new Load_Port_Configuration { DataPort = Port.SCI_B, DiagPort = Port.SCI_B });
                    Assert.Equal(StatusCode.Success, g3.Request<Status_Reply>(config).Status);
                    Assert.Equal(Port.SCI_B, g3.Request<System_Information_G3>(new Request_System_Information()).DataPort);

                    // A shutdown whose header CRC is spoiled (as 013's SendBadMessage does) is refused
                    MemoryStream ms = new MemoryStream();
                    Request_Shut_Down shutDown = new Request_Shut_Down();
                    shutDown.MakeMessage(ms);
                    byte[] frame = shutDown.MakeSerialMessage(ms);
                    frame[4] ^= 0xFF;
                    Assert.Equal(StatusCode.Header_CRC_Error, g3.Request<Status_Reply>(frame).Status);
                    Assert.Equal(Port.SCI_B, g3.Request<System_Information_G3>(new Request_System_Information()).DataPort);

                    // A reset keeps the configuration loaded; one that clears what the modem keeps does not
                    Assert.Equal(StatusCode.Success, g3.Request<Status_Reply>(new Request_Shut_Down()).Status);
                    Assert.Equal(Port.SCI_B, g3.Request<System_Information_G3>(new Request_System_Information()).DataPort);
                    Assert.Equal(StatusCode.Success, g3.Request<Status_Reply>(new Request_Shut_Down { ResetType = ResetType.ResetNVM }).Status);
                    Assert.Equal(Port.SCI_A, g3.Request<System_Information_G3>(new Request_System_Information()).DataPort);
                }
                using (Link prime = new Link("/dev/ttyUSB20"))
                {
                    System_Information_PRIME_LLC info = prime.Request<System_Information_PRIME_LLC>(new Request_System_Information());
                    Assert.Equal(new byte[] { 0x00, 0x80, 0xE1, 0x00, 0x00, 0x02 }, info.EUI.Data);
                    Assert.Equal(DeviceType.PRIME_LLC_Convergence, info.Type);
                }
            }
            finally
            {
                StartModems("stop");
            }
        }

        /// <summary>
        /// The channel the program opens on a port, with the messages it decodes.
        /// </summary>
        class Link : IDisposable
        {
            readonly SerialCommunicationsChannel _channel = new SerialCommunicationsChannel(new PLC_MessageHeader());
            readonly BlockingCollection<iBaseMessage> _received = new BlockingCollection<iBaseMessage>();

            public Link(string port)
            {
                Assert.True(_channel.OpenSerialPort(port), "open " + port + " (is LD_PRELOAD the pty shim?)");
                _channel.ReadMessageQueue.MessageEventHandler += (sender, message) => _received.Add(message);
            }

            public T Request<T>(object request)
            {
                if (request is byte[])
                {
                    _channel.Write((byte[])request);
                }
                else
                {
                    _channel.WriteMessageQueue.QueueMessage((iBaseMessage)request);
                }
                iBaseMessage reply;
                Assert.True(_received.TryTake(out reply, 5000), "no reply to " + request);
                return Assert.IsType<T>(reply);
            }

            public void Dispose()
            {
                _channel.Close();
            }
        }
    }
}
