/*
 * A ProgressBar that paints itself: it fills a vertical gradient from BackColor to ForeColor in
 * proportion to Value over Maximum, then writes centred text on top. The constructor turns on
 * UserPaint, so the native bar never draws and OnPaint does all of the work. OnPaint builds the
 * frame and fill in an off-screen bitmap and copies it to the screen in one DrawImage call. The
 * text is drawn straight onto the screen afterwards. Setting TextValue, TextColor or TextFont
 * calls Refresh, which repaints at once.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace ApplicationSuiteLibrary
{
public class ColorProgressBar : ProgressBar
{
    [Description("Specifies Text to be displayed")]
    [Category("Text")]
    public string TextValue
    {
        get { return _Text; }
        set 
        {
            _Text = value;
            this.Refresh();
        }
    }
    [Description("Specifies Text Color to be used")]
    [Category("Text")]
    public Color TextColor
    {
        get { return _Color; }
        set
        {
            _Color = value;
            this.Refresh();
        }
    }
    [Description("Specifies Text Font to be used")]
    [Category("Text")]
    public Font TextFont
    {
        get { return _Font; }
        set
        {
            _Font = value;
            this.Refresh(); 
        }
    }

    /// <summary>
    /// Defaults shown before any property is set; a null or empty TextValue turns the caption off.
    /// </summary>
    private string _Text = "Color Progress Bar";
    private Font _Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
    private Color _Color = Color.Black;
    private delegate void OnPaintDelegate(PaintEventArgs e);
    
    public ColorProgressBar()
        : base()
    {
        this.HandleCreated += new EventHandler(ColorProgressBar_HandleCreated);
        this.HandleDestroyed += new EventHandler(ColorProgressBar_HandleDestroyed);

        // Without UserPaint the native control paints itself and OnPaint is not used, so none of
        // the custom drawing would appear.
        this.SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
    }
    void ColorProgressBar_HandleDestroyed(object sender, EventArgs e)
    {
    }

    void ColorProgressBar_HandleCreated(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Left empty so the background is not erased before painting; OnPaint covers the whole client
    /// area with its bitmap anyway.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs prevent)
    {
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        using (Image offscreenBitmap = new Bitmap(this.Width, this.Height))
        using (Graphics graphics = Graphics.FromImage(offscreenBitmap))
        {
            Rectangle bounds = new Rectangle(0, 0, this.Width, this.Height);
            // Where visual styles are not available the themed frame is skipped and only the
            // gradient fill is drawn, on a transparent bitmap.
            if (ProgressBarRenderer.IsSupported)
            {
                ProgressBarRenderer.DrawHorizontalBar(graphics, bounds);
            }
            
            // The rectangle is shrunk by 2 px on every side to sit inside the frame. For example,
            // a 100x20 bar becomes 96x16, and at Value 25 of Maximum 100 the fill is 96 * 0.25 =
            // 24 px wide.
            bounds.Inflate(new Size(-2, -2));
            bounds.Width = (int)(bounds.Width *(( (double)Value / (double)Maximum) ));
            // At a Value of zero the width would be 0, and LinearGradientBrush rejects a rectangle
            // with no width, so the fill is kept at least 1 px wide.
            if (bounds.Width == 0)
            {
                bounds.Width = 1;
            }
            LinearGradientBrush brush = new LinearGradientBrush(bounds, this.BackColor, this.ForeColor, LinearGradientMode.Vertical);
            // Drawn at (2, 2) to match the 2 px inset made by Inflate.
            graphics.FillRectangle(brush, 2, 2, bounds.Width, bounds.Height);

            e.Graphics.DrawImage(offscreenBitmap, 0, 0);
            offscreenBitmap.Dispose();

            // The text is drawn after the bitmap so it lies over the fill, centred both ways
            // across the whole control.
            if (TextValue != null && TextValue.Length > 0)
            {
                Rectangle txtbounds = new Rectangle(0, 0, this.Width, this.Height);
                SolidBrush colorBrush = new SolidBrush(TextColor);
                StringFormat stringFormat = new StringFormat();
                stringFormat.Alignment = StringAlignment.Center;
                stringFormat.LineAlignment = StringAlignment.Center;
                e.Graphics.DrawString(TextValue, TextFont, colorBrush, txtbounds, stringFormat);
            }
        }
        
    }

}
}
