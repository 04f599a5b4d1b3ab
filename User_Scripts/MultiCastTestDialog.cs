using System.Windows.Forms;
using Scripts;

namespace User_Scripts
{
    /// <summary>
    /// The window of Scripts_G3.MultiCastMessageTest, which no menu or caller opens: only what
    /// that caller uses.
    /// </summary>
    public class MultiCastTestDialog : Form
    {
        private PLC_Script _Script;

        public MultiCastTestDialog(PLC_Script script)
        {
            _Script = script;
            Text = "Multicast Message Test";
        }
    }
}
