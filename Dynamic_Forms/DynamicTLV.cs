using System;
using System.Windows.Forms;
using System.Drawing;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Host_Message_Library;

namespace Dynamic_Forms
{
    /// <summary>
    /// One entry of a TLV list: a check box naming the attribute (a PIB enum value or a G3 PIB)
    /// and, when the attribute has a length, a text box for its value. Id, Length and Data are
    /// what the list turns into a TLV for each checked entry.
    /// </summary>
    public class DynamicTLV : iDynamicControl
    {
        private CheckBox _checkBox;
        private TextBox _textBox;

        public uint Id { get; private set; }
        public ushort Length { get; private set; }
        /// <summary>
        /// The typed value, sized by Length (byte, ushort, uint, ulong, else a byte array); set by
        /// SetValue.
        /// </summary>
        public object Data { get; private set; }

        public DynamicTLV(object item, int x, int y, string name, ref int control_number, ref int tabIndex)
        {
            string text;
            PIB pib = item as PIB;
            if (pib != null)
            {
                Id = pib.ID;
                Length = pib.Length;
                text = G3_MAC_PIB.Get_PIB_Name(pib.ID);
            }
            else
            {
                Id = Convert.ToUInt32(item);
                text = item.ToString();
                object[] attributeArray = item.GetType().GetField(text).GetCustomAttributes(typeof(PIB_DataAttribute), false);
                if (attributeArray.Length > 0)
                {
                    Length = ((PIB_DataAttribute)attributeArray[0]).Length;
                }
            }

            _checkBox = new CheckBox();
            _checkBox.Text = Print.FormatCamelCase(text);
            _checkBox.Name = name + control_number++;
            _checkBox.TabIndex = tabIndex++;
            _checkBox.Location = new Point(x, y);
            _checkBox.Size = _checkBox.GetPreferredSize(Size.Empty);
            if (Length > 0)
            {
                _textBox = new TextBox();
                _textBox.Name = name + control_number++;
                _textBox.TabIndex = tabIndex++;
                _textBox.Size = new Size(Math.Min(40 + Length * 16, 200), 21);
                _textBox.Text = "0";
            }
            LabelWidth = _checkBox.Width;
        }

        #region Properties

        public bool Checked
        {
            get { return _checkBox.Checked; }
            set { _checkBox.Checked = value; }
        }

        /// <summary>
        /// Width of the check box column; the value box sits right of it.
        /// </summary>
        public int LabelWidth
        {
            get { return _checkBox.Width; }
            set
            {
                _checkBox.Width = value;
                Dynamic_Location = _checkBox.Location;
            }
        }

        /// <summary>
        /// Location of the control.
        /// </summary>
        public Point Dynamic_Location
        {
            get { return _checkBox.Location; }
            set
            {
                _checkBox.Location = value;
                if (_textBox != null)
                {
                    _textBox.Location = new Point(value.X + _checkBox.Width + 5, value.Y);
                }
            }
        }

        /// <summary>
        /// Reads the value box into Data; the message itself is filled by the list.
        /// </summary>
        public void SetValue(iBaseMessage msg)
        {
            ulong value = (_textBox == null) ? 0 : (ulong)(DynamicControl.Convert(typeof(ulong), _textBox.Text.Trim()) ?? 0UL);
            switch (Length)
            {
                case 1: Data = (byte)value; break;
                case 2: Data = (ushort)value; break;
                case 4: Data = (uint)value; break;
                case 8: Data = value; break;
                default:
                    byte[] data = new byte[Length];
                    Buffer.BlockCopy(BitConverter.GetBytes(value), 0, data, 0, Math.Min((int)Length, 8));
                    Data = data;
                    break;
            }
        }

        /// <summary>
        /// Width of the description label that describes this control.
        /// </summary>
        public int MaxWidth
        {
            get { return _checkBox.GetPreferredSize(Size.Empty).Width; }
            set { }
        }

        ulong iDynamicControl.MinValue
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        ulong iDynamicControl.MaxValue
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Add this control to the parents container
        /// </summary>
        public void AddControl(Form form)
        {
            form.Controls.Add(_checkBox);
            if (_textBox != null)
            {
                form.Controls.Add(_textBox);
            }
        }

        #endregion
    }
}
