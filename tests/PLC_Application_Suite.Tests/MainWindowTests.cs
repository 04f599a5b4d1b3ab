/*
 * Tests the main window against modems started by the start-modems script. One window is shared
 * with the other test classes of the same collection, which reuse it through Window, OnWindow and
 * Modems. The window is built lazily on its own STA background thread running a message loop, so
 * tests reach it only through Invoke, which OnWindow wraps; WaitUntil polls the same way. Most
 * tests start the modems, choose a port from the Serial Port menu and wait for initialization.
 * They stop the modems in a finally block, so a failure does not leave them running for the next
 * test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using Dynamic_Forms;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using System_GUI;
using Xunit;

namespace PLC_Application_Suite.Tests
{
    /// <summary>
    /// The program's start on the stand-in modems: the main window (one for all tests, as the
    /// program runs it) chooses a port from its menu, initialises the modem and shows its system
    /// information; its waits; the message editor sends what it built. Needs the pty shim
    /// (LD_PRELOAD), as ModemLinkTests.
    /// </summary>
    [Collection("Stand-in modem")]
    public class MainWindowTests
    {
        /// <summary>
        /// Repository root, five levels up from the test binaries, where the start-modems script is
        /// found.
        /// </summary>
        static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
        /// <summary>
        /// Created on first use by any test. Message registration runs before the window exists,
        /// and the window is handed back only after its Shown event; the assertion fails if that
        /// takes over 30 seconds.
        /// </summary>
        internal static readonly Lazy<Basic> Window = new Lazy<Basic>(() =>
        {
            Program.RegisterMessages();
            Basic window = null;
            ManualResetEvent shown = new ManualResetEvent(false);
            Thread ui = new Thread(() =>
            {
                window = new Basic();
                window.Shown += (sender, e) => shown.Set();
                Application.Run(window);
            }) { IsBackground = true };
            // Windows Forms requires a single-threaded apartment on its UI thread.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(shown.WaitOne(30000), "main window shown");
            return window;
        });

        internal static void Modems(string arguments)
        {
            Process script = Process.Start(new ProcessStartInfo("bash", Path.Combine(Root, "stubs/start-modems.sh") + " " + arguments) { UseShellExecute = false });
            script.WaitForExit();
            // A failing script fails the test at once instead of leading to a later timeout.
            Assert.Equal(0, script.ExitCode);
        }

        internal static T OnWindow<T>(Func<T> function)
        {
            // Blocks until the UI thread has run the function; an exception thrown there comes
            // back to the caller.
            return (T)Window.Value.Invoke(function);
        }

        internal static void WaitUntil(Func<bool> condition, string what)
        {
            // Ten-second limit with 50 ms polls, the condition evaluated on the UI thread; the
            // check after the loop decides, and what names the failure.
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!OnWindow(condition) && DateTime.Now < end)
            {
                Thread.Sleep(50);
            }
            Assert.True(OnWindow(condition), what);
        }

        internal static ToolStripMenuItem MenuItem(string menu, string item)
        {
            // The top-level menu is found by text, then its drop-down is opened and closed before
            // its items are searched.
            ToolStripMenuItem parent = (ToolStripMenuItem)Window.Value.MainMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == menu);
            parent.ShowDropDown();
            parent.HideDropDown();
            // Searches the drop-down's items and their own sub-items, one level deeper, matching
            // text or control name; the Messages and Windows menus are searched here with type
            // names.
            return parent.DropDownItems.OfType<ToolStripMenuItem>().SelectMany(i => new[] { i }.Concat(i.DropDownItems.OfType<ToolStripMenuItem>()))
                .First(i => i.Text == item || i.Name == item);
        }

        /// <summary>
        /// Chooses the port in the menu and waits for the modem's initialisation.
        /// </summary>
        internal static void ChoosePort(string port)
        {
            OnWindow(() => { MenuItem("Serial Port", port).PerformClick(); return 0; });
            // Reads the window's InitializedComplete flag until it is set.
            WaitUntil(() => Window.Value.InitializedComplete, "PLC initialized on " + port);
        }

        internal static string Text(string controlName)
        {
            Control[] found = Window.Value.Controls.Find(controlName, true);
            // A missing control reads as an empty string, so WaitUntil keeps polling instead of
            // throwing.
            return found.Length == 0 ? "" : found[0].Text;
        }

        /// <summary>
        /// Starts the wait, then sends, as a reply may come at once.
        /// </summary>
        internal static iBaseMessage SendAndWait(iBaseMessage request, Func<iBaseMessage> wait)
        {
            // A failure in the wait, such as a timeout, reaches the caller from Result wrapped in
            // an AggregateException.
            Task<iBaseMessage> reply = Task.Run(wait);
            Thread.Sleep(200);
            // Sent through the window's send queue, from the test thread.
            Window.Value._sendQueue.QueueMessage(request);
            return reply.Result;
        }

        [Fact]
        public void ChoosingThePortShowsTheSystemInformationOfTheModemsFamily()
        {
            Modems("G3 PRIME");
            try
            {
                // The first port serves the G3 modem and the second the PRIME one, in the order
                // given to the script.
                ChoosePort("/dev/ttyUSB10");
                // The 48-bit EUI 00:80:E1:00:00:01 is widened to 64 bits with FF:FE inserted after
                // its third byte, then grouped in 16-bit words.
                WaitUntil(() => Text("Long Address_value") == "0080:E1FF:FE00:0001", "G3 system information shown");
                Assert.Equal(DeviceType.G3, BaseMessage.PLC_Type);
                Assert.IsType<G3_SystemInfoUserControl>(Window.Value.Controls.Find("SystemInformation_Panel", true).Single());
                WaitUntil(() => Text("richTextBox_Log").Contains("Received: Status Reply"), "traffic logged");

                ChoosePort("/dev/ttyUSB20");
                // The second modem's EUI 00:80:E1:00:00:02 appears as three 16-bit words.
                WaitUntil(() => Text("EUI_value") == "0x0080 0xE100 0x0002", "PRIME system information shown");
                Assert.Equal(DeviceType.PRIME_LLC_Convergence, BaseMessage.PLC_Type);
                Assert.IsType<PRIME_LLC_SystemInfoUserControl>(Window.Value.Controls.Find("SystemInformation_Panel", true).Single());
            }
            finally
            {
                Modems("stop");
            }
        }

        [Fact]
        public void WaitForResponseMatchesIdTypeAndOriginAndTimesOut()
        {
            Modems("G3");
            try
            {
                ChoosePort("/dev/ttyUSB10");
                // Any origin, by a list of ids and by an enum id with a base type
                Assert.IsType<System_Information_G3>(SendAndWait(new Request_System_Information(),
                    () => Basic.BasicForm.WaitForResponse(new List<uint> { 7, 1 }, Origin.NotSet, 5000)));
                // The enum id with the base type System_Information still returns the G3 subtype.
                Assert.IsType<System_Information_G3>(SendAndWait(new Request_System_Information(),
                    () => Basic.BasicForm.WaitForResponse(HostMessageId.System_Information, typeof(System_Information))));
                // A reply that came after its request but before the wait began is taken, once
                Window.Value._sendQueue.QueueMessage(new Request_PHY_Parameters());
                Thread.Sleep(500);
                Assert.IsType<PHY_Parameters>(Basic.BasicForm.WaitForResponse(138u, typeof(PHY_Parameters), Origin.ANY, 1000));
                Assert.Throws<MessageTimeOutException>(() => Basic.BasicForm.WaitForResponse(138u, 300));
                // The reply comes from the device, so a wait for the host's origin times out, as
                // does a wait for an id nobody sends
                Assert.IsType<MessageTimeOutException>(Assert.Throws<AggregateException>(() => SendAndWait(new Request_System_Information(),
                    () => Window.Value.WaitForResponse(1u, null, Origin.Host, 1000))).InnerException);
                Assert.Throws<MessageTimeOutException>(() => Basic.BasicForm.WaitForResponse(0x77u, 300));
            }
            finally
            {
                Modems("stop");
            }
        }

        [Fact]
        public void TheMessageEditorSendsTheMessageItBuilt()
        {
            Modems("G3");
            try
            {
                ChoosePort("/dev/ttyUSB10");
                // The program loaded SCI B (Settings.DefaultSCIPort); the editor loads SCI A
                Assert.Equal(Port.SCI_B, ((System_Information)SendAndWait(new Request_System_Information(),
                    () => Window.Value.WaitForResponse(1u, typeof(System_Information)))).DataPort);
                DynamicForm editor = OnWindow(() =>
                {
                    // Opens the editor for Load_Port_Configuration, found in the Messages menu by
                    // its type name, and takes the newest entry of the editor list as the one just
                    // opened.
                    MenuItem("Messages", typeof(Load_Port_Configuration).Name).PerformClick();
                    return DynamicForm._activeFormList.Last();
                });
                // The wait for the status reply, id 12, starts before the send click, as in
                // SendAndWait, so an immediate answer is not missed.
                Task<iBaseMessage> reply = Task.Run(() => Window.Value.WaitForResponse(12u, typeof(Status_Reply)));
                Thread.Sleep(200);
                OnWindow(() =>
                {
                    foreach (DynamicComboBox port in editor.Controls.OfType<DynamicComboBox>())
                    {
                        // Every combo box of the editor is set to the item reading exactly SCI A.
                        port.SelectedIndex = port.FindStringExact("SCI A");
                    }
                    editor.Controls.OfType<DynamicButton>().First(b => b.Name == "button_send").PerformClick();
                    return 0;
                });
                Assert.Equal(StatusCode.Success, ((Status_Reply)reply.Result).Status);
                // After the editor's send, the modem reports SCI A as its data port.
                Assert.Equal(Port.SCI_A, ((System_Information)SendAndWait(new Request_System_Information(),
                    () => Window.Value.WaitForResponse(1u, typeof(System_Information)))).DataPort);
                // More than two parts after the split means at least two logged sends: the
                // program's own at start and the editor's.
                WaitUntil(() => Text("richTextBox_Log").Split(new[] { "Sent: Load System Config" }, StringSplitOptions.None).Length > 2, "editor's message logged");
                OnWindow(() => { editor.Close(); return 0; });
            }
            finally
            {
                Modems("stop");
            }
        }

        [Fact]
        public void TheMessageEditorWritesNumbersAndArrayElementsIntoTheMessage()
        {
            // No modem is needed: the editor gets a fresh message and its own queue, and the test
            // reads back the fields the send wrote into the message.
            Network_EUI48_Registration registration = new Network_EUI48_Registration();
            OnWindow(() =>
            {
                DynamicForm editor = new DynamicForm(registration, new MessageQueue(new PLC_MessageHeader()), "editor test");
                editor.Show();
                // Data length, then one box per word of the EUI48 (hex or decimal); an empty box
                // keeps the message's value
                editor.Controls["Control_1"].Text = "0x10";
                editor.Controls["Control_2"].Text = "0x0080";
                editor.Controls["Control_3"].Text = "";
                editor.Controls["Control_4"].Text = "513";
                editor.Controls.OfType<DynamicButton>().First(b => b.Name == "button_send").PerformClick();
                editor.Close();
                return 0;
            });
            // The text 0x10 was read as hex into the data length.
            Assert.Equal(0x10, registration.DataLength);
            // The words in order: 0x0080, the untouched 0 from the empty box, and 513 read as
            // decimal.
            Assert.Equal(new ushort[] { 0x80, 0, 513 }, registration.EUI48.Data);
        }

        [Fact]
        public void TheWindowsMenuOpensEveryMainForm()
        {
            // Each form type in the program's assembly marked with MainFormAttribute is expected
            // under the Windows menu by its type name.
            foreach (Type type in typeof(Basic).Assembly.GetTypes().Where(t => t.IsDefined(typeof(MainFormAttribute), false)))
            {
                Form opened = OnWindow(() =>
                {
                    MenuItem("Windows", type.Name).PerformClick();
                    // The last open form is taken to be the one the click opened.
                    return Application.OpenForms.Cast<Form>().Last();
                });
                Assert.IsType(type, opened);
                // Closed again on the UI thread, so each form is checked on its own.
                OnWindow(() => { opened.Close(); return 0; });
            }
        }
    }
}
