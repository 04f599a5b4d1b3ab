using System.Windows.Forms;
using PLC_Message_Library;

namespace User_Scripts
{
    /// <summary>
    /// Shows the PHY parameters of the PLC that the PRIME and FLEX LITE PHY dialogs have no
    /// control for: the AGC minimum, maximum and step.
    /// </summary>
    public class PHY_SystemParametersControl : UserControl
    {
        private TextBox[] _values = new TextBox[3];

        public PHY_SystemParametersControl()
        {
            string[] names = { "AGC Minimum", "AGC Maximum", "AGC Step" };
            for (int i = 0; i < names.Length; i++)
            {
                Controls.Add(new Label() { Text = names[i], Location = new System.Drawing.Point(3, 6 + 24 * i), AutoSize = true });
                _values[i] = new TextBox() { Name = "textBox_" + names[i].Replace(' ', '_'), ReadOnly = true, Location = new System.Drawing.Point(100, 3 + 24 * i), Size = new System.Drawing.Size(100, 20) };
                Controls.Add(_values[i]);
            }
            Size = new System.Drawing.Size(338, 76);
        }

        public void UpdateData(PHY_Parameters parameters)
        {
            _values[0].Text = parameters.AGC_Min.ToString();
            _values[1].Text = parameters.AGC_Max.ToString();
            _values[2].Text = parameters.AGC_Step.ToString();
        }
    }
}
