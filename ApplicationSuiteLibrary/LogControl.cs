using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ApplicationSuiteLibrary
{
    /// <summary>
    /// Handle logging data to the display and to the logfile on a separate thread to
    /// ensure that every log entry gets written no matter how much was being written
    /// at the same time
    /// </summary>
    public class LogControl : UserControl
    {
        /// <summary>
        /// Shared by every LogControl in the process, so setting it stops the logger threads of all
        /// instances at once. Nothing here resets it, so controls created after it is set have
        /// threads that exit on their first wait.
        /// </summary>
        public static ManualResetEvent _KillLoggerEvent = new ManualResetEvent(false);
        // internal structure for logging to the display and log file
        protected class LogData
        {
            /// <summary>
            /// One queued entry: the full formatted text and its display color. Both argument
            /// orders are accepted.
            /// </summary>
            public LogData(string data, System.Drawing.Color color )
            {
                _Data = data;
                _Color = color;
            }

            public LogData(System.Drawing.Color color, string data)
            {
                _Data = data;
                _Color = color;
            }

            public string _Data;
            public System.Drawing.Color _Color;
        }

        /// <summary>
        /// The tab size to use calculating the other tabs.
        /// </summary>
        [Category( "Log Control Tabs" ), Description( "The tab size to use calculating the other tabs." )]
        public int TabSize
        {
            get { return tabSize; }
            set { tabSize = value; }
        }

        /// <summary>
        /// The first tab to be set.  The remaining are based off of this position.
        /// </summary>
        [Category( "Log Control Tabs" ), Description( "The first tab to be set.  The remaining are based off of this position." )]
        public int StartingTab
        {
            get { return startingTab; }
            set { startingTab = value; }
        }

        /// <summary>
        /// Get and set the tabs.
        /// </summary>
        [Browsable( false )]
        public int[] TabStops
        {
            get { return tabStops;  }
            set { tabStops = value;  }
        }

        /// <summary>
        /// The file to be used to when saving the log to a file.
        /// </summary>
        [Category( "Log Control" ), Description( "The file to be used to when saving the log to a file." )]
        public string LogFilename
        {
            get { return logFilename; }
            set { logFilename = value; }
        }

        /// <summary>
        /// The max number of lines to be displayed  on to the log file..
        /// </summary>
        [Category( "Log Control" ), Description( "The max number of lines to be displayed on to the log file.." )]
        public int DisplayMaxLines
        {
            get { return displayMaxLines; }
            set { displayMaxLines = value; }
        }

        /// <summary>
        /// The font to be used for logging.
        /// </summary>
        [Category( "Log Control" ), Description( "The font to be used for logging." )]
        public System.Drawing.Font TextFont
        {
            get { return textFont; }
            set { textFont = value; }
        }

        /// <summary>
        /// Log the data to the screen
        /// </summary>
        [Category( "Log Control" ), Description( "Log the data to the screen" )]
        [DefaultValue(true)]
        public bool LogToScreen
        {
            get { return logToScreen; }
            set { logToScreen = value; }
        }

        /// <summary>
        /// Log the data to the log file
        /// </summary>
        [Category( "Log Control" ), Description( "Log the data to the log file" )]
        [DefaultValue(false)]
        public bool LogToFile
        {
            get{ return logToFile; }
            set { logToFile = value; }
        }

        /// <summary>
        /// Set or retrieve the current paused state.
        /// When paused, the display will not be updated until the paused is reset
        /// </summary>
        [Browsable( false )]
        public bool DisplayPaused
        {
            get{ return displayPaused; }
            set { displayPaused = value; }
        }

        private bool _TabsSet;
        private bool _FileInitialized;
        private Queue<LogData>    _LogQueue;
        private System.Threading.AutoResetEvent _QueueEvent;
        /// <summary>
        /// Guards _LogQueue between Log callers and the logger thread.
        /// </summary>
        private object _QueueLock;
        private System.Threading.Thread    _LogThread;
        private TextBox _TextBoxOne, _TextBoxTwo;
        private Form _LocalForm;

        private int tabSize;
        private int startingTab;
        private int[] tabStops;
        private string logFilename;
        private int displayMaxLines;
        private System.Drawing.Font textFont;
        private bool logToScreen;
        private bool logToFile;
        private bool displayPaused;

        private System.Windows.Forms.RichTextBox richTextBox_Log;
        public System.Windows.Forms.ContextMenuStrip Log_ContextMenuStrip;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        public System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_EnableDisplay;
        public System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_EnableFile;
        public System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_ClearDisplay;
        public System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_SaveToFile;
        public System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_ResetLogFile;
        public System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_PauseDisplay;
        public System.Windows.Forms.ToolStripMenuItem changeDisplayMaxLinesToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem changeTabsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem changeFontToolStripMenuItem;
        private System.Windows.Forms.FontDialog fontDialog;

        /// <summary>
        /// Entries held while the display is paused. Access is guarded by _lock.
        /// </summary>
        protected List<LogData>   _SavedDisplayStrings = new List<LogData>();
        protected object _lock = new object();

        private System.ComponentModel.IContainer components = null;

        public LogControl()
        {
            // initialize the properties of the logger
            TabSize = 50;
            StartingTab = 140;
            // An empty name selects the default path at the first file write.
            this.LogFilename = "";
            this.DisplayMaxLines = 1000;
            this.TextFont = new Font("Arial", 8, FontStyle.Regular);
            LogToScreen = true;
            LogToFile = false;
            DisplayPaused = false;
            _TabsSet = false;
            _FileInitialized = false;

            // The controls must exist before the logger thread starts using them.
            InitializeComponent();

            this._LogQueue = new Queue<LogData>();
            this._QueueEvent = new System.Threading.AutoResetEvent( false );
            this._QueueLock = new object();

            this._LogThread = new System.Threading.Thread(new ThreadStart(LogQueueThread));
            // A background thread does not keep the process alive. The thread ends only through
            // _KillLoggerEvent or when the process exits.
            this._LogThread.IsBackground = true;
            this._LogThread.Name = "LogQueue Thread";
            this._LogThread.Start();
        }

        /// <summary>
        /// Add a line to the top of the context menu
        /// </summary>
        public void AddContextMenuSeperator()
        {
            ToolStripSeparator tspr = new ToolStripSeparator();
            // A unique name keeps separators from matching name lookups.
            tspr.Name = System.Guid.NewGuid().ToString();
            Log_ContextMenuStrip.Items.Add(tspr);
        }

        /// <summary>
        /// Insert a line of the context menu at the given location
        /// </summary>
        /// <param name="index">Row index where it is to be placed (zero based)</param>
        public void InsertContextMenuSeperator(int index = 0)
        {
            ToolStripSeparator tspr = new ToolStripSeparator();
            tspr.Name = System.Guid.NewGuid().ToString();
            Log_ContextMenuStrip.Items.Insert(index, tspr);
        }

        /// <summary>
        /// Insert a menu item at the specified index
        /// </summary>
        /// <param name="index">Row index to place the menu itel</param>
        /// <param name="text">Display tex tof the menu item</param>
        /// <returns>the ToolStripMenu</returns>
        public ToolStripMenuItem InsertContextMenuItem(int index, string text )
        {
            ToolStripMenuItem newMenuItem = new ToolStripMenuItem();
            newMenuItem.Text = text;
            // The name is the text with spaces turned to underscores, the form FindContextMenuItem
            // searches for. Items with the same text get the same name, and lookup returns the
            // first.
            newMenuItem.Name = text.Replace( ' ', '_' );
            newMenuItem.Size = ToolStripMenuItem_EnableDisplay.Size;

            Log_ContextMenuStrip.Items.Insert( index, newMenuItem );
            return newMenuItem;
        }

        /// <summary>
        /// Add a menu item to the bottom the context menu
        /// </summary>
        /// <param name="text">Display text of the menu item</param>
        /// <returns>the ToolStripMenu</returns>
        public ToolStripMenuItem AddContextMenuItem(string text )
        {
            ToolStripMenuItem newMenuItem = new ToolStripMenuItem();
            newMenuItem.Text = text;
            newMenuItem.Name = text.Replace( ' ', '_' );
            newMenuItem.Size = ToolStripMenuItem_EnableDisplay.Size;

            Log_ContextMenuStrip.Items.Add( newMenuItem );
            return newMenuItem;
        }

        /// <summary>
        /// Inserts a context menu item into the specfied line
        /// </summary>
        /// <param name="index">Index to insert the menu item</param>
        /// <param name="title">Display text of the menu item</param>
        /// <param name="checkOnClick">True to display a check to the left of the menu item</param>
        /// <param name="eventHandler">Event handler for the menu item click event</param>
        /// <param name="keys">Viral key codes that define a shortcut key for the menu item</param>
        /// <returns>The ToolStripMenu item created</returns>
        public ToolStripMenuItem AddContextMenuItem( int index, string title,
                                                    bool checkOnClick = false, 
                                                    EventHandler eventHandler = null, 
                                                    Keys keys = Keys.None )
        {
            ToolStripMenuItem newMenuItem = InsertContextMenuItem( index, title );
            newMenuItem.Size = ToolStripMenuItem_EnableDisplay.Size;
            newMenuItem.CheckOnClick = checkOnClick;
            newMenuItem.Checked = false;
            newMenuItem.ShortcutKeys = keys;
            newMenuItem.Click += eventHandler;
            newMenuItem.Name = title.Replace( ' ', '_' );
            return newMenuItem;
        }

        /// <summary>
        /// Find a ToolStripMenuItem by name
        /// </summary>
        /// <param name="name">Display name of the ToolStripMenuItem to find</param>
        /// <returns></returns>
        public ToolStripMenuItem FindContextMenuItem( string name )
        {
            ToolStripMenuItem item = null;
            string seekName = name.Replace(' ', '_' );
            // this should work intearting through the list
            ToolStripItem[] matches = Log_ContextMenuStrip.Items.Find( seekName, true );
            if( matches != null && matches.Length >= 1 )
            {
                // A match that is not a ToolStripMenuItem yields null.
                item = matches[0] as ToolStripMenuItem;
            }
          
            return item;
        }
    
        /// <summary>
        /// Set up the tab values based off the max tab size and the first tab position.
        /// </summary>
        /// <param name="startingTab">First Tab position.</param>
        /// <param name="tabSize"></param>
        /// <returns>int array of tab position values</returns>
        public int[] SetTabs(  int startingTab, int tabSize )
        {
            List<int> tabStops = new List<int>();
            // Stops run from startingTab in steps of tabSize, stopping below 1000. For example 140
            // and 50 give 140, 190, …, 990, which is 18 stops. A starting tab of 1000 or more
            // gives an empty array. A tabSize below 1 gives an empty array, and at most 32 stops,
            // the most a RichTextBox accepts, are returned.
            for( int xx = startingTab; tabSize > 0 && xx < 1000 && tabStops.Count < 32; xx += tabSize )
            {
                tabStops.Add( xx );
            }

            return tabStops.ToArray();
        }

        /// <summary>
        /// Goto the top of the log display
        /// </summary>
        public void GotoTop()
        {
            richTextBox_Log.SelectionStart = 0;
            richTextBox_Log.ScrollToCaret();
        }

        /// <summary>
        /// Goto the bottom of the log display.
        /// </summary>
        public void GotoBottom()
        {
            richTextBox_Log.SelectionStart = richTextBox_Log.Text.Length;
            richTextBox_Log.ScrollToCaret();
        }

        /// <summary>
        /// Thread used to read log entries from a queue that have been added from the main thread.
        /// </summary>
        private void LogQueueThread()
        {
            // Wait for new queue entries or the signal to exit.
            EventWaitHandle[] waitHandles = new EventWaitHandle[]
                {
                    _QueueEvent,
                    _KillLoggerEvent,
                };

            // wait for the thread to be created before reading from the queue
            while( !this.IsHandleCreated && !this.IsDisposed )
            {
                // Display relies on InvokeRequired and BeginInvoke, which need a window handle.
                // Entries queued before the handle exists wait in the queue until then.
                System.Threading.Thread.Sleep( 10 );
            }

            // read log entries from the queue and write them to the
            // log file and to the fialbox.  Continue until the thread has been signaled to die.
            while( WaitHandle.WaitAny( waitHandles ) == 0 )
            {
                // An AutoResetEvent set several times before the thread wakes releases only one
                // wait, so this inner loop drains the queue until it is empty rather than handling
                // one entry per signal.
                LogData logData;
                do
                {
                    logData = null;
                    lock( _QueueLock ) // lock the queue while reading.
                    {
                        // The lock is held only for the dequeue. File and display work happen
                        // outside it, so Log callers never wait on disk I/O or the UI.
                        if( _LogQueue.Count > 0 )
                            logData = _LogQueue.Dequeue(); // grab the first entry and process it
                    }

                    // if we found a queue entry, log it to the display and the log file
                    if( logData != null )
                    {
                        LogTextToFile( logData._Data );
                        // From this thread Display only posts the work to the UI thread and
                        // returns. Entries are therefore shown in the order they were posted,
                        // after they were written to the file.
                        Display( logData._Color, logData._Data );
                        // The 10 ms pause applies to every entry, so draining takes at least that
                        // long per entry: 1000 queued entries need 10 seconds or more.
                        Thread.Sleep( 10 ); // little break because lots of logging log the surface in the log panel.
                    }
                }
                while( logData != null );
            }
        }

        /// <summary>
        /// Log the text to the logfile
        /// </summary>
        /// <param name="text">Data to log</param>
        private void LogTextToFile( string text )
        {
            if( LogToFile == true )
            {
                if( _FileInitialized == false )
                {
                    // A null name or one shorter than 3 characters falls back to Logfile.log in a
                    // folder named after the product under the user's Documents folder.
                    if( LogFilename == null || LogFilename.Length < 3 )
                    {
                        string directory = Environment.GetFolderPath( Environment.SpecialFolder.Personal );
                        string app = Application.ProductName;
                        string path = string.Format( "{0}\\{1}", directory, app );
                        LogFilename = path + "\\Logfile.log";
                    }

                    // build the path if needed
                    string logDirectory = Path.GetDirectoryName( LogFilename );
                    if( Directory.Exists( logDirectory ) == false )
                    {
                        Directory.CreateDirectory( logDirectory );
                    }

                    // This flag is never cleared here, so the directory is checked only once. A
                    // LogFilename set after the first file write is used without creating its
                    // directory.
                    _FileInitialized = true;
                }

                // The file is opened and closed for each entry, so every entry is on disk once its
                // using block ends.
                FileInfo theLogFile = new FileInfo( LogFilename );

                try
                {
                    // Continuation lines are tab-indented and entries are separated by a blank
                    // line. For example "a\r\nb\r\n" trims to "a\r\nb", loses "\n" to give "a\rb",
                    // and is written as "a\r\n\tb\r\n\r\n".
                    string writeString = text.TrimEnd( '\r', '\n' ).Replace( "\n", "" ).Replace( "\r", "\r\n\t" ) + "\r\n\r\n";
                    if( theLogFile.Exists == false )
                    {
                        using( StreamWriter sw = theLogFile.CreateText() )
                        {
                            sw.Write( writeString );
                        }
                    }
                    else
                    {
                        using( StreamWriter sw = theLogFile.AppendText() )
                        {
                            sw.Write( writeString + "\n" );
                        }
                    }
                }
                catch( Exception ex )
                {
                    // A failed write is reported only to debug output. The entry is lost from the
                    // file but still goes on to the display.
                    System.Diagnostics.Debug.WriteLine( "Exception: " + ex.Message );
                }
            }
        }

        /// <summary>
        /// Check to see if this form is being acccessed from th UI thread.  Fix it if not.
        /// </summary>
        /// <param name="color"></param>
        /// <param name="msg"></param>
        private delegate void DisplayDelegate( Color color, string msg );

        /// <summary>
        /// Display the string in the display richtextbox.  Method is thread safe since
        /// it will block until complete.
        /// </summary>
        /// <param name="color">Text color to use for the given text</param>
        /// <param name="text">the text to display</param>
        private void Display( Color color, string text )
        {
            // A closed window's log has no handle left to post to; the entry is only in the
            // log file then.
            if( !IsHandleCreated )
            {
                return;
            }
            if( InvokeRequired )
            {
                // BeginInvoke returns at once and the call runs again on the UI thread, where the
                // else branch does the work.
                BeginInvoke( new DisplayDelegate( Display ), new object[] { color, text } );
            }
            else
            {
                if( LogToScreen == true )
                {
                    // Lines break on "\n", which the RichTextBox of every runtime takes (Mono's
                    // does not break on a lone "\r"). For example "a\r\nb\n" becomes "a\rb",
                    // then "a\n\tb\n".
                    string writeString = text.TrimEnd('\r', '\n' ).Replace("\n", "" ).Replace( "\r", "\n\t") + "\n";

                    // if the display is paused, store the log entry for later display and return
                    if( DisplayPaused == true )
                    {
                        // While paused, entries are kept already formatted with their colors. They
                        // are written out by the first Display call after the pause ends.
                        lock( _lock )
                        {
                            _SavedDisplayStrings.Add(new LogData(writeString, color));
                        }
                        return;
                    }

                    lock( _lock )
                    {
                        // check to see if we need to trim the display to remain below the max
                        // line number
                        int lines = richTextBox_Log.Lines.Length;
                        // When the paused backlog alone exceeds the limit, the box is emptied and
                        // only the newest entries are kept. With a limit of 1000 and 1200 saved,
                        // the oldest 200 are dropped.
                        if( _SavedDisplayStrings.Count > DisplayMaxLines )
                        {
                            richTextBox_Log.Clear();
                            int removeLines = _SavedDisplayStrings.Count - DisplayMaxLines;
                            _SavedDisplayStrings.RemoveRange( 0, removeLines );
                            lines = 0;
                        }

                        // This trims the oldest lines so that the existing lines plus the backlog
                        // fit. With 900 lines, 300 saved and a limit of 1000, everything up to the
                        // start of line 200 is removed.
                        if( lines + _SavedDisplayStrings.Count > DisplayMaxLines )
                        {
                            int removeLines = lines + _SavedDisplayStrings.Count - DisplayMaxLines;
                            richTextBox_Log.Select( 0, richTextBox_Log.GetFirstCharIndexFromLine( removeLines ) );
                            // The box is writable only for this deletion and is set back to
                            // read-only right after, so users can never edit the log.
                            richTextBox_Log.ReadOnly = false;
                            richTextBox_Log.SelectedText = "";
                            richTextBox_Log.ReadOnly = true;
                        }

                        // Each saved entry is written with its own color, in arrival order.
                        foreach( LogData stored in _SavedDisplayStrings )
                        {
                            richTextBox_Log.Select( richTextBox_Log.TextLength, 0 );
                            richTextBox_Log.SelectionColor = stored._Color;
                            richTextBox_Log.SelectedText = stored._Data;
                        }

                        _SavedDisplayStrings.Clear();

                        // This counts the entry about to be appended, so a full box loses its
                        // oldest line first.
                        lines++;
                        if( lines > DisplayMaxLines )
                        {
                            richTextBox_Log.Select( 0, richTextBox_Log.GetFirstCharIndexFromLine( lines - DisplayMaxLines ) );
                            richTextBox_Log.ReadOnly = false;
                            richTextBox_Log.SelectedText = "";
                            richTextBox_Log.ReadOnly = true;
                        }

                        // Tab stops are worked out once, on the first displayed entry, because
                        // measuring the timestamp needs TextFont. Later changes come only through
                        // the tab and font menu handlers.
                        if( _TabsSet == false )
                        {
                            // Tab stops set by the caller take precedence over TabSize and
                            // StartingTab.
                            if( TabStops == null || TabStops.Length == 0 )
                            {
                                if( TabSize == 0 )
                                {
                                    TabSize = 50;
                                }

                                if( StartingTab == 0 )
                                {
                                    string test = string.Format( "{0:yyyy-MM-dd HH:mm:ss.ffff}:", DateTime.Now );
                                    Size tsize = TextRenderer.MeasureText( test, TextFont );
                                    // A zero starting tab becomes the pixel width of a sample
                                    // timestamp plus 3. The message column then starts just past
                                    // the timestamp.
                                    StartingTab = tsize.Width + 3;
                                }

                                TabStops = SetTabs( StartingTab, TabSize );
                            }

                            _TabsSet = true;
                        }

                        // The caret moves to the end first so the color, font and tabs apply only
                        // to the appended text.
                        richTextBox_Log.SelectionStart = richTextBox_Log.Text.Length;
                        richTextBox_Log.SelectionColor = color;
                        richTextBox_Log.SelectionFont = TextFont;
                        richTextBox_Log.SelectionTabs = TabStops;
                        richTextBox_Log.AppendText( writeString );
                        richTextBox_Log.ScrollToCaret();
                    }
                }
            }
        }

        /// <summary>
        /// Log the message with the datetime stamp to the log display.
        /// Method is thread safe since it just stores the string methods and returns
        /// immediately.
        /// </summary>
        /// <param name="dt">DateTime of log entry</param>
        /// <param name="msg">Message to be logged</param>
        /// <param name="color">Color of text to display</param>
        public void Log( DateTime dt, string msg, System.Drawing.Color color )
        {
            string tmp = msg.ToString().Trim();

            // Build the log string and store it in a queue to be read from
            // another thread since this thread (UI) could be frozen or locked or
            // blocked while debugging in VisualStudio
            StringBuilder sb = new StringBuilder();
            // The timestamp has four fractional digits and is followed by a colon and a tab. The
            // tab moves the message to the first tab stop.
            sb.AppendFormat( "{0:yyyy-MM-dd HH:mm:ss.ffff}:\t{1}", dt, msg );

            // Queue the work item and signal the waiting thread.
            lock( _QueueLock )
            {
                // Callers only enqueue here. All file and control work happens on the logger
                // thread, so Log never touches the control from the caller's thread.
                _LogQueue.Enqueue( new LogData( color, sb.ToString() ) );
            }

            // set the event so it will wake up the logger queue thread to read
            // this log entry and process it
            _QueueEvent.Set();
        }

        /// <summary>
        /// Log the string to the log display port.  All other Log entries call into this one.
        /// Thread safe for UI thread and background threads.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="color"></param>
        public void Log( string msg, System.Drawing.Color color )
        {
            Log( System.DateTime.Now, msg, color );
        }

        /// <summary>
        /// Log the string to the log display port.  All other Log entries call into this one.
        /// Thread safe for UI thread and background threads.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="color"></param>
        public void Log( System.Drawing.Color color, string msg )
        {
            Log( System.DateTime.Now, msg, color );
        }

        /// <summary>
        /// Log the string to the log display port.  All other Log entries call into this one.
        /// Thread safe for UI thread and background threads.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="color"></param>
        public void Log( System.Drawing.Color color, string msg, params object[] data )
        {
            // string.Format throws on a malformed format string. It does so in the caller's
            // thread, before anything is queued.
            string message = string.Format( msg, data );
            Log( System.DateTime.Now, message, color );
        }

        /// <summary>
        /// Log message to the log display port.  Datetime will be current datetime when
        /// it is logged.
        /// Thread safe for UI thread and background threads.
        /// </summary>
        /// <param name="msg"></param>
        public void Log( string msg )
        {
            Log( System.DateTime.Now, msg, Color.Black );
        }

        /// <summary>
        /// Log message to the log display port.  Datetime will be current datetime when
        /// it is logged.
        /// Thread safe for UI thread and background threads.
        /// </summary>
        /// <param name="msg"></param>
        public void Log( string msg, params object[] data )
        {
            string message = string.Format( msg, data );
            Log( System.DateTime.Now, message, Color.Black );
        }

        /// <summary>
        /// Log the string to the log display port at the given given DateTime.
        /// Thread safe for UI thread and background threads.
        /// </summary>
        /// <param name="dt">Date/time</param>
        /// <param name="msg">Message to log</param>
        public void Log( System.DateTime dt, string msg )
        {
            Log( dt, msg, Color.Black );
        }

        /// <summary>
        /// Log the string (with a format) to the log display port at the given given date/time
        /// Thread safe for UI thread and background threads.
        /// </summary>
        /// <param name="dt">Date/time</param>
        /// <param name="msg">Message to log</param>
        /// <param name="data"></param>
        public void Log( System.DateTime dt, string msg, params object[] data )
        {
            string message = string.Format( msg, data );
            Log( dt, message, Color.Black );
        }

        /// <summary>
        /// Handle clearing the display for the logging pane
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToolStripMenuItem_ClearDisplay_Click( object sender, EventArgs e )
        {
            lock( _lock )
            {
                // Only the box is cleared. Entries saved during a pause stay and appear later. The
                // confirmation below arrives through the queue like any other entry.
                richTextBox_Log.Text = "";
            }

            Log( "Log Panel Cleared" );
        }

        /// <summary>
        /// Handle deleting the current log file so that a new one will be createad
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToolStripMenuItem_ResetLogFile_Click( object sender, EventArgs e )
        {
            try
            {
                // remove the file for the log file
                FileInfo fi = new FileInfo( LogFilename );
                // With the file gone, the next file write creates a fresh one through CreateText.
                // An empty LogFilename, which it stays until the first file write, makes FileInfo
                // throw, and that is reported in the message box.
                fi.Delete();
            }
            catch( Exception ex )
            {
               MessageBox.Show( string.Format( "Unable to delete the log file: {0} - {1}", LogFilename, ex.Message ) );
            }

            Log( "Log File Reset" );
        }

        /// <summary>
        /// Handle disabling the diplay.  It will disable the display on a timer
        /// delay so that the meger message will get displayed before the diplay
        /// goes away.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToolStripMenuItem_EnableDisplay_Click( object sender, EventArgs e )
        {
            if( ToolStripMenuItem_EnableDisplay.Checked == false )
            {
                // The message is queued first and the flag is cleared 100 ms later on another
                // thread, giving the logger thread time to show it.
                Log( "Log Panel Disabled" );

                Thread enableThread = new Thread( () => DisableDisplay() );
                enableThread.Start();
            }
            else
            {
                {
                    // Enabling takes effect at once, so the confirmation below is displayed.
                    LogToScreen = ToolStripMenuItem_EnableDisplay.Checked;
                }

                Log( "Log Panel Enabled" );
            }
        }

        /// <summary>
        /// Method used by the menu item display to actully disable the
        /// diplay after a short delay.
        /// </summary>
        private void DisableDisplay()
        {
            System.Threading.Thread.Sleep( 100 );
            LogToScreen = false;
        }
        
        /// <summary>
        /// Toggle the state of loggin to file.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToolStripMenuItem_EnableFile_Click( object sender, EventArgs e )
        {
            LogToFile = ToolStripMenuItem_EnableFile.Checked;
            Log( "Logging to File Enabled" );
        }

        /// <summary>
        /// Save the log to a specified file - .log or .rtf
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToolStripMenuItem_SaveToFile_Click( object sender, EventArgs e )
        {
            if( saveFileDialog.ShowDialog( this ) == DialogResult.OK )
            {
                lock( _lock )
                {
                    string ext = Path.GetExtension( saveFileDialog.FileName );
                    if( ext.ToLower() == ".rtf" )
                    {
                        richTextBox_Log.SaveFile( saveFileDialog.FileName, RichTextBoxStreamType.RichText );
                    }
                    else
                    {
                        richTextBox_Log.SaveFile( saveFileDialog.FileName, RichTextBoxStreamType.PlainText );
                    }
                }
            }
        }

        /// <summary>
        /// Pause or Restart displaying the log data to the logpanel display
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToolStripMenuItem_PauseDisplay_Click( object sender, EventArgs e )
        {
            if( ToolStripMenuItem_PauseDisplay.Checked == true )
            {
                Log( "Log display Paused" );

                // Pausing is delayed by 100 ms the same way, so the pause message can reach the
                // screen before entries start being held back.
                Thread pauseThread = new Thread( () =>DisableLog() );
                pauseThread.Start();
            }
            else
            {
                Log( "Log Display Resumed" );
                // Clearing the flag lets the next displayed entry flush everything saved during
                // the pause.
                DisplayPaused = ToolStripMenuItem_PauseDisplay.Checked;
            }
        }

        private void DisableLog()
        {
            System.Threading.Thread.Sleep( 100 );
            DisplayPaused = true;
        }

        private void changeDisplayMaxLinesToolStripMenuItem_Click( object sender, EventArgs e )
        {
            // Only one settings dialog is open at a time. Both dialogs share _LocalForm and
            // _TextBoxOne, so opening one closes the other.
            if( _LocalForm != null )
            {
                _LocalForm.Close();
                _LocalForm.Dispose();
                _LocalForm = null;
            }

            _LocalForm = new Form();
            _LocalForm.Size = new Size( 200, 135 );
            _LocalForm.MaximumSize = _LocalForm.Size;
            _LocalForm.MinimumSize = _LocalForm.Size;
            _LocalForm.Text = "Set Maximum Display Lines";
            _LocalForm.ControlBox = false;

            Label l1 = new Label();
            l1.Name = "maxLineLabel";
            l1.AutoSize = true;
            l1.Text = "Max number of display lines:";
            l1.Location = new Point( 10, 10 );

            _TextBoxOne = new TextBox();
            _TextBoxOne.Name = "maxnumber";
            _TextBoxOne.Text = this.DisplayMaxLines.ToString();
            _TextBoxOne.Size = new Size( 50, 10 );
            _TextBoxOne.Location = new Point( 10, 30 );

            Button myOKButton = new Button();
            myOKButton.Name = "Ok";
            myOKButton.Text = "OK";
            myOKButton.Size = new Size( 75, 25 );
            myOKButton.Location = new Point( 10, 60 );

            Button myCancelButton = new Button();
            myCancelButton.Name = "cancel";
            myCancelButton.Text = "Cancel";
            myCancelButton.Size = new Size( 75, 25 );
            myCancelButton.Location = new Point( 90, 60 );

            _LocalForm.Controls.Add( l1 );
            _LocalForm.Controls.Add( _TextBoxOne );
            _LocalForm.Controls.Add( myOKButton );
            _LocalForm.Controls.Add( myCancelButton );

            myOKButton.Click += new EventHandler( okButton_Click );
            myCancelButton.Click += new EventHandler( cancelButton_Click );

            // Shown modeless, so logging continues while the dialog is open.
            _LocalForm.Show();
        }

        private void cancelButton_Click( object sender, EventArgs e )
        {
            _LocalForm.Close();
            _LocalForm.Dispose();
            _LocalForm = null;
        }

        private void okButton_Click( object sender, EventArgs e )
        {
            string test = _TextBoxOne.Text;
            int value = 0;
            // Text that does not parse leaves the limit unchanged. The dialog closes either way.
            if( Int32.TryParse( test, out value ) )
            {
                this.DisplayMaxLines = value;
                Log( string.Format( "Max Display Lines changed to {0}", this.DisplayMaxLines ) );
            }

            _LocalForm.Close();
            _LocalForm.Dispose();
            _LocalForm = null;
        }

        private void changeTabsToolStripMenuItem_Click( object sender, EventArgs e )
        {
            if( _LocalForm != null )
            {
                _LocalForm.Close();
                _LocalForm.Dispose();
                _LocalForm = null;
            }

            _LocalForm = new Form();
            _LocalForm.Size = new Size( 200, 180 );
            _LocalForm.MaximumSize = _LocalForm.Size;
            _LocalForm.MinimumSize = _LocalForm.Size;
            _LocalForm.Text = "Change Tab Setings";
            _LocalForm.ControlBox = false;

            Label lOne = new Label();
            lOne.Name = "firstTabLabel";
            lOne.AutoSize = true;
            lOne.Text = "First Tab Position";
            lOne.Location = new Point( 10, 10 );

            _TextBoxOne = new TextBox();
            _TextBoxOne.Name = "firsttab";
            _TextBoxOne.Text = this.startingTab.ToString();
            _TextBoxOne.Size = new Size( 50, 10 );
            _TextBoxOne.Location = new Point( 10, 30 );

            Label L2 = new Label();
            L2.Name = "secondTabLabel";
            L2.AutoSize = true;
            L2.Text = "Tab Intervals";
            L2.Location = new Point( 10, 60 );

            _TextBoxTwo = new TextBox();
            _TextBoxTwo.Name = "tabintervals";
            _TextBoxTwo.Text = this.tabSize.ToString();
            _TextBoxTwo.Size = new Size( 50, 10 );
            _TextBoxTwo.Location = new Point( 10, 80 );

            Button myOKButton = new Button();
            myOKButton.Name = "Ok";
            myOKButton.Text = "OK";
            myOKButton.Size = new Size( 75, 25 );
            myOKButton.Location = new Point( 10, 110 );

            Button myCancelButton = new Button();
            myCancelButton.Name = "cancel";
            myCancelButton.Text = "Cancel";
            myCancelButton.Size = new Size( 75, 25 );
            myCancelButton.Location = new Point( 90, 110 );

            _LocalForm.Controls.Add( lOne );
            _LocalForm.Controls.Add( _TextBoxOne );
            _LocalForm.Controls.Add( L2 );
            _LocalForm.Controls.Add( _TextBoxTwo );
            _LocalForm.Controls.Add( myOKButton );
            _LocalForm.Controls.Add( myCancelButton );

            myOKButton.Click += new EventHandler( okButton_Click_Tabs );
            myCancelButton.Click += new EventHandler( cancelButton_Click );

            _LocalForm.Show();
        }

        private void okButton_Click_Tabs( object sender, EventArgs e )
        {
            string test = _TextBoxOne.Text;
            int value = 0;
            if( Int32.TryParse( test, out value ) )
            {
                this.StartingTab = value;
            }

            test = _TextBoxTwo.Text;
            if( Int32.TryParse( test, out value ) )
            {
                this.TabSize = value;
            }

            lock( _lock )
            {
                // These zero defaults match the ones Display applies on first use.
                if( TabSize == 0 )
                {
                    TabSize = 50;
                }

                if( StartingTab == 0 )
                {
                    string temp = string.Format( "{0:yyyy-MM-dd HH:mm:ss.ffff}:", DateTime.Now );
                    Size tsize = TextRenderer.MeasureText( temp, TextFont );
                    StartingTab = tsize.Width + 3;
                }

                TabStops = SetTabs( this.StartingTab, this.TabSize );
                // Selecting all text applies the new stops to lines already shown, not only to new
                // ones.
                richTextBox_Log.SelectAll();
                richTextBox_Log.SelectionTabs = null;
                richTextBox_Log.SelectionTabs = TabStops;
            }

            Log( string.Format( "Tab Stops Changed: Starting Tab= {0}  Tab Size= {1}", this.StartingTab, this.TabSize ) );

            _LocalForm.Close();
            _LocalForm.Dispose();
            _LocalForm = null;
        }

        private void changeFontToolStripMenuItem_Click( object sender, EventArgs e )
        {
            // The dialog opens at the current font.
            fontDialog.Font = TextFont;

            // show the dialog again after an error until a font is applied or the dialog is cancelled
            while( true )
            {
                try
                {
                    if( fontDialog.ShowDialog( this ) != DialogResult.OK )
                    {
                        return;
                    }

                    lock( _lock )
                    {
                        Font myFont = fontDialog.Font;
                        this.TextFont = fontDialog.Font;

                        string temp = string.Format( "{0:yyyy-MM-dd HH:mm:ss.ffff}:", DateTime.Now );
                        Size tsize = TextRenderer.MeasureText( temp, TextFont );
                        // The starting tab is always recomputed from the new font, replacing any
                        // value set through the tab dialog. The tab size is kept.
                        StartingTab = tsize.Width + 3;
                        TabStops = SetTabs( this.StartingTab, this.TabSize );
                        richTextBox_Log.SelectAll();
                        richTextBox_Log.SelectionFont = myFont;
                        richTextBox_Log.SelectionTabs = null;
                        richTextBox_Log.SelectionTabs = TabStops;

                        Log( string.Format( "Changed Font to: {0} {1} pt", TextFont.Name, TextFont.Size ) );
                        return;
                    }
                }
                catch( Exception ex )
                {
                    // After an error the loop shows the dialog again.
                    MessageBox.Show( this, "Error: " + ex.Message, "Error Selecting Font", MessageBoxButtons.OK, MessageBoxIcon.Error );
                }
            }
        }

        /// <summary>
        /// Check boxes aren't symetrical because the choices are mutually exclusive
        /// so don''t allow both ways to be setable.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToolStripMenuItem_EnableDisplay_CheckedChanged( object sender, EventArgs e )
        {
            // CheckedChanged also fires when Checked is set in code, so the property follows the
            // menu item in every case.
            LogToScreen = ToolStripMenuItem_EnableDisplay.Checked;
        }

        private void ToolStripMenuItem_EnableFile_CheckedChanged( object sender, EventArgs e )
        {
            LogToFile = ToolStripMenuItem_EnableFile.Checked;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.richTextBox_Log = new System.Windows.Forms.RichTextBox();
            this.Log_ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip( this.components );
            this.ToolStripMenuItem_EnableDisplay = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_ClearDisplay = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_PauseDisplay = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItem_EnableFile = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_ResetLogFile = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_SaveToFile = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.changeDisplayMaxLinesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.changeTabsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.changeFontToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.fontDialog = new System.Windows.Forms.FontDialog();
            this.Log_ContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // richTextBox_Log
            // 
            this.richTextBox_Log.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.richTextBox_Log.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBox_Log.ContextMenuStrip = this.Log_ContextMenuStrip;
            this.richTextBox_Log.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox_Log.Location = new System.Drawing.Point( 0, 0 );
            this.richTextBox_Log.Name = "richTextBox_Log";
            this.richTextBox_Log.ReadOnly = true;
            this.richTextBox_Log.Size = new System.Drawing.Size( 340, 314 );
            this.richTextBox_Log.TabIndex = 0;
            this.richTextBox_Log.TabStop = false;
            this.richTextBox_Log.Text = "";
            // 
            // Log_ContextMenuStrip
            // 
            this.Log_ContextMenuStrip.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.Log_ContextMenuStrip.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItem_EnableDisplay,
            this.ToolStripMenuItem_PauseDisplay,
            this.ToolStripMenuItem_ClearDisplay,
            this.toolStripSeparator1,
            this.ToolStripMenuItem_EnableFile,
            this.ToolStripMenuItem_ResetLogFile,
            this.ToolStripMenuItem_SaveToFile,
            this.toolStripSeparator2,
            this.changeDisplayMaxLinesToolStripMenuItem,
            this.changeTabsToolStripMenuItem,
            this.changeFontToolStripMenuItem} );
            this.Log_ContextMenuStrip.Name = "Log_ContextMenuStrip";
            this.Log_ContextMenuStrip.Size = new System.Drawing.Size( 228, 236 );
            // 
            // ToolStripMenuItem_EnableDisplay
            // 
            this.ToolStripMenuItem_EnableDisplay.Checked = true;
            this.ToolStripMenuItem_EnableDisplay.CheckOnClick = true;
            this.ToolStripMenuItem_EnableDisplay.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ToolStripMenuItem_EnableDisplay.Name = "ToolStripMenuItem_EnableDisplay";
            this.ToolStripMenuItem_EnableDisplay.ShortcutKeys = ( (System.Windows.Forms.Keys)( ( System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.E ) ) );
            this.ToolStripMenuItem_EnableDisplay.Size = new System.Drawing.Size( 227, 22 );
            this.ToolStripMenuItem_EnableDisplay.Text = "Enable Log Panel";
            this.ToolStripMenuItem_EnableDisplay.CheckedChanged += new System.EventHandler( this.ToolStripMenuItem_EnableDisplay_CheckedChanged );
            this.ToolStripMenuItem_EnableDisplay.Click += new System.EventHandler( this.ToolStripMenuItem_EnableDisplay_Click );
            // 
            // ToolStripMenuItem_ClearDisplay
            // 
            this.ToolStripMenuItem_ClearDisplay.Name = "ToolStripMenuItem_ClearDisplay";
            this.ToolStripMenuItem_ClearDisplay.ShortcutKeys = ( (System.Windows.Forms.Keys)( ( System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.C ) ) );
            this.ToolStripMenuItem_ClearDisplay.Size = new System.Drawing.Size( 227, 22 );
            this.ToolStripMenuItem_ClearDisplay.Text = "Clear Log Panel";
            this.ToolStripMenuItem_ClearDisplay.Click += new System.EventHandler( this.ToolStripMenuItem_ClearDisplay_Click );
            // 
            // ToolStripMenuItem_PauseDisplay
            // 
            this.ToolStripMenuItem_PauseDisplay.CheckOnClick = true;
            this.ToolStripMenuItem_PauseDisplay.Name = "ToolStripMenuItem_PauseDisplay";
            this.ToolStripMenuItem_PauseDisplay.ShortcutKeys = ( (System.Windows.Forms.Keys)( ( System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.P ) ) );
            this.ToolStripMenuItem_PauseDisplay.Size = new System.Drawing.Size( 227, 22 );
            this.ToolStripMenuItem_PauseDisplay.Text = "Pause Log Panel";
            this.ToolStripMenuItem_PauseDisplay.Click += new System.EventHandler( this.ToolStripMenuItem_PauseDisplay_Click );
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size( 224, 6 );
            // 
            // ToolStripMenuItem_EnableFile
            // 
            this.ToolStripMenuItem_EnableFile.CheckOnClick = true;
            this.ToolStripMenuItem_EnableFile.Name = "ToolStripMenuItem_EnableFile";
            this.ToolStripMenuItem_EnableFile.ShortcutKeys = ( (System.Windows.Forms.Keys)( ( System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.L ) ) );
            this.ToolStripMenuItem_EnableFile.Size = new System.Drawing.Size( 227, 22 );
            this.ToolStripMenuItem_EnableFile.Text = "Enable Logging to File";
            this.ToolStripMenuItem_EnableFile.CheckedChanged += new System.EventHandler( this.ToolStripMenuItem_EnableFile_CheckedChanged );
            this.ToolStripMenuItem_EnableFile.Click += new System.EventHandler( this.ToolStripMenuItem_EnableFile_Click );
            // 
            // ToolStripMenuItem_ResetLogFile
            // 
            this.ToolStripMenuItem_ResetLogFile.Name = "ToolStripMenuItem_ResetLogFile";
            this.ToolStripMenuItem_ResetLogFile.ShortcutKeys = ( (System.Windows.Forms.Keys)( ( System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.R ) ) );
            this.ToolStripMenuItem_ResetLogFile.Size = new System.Drawing.Size( 227, 22 );
            this.ToolStripMenuItem_ResetLogFile.Text = "Reset Log File";
            this.ToolStripMenuItem_ResetLogFile.Click += new System.EventHandler( this.ToolStripMenuItem_ResetLogFile_Click );
            // 
            // ToolStripMenuItem_SaveToFile
            // 
            this.ToolStripMenuItem_SaveToFile.Name = "ToolStripMenuItem_SaveToFile";
            this.ToolStripMenuItem_SaveToFile.ShortcutKeys = ( (System.Windows.Forms.Keys)( ( System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.S ) ) );
            this.ToolStripMenuItem_SaveToFile.Size = new System.Drawing.Size( 227, 22 );
            this.ToolStripMenuItem_SaveToFile.Text = "Save Log to File";
            this.ToolStripMenuItem_SaveToFile.Click += new System.EventHandler( this.ToolStripMenuItem_SaveToFile_Click );
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size( 224, 6 );
            // 
            // changeDisplayMaxLinesToolStripMenuItem
            // 
            this.changeDisplayMaxLinesToolStripMenuItem.Name = "changeDisplayMaxLinesToolStripMenuItem";
            this.changeDisplayMaxLinesToolStripMenuItem.Size = new System.Drawing.Size( 227, 22 );
            this.changeDisplayMaxLinesToolStripMenuItem.Text = "Change Display Max Lines";
            this.changeDisplayMaxLinesToolStripMenuItem.Click += new System.EventHandler( this.changeDisplayMaxLinesToolStripMenuItem_Click );
            // 
            // changeTabsToolStripMenuItem
            // 
            this.changeTabsToolStripMenuItem.Name = "changeTabsToolStripMenuItem";
            this.changeTabsToolStripMenuItem.Size = new System.Drawing.Size( 227, 22 );
            this.changeTabsToolStripMenuItem.Text = "Change Tabs";
            this.changeTabsToolStripMenuItem.Click += new System.EventHandler( this.changeTabsToolStripMenuItem_Click );
            // 
            // changeFontToolStripMenuItem
            // 
            this.changeFontToolStripMenuItem.Name = "changeFontToolStripMenuItem";
            this.changeFontToolStripMenuItem.Size = new System.Drawing.Size( 227, 22 );
            this.changeFontToolStripMenuItem.Text = "Change Font";
            this.changeFontToolStripMenuItem.Click += new System.EventHandler( this.changeFontToolStripMenuItem_Click );
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "rtf";
            this.saveFileDialog.Filter = "Word Files|*.rtf|Text Files|*.txt|Log Files|*.log|All Files|*.*";
            this.saveFileDialog.RestoreDirectory = true;
            this.saveFileDialog.SupportMultiDottedExtensions = true;
            this.saveFileDialog.Title = "Save Log to File";
            // 
            // fontDialog
            // 
            this.fontDialog.FontMustExist = true;
            this.fontDialog.ShowEffects = false;
            // 
            // LogControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.richTextBox_Log );
            this.Name = "LogControl";
            this.Size = new System.Drawing.Size( 340, 314 );
            this.Log_ContextMenuStrip.ResumeLayout( false );
            this.ResumeLayout( false );
        }
    }
}
