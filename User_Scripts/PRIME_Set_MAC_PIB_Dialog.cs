using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Host_Message_Library;
using static System_GUI.Basic;

namespace User_Scripts
{
    /// <summary>
    /// The MAC PIBs of a family that the host may set and that are shown (PIB_Data Setable and
    /// Display): one box each, named textBox_0xNNNN by the PIB's id, read when the dialog is shown
    /// and by Refresh. Apply sends the boxes changed in one Set_MAC_PIB and waits for its status;
    /// OK applies and closes; Cancel closes. This one shows the PRIME host's (the attribute's
    /// default family); FLEX_LITE_Set_MAC_PIB_Dialog the FLEX LITE's.
    /// </summary>
    public class PRIME_Set_MAC_PIB_Dialog : ApplicationForm
    {
        private readonly Dictionary<MAC_PIB, PIB_DataAttribute> _pibs = new Dictionary<MAC_PIB, PIB_DataAttribute>();

        public PRIME_Set_MAC_PIB_Dialog()
            : this(PIB_DeviceType.HOST, "PRIME MAC PIB Settings")
        {
        }

        protected PRIME_Set_MAC_PIB_Dialog(PIB_DeviceType family, string title)
        {
            Text = string.Format("{0} - {1}", title, BasicForm._currentSerialPort.PortName);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            int y = 12;
            foreach (FieldInfo field in typeof(MAC_PIB).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                PIB_DataAttribute attribute = (PIB_DataAttribute)Attribute.GetCustomAttribute(field, typeof(PIB_DataAttribute));
                if (attribute != null && attribute.Setable && attribute.Display && attribute.DeviceType == family)
                {
                    MAC_PIB pib = (MAC_PIB)field.GetValue(null);
                    string range = (attribute.Max < uint.MaxValue) ? string.Format(" ({0} - {1})", attribute.Min, attribute.Max) : "";
                    Controls.Add(new Label { Text = field.Name.Replace('_', ' ') + range, Location = new Point(12, y + 3), Size = new Size(260, 20) });
                    Controls.Add(new TextBox { Name = string.Format("textBox_0x{0:X4}", (int)pib), Location = new Point(280, y), Size = new Size(80, 20) });
                    _pibs[pib] = attribute;
                    y += 26;
                }
            }
            string[] buttons = { "OK", "Apply", "Refresh", "Cancel" };
            for (int i = 0; i < buttons.Length; i++)
            {
                Button button = new Button { Name = "button_" + buttons[i], Text = buttons[i], Location = new Point(12 + 88 * i, y + 10), Size = new Size(80, 25) };
                button.Click += Button_Click;
                Controls.Add(button);
            }
            ClientSize = new Size(372, y + 47);
            Shown += (sender, e) => Run(ReadPIBs);
        }

        private void Button_Click(object sender, EventArgs e)
        {
            switch (((Control)sender).Text)
            {
                case "OK":
                    // The changes are sent before the dialog closes
                    SetPIBs();
                    Close();
                    break;
                case "Apply":
                    Run(() => { SetPIBs(); ReadPIBs(); });
                    break;
                case "Refresh":
                    Run(ReadPIBs);
                    break;
                default:
                    Close();
                    break;
            }
        }

        /// <summary>
        /// The waits for the replies run off the window's thread.
        /// </summary>
        private void Run(ThreadStart work)
        {
            new Thread(work) { IsBackground = true, Name = "MAC PIB Dialog Thread" }.Start();
        }

        private TextBox Box(MAC_PIB pib)
        {
            return (TextBox)Controls[string.Format("textBox_0x{0:X4}", (int)pib)];
        }

        /// <summary>
        /// Reads every PIB of the dialog in one request; each box keeps the value read in its Tag.
        /// </summary>
        private void ReadPIBs()
        {
            Request_MAC_PIB request = new Request_MAC_PIB();
            request.AttributeIds.AddRange(_pibs.Keys);
            try
            {
                BasicForm._sendQueue.QueueMessage(request);
                MAC_PIB_Reply reply = (MAC_PIB_Reply)BasicForm.WaitForResponse(request.Id, typeof(MAC_PIB_Reply));
                BeginInvoke(new MethodInvoker(() =>
                {
                    foreach (MAC_PIB_TLV tlv in reply.TLV_List)
                    {
                        if (_pibs.ContainsKey(tlv.PIB))
                        {
                            byte[] value = new byte[4];
                            Array.Copy(tlv.Value, value, Math.Min(4, tlv.Value.Length));
                            Box(tlv.PIB).Text = BitConverter.ToUInt32(value, 0).ToString();
                            Box(tlv.PIB).Tag = Box(tlv.PIB).Text;
                        }
                    }
                }));
            }
            catch (MessageTimeOutException)
            {
                ShowMessage("Unable to read the MAC PIBs.\r\nThe response timed out.", "Message Time Out", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sends the boxes whose text differs from the value read, each in its PIB's length.
        /// </summary>
        private void SetPIBs()
        {
            Set_MAC_PIB set = new Set_MAC_PIB();
            Invoke(new MethodInvoker(() =>
            {
                foreach (KeyValuePair<MAC_PIB, PIB_DataAttribute> pib in _pibs)
                {
                    TextBox box = Box(pib.Key);
                    if (!box.Text.Equals(box.Tag))
                    {
                        byte[] value = new byte[pib.Value.Length];
                        Array.Copy(BitConverter.GetBytes(ParseTextBox(box)), value, Math.Min(4, value.Length));
                        set.MAC_TLV_List.Add(new MAC_PIB_TLV { PIB = pib.Key, Length = (ushort)value.Length, Value = value });
                    }
                }
            }));
            if (set.MAC_TLV_List.Count == 0)
            {
                return;
            }
            try
            {
                BasicForm._sendQueue.QueueMessage(set);
                Status_Reply reply = (Status_Reply)BasicForm.WaitForResponse(set.Id, typeof(Status_Reply));
                if (reply.Status != PLC_Message_Library.StatusCode.Success)
                {
                    ShowMessage("Unable to set the MAC PIBs.\r\nStatus Code = " + Print.Enum(reply.Status), "Set MAC PIB Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (MessageTimeOutException)
            {
                ShowMessage("Unable to set the MAC PIBs.\r\nThe response timed out.", "Message Time Out", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
