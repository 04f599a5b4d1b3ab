using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using CalraVan;
using CalraVan.G3_Dialogs;
using CalraVan.Messages;
using CalraVan.PRIME_Dialogs;
using DataConcentrator;
using DevExpress.XtraTreeList.Nodes;
using Xunit;

namespace PLC_Application_Suite.Tests
{
    /// <summary>
    /// The DC manager window, opened from the Windows menu of MainWindowTests' main window (Mono's
    /// X11 driver hangs with two UI threads), for the tests of one class; closing it at the end
    /// drops its connection and its hold on the message types' static events.
    /// </summary>
    public sealed class DcManagerWindow : IDisposable
    {
        public CalraVan_Form Form;

        public DcManagerWindow()
        {
            System_GUI.Basic main = MainWindowTests.Window.Value;
            // Runs on the main window's thread; clicking the menu item opens the DC manager, and
            // the last open CalraVan_Form is taken as the one just opened.
            Form = (CalraVan_Form)main.Invoke(new Func<Form>(() =>
            {
                ToolStripMenuItem windows = (ToolStripMenuItem)main.MainMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == "Windows");
                // The Windows menu's items are found by name, each named after the form type it
                // opens.
                windows.DropDownItems[typeof(CalraVan_Form).Name].PerformClick();
                return Application.OpenForms.OfType<CalraVan_Form>().Last();
            }));
        }

