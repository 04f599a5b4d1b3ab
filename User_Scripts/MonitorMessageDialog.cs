/*
 * Subscribes to the script's send and receive queues while the window is open and adds one list
 * line per message. Each line holds the time, the direction and the message's first line, and
 * keeps the full text in the item's Tag. Choosing a line shows that full text below the list.
 * Clear empties both.
 */
using System;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using Scripts;

namespace User_Scripts
{
    /// <summary>
    /// Lists each message the script's queues send and receive while it is open, one line each;
    /// the message chosen is shown whole below.
    /// </summary>
    public class MonitorMessageDialog : Form
    {
        private PLC_Script _Script;

        public MonitorMessageDialog(PLC_Script script)
        {
            _Script = script;
            InitializeComponent();
            // Both handlers are removed again in OnFormClosed.
            _Script.SendMessageQueue.MessageEventHandler += SendMessageQueue_MessageEventHandler;
            _Script.ReceiveMessageQueue.MessageEventHandler += ReceiveMessageQueue_MessageEventHandler;
        }

        private void SendMessageQueue_MessageEventHandler(object sender, iBaseMessage msg)
        {
            AddMessage("Sent", msg);
        }

        private void ReceiveMessageQueue_MessageEventHandler(object sender, iBaseMessage msg)
        {
            AddMessage("Received", msg);
        }

        private void AddMessage(string direction, iBaseMessage msg)
        {
            string text = msg.ToString();
            // BeginInvoke needs a window handle, so messages raised before the handle exists are
            // not listed.
            if (IsHandleCreated)
            {
                // The text is captured before posting, and the list itself is changed only on the
                // window's thread.
                BeginInvoke(new Action(() => listBox_Messages.Items.Add(new ItemWithTag(
                    DateTime.Now.ToString("HH:mm:ss.fff") + "  " + direction + ": " + text.Split('\r', '\n')[0], text))));
            }
        }

        private void listBox_Messages_SelectedIndexChanged(object sender, EventArgs e)
        {
            ItemWithTag item = listBox_Messages.SelectedItem as ItemWithTag;
            // Line breaks are evened out: "a\rb\r\nc" becomes "a\r\nb\r\nc", so lone carriage
            // returns also break lines in the box.
            textBox_Message.Text = (item == null) ? "" : ((string)item.Tag).Replace("\r\n", "\r").Replace("\r", "\r\n");
        }

        private void button_Clear_Click(object sender, EventArgs e)
        {
            listBox_Messages.Items.Clear();
            textBox_Message.Text = "";
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // After this, the queues no longer call into the closed form.
            _Script.SendMessageQueue.MessageEventHandler -= SendMessageQueue_MessageEventHandler;
            _Script.ReceiveMessageQueue.MessageEventHandler -= ReceiveMessageQueue_MessageEventHandler;
            base.OnFormClosed(e);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.listBox_Messages = new System.Windows.Forms.ListBox();
            this.textBox_Message = new System.Windows.Forms.TextBox();
            this.button_Clear = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listBox_Messages
            // 
            this.listBox_Messages.Location = new System.Drawing.Point(12, 12);
            this.listBox_Messages.Name = "listBox_Messages";
            this.listBox_Messages.Size = new System.Drawing.Size(560, 225);
            this.listBox_Messages.SelectedIndexChanged += new System.EventHandler(this.listBox_Messages_SelectedIndexChanged);
            // 
            // textBox_Message
            // 
            this.textBox_Message.Location = new System.Drawing.Point(12, 245);
            this.textBox_Message.Multiline = true;
            this.textBox_Message.Name = "textBox_Message";
            this.textBox_Message.ReadOnly = true;
            this.textBox_Message.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox_Message.Size = new System.Drawing.Size(560, 180);
            // 
            // button_Clear
            // 
            this.button_Clear.Location = new System.Drawing.Point(12, 433);
            this.button_Clear.Name = "button_Clear";
            this.button_Clear.Size = new System.Drawing.Size(75, 23);
            this.button_Clear.Text = "Clear";
            this.button_Clear.Click += new System.EventHandler(this.button_Clear_Click);
            // 
            // MonitorMessageDialog
            // 
            this.ClientSize = new System.Drawing.Size(584, 466);
            this.Controls.Add(this.listBox_Messages);
            this.Controls.Add(this.textBox_Message);
            this.Controls.Add(this.button_Clear);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "MonitorMessageDialog";
            this.Text = "Monitor PLC Messages";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListBox listBox_Messages;
        private System.Windows.Forms.TextBox textBox_Message;
        private System.Windows.Forms.Button button_Clear;
    }
}
