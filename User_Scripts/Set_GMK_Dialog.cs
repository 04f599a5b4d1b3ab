using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using Scripts;

namespace User_Scripts
{
    /// <summary>
    /// The PSK dialog for the group master key (G3_MAC_PIB.ADP_GMK): the same entry and checks.
    /// </summary>
    public class Set_GMK_Dialog : Set_PSK_Dialog
    {
        public Set_GMK_Dialog(PLC_Script script)
            : base(script)
        {
            Text = "Set_GMK";
            Controls["label_PSK"].Text = "Enter GMK";
            Controls["button_Send_PSK"].Text = "Send GMK";
        }

        protected override PIB KeyPIB
        {
            get { return G3_MAC_PIB.ADP_GMK; }
        }
    }
}
