/*
 * Opens the TX attenuation/gain dialog and passes it this script instance. From the settings menu
 * it opens modally, and through ExecuteThisScript it opens modeless. Exceptions in both paths are
 * swallowed.
 */
using System;
using Scripts;
using System_GUI;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using ApplicationSuiteLibrary;
using System.Windows.Forms;

namespace User_Scripts
{
    public class Set_PHY_AttenuationScript : PLC_Script
    {
        [Script(Type = ScriptType.Settings, ShortName = "Set TX PHY Attenuation/Gain")]
        public void Set_PHY_Attenuation()
        {
            try
            {
                Set_PHY_AttenuationGain p = new Set_PHY_AttenuationGain(this);
                p.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        public void ExecuteThisScript()
        {
            try
            {
                Set_PHY_AttenuationGain p = new Set_PHY_AttenuationGain(this);
                // Show returns at once, so the form stays open after ExecuteThisScript exits.
                p.Show();
            }
            catch (Exception)
            {
            }
        }
    }
 
}
