/*
 * Pairs display text with a value. ToString gives the camel-case-formatted text that list controls
 * show, and Tag keeps the value that callers read back from checked items.
 */
using System.Windows.Forms;
using System.Drawing;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;

namespace Dynamic_Forms
{
    /// <summary>
    /// Expanded ComboBoxItem to included tag (value rto assign to the object)
    /// </summary>
    public class DynamicComboBoxItem
    {
        private object tag = null;
        private string text = null;

        public DynamicComboBoxItem(string text, object value)
        {
            this.text = Print.FormatCamelCase(text);
            tag = value;
        }

        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public override string ToString()
        {
            return text;
        }

        public int StringSize(Control control)
        {
            SizeF stringSize = new SizeF();
            stringSize = System.Drawing.Graphics.FromHwndInternal(control.Handle).MeasureString(text, control.Font);

            // Measures the text in the control's font, drops the fraction and adds one pixel, so a
            // width of 57.6 becomes 58.
            return (int)stringSize.Width + 1;
        }
    }
}
