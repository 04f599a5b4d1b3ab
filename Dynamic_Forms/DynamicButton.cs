using System.Windows.Forms;
using System.Drawing;

namespace Dynamic_Forms
{
    /// <summary>
    /// A button sized to its text that adds itself to the form it is built for.
    /// </summary>
    public class DynamicButton : Button
    {
        public DynamicButton(Form form, int x, int y, string name, string text, int tabIndex)
        {
            Location = new Point(x, y);
            this.Name = name;
            this.Text = text;
            TabIndex = tabIndex;
            Size = new Size(TextRenderer.MeasureText(text, Font).Width + 24, 23);
            form.Controls.Add(this);
        }
    }
}
