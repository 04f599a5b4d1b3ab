/*
 * Provides a Windows Forms base form with a version string, number parsing, thread-aware setters
 * and text-box input filtering. The version string can take its last two fields from the number of
 * days since a base date. Decimal or hex text is parsed into numbers and byte arrays. The setter
 * and message helpers re-post themselves to the UI thread with BeginInvoke when called from
 * another thread. Key-press masks and a Leave/Validating pair filter and check numeric text boxes,
 * and all of them share one _validate flag. Combo boxes found in a control subtree when it is
 * added to the form have their key presses swallowed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ApplicationSuiteLibrary
{
    /// <summary>
    /// Version state and the validation flag belong to each form instance. Most helpers test this
    /// form's InvokeRequired, so they expect the target controls to live on this form's UI thread.
    /// </summary>
    public class ApplicationForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Setting a base date resets the version through the _Version setter to 1.0 with the
        /// day-based build and revision appended. Setting DateTime.MinValue turns day-based
        /// numbering off and stores plain "1.0".
        /// </summary>
        public DateTime VersionBaseDate 
        { 
            get { return _VersionBaseDate; }
            set { _VersionBaseDate = value; _Version = "1.0"; }
        }
        public string _Version
        {
            get
            {
                string fullVersion = _VersionNumber;
                // When a base date is set, both the getter and the setter read parts[0] and
                // parts[1], so the version string needs at least one dot.
                string[] parts = _VersionNumber.Split(new[] { '.' });
                if (_VersionBaseDate != DateTime.MinValue)
                {
                    DateTime dt = DateTime.Now;
                    // Only whole days count because ts.Days truncates. A base date in the future
                    // gives a negative day count, so both fields come out negative, e.g. -250 days
                    // gives -2 and -50.
                    TimeSpan ts = DateTime.Now - _VersionBaseDate;
                    int remainder = 0;
                    int quotient = Math.DivRem(ts.Days, 100, out remainder);
                    // The last two fields are recomputed from the clock on every read, so the
                    // result moves on at day boundaries while _VersionNumber stays as it was.
                    fullVersion =
                        string.Format("{0}.{1}.{2}.{3}", parts[0], parts[1], quotient, remainder);
                }
                return fullVersion;
            }
            set
            {
                if (_VersionBaseDate == DateTime.MinValue)
                {
                    _VersionNumber = value;
                }
                else
                {
                    DateTime dt = DateTime.Now;
                    // Only the major and minor fields of the incoming value are kept; any build
                    // and revision in it are replaced by the day-based pair computed at the moment
                    // of the set.
                    string[] parts = value.Split(new[] { '.' });
                    TimeSpan ts = DateTime.Now - _VersionBaseDate;
                    int remainder = 0;
                    int quotient = Math.DivRem(ts.Days, 100, out remainder);
                    _VersionNumber =
                        string.Format("{0}.{1}.{2}.{3}", parts[0], parts[1], quotient, remainder);
                }
            }
        }

        /// <summary>
        /// Returns the string as last stored, so unlike the _Version getter it does not advance
        /// with the clock after the set.
        /// </summary>
        public string FullVersion { get { return _VersionNumber; } }
        private string _VersionNumber = "1.0.0.0";
        /// <summary>
        /// DateTime.MinValue, the default, means no base date is set.
        /// </summary>
        private DateTime _VersionBaseDate;
        public ApplicationForm()
        {
            _VersionNumber = "1.0.0.0";
        }

        /// <summary>
        /// Returns ParseString's result for the box's current text, including its hex fallback and
        /// its 0 (after an error message) for input that cannot be parsed.
        /// </summary>
        public uint ParseTextBox(TextBoxBase tb)
        {
            uint value = 0;
            string text = tb.Text;
            value = ParseString(text);

            return value;
        }

        /// <summary>
        /// Runs for each control added directly to the form. The base call comes first so the
        /// ControlAdded event is raised as usual; then the new control's subtree is scanned for
        /// combo boxes.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            Control control = e.Control;
            InterateControls(control);
        }

        /// <summary>
        /// Recursive walk: a ComboBox gets the key-press handler and its own children are not
        /// visited, while any other control recurses into its Controls. Controls added to a
        /// container after that container joined the form are not reached, because only the form's
        /// own OnControlAdded starts the walk.
        /// </summary>
        private void InterateControls(Control control)
        {
            if (control is System.Windows.Forms.ComboBox)
            {
                ComboBox cb = control as ComboBox;
                // comboBox_KeyPress marks each key press handled, so typed characters do not
                // change the combo box text. Mouse selection and arrow keys, which raise no
                // KeyPress, still work.
                control.KeyPress += new System.Windows.Forms.KeyPressEventHandler(comboBox_KeyPress);
            }
            else
            {
                foreach (Control childControl in control.Controls)
                {
                    InterateControls(childControl);
                }
            }
        }

        /// <summary>
        /// This converts the data in a string (data) into a byte array.  The data is broken using the seperator (Char).
        /// </summary>
        /// <param name="data"> The string byte sequence like 02:16:AF:68:FF:FF</param>
        /// <param name="seperator">The character (byte) seperator in the string like ':'</param>
        /// <param name="requiredBytes">The minimal number of bytes to return</param>
        /// <param name="maxBytes">The maximum number of bytes to return</param>
        /// <returns>A byte array of data</returns>
        public byte[] ParseToByteArray(string data, Char seperator, int requiredBytes, int maxBytes)
        {
            byte[] array = new byte[maxBytes];

            //Clear the array
            for (int index = 0; index < maxBytes; ++index)
            {
                array[index] = (byte)0x00;
            }

            //Parse the string...
            string lowerStr = data.Trim().ToLower();
            // Remove prefix
            if (lowerStr.StartsWith("0x"))
            {
                // Replace removes every "0x" in the string, not only the leading one, so
                // "0x02:0x16" becomes "02:16". The "x" branch likewise strips each x.
                lowerStr = lowerStr.Replace("0x", "");
            }
            else if (lowerStr.StartsWith("x"))
            {
                lowerStr = lowerStr.Replace("x", "");
            }
            // Each piece is written at its own index, so the number of pieces must not exceed
            // maxBytes. Example: "02:16:AF" with ':' and maxBytes 6 gives {0x02, 0x16, 0xAF, 0, 0,
            // 0}.
            string[] byteStrings = lowerStr.Split(new Char[] { seperator });
            for (int index = 0; index < byteStrings.Length; ++index)
            {
                string byteString = byteStrings[index].Trim();
                // An empty piece, as in "02::AF", still takes its position as a zero byte, so
                // later bytes do not shift left.
                if (byteString.Length == 0)
                {
                    array[index] = (byte)0x00;
                }
                else
                {
                    try
                    {
                        // Convert.ToByte with base 16 throws on non-hex text or values above FF.
                        // The catch turns those pieces into 0 instead of failing the whole parse.
                        array[index] = Convert.ToByte(byteString, 16);

                    }
                    catch (System.Exception)
                    {
                        array[index] = 0;

                    }
                }
            }

            return array;
        }
        private void comboBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// text must not be null. An empty string returns 0 without any message.
        /// </summary>
        public uint ParseString(string text)
        {
            uint value = 0;
            if (text.Length > 0)
            {
                string lowerStr = text.Trim().ToLower();
                int radix = 10;

                // Remove prefix
                if (lowerStr.StartsWith("0x"))
                {
                    lowerStr = lowerStr.Replace("0x", "");
                    radix = 16;
                }
                else if (lowerStr.StartsWith("x"))
                {
                    radix = 16;
                    lowerStr = lowerStr.Replace("x", "");
                }

                // Convert to numeric value
                try
                {
                    if (lowerStr.Length > 0)
                    {
                        try
                        {
                            // Unprefixed text is tried as decimal first and then as hex, so "25"
                            // gives 25 but "1f" gives 31. Text that also fails as hex, such as
                            // "zz" or a value above FFFFFFFF, falls through to the outer catch.
                            value = Convert.ToUInt32(lowerStr, radix);
                        }
                        catch (System.Exception)
                        {
                            value = Convert.ToUInt32(lowerStr, 16); // Assume Hex
                        }
                    }
                    else
                    {
                        // A bare prefix such as "0x", or text of only spaces, leaves nothing to
                        // convert and yields 0.
                        value = 0;
                    }
                }
                catch (System.Exception)
                {
                    // The error is only reported. value is still 0 here, so callers cannot tell
                    // bad input from a real zero.
                    ShowMessage("Invalid value:" + text.ToString(), "Invalid Value", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            return value;
        }
        #region Message Mask

        /// <summary>
        /// This function displays a message box 
        /// </summary>
        public DialogResult ShowMessage(string text,
            string caption,
            MessageBoxButtons buttons,
            MessageBoxIcon icon)
        {

            // Off the UI thread the call is queued with BeginInvoke and this method returns at
            // once; the box appears later on the UI thread.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new DisplayMessageBoxDelegate(ShowMessage), text, caption, buttons, icon);
            }
            else
            {
                MessageBox.Show(this,
                text,
                caption,
                buttons,
                icon);
            }
            // Always returns OK, whatever the thread or the button pressed; DisplayMessageBox
            // returns the user's actual choice.
            return DialogResult.OK;
        }
        #endregion
        
        #region Form Controls
        /// <summary>
        /// Set Check depending on value and test
        /// </summary>
        public virtual bool SetCheck(CheckBox checkBox, uint flag, uint test)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetCheckDelegate(SetCheck), checkBox, flag, test);
            }
            else
            {
                // Checked when flag and test share any bit. Example: flag 0x06 with test 0x04
                // gives 0x04, so the box is checked; with test 0x01 it is cleared.
                if ((flag & test) > 0)
                {
                    checkBox.Checked = true;
                }
                else
                {
                    checkBox.Checked = false;
                }
            }
            // After BeginInvoke the update may not have run yet, so a call from another thread can
            // return the old state.
            return checkBox.Checked;
        }

        /// <summary>
        /// Sets the value for the checkbox
        /// </summary>
        public virtual bool SetCheck(CheckBox checkBox, bool value)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetCheckBoolDelegate(SetCheck), checkBox, value);
            }
            else
            {
                checkBox.Checked = value;
            }
            return checkBox.Checked;
        }

        /// <summary>
        /// Set Check if these are exactly equal
        /// </summary>
        /// <param name="checkBox">The control to set</param>
        /// <param name="flag">the bit to set</param>
        /// <param name="test">The test</param>
        public virtual bool SetEnumCheck(CheckBox checkBox, uint flag, uint test)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetCheckDelegate(SetEnumCheck), checkBox, flag, test);
            }
            else
            {
                // Unlike SetCheck, the whole value must match, so flag 0x06 with test 0x04 clears
                // the box here.
                if (flag == test)
                {
                    checkBox.Checked = true;
                }
                else
                {
                    checkBox.Checked = false;
                }
            }
            return checkBox.Checked;
        }

        /// <summary>
        /// Sets the value of a text box (Text Field)
        /// </summary>
        /// <param name="textBox">The text box to set</param>
        /// <param name="value">The value to set</param>
        public virtual void SetText(TextBoxBase textBox,string value)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetTextStringDelegate(SetText), textBox, value);
            }
            else
            {
                textBox.Text = value;
            }
        }

        /// <summary>
        /// Sets the value of the forms title/header
        /// </summary>
        /// <param name="form">The form</param>
        /// <param name="text">The title/header text</param>
        public virtual void SetTitle(Form form, string text)
        {
            // Tests the target form's own thread requirement rather than this form's, so any form
            // passed in is updated on its own thread.
            if (form.InvokeRequired)
            {
                form.BeginInvoke(new SetTitleStringDelegate(SetTitle), form, text);
            }
            else
            {
                form.Text = text;
            }
        }

        /// <summary>
        /// Sets the value of the fomrs title/header
        /// </summary>
        public virtual void SetTitle(string text)
        {
            SetTitle(this, text);
        }

        /// <summary>
        /// Sets a text field value
        /// </summary>
        /// <param name="textBox">The textBox to set</param>
        /// <param name="amount">The value to set</param>
        /// <returns>The value that was set</returns>
        public virtual uint SetText(TextBoxBase textBox, uint amount)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetTextDelegate(SetText), textBox, amount);
            }
            else
            {
                textBox.Text = amount.ToString();
            }
            // amount is returned as passed, even when the text update is only queued.
            return amount;
        }

        /// <summary>
        /// Sets a text field value with a format
        /// </summary>
        /// <param name="textBox">The text box to set</param>
        /// <param name="amount">The amount</param>
        /// <param name="format">The fomrat</param>
        /// <returns>The value that was set</returns>
        public virtual uint SetText(TextBoxBase textBox, uint amount, string format)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetTextFormatDelegate(SetText), textBox, amount, format);
            }
            else
            {
                // format is a composite format string that receives amount as {0}; "0x{0:X4}"
                // turns 255 into "0x00FF". A null or empty format falls back to plain decimal.
                if (format != null && format.Length > 0)
                {
                    textBox.Text = string.Format(format, amount);
                }
                else
                {
                    textBox.Text = amount.ToString();
                }
            }
            return amount;
        }

        /// <summary>
        /// Sets a combo box value
        /// </summary>
        /// <param name="comboBox">The combo box</param>
        /// <param name="index">The index to set</param>
        public virtual int SetComboBox(ComboBox comboBox, int index)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetComboBoxDelegate(SetComboBox), comboBox, index);
            }
            else
            {
                bool found = false;
                if (comboBox.Items.Count > 0)
                {
                    Object thisItem = comboBox.Items[0];

                    // The first item decides the mode for the whole list. If it is an ItemWithTag,
                    // index is matched against each item's Tag; otherwise index is a plain
                    // position.
                    if (thisItem is ItemWithTag)	//search the list for a matching tag
                    {
                        int itemIndex = 0;
                        foreach (Object obj in comboBox.Items)
                        {
                            ItemWithTag thisItemWithTag = obj as ItemWithTag;
                            // Every item must then be an ItemWithTag whose Tag holds a boxed int,
                            // and the first match wins.
                            if ((int)thisItemWithTag.Tag == index)
                            {
                                found = true;
                                comboBox.SelectedIndex = itemIndex;
                                break;
                            }
                            itemIndex++;
                        }
                    }
                    else //just set the "combow.selectedindex"
                    {
                        // An index of -1 passes this check and clears the selection, which then
                        // counts as found.
                        if (index < comboBox.Items.Count)
                        {
                            comboBox.SelectedIndex = index;
                            // Reads SelectedIndex back to confirm the combo box accepted the
                            // position.
                            if (comboBox.SelectedIndex != index)
                            {
                                ShowMessage("Error, Error !!!", "Bad error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            else
                            {
                                found = true;
                            }
                        }
                    }//end of "if (thisItem is ItemWithTag)"	//search the list for a matching tag
                }
                //check if "found" is still false
                if (!found)
                {
                    // Reached for an empty list, a position beyond the items or a tag with no
                    // match. The message names the combo box and the requested value.
                    string msg = string.Format("Invalid selection for {0}\r\nSelection = {1}", comboBox.Name, index);
                    ShowMessage(msg, "Invalid Selection", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            // index is returned as passed, whether or not a match was found.
            return index;
        }
        #endregion

        #region Validation
        /// <summary>
        /// Accepts digits, A–F (a–f is raised to upper case), lower-case x (X is lowered) and ':'
        /// as a byte separator. Characters below space or above 'z', such as Backspace and '{',
        /// pass through unchanged. Any other printable character is blanked and marked handled, so
        /// it never reaches the box.
        /// </summary>
        public void TextBox_Hex_Mask(Object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            TextBoxBase tb = sender as TextBoxBase;

            if (e.KeyChar >= (char)0x30 && e.KeyChar <= (char)0x39) // '0' - '9'
                return;
            else if (e.KeyChar >= (char)0x61 && e.KeyChar <= (char)0x66) // 'a' - 'f'
                e.KeyChar = (char)(e.KeyChar - 32); // Convert to upper case
            else if (e.KeyChar >= (char)0x41 && e.KeyChar <= (char)0x46) // 'A' - 'F'
                return;
            else if (e.KeyChar == (char)0x78) // "x"
                return;
            else if (e.KeyChar == (char)0x58) // "X"
                e.KeyChar = (char)0x78; // Convert to lower case "x"
            else if (e.KeyChar == (char)0x3a) // ":"
                return;

            // Pass through control keys
            else if (e.KeyChar < (char)0x20 || e.KeyChar > (char)0x7a) // outside 32 - 122
                return;
            else
            {
                e.KeyChar = (char)0x00;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same filter as TextBox_Hex_Mask, except space replaces ':' as the allowed separator,
        /// matching lists such as "02 16 AF" that ParseToByteArray can split on ' '.
        /// </summary>
        public void TextBox_Byte_Mask(Object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            TextBoxBase tb = sender as TextBoxBase;

            if (e.KeyChar >= (char)0x30 && e.KeyChar <= (char)0x39) // '0' - '9'
                return;
            else if (e.KeyChar >= (char)0x61 && e.KeyChar <= (char)0x66) // 'a' - 'f'
                e.KeyChar = (char)(e.KeyChar - 32); // Convert to upper case
            else if (e.KeyChar >= (char)0x41 && e.KeyChar <= (char)0x46) // 'A' - 'F'
                return;
            else if (e.KeyChar == (char)0x78) // "x"
                return;
            else if (e.KeyChar == (char)0x58) // "X"
                e.KeyChar = (char)0x78; // Convert to lower case "x"
            else if (e.KeyChar == (char)0x20) // " "
                return;

            // Pass through control keys
            else if (e.KeyChar < (char)0x20 || e.KeyChar > (char)0x7a) // outside 32 - 122
                return;
            else
            {
                e.KeyChar = (char)0x00;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Within the printable range 32–122 only digits are kept. Control keys such as Backspace
        /// and characters above 'z' pass through.
        /// </summary>
        public void TextBox_Decimal_Mask(Object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            TextBoxBase tb = sender as TextBoxBase;

            if (e.KeyChar >= (char)0x30 && e.KeyChar <= (char)0x39) // '0' - '9'
                return;
            else if (e.KeyChar >= (char)0x20 && e.KeyChar <= (char)0x7a) // 32 - 122
            {
                e.KeyChar = (char)0x00;
                e.Handled = true;

            }

            // Pass through control keys
        }
        #endregion

        #region Validation Code
        /// <summary>
        /// Always attaches TextBox_Hex_Mask, and attaches the Leave/Validating pair only when
        /// validateNumber is true. Handlers are added on each call, so wiring one box twice runs
        /// them twice; a null box is ignored.
        /// </summary>
        public void ValidateNumericTextBox(TextBoxBase tb, bool validateNumber = true)
        {
            if (tb != null)
            {
                if (validateNumber)
                {
                    tb.Validating += new CancelEventHandler(TextBoxValidatingNumeric);
                    tb.Leave += new EventHandler(TextBoxLeave);
                }
                tb.KeyPress += new System.Windows.Forms.KeyPressEventHandler(TextBox_Hex_Mask);
            }
        }
        /// <summary>
        /// Same wiring plus the caller's handler. That handler is added after
        /// TextBoxValidatingNumeric, so it runs second, even when the numeric check has already set
        /// e.Cancel.
        /// </summary>
        public void ValidateNumericTextBox(TextBoxBase tb, CancelEventHandler tb_Validating, bool validateNumber = true)
        {
            if (tb != null)
            {
                if (validateNumber)
                {
                    tb.Validating += new CancelEventHandler(TextBoxValidatingNumeric);
                    tb.Leave += new EventHandler(TextBoxLeave);
                }
                tb.KeyPress += new System.Windows.Forms.KeyPressEventHandler(TextBox_Hex_Mask);
                if (tb_Validating != null)
                {
                    tb.Validating += new CancelEventHandler(tb_Validating);
                }
            }
        }

        /// <summary>
        /// Checks only while _validate is set and clears it afterwards, whatever the result.
        /// WinForms raises Leave before Validating on a focus change, so TextBoxLeave re-arms the
        /// check each time focus leaves a wired box. A Validating event with no Leave since the
        /// last check is skipped.
        /// </summary>
        private void TextBoxValidatingNumeric(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_validate)
            {
                TextBoxBase tb = sender as TextBoxBase;
                if (!ValidateNumber(tb.Text))
                {
                    ShowMessage("Invalid Numeric Value:" + tb.Text, "Invalid Value", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Cancelling keeps focus in the text box until its value passes.
                    e.Cancel = true;
                }
                _validate = false;
            }
        }
        private void TextBoxLeave(object sender, EventArgs e)
        {
            _validate = true;
        }
        /// <summary>
        /// Uses the same prefix handling as ParseString but has no hex fallback: "25" and "0x1f"
        /// pass, while "1f" fails. Empty text or a bare "0x" counts as valid.
        /// </summary>
        private bool ValidateNumber(string text)
        {
            bool validentry = true;
            if (text.Length > 0)
            {
                string lowerStr = text.ToLower();
                int radix = 10;

                // Remove prefix
                if (lowerStr.Trim().StartsWith("0x"))
                {
                    lowerStr = lowerStr.Replace("0x", "");
                    radix = 16;
                }
                else if (lowerStr.Trim().StartsWith("x"))
                {
                    radix = 16;
                    lowerStr = lowerStr.Replace("x", "");
                }

                // Convert to numeric value
                try
                {
                    if (lowerStr.Length > 0)
                    {
                        Convert.ToUInt32(lowerStr, radix);
                    }
                }
                catch (System.Exception)
                {
                    validentry = false;
                }
            }
            return validentry;
        }
        #endregion

        #region vStuff

        #region Delegates

        /// <summary>
        /// Each delegate matches its helper's signature, so the helper can pass itself to
        /// BeginInvoke or Invoke together with its own arguments.
        /// </summary>
        private delegate DialogResult DisplayMessageBoxDelegate(string text,
            string caption,
            MessageBoxButtons buttons = MessageBoxButtons.OK,
            MessageBoxIcon icon = MessageBoxIcon.Asterisk);

        private delegate bool SetCheckDelegate(CheckBox checkbox, uint flag, uint test);
        private delegate bool SetCheckBoolDelegate(CheckBox checkbox, bool test);

        private delegate void SetTextStringDelegate(TextBoxBase textBox, string value);

        private delegate void SetTitleStringDelegate(Form form, string value);

        /// <summary>
        /// Protected, so derived forms can use it for their own marshalled calls.
        /// </summary>
        protected delegate void StringDelegate(string str);

        private delegate uint SetTextDelegate(TextBoxBase textBox, uint amount);
        private delegate uint SetTextFormatDelegate(TextBoxBase textBox, uint amount, string format);

        private delegate int SetComboBoxDelegate(ComboBox comboBox, int index);
        #endregion

        #region Methods
        /// <summary>
        /// Unlike ShowMessage, this uses Invoke, so a caller on another thread blocks until the
        /// user closes the box and then gets the actual DialogResult.
        /// </summary>
        public System.Windows.Forms.DialogResult DisplayMessageBox(string text,
                                                         string caption,
                                                         MessageBoxButtons buttons  = MessageBoxButtons.OK,
                                                         MessageBoxIcon icon  = MessageBoxIcon.Asterisk)
        {
            DialogResult retV = DialogResult.OK;
            if (this.InvokeRequired)
            {
                retV = (DialogResult)Invoke(new DisplayMessageBoxDelegate(DisplayMessageBox), text, caption, buttons, icon);
            }
            else
            {
                retV = MessageBox.Show(this, text, caption, buttons, icon);
            }
            return retV;
        }
        #endregion
        #endregion

        /// <summary>
        /// Shared by every text box wired for numeric validation. TextBoxLeave sets it, each
        /// Validating check clears it, and true arms the next check.
        /// </summary>
        private bool _validate = true;


        // VisualStudio Generated Stuff

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ApplicationForm
            // 
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Name = "ApplicationForm";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
