using ApplicationSuiteLibrary;

namespace System_GUI
{
    /// <summary>
    /// The channel analyzer's impedance measurement dialog. The message library has no message
    /// that configures impedance measurements, so it has nothing to send.
    /// </summary>
    public class ConfigureImpedanceParameters : ApplicationForm
    {
        public ConfigureImpedanceParameters()
        {
            Text = "Impedance Measurements";
            Configure_RX_Parameters.AddRows(this, null);
        }
    }
}