        public void Dispose()
        {
            // Close runs on the form's own thread.
            Form.Invoke(new Action(Form.Close));
        }
    }

    /// <summary>
    /// The DC manager window driven through its menus against the DC stand-in (a fresh network on
    /// a free port for each test).
    /// </summary>
    [Collection("Stand-in modem")]
    public class DcManagerTests : IClassFixture<DcManagerWindow>, IDisposable
    {
        /// <summary>
        /// Static so the static helpers can reach the form; the constructor sets it again for each
        /// test instance.
        /// </summary>
        static CalraVan_Form Main;
        DcServer Dc;

        public DcManagerTests(DcManagerWindow window)
        {
            Main = window.Form;
        }

        public void Dispose()
        {
            // Closes dialogs a test left open, so a later test's OpenForms lookups do not find an
            // old one.
            Application.OpenForms.Cast<Form>().Where(f => f is G3_PathDisplay || f is PRIME_SwitchTerminalListForm || f is PRIME_FindNode)
                .ToList().ForEach(f => f.Invoke(new Action(f.Close)));
            Dc.Stop();
        }

        /// <summary>
        /// Invoke blocks until the delegate has run on the window thread and passes back its
        /// result.
        /// </summary>
        static T Do<T>(Func<T> f) { return (T)Main.Invoke(f); }
        static void Do(Action a) { Main.Invoke(a); }

        /// <summary>
        /// Answers the next form that matches, from inside the modal loop that shows it.
        /// </summary>
        static void Answer(Func<Form, bool> match, Action<Form> answer)
        {
            // The timer is made on the window thread, so its Tick runs there every 100 ms, also
            // inside the message loop of a modal dialog. Answer must be called before the click
            // that opens the dialog, since that click's Do does not return until the dialog is
            // closed.
            Do(() =>
            {
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(match);
                    // The timer stops at the first match, so each Answer handles one form only.
                    if (form != null) { timer.Stop(); answer(form); }
                };
                timer.Start();
            });
        }

        /// <summary>
        /// Clicks a button as a user does, the focus moving to it first.
        /// </summary>
        static void Press(Control button)
        {
            button.Focus();
            ((Button)button).PerformClick();
        }

        static bool Until(Func<bool> condition)
        {
            // Up to 100 checks 100 ms apart, about 10 s; it returns false instead of throwing so
            // the caller's assertion reports the failure.
            for (int i = 0; i < 100; i++)
            {
                if (condition()) return true;
                Thread.Sleep(100);
            }
            return false;
        }

        static IEnumerable<T> All<T>(Control c) where T : Control
        {
            // Walks the whole control tree depth first, each control's descendants before the
            // control itself.
            return c.Controls.Cast<Control>().SelectMany(All<T>).Concat(c is T ? new[] { (T)c } : new T[0]);
        }

        static ToolStripMenuItem MenuItem(params string[] path)
        {
            // The first MenuStrip in the form; path[0] names a top-level item and each later name
            // an item in the previous one's drop-down.
            ToolStripItemCollection items = All<MenuStrip>(Main).First().Items;
            ToolStripMenuItem item = (ToolStripMenuItem)items[path[0]];
            foreach (string name in path.Skip(1)) item = (ToolStripMenuItem)item.DropDownItems[name];
            return item;
        }

        /// <summary>
        /// The tree list the DC manager shows now.
        /// </summary>
        static TreeListControl Tree
        {
            // Null while no tree is shown, as before connecting; Connect polls on that.
            get { return Do(() => All<TreeListControl>(Main).FirstOrDefault()); }
        }

        /// <summary>
        /// The rows of a tree list, each "level:column|column|...".
        /// </summary>
        static List<string> Rows(TreeListControl tree)
        {
            return Do(() =>
            {
                List<string> rows = new List<string>();
                Action<IEnumerable<TreeListNode>, int> add = null;
                add = (nodes, level) =>
                {
                    foreach (TreeListNode n in nodes)
                    {
                        // Columns 1 to 8 after the level, so a service node row starts like
                        // "1:0003|"; column 0 is left out. Children follow their parent.
                        rows.Add(level + ":" + string.Join("|", Enumerable.Range(1, 8).Select(i => n.GetValue(i))));
                        add(n.Nodes, level + 1);
                    }
                };
                add(tree.TreeListNodes.Nodes, 0);
                return rows;
            });
        }

        /// <summary>
        /// Selects the row whose second column holds the text and clicks a context menu item of
        /// the tree, once the row is there (a PRIME switch list is drawn alone for a moment).
        /// </summary>
        static void Click(string row, params string[] menu)
        {
            Assert.True(Until(() => Do(() =>
            {
                TreeListControl tree = Tree;
                List<TreeListNode> all = new List<TreeListNode>();
                Action<IEnumerable<TreeListNode>> add = null;
                add = nodes => { foreach (TreeListNode n in nodes) { all.Add(n); add(n.Nodes); } };
                add(tree.TreeListNodes.Nodes);
                // Returning false makes Until try again while the row is not drawn yet.
                if (!all.Any(n => n.GetValue(1).ToString().Contains(row))) return false;
                // Every row whose second column contains the text is selected and every other row
                // cleared, so a partial EUI such as "00:00:02" picks out "00:11:22:00:00:02".
                foreach (TreeListNode n in all) n.Selected = n.GetValue(1).ToString().Contains(row);
                // Context menu items are found by name, with an optional second name for a submenu
                // item.
                ToolStripMenuItem item = (ToolStripMenuItem)tree.TreeListNodes.ContextMenuStrip.Items[menu[0]];
                if (menu.Length > 1) item = (ToolStripMenuItem)item.DropDownItems[menu[1]];
                item.PerformClick();
                return true;
            })));
        }

        /// <summary>
        /// Starts a DC stand-in with the network and connects the DC manager to it.
        /// </summary>
        TreeListControl Connect(string network)
        {
            // The network file lies next to the test binaries and is named after the network, so
            // "G3" loads G3.txt.
            Dc = new DcServer(Network.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, network + ".txt")));
            // Started on port 0; Dc.Port below gives the port the dialog is filled with.
            Dc.Start(0);
            CalraVan_Form.RefreshRateSeconds = 1;
            // Armed before the Connect click, whose Do blocks while the ConnectionAddress dialog
            // is open.
            Answer(f => f is ConnectionAddress, f =>
            {
                f.Controls["textBox_IP"].Text = "127.0.0.1";
                f.Controls["textBox_Port"].Text = Dc.Port.ToString();
                Press(f.Controls["button_OK"]);
            });
            Do(() => MenuItem("iPAddressToolStripMenuItem", "connectToolStripMenuItem").PerformClick());
            // More than one row means nodes arrived after the base node.
            Assert.True(Until(() => Tree != null && Rows(Tree).Count > 1));
            return Tree;
        }

        iBaseMessage Ask(Common.BaseMessage request, uint replyId)
        {
            // The monitor watches the read queue for replyId and is in place before the request is
            // sent, so the reply cannot come before it.
            using (MessageMonitor reply = new MessageMonitor(replyId, null, CalraVan_Form._ReadQueue))
            {
                CalraVan_Form._SendQueue.QueueMessage(request);
                // Waits at most 5 s for the reply.
                reply.MessageEvent.WaitOne(5000);
                return reply.Message;
            }
        }

        [Fact]
        public void ConnectDetectsG3OrPrime()
        {
            // The kind of tree shown tells which family the DC answered as.
            Assert.IsType<G3_TreeList>(Connect("G3"));
            Assert.Contains("G3 DC Manager", Do(() => Main.Text));
            // Each Connect makes a new DcServer, so the previous one is stopped first.
            Dc.Stop();
            Assert.IsType<PRIME_SwitchTreeList>(Connect("PRIME"));
            Assert.Contains("PRIME DC Manager", Do(() => Main.Text));
            // The Find Node menu is shown for a PRIME DC.
            Assert.True(Do(() => MenuItem("findNodeToolStripMenuItem").Visible));
            // A G3 DC after a PRIME one: the PRIME-only menus go
            Dc.Stop();
            Assert.IsType<G3_TreeList>(Connect("G3"));
            Assert.False(Do(() => MenuItem("findNodeToolStripMenuItem").Visible));
        }

        [Fact]
        public void G3NodeListShowsServiceNodesUnderTheBaseNodeWithItsTotals()
        {
            List<string> rows = Rows(Connect("G3"));
            // The base node row: level 0, short address 0000, an EUI-64 with FF:FE in its middle,
            // then its counters.
            Assert.StartsWith("0:0000|00:80:E1:FF:FE:00:00:00|4|4|0|0|", rows[0]);
            // The base node's counters are the sums of its service nodes' (packets are counted as they come)
            List<uint[]> counters = rows.Select(r => r.Split('|').Skip(2).Select(uint.Parse).ToArray()).ToList();
            for (int i = 0; i < counters[0].Length; i++)
                Assert.Equal(counters.Skip(1).Sum(c => (long)c[i]), counters[0][i]);
            // Substring(2, 4) skips "1:" and keeps the four-digit short address.
            Assert.Equal(new[] { "0001", "0002", "0003", "0004" }, rows.Skip(1).Select(r => r.Substring(2, 4)));
            Assert.All(rows.Skip(1), r => Assert.StartsWith("1:", r));
        }

        [Fact]
        public void G3RouteRequestReachesTheNodeOverItsHops()
        {
            Connect("G3");
            Click("0003", "requestRouteToolStripMenuItem");
            // After the route request to 0003, its row's last two counters read 1|1.
            Assert.True(Until(() => Rows(Tree).Any(r => r.StartsWith("1:0003|") && r.EndsWith("|1|1"))));
            // Node 0001 on the route counts it too, while 0002, not on it, stays at 0|0.
            Assert.Contains(Rows(Tree), r => r.StartsWith("1:0001|") && r.EndsWith("|1|1"));
            Assert.Contains(Rows(Tree), r => r.StartsWith("1:0002|") && r.EndsWith("|0|0"));
        }

        [Fact]
        public void G3PathRequestShowsThePathDiscovered()
        {
            Connect("G3");
            Click("0004", "pathRequestToolStripMenuItem");
            G3_PathDisplay display = null;
            // The path request opens a separate G3_PathDisplay window.
            Assert.True(Until(() => (display = Application.OpenForms.OfType<G3_PathDisplay>().FirstOrDefault()) != null));
            TreeListControl path = null;
            Assert.True(Until(() => (path = All<G3_TreeList>(display).FirstOrDefault()) != null && Rows(path).Count == 4));
            // The target 0004 at level 0, then the nodes of the path in order at level 1;
            // Substring(0, 6) keeps level and address.
            Assert.Equal(new[] { "0:0004", "1:0001", "1:0003", "1:0004" }, Rows(path).Select(r => r.Substring(0, 6)));
        }

        [Fact]
        public void G3DetachRemovesTheNodeAndItsRelayGoesToItsNextHop()
        {
            Connect("G3");
            Click("0001", "detachNodeToolStripMenuItem");
            // Four rows left: the base node and the three other service nodes.
            Assert.True(Until(() => Rows(Tree).Count == 4 && !Rows(Tree).Any(r => r.StartsWith("1:0001"))));
            // The DC's own network now gives a path to node 3 that holds node 3 alone.
            Assert.Equal(new ushort[] { 3 }, Dc.Network.PathTo(3).Select(n => n.ShortAddress));
        }

        [Fact]
        public void PrimeNodeListShowsSwitchesUnderTheirSwitchAndTheBaseNodeTerminals()
        {
            TreeListControl tree = Connect("PRIME");
            // The PRIME switch list is drawn by itself first, so the test waits for all four rows.
            Assert.True(Until(() => Rows(tree).Count == 4));
            List<string> rows = Rows(tree);
            // Substring(0, 26) keeps level, EUI and short address; 0002 sits at level 2 under
            // switch 0001.
            Assert.Equal(new[] { "0:00:11:22:00:00:00|0x0000", "1:00:11:22:00:00:01|0x0001", "2:00:11:22:00:00:02|0x0002", "1:00:11:22:00:00:03|0x0003" },
                rows.Select(r => r.Substring(0, 26)));
        }

        [Fact]
        public void PrimeDisplayTerminalsListsTheTerminalsOfTheSwitch()
        {
            Connect("PRIME");
            // The text matches the EUI column of the switch 00:11:22:00:00:02.
            Click("00:00:02", "DisplayTerminals");
            PRIME_SwitchTerminalListForm list = null;
            Assert.True(Until(() => (list = Do(() => Application.OpenForms.OfType<PRIME_SwitchTerminalListForm>().FirstOrDefault())) != null
                && Rows(Do(() => All<TreeListControl>(list).First())).Count == 3));
            Assert.Equal(new[] { "0:00:11:22:00:00:02", "1:00:11:22:00:00:05", "1:00:11:22:00:00:06" },
                Rows(Do(() => All<TreeListControl>(list).First())).Select(r => r.Substring(0, 19)));
        }

        [Fact]
        public void PrimeFindNodeSelectsTheTerminalAndRefusesAMalformedEui()
        {
            Connect("PRIME");
            Do(() => MenuItem("findNodeToolStripMenuItem").PerformClick());
            PRIME_FindNode find = Do(() => Application.OpenForms.OfType<PRIME_FindNode>().First());
            string refused = null;
            // Armed before Press, as the error box opens modally from inside the Do that presses
            // the button.
            Answer(f => f.Text == "_EUI Address error", f => { refused = f.Text; f.Close(); });
            // Four octets instead of six.
            Do(() => { find.Controls["textBox_EUI"].Text = "00:11:22:00"; Press(find.Controls["button_Locate"]); });
            Assert.Equal("_EUI Address error", refused);
            // Cleared so the next assertion sees only the second error box.
            refused = null;
            Answer(f => f.Text == "_EUI Address error", f => { refused = f.Text; f.Close(); });
            // Six fields, one of them empty.
            Do(() => { find.Controls["textBox_EUI"].Text = "00:11::00:00:04"; Press(find.Controls["button_Locate"]); });
            Assert.Equal("_EUI Address error", refused);

            Do(() => { find.Controls["textBox_EUI"].Text = "00:11:22:00:00:04"; Press(find.Controls["button_Locate"]); });
            PRIME_SwitchTerminalListForm list = null;
            Assert.True(Until(() => (list = Do(() => Application.OpenForms.OfType<PRIME_SwitchTerminalListForm>().FirstOrDefault())) != null));
            // The search ends with exactly one row selected in the terminal list.
            Assert.True(Until(() => Do(() => All<TreeListControl>(list).First().TreeListNodes.Selection.Count == 1)));
            Assert.Equal("00:11:22:00:00:04", Do(() => All<TreeListControl>(list).First().TreeListNodes.Selection[0].GetValue(1)));
            // The search lets go of the terminal lists' replies once done
            Func<Delegate> handlers = () => (Delegate)typeof(PRIME_ReceiveSwitchTerminalList).GetField("MessageReadEventHandler",
                System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
            // Reads the private static event by reflection; it passes once no handler on it
            // belongs to the find form, or no handler is left at all.
            Assert.True(Until(() => handlers() == null || handlers().GetInvocationList().All(d => d.Target != find)));
        }

        [Fact]
        public void PrimePromoteDemoteAndUnregisterChangeTheNextList()
        {
            Connect("PRIME");
            Click("00:00:03", "PromoteNode");
            // After promotion 0003's row shows the values of a switch.
            Assert.True(Until(() => Rows(Tree).Any(r => r.StartsWith("1:00:11:22:00:00:03|0x0003|0x0000|0x0003|0|3|1|"))));
            Click("00:00:02", "DemoteNode");
            // Demoting 0002 removes its row.
            Assert.True(Until(() => !Rows(Tree).Any(r => r.Contains("00:00:02"))));
            Click("00:00:01", "Unregister");
            // Unregistering 0001 leaves only the base node and 0003.
            Assert.True(Until(() => Rows(Tree).Count == 2));
            // Substring(11, 8) skips a prefix like "0:00:11:22:" and keeps the last three octets
            // of the EUI.
            Assert.Equal(new[] { "00:00:00", "00:00:03" }, Rows(Tree).Select(r => r.Substring(11, 8)));
        }

        [Fact]
        public void PrimeUnicastFirmwareUpgradeStartsOnTheNodeAndIsCancelled()
        {
            Connect("PRIME");
            string image = Path.GetTempFileName();
            // A 1000-byte image of zeros.
            File.WriteAllBytes(image, new byte[1000]);
            Answer(f => f is PRIME_FirmwareFlash, f =>
            {
                TextBox[] fields = All<TextBox>(f).ToArray();
                fields[0].Text = image;
                fields[1].Text = "100";
                Press((Button)f.AcceptButton);
            });
            // Answer above fills in the firmware dialog this click opens: the image file and a
            // page size of 100.
            Click("00:00:02", "FirmwareUpgrade", "startUpgrade");
            // 82 is the id of the unicast status reply Ask waits for.
            PRIME_ReceiveUnicastFirmwareStatus status = (PRIME_ReceiveUnicastFirmwareStatus)Ask(new PRIME_RequestUnicastFirmwareUpgradeStatus(), 82);
            // 1000 bytes in pages of 100 gives 10 pages.
            Assert.Equal(new object[] { "Upgrading", image, (ushort)100, 10u, "0x00 11 22 00 00 02 " },
                new object[] { status.State, status.Filename, status.PageSize, status.ImagePageCount, status.EUI.ToString() });
            Click("00:00:02", "FirmwareUpgrade", "cancelUpgrade");
            Assert.True(Until(() => ((PRIME_ReceiveUnicastFirmwareStatus)Ask(new PRIME_RequestUnicastFirmwareUpgradeStatus(), 82)).State == "Cancelled"));
        }

        [Fact]
        public void PrimeMulticastFirmwareUpgradeStartsOnTheListedNodesAndIsCancelled()
        {
            Connect("PRIME");
            string image = Path.GetTempFileName(), nodes = Path.GetTempFileName();
            File.WriteAllBytes(image, new byte[1000]);
            // The second EUI is reported as not registered in the status below.
            File.WriteAllLines(nodes, new[] { "00:11:22:00:00:05", "00:11:22:00:00:09" });
            Answer(f => f is PRIME_Multicast_FirmwareFlash, f =>
            {
                TextBox[] fields = All<TextBox>(f).ToArray();
                fields[0].Text = image;
                fields[2].Text = nodes;
                Press((Button)f.AcceptButton);
            });
            Do(() => MenuItem("multicastFirmwareUpgradeToolStripMenuItem", "startUpgradeToolStripMenuItem").PerformClick());
            PRIME_ReceiveMulticastFirmwareUpgradeStatus status = (PRIME_ReceiveMulticastFirmwareUpgradeStatus)Ask(new PRIME_RequestMulticastFirmwareUpgradeStatus(), 84);
            // Pages of 128 bytes: 7 pages hold 896 bytes, so 1000 bytes need 8.
            Assert.Equal(new object[] { "Upgrading", nodes, (ushort)128, 8u }, new object[] { status.MulticastState, status.NodeListFilename, status.PageSize, status.ImagePageCount });
            Assert.Equal(new[] { "Upgrading", "Not registered" }, status._NodeList.Select(n => n.GetString(TLV_Id.Multicast_Node_State_String)));
            // The cancel asks for confirmation; setting DialogResult on the modal dialog closes it
            // with Yes.
            Answer(f => f.Text == "Confirm Firmware upgrade request", f => f.DialogResult = DialogResult.Yes);
            Do(() => MenuItem("multicastFirmwareUpgradeToolStripMenuItem", "cancelUpgradeToolStripMenuItem").PerformClick());
            Assert.Equal("Cancelled", ((PRIME_ReceiveMulticastFirmwareUpgradeStatus)Ask(new PRIME_RequestMulticastFirmwareUpgradeStatus(), 84)).MulticastState);
        }
    }
}
