/*
 * Drives the channel analyzer window through its menus, context menu and file dialogs, and checks
 * what it plots against the modem program's output. The nested Analyzer fixture starts one modem
 * as a channel analyzer and reuses the shared main window of MainWindowTests to open its port. It
 * then finds the analyzer window that opening brings up and hands both windows to every test of
 * the class. Each test gets a fresh temporary folder for its files. Controls are only touched
 * through OnWindow on the analyzer's UI thread, while waits poll from the test thread. File
 * dialogs are answered by a UI timer that fills in and confirms Mono's dialog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using System_GUI;
using Xunit;
using ZedGraph;

namespace PLC_Application_Suite.Tests
{
    /// <summary>
    /// The channel analyzer window, opened by the main window for the stand-in modem played as a
    /// channel analyzer: a capture of the tone configured is plotted with its RMS; the graph is saved
    /// and loaded back; a waveform file is flashed, then sent between Start and Stop Waveform. Needs
    /// the pty shim (LD_PRELOAD), as ModemLinkTests.
    /// </summary>
    [Collection("Stand-in modem")]
    public class ChannelAnalyzerTests : IClassFixture<ChannelAnalyzerTests.Analyzer>, IDisposable
    {
        /// <summary>
        /// Class fixture: it starts the modem, opens its port on the shared main window and waits
        /// for the analyzer window. On disposal it stops the modems and restores the data transfer
        /// mode read when it was built.
        /// </summary>
        public class Analyzer : IDisposable
        {
            /// <summary>
            /// Repository root, five levels up from the test binaries' folder; used to find the
            /// modem start script.
            /// </summary>
            static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
            /// <summary>
            /// Read at construction so Dispose can put back whatever the tests left changed.
            /// </summary>
            readonly DataTransferMode _dataTransferMode = Data_Transfer.DataTransferMode;
            public Basic Main;
            public ChannelAnalyzer Window;

            public Analyzer()
            {
                Modems("CHANNEL_ANALYZER");
                // The main window of MainWindowTests: Mono's X11 driver hangs with two UI threads
                Main = MainWindowTests.Window.Value;
                // The port name is ttyUSB, then the base from PLC_MODEM_PORT_BASE (1 when unset),
                // then 0, e.g. /dev/ttyUSB10; the open runs on the main window's UI thread.
                Main.Invoke(new Action(() => Main.OpenPort("/dev/ttyUSB" + (Environment.GetEnvironmentVariable("PLC_MODEM_PORT_BASE") ?? "1") + "0")));
                // The window is looked up on the UI thread at each poll and kept in Window as a
                // side effect. The wait ends only once the window exists and reports its
                // initialization complete, and fails after 15 seconds.
                Until(() => (Window = (ChannelAnalyzer)Main.Invoke(new Func<ChannelAnalyzer>(() => Application.OpenForms.OfType<ChannelAnalyzer>().FirstOrDefault()))) != null && Window.InitializedComplete);
            }

            static void Modems(string arguments)
            {
                // Runs the script with bash and blocks until it exits; its exit code is not
                // checked here.
                Process.Start(new ProcessStartInfo("bash", Path.Combine(Root, "stubs/start-modems.sh") + " " + arguments) { UseShellExecute = false }).WaitForExit();
            }

            public void Dispose()
            {
                Modems("stop");
                Data_Transfer.DataTransferMode = _dataTransferMode;
            }
        }

        readonly Basic _main;
        readonly ChannelAnalyzer _window;
        /// <summary>
        /// Unique per instance, as xUnit builds the class once per test; the constructor creates it
        /// and Dispose removes it with its contents.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "analyzer-test-" + Guid.NewGuid().ToString("N"));

        public ChannelAnalyzerTests(Analyzer analyzer)
        {
            _main = analyzer.Main;
            _window = analyzer.Window;
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        static void Until(Func<bool> condition)
        {
            // Polls every 50 ms for up to 15 seconds; the condition is evaluated once more after
            // the loop, so a late success still passes and a timeout fails the assertion.
            for (DateTime end = DateTime.Now.AddSeconds(15); !condition() && DateTime.Now < end; )
            {
                Thread.Sleep(50);
            }
            Assert.True(condition());
        }

        T OnWindow<T>(Func<T> function)
        {
            // Runs the function on the analyzer window's UI thread and blocks until its result
            // comes back.
            return (T)_window.Invoke(function);
        }

        void Click(ToolStripItem item)
        {
            OnWindow(() => { item.PerformClick(); return 0; });
        }

        /// <summary>
        /// Walks the main menu by item text, level by level, and returns the item at the end of the
        /// path. Each level is opened and closed on the UI thread before its sub-items are read. A
        /// text missing at any level throws from First.
        /// </summary>
        ToolStripItem MenuItem(params string[] path)
        {
            ToolStripItemCollection items = _window.MainMenuStrip.Items;
            ToolStripMenuItem item = null;
            foreach (string text in path)
            {
                item = items.OfType<ToolStripMenuItem>().First(i => i.Text == text);
                OnWindow(() => { item.ShowDropDown(); item.HideDropDown(); return 0; });
                items = item.DropDownItems;
            }
            return item;
        }

        /// <summary>
        /// Clicks the item and waits for the device's message of the kind sent, the acknowledgement.
        /// </summary>
        void ClickAndWaitFor(ToolStripItem item, iBaseMessage sent)
        {
            // The wait starts on a pool thread before the click, and the 200 ms pause lets it be
            // in place before the device can answer. Result blocks until the reply comes, and a
            // failed wait surfaces there as an exception.
            System.Threading.Tasks.Task<iBaseMessage> reply = System.Threading.Tasks.Task.Run(() => _main.WaitForResponse(sent.Id, sent.GetType(), Origin.Device));
            Thread.Sleep(200);
            Click(item);
            Assert.Equal(Origin.Device, ((BaseMessage)reply.Result).Origin);
        }

        ToolStripItem ContextItem(string text)
        {
            // Context menu of the analyzer tab page, with items matched by exact text.
            return ((TabPage)_window.Controls.Find("tabPage_Analyzer", true)[0]).ContextMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == text);
        }

        IPointList Points
        {
            // First curve of the data graph; callers read it through OnWindow.
            get { return ((ZedGraphControl)_window.Controls.Find("zedGraphControl_Data", true)[0]).GraphPane.CurveList[0].Points; }
        }

        /// <summary>
        /// A capture through the context menu's Start: the new points, in volts.
        /// </summary>
        double[] Capture()
        {
            // A capture appends 5120 points after those already plotted, so the count taken before
            // marks where the new ones start; e.g. with 5120 points shown, the new capture is
            // points 5120 to 10239.
            int before = OnWindow(() => Points.Count);
            Click(ContextItem("Start"));
            // The wait needs exactly 5120 new points within 15 seconds.
            Until(() => OnWindow(() => Points.Count) == before + 5120);
            return OnWindow(() => Enumerable.Range(before, 5120).Select(i => Points[i].Y).ToArray());
        }

        /// <summary>
        /// Clicks the item, answering the file dialog it opens with the path as a user would (the
        /// dialog starts in the path's folder, as Mono's dialog hangs making thumbnails elsewhere).
        /// </summary>
        void ClickWithFile(Form form, string dialogName, ToolStripItem item, Control button, string path)
        {
            // Everything runs in one UI call. The form's private dialog field, read by reflection,
            // is pointed at the test folder. The click opens a modal dialog whose message loop
            // keeps the timer ticking, and the call returns only after the dialog has closed.
            OnWindow(() =>
            {
                ((FileDialog)form.GetType().GetField(dialogName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).InitialDirectory = _folder;
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer() { Interval = 200 };
                timer.Tick += (sender, e) =>
                {
                    // Polled every 200 ms until Mono's file dialog form appears, taking the latest
                    // such form.
                    Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.GetType().Name == "DialogForm");
                    if (dialog != null)
                    {
                        // Disposed on first find, so the dialog is filled in only once.
                        timer.Dispose();
                        List<Control> controls = All(dialog).ToList();
                        // The file name box is the editable plain ComboBox; the exact type check
                        // excludes types derived from ComboBox.
                        controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                        // Posted rather than clicked directly, so the click runs after this tick
                        // returns; the button is whichever one reads Save or Open.
                        dialog.BeginInvoke(new Action(controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick));
                    }
                };
                timer.Start();
                // A menu item or a button opens the dialog; the button is used only when item is
                // null.
                if (item != null)
                {
                    item.PerformClick();
                }
                else
                {
                    ((Button)button).PerformClick();
                }
                return 0;
            });
        }

        static IEnumerable<Control> All(Control control)
        {
            // Every descendant control, depth first, each followed by its own descendants.
            return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(All(child)));
        }

        [Fact]
        public void StartPlotsTheCaptureOfTheConfiguredToneAndShowsItsRms()
        {
            Click(MenuItem("Configure", "Signal Generation Parameters", "Chirp"));
            OnWindow(() =>
            {
                Form chirp = Application.OpenForms.OfType<ConfigureChripParameters>().Single();
                NumericUpDown[] values = All(chirp).OfType<NumericUpDown>().ToArray();
                // The chirp form's number boxes by position: boxes 1 and 2 set to 4 and box 3 set
                // to 8, with box 0 left as it is.
                values[1].Value = values[2].Value = 4;
                values[3].Value = 8;
                All(chirp).OfType<Button>().First(b => b.Text == "Send").PerformClick();
                // The RMS box is cleared so the later wait sees the value written for this
                // capture, not an earlier one.
                _window.Controls.Find("textBox_RMS", true)[0].Text = "";
                return 0;
            });
            // Tone 4 (4 cycles in 512 samples), 8 * 64 counts of 3 V in 4096
            Assert.Equal(Enumerable.Range(0, 5120).Select(n => Math.Round(512 * Math.Sin(2 * Math.PI * 4 * (n % 512) / 512)) * 3 / 4096), Capture());
            // An amplitude of 512 counts gives 512 * 3 / 4096 = 0.375 V, and a sine's RMS is its
            // peak over root 2: 0.375 / 1.41421 = 0.2652 to four decimals.
            Until(() => OnWindow(() => _window.Controls.Find("textBox_RMS", true)[0].Text) == (0.375 / Math.Sqrt(2)).ToString("0.0000"));
        }

        [Fact]
        public void SaveGraphDataWritesThePointsThatLoadGraphDataReadsBack()
        {
            double[] captured = Capture();
            string saved = Path.Combine(_folder, "graph.txt");
            // The save writes every point in the graph, so the check skips to the last 5120 lines,
            // which are this capture's. Volts are turned back to counts, e.g. 0.375 V gives 0.375
            // * 4096 / 3 = 512.
            ClickWithFile(_window, "saveFileDialog_Text", ContextItem("Save Graph Data"), null, saved);
            // Written in ADC counts, as Load Graph Data reads and shows them
            Assert.Equal(captured.Select(y => Math.Round(y * 4096 / 3)), File.ReadAllLines(saved).Skip(OnWindow(() => Points.Count) - 5120).Select(double.Parse));

            // Loading replaces the graph with the file's values, so afterwards the whole curve,
            // from point 0, equals the file line by line.
            ClickWithFile(_window, "openFileDialog_Text", ContextItem("Load Graph Data"), null, saved);
            Assert.Equal(File.ReadAllLines(saved).Select(double.Parse), OnWindow(() => Enumerable.Range(0, Points.Count).Select(i => Points[i].Y).ToArray()));
            // Loaded points are counts already: saved again, the file is the same
            string again = Path.Combine(_folder, "again.txt");
            ClickWithFile(_window, "saveFileDialog_Text", ContextItem("Save Graph Data"), null, again);
            // Save, load and save again must give identical files; scaling the loaded counts a
            // second time would make them differ.
            Assert.Equal(File.ReadAllText(saved), File.ReadAllText(again));
        }

        [Fact]
        public void AWaveformFileIsFlashedThenSentBetweenStartAndStopWaveform()
        {
            // A triangle with period 256 running from -1500 up to 1500 and back, four periods in
            // 1024 samples, in integer arithmetic. For example, i = 0 gives 1500 - 128 * 1500 / 64
            // = -1500, i = 64 gives 0 and i = 128 gives 1500.
            short[] triangle = Enumerable.Range(0, 1024).Select(i => (short)(1500 - Math.Abs(i % 256 - 128) * 1500 / 64)).ToArray();
            string file = Path.Combine(_folder, "triangle.bin");
            // Written as raw 16-bit samples in the machine's byte order, two bytes each, 2048
            // bytes in all.
            File.WriteAllBytes(file, triangle.SelectMany(BitConverter.GetBytes).ToArray());

            ToolStripItem customWaveform = MenuItem("Configure", "Signal Generation Parameters", "Custom Waveform");
            // Posted, not invoked, because the click shows the flash dialog and the test must go
            // on while it is open.
            _window.BeginInvoke(new Action(customWaveform.PerformClick));
            Until(() => OnWindow(() => Application.OpenForms.OfType<WaveFormFlashDialog>().Any()));
            WaveFormFlashDialog flash = OnWindow(() => Application.OpenForms.OfType<WaveFormFlashDialog>().Single());
            ClickWithFile(flash, "openFileDialog", null, flash.Controls.Find("button_Browse", true)[0], file);
            OnWindow(() => { ((Button)flash.Controls.Find("button_BeginFlash", true)[0]).PerformClick(); return 0; });
            // Flashing goes on after the click, and success is judged by the status label's text.
            Until(() => OnWindow(() => flash.Controls.Find("label_Status", true)[0].Text) == "Waveform Flash Complete");
            OnWindow(() => { ((Button)flash.Controls.Find("button_Close", true)[0]).PerformClick(); return 0; });
            // The flashed analyzer reports its custom waveform mode
            Until(() => ChannelAnalyzer._DeviceMode == DeviceMode.Channel_Analyzer_Custom_Waveform);

            ClickAndWaitFor(MenuItem("Start", "Start Waveform"), new Diagnositc_Start_Waveform());
            // While the waveform runs, a capture's 5120 points are the 1024 samples repeated five
            // times, at 3 / 4096 V per count.
            Assert.Equal(Enumerable.Range(0, 5120).Select(n => triangle[n % 1024] * 3 / 4096.0), Capture());
            ClickAndWaitFor(MenuItem("Start", "Stop Waveform TX"), new Diagnositc_Stop_Waveform());
            // After stopping, the first captured point no longer equals the triangle's first
            // sample, -1500 * 3 / 4096 V.
            Assert.NotEqual(triangle[0] * 3 / 4096.0, Capture()[0]);
        }
    }
}
