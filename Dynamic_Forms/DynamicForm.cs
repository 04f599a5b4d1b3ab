/*
 * Builds a data-entry window at runtime from a message object. Reflection reads each public
 * property that carries a MessageDataAttribute and keeps only those valid for the current device
 * type. For each kept property it stacks a label and an input control (or a control array) down
 * the form using a running vertical offset. It then places Send, Close and Close All buttons below
 * the fields and sizes the window from the widest label and widest control. Send makes every
 * created control write its value into the message and then queues that message. A static list of
 * open forms, matched by title, keeps one form per message type and port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using ApplicationSuiteLibrary;
using PLC_Attributes;


namespace Dynamic_Forms
{
    public class DynamicForm : ApplicationForm
    {
        /// <summary>
        /// Lower bound for the computed width, and the width used when the message yields no
        /// editable fields.
        /// </summary>
        private const int MinWidth = 350;
        private const int MinHeight = 100;

        /// <summary>
        /// Shared by all instances: each fully built form is added here and removed in OnClosing.
        /// FindDynamicForm searches this list by title, and Close All iterates it.
        /// </summary>
        public static List<DynamicForm> _activeFormList = new List<DynamicForm>();
        private iBaseMessage _message = null;
        /// <summary>
        /// Every control that can write a value back into _message; sendButton_Click walks this
        /// list in creation order.
        /// </summary>
        private List<iDynamicControl> _myControls = new List<iDynamicControl>();
        /// <summary>
        /// Y position of the next row. CreateControls starts it at 15 and each row pushes it down;
        /// the button row is then placed at its final value.
        /// </summary>
        private int _vertical_Offset = 0;
        /// <summary>
        /// Widest label seen; it sets the column where every input control is moved and feeds the
        /// width calculation.
        /// </summary>
        private int _maxLabelSize = 0;
        private int _maxControlSize = 0;
        /// <summary>
        /// Counter for generated names such as "Label_n"; array controls take it by ref so
        /// numbering continues across them.
        /// </summary>
        private int _controlNumber = 0;
        /// <summary>
        /// Also passed by ref and then used by the three buttons, so tab order follows creation
        /// order.
        /// </summary>
        private int _tabIndex = 0;
        /// <summary>
        /// Row step for single controls; each created control replaces it with its own height plus
        /// 2.
        /// </summary>
        private int _vertical_offset_increment = 25;
        private MessageQueue _sendQueue;
        private System.ComponentModel.IContainer components = null;

        public bool ShowForm { get; set; }
        /// <summary>
        /// If a form with the same title (formatted type name + ": " + port) is already open, that
        /// form is brought to front, ShowForm is false and this instance is closed without building
        /// any controls.
        /// </summary>
        public DynamicForm(iBaseMessage message, MessageQueue sendQueue, string portName)
        {
            _sendQueue = sendQueue;
            _message = message;
            string name = _message.GetType().Name;
            string formTitle = Print.FormatCamelCase(name) + ": " + portName;

            DynamicForm df = FindDynamicForm(formTitle);
            if (df != null)
            {
                df.BringToFront();
                ShowForm = false;
                this.Close();
            }
            else
            {
                ShowForm = true;

                InitializeComponent();
                CreateControls();

                this.Text = formTitle;

                // Searches only the form's direct children for the first generated control and
                // gives it focus.
                Control[] control = Controls.Find("Control_0", false);
                if (control != null && control.Length > 0)
                {
                    ActiveControl = control[0];
                }
                // 10-pixel gap under the last field; all three buttons start at X 10 on this row
                // and are spread out below.
                _vertical_Offset += 10;
                DynamicButton button_send = new DynamicButton(this, 10, _vertical_Offset, "button_send", "Send Message", _tabIndex++);
                DynamicButton button_close = new DynamicButton(this, 10, _vertical_Offset, "button_close", "Close", _tabIndex++);
                DynamicButton button_closeAll = new DynamicButton(this, 10, _vertical_Offset, "button_close_all", "Close All", _tabIndex++);

                // Close and Close All copy Send's size so the three buttons match.
                button_close.Size = new System.Drawing.Size(button_send.Size.Width, button_send.Size.Height);
                button_closeAll.Size = new System.Drawing.Size(button_send.Size.Width, button_send.Size.Height);
                _vertical_Offset += button_send.Size.Height + 5;
                button_send.Click += new EventHandler(sendButton_Click);
                button_close.Click += new EventHandler(closeButton_Click);
                button_closeAll.Click += new EventHandler(closeAllButton_Click);
                // Left margin + widest label + 20 gap + widest control + right margin; labels of
                // 120 and controls of 150 give 310, which is raised to 350.
                int width = 10 + _maxLabelSize + 20 + _maxControlSize + 10;
                if (width < MinWidth)
                {
                    width = MinWidth;
                }
                if (_myControls.Count == 0)
                {
                    Size = new System.Drawing.Size(MinWidth, MinHeight);
                }
                else
                {
                    // The extra 40 covers the window frame; height is capped at the size set by
                    // InitializeComponent, and AutoScroll lets taller content scroll.
                    int height = _vertical_Offset + 40;

                    if (height > Size.Height)
                    {
                        height = Size.Height;
                    }
                    Size = new System.Drawing.Size(width, height);
                    // When a vertical scrollbar is present, 20 pixels are added so it does not
                    // cover the controls.
                    if (this.VScroll)
                    {
                        width += 20;
                        Size = new System.Drawing.Size(width, height);
                    }
                }

                // Controls were created at X 10; each is moved to _maxLabelSize + 10, keeping its
                // Y, so all inputs line up past the longest label.
                foreach (iDynamicControl dynamicControl in _myControls)
                {
                    System.Drawing.Point location = dynamicControl.Dynamic_Location;
                    dynamicControl.Dynamic_Location = new System.Drawing.Point(_maxLabelSize + 10, location.Y);
                }

                System.Drawing.Point close_all_location = button_closeAll.Location;
                System.Drawing.Size close_all_size = button_closeAll.Size;
                // Close All is right-aligned with a 50-pixel margin when scrolling (30 otherwise),
                // but never left of 300 (320) minus its width; at width 350 without a scrollbar
                // and a 75-wide button, both give X 245.
                if (this.VScroll)
                {
                    int maxX = this.Size.Width - 50 - close_all_size.Width;
                    int temp = 300 - close_all_size.Width;
                    if (temp > maxX)
                    {
                        maxX = temp;
                    }
                    close_all_location = new System.Drawing.Point(maxX, close_all_location.Y);
                }
                else
                {
                    int maxX = this.Size.Width - 30 - close_all_size.Width;
                    int temp = 320 - close_all_size.Width;
                    if (temp > maxX)
                    {
                        maxX = temp;
                    }
                    close_all_location = new System.Drawing.Point(maxX, close_all_location.Y);

                }

                button_closeAll.Location = close_all_location;

                System.Drawing.Point close_location = button_close.Location;
                System.Drawing.Point send_location = button_send.Location;

                close_all_location = button_closeAll.Location;
                // Close is centred in the gap between Send's right edge and Close All's left edge;
                // Send at 10 with width 75 ends at 85, Close All at 245 leaves 160, so Close at
                // width 75 lands at 85 + 80 - 37 = 128.
                send_location.X += button_send.ClientSize.Width;
                int spacing = close_all_location.X - send_location.X;
                spacing = spacing / 2;
                int halfWidth = button_close.ClientSize.Width;
                halfWidth = halfWidth / 2;
                int newX = send_location.X + spacing - halfWidth;
                button_close.Location = new System.Drawing.Point(newX, close_location.Y);
                this.StartPosition = FormStartPosition.WindowsDefaultLocation;
                this.Refresh();
                // Only forms that were fully built are registered.
                _activeFormList.Add(this);
            }
        }

        /// <summary>
        /// Every control added directly to the form, including labels and buttons, goes through the
        /// recursive search below.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            Control child = e.Control;
            InterateNestedControls(child);
        }

        /// <summary>
        /// Recurses until it reaches text boxes. Each text box goes to ValidateNumericTextBox. Any
        /// other control has its children searched, so the children of a text box are never
        /// visited.
        /// </summary>
        private void InterateNestedControls(Control control)
        {
            MaskedTextBox maskedTextBox = control as MaskedTextBox;
            if (control is TextBoxBase)
            {
                // Only number fields are checked; a tone mask holds spaces.
                ValidateNumericTextBox(control as DynamicTextBox, true);
            }
            else
            {
                foreach (Control innerControl in control.Controls)
                {
                    InterateNestedControls(innerControl);
                }
            }
        }

        /// <summary>
        /// Returns the first open form whose Text equals the title, or null; it searches a copy of
        /// the list.
        /// </summary>
        private DynamicForm FindDynamicForm(string title)
        {
            DynamicForm foundForm = null;
            DynamicForm[] formArray = _activeFormList.ToArray();
            foreach (DynamicForm form in formArray)
            {
                if (form.Text.CompareTo(title) == 0)
                {
                    foundForm = form;
                    break;
                }
            }

            return foundForm;
        }

        public void closeAllButton_Click(object sender, EventArgs e)
        {
            // Iterates a copy because each Close runs OnClosing, which removes that form from the
            // list being walked; the form owning the button is closed too.
            DynamicForm[] formArray = _activeFormList.ToArray();
            foreach (DynamicForm form in formArray)
            {
                form.Close();
            }
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // When a duplicate form closes itself in the constructor, it is not in the list, so
            // Remove simply finds nothing.
            _activeFormList.Remove(this);
            base.OnClosing(e);
        }

        private void sendButton_Click(object sender, EventArgs e)
        {
            // Each control writes into the same _message instance, which is then queued.
            foreach (iDynamicControl dynamicControl in _myControls)
            {
                dynamicControl.SetValue(_message);
            }
            _sendQueue.QueueMessage(_message);
        }

        /// <summary>
        /// Returns the Y for the next row. If the factory returns null, nothing is added, but the
        /// row still advances by the current step.
        /// </summary>
        private int CreateControl(Form form, PropertyInfo propertyInfo, MessageDataAttribute messageDataAttribute,
            int startingX, int startingY, int? index)
        {

            // The name and tab counters advance even when no control is returned.
            iDynamicControl anotherControl = (iDynamicControl)DynamicControl.CreateControl(propertyInfo, messageDataAttribute,
                startingX, startingY, _controlNumber++, _tabIndex++, index);
            if (anotherControl != null)
            {
                anotherControl.AddControl(form);
                _myControls.Add(anotherControl);
                Control createdControl = (Control)anotherControl;
                if (createdControl.ClientRectangle.Width > _maxControlSize)
                {
                    _maxControlSize = createdControl.ClientRectangle.Width;
                }
                _vertical_offset_increment = createdControl.Size.Height + 2;

            }
            startingY += _vertical_offset_increment;
            return startingY;

        }

        private void CreateControls()
        {
            // Maps the device type to the names used in the attributes: CENELEC_A and FCC become
            // "PRIME", ITU_T becomes "P1901.2", and every other type uses its upper-cased enum
            // name.
            string deviceType = PLC_Message_Library.BaseMessage.PLC_Type.ToString().ToUpper();
            if(PLC_Message_Library.BaseMessage.PLC_Type == PLC_Message_Library.DeviceType.CENELEC_A ||
            PLC_Message_Library.BaseMessage.PLC_Type == PLC_Message_Library.DeviceType.FCC)
            {
                deviceType = "PRIME";
            }
            else if(PLC_Message_Library.BaseMessage.PLC_Type == PLC_Message_Library.DeviceType.ITU_T)
            {
                deviceType = "P1901.2";
            }
            int startingX = 10;
            _vertical_Offset = 15;
            if (_message != null)
            {
                Type type = _message.GetType();
                PropertyInfo[] propertyArray = type.GetProperties();
                foreach (PropertyInfo pi in propertyArray)
                {
                    // A property can carry several attributes; each matching attribute adds its
                    // own row.
                    object[] attributes = pi.GetCustomAttributes(typeof(MessageDataAttribute), false);
                    foreach (object attribute in attributes)
                    {
                        MessageDataAttribute messageDataAttribute = attribute as MessageDataAttribute;
                        // A field is shown when it is editable, its device list is absent or
                        // contains deviceType, and its excluded type is absent or different.
                        if (!messageDataAttribute.ReadOnly &&
                            (messageDataAttribute.DeviceTypeArray == null ||
                            messageDataAttribute.DeviceTypeArray.Contains(deviceType)) &&
                            (messageDataAttribute.ExcludedDeviceType == null ||
                            messageDataAttribute.ExcludedDeviceType != deviceType))
                        {
                            // Empty array properties get neither a label nor a control.
                            if (pi.PropertyType.IsArray)
                            {
                                System.Collections.IList list = pi.GetValue(_message, null) as System.Collections.IList;
                                if (list.Count == 0)
                                {
                                    continue;
                                }
                            }

                            // The label is placed at the current offset before its control, so
                            // both share the row.
                            DynamicLabel dynamicLabel = new DynamicLabel(pi, startingX, _vertical_Offset, "Label_" +
                                _controlNumber.ToString());
                            Controls.Add(dynamicLabel);
                            if (dynamicLabel.MaxWidth > _maxLabelSize)
                            {
                                _maxLabelSize = dynamicLabel.MaxWidth;
                            }

                            // For WordArray and ByteArray, the Data contents go to an array
                            // control; the row advances by that control's height plus 3.
                            if (pi.PropertyType == typeof(WordArray))
                            {
                                WordArray wa = pi.GetValue(_message, null) as WordArray;
                                PropertyInfo newPI = wa.GetType().GetProperty("Data");
                                DynamicControlArray dynamicControlArray = new DynamicControlArray(this, _message, pi, wa.Data,
                                    messageDataAttribute, startingX, _vertical_Offset, ref _controlNumber, ref _tabIndex);
                                _vertical_Offset += dynamicControlArray.Size.Height + 3;
                                if (dynamicControlArray.MaxWidth > _maxControlSize)
                                {
                                    _maxControlSize = dynamicControlArray.MaxWidth;
                                }
                                _myControls.Add(dynamicControlArray);
                            }
                            else if (pi.PropertyType == typeof(ByteArray))
                            {
                                ByteArray ba = pi.GetValue(_message, null) as ByteArray;
                                PropertyInfo newPI = ba.GetType().GetProperty("Data");
                                DynamicControlArray dynamicControlArray = new DynamicControlArray(this, _message, pi, ba.Data,
                                    messageDataAttribute, startingX, _vertical_Offset, ref _controlNumber, ref _tabIndex);
                                _vertical_Offset += dynamicControlArray.Size.Height + 3;
                                if (dynamicControlArray.MaxWidth > _maxControlSize)
                                {
                                    _maxControlSize = dynamicControlArray.MaxWidth;
                                }
                                _myControls.Add(dynamicControlArray);
                            }
                            else if (!pi.PropertyType.IsArray)
                            {
                                _vertical_Offset = CreateControl(this, pi, messageDataAttribute, startingX, _vertical_Offset, null);
                            }
                            else
                            {
                                // Other arrays: this constructor form takes no data argument and
                                // works from the property.
                                DynamicControlArray dynamicControlArray = new DynamicControlArray(this, _message, pi,
                                    messageDataAttribute, startingX, _vertical_Offset, ref _controlNumber, ref _tabIndex);
                                _vertical_Offset += dynamicControlArray.Size.Height + 3;
                                if (dynamicControlArray.MaxWidth > _maxControlSize)
                                {
                                    _maxControlSize = dynamicControlArray.MaxWidth;
                                }
                                _myControls.Add(dynamicControlArray);
                            }
                        }
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Releases designer-managed components before the base form disposes itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DynamicForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(427, 828);
            this.Name = "DynamicForm";
            this.Text = "Dynamic Form";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
