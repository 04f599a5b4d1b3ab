using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using System.Reflection;

namespace Dynamic_Forms
{
    /// <summary>
    /// One editor control per element of an array property (a plain array, or the data of a
    /// ByteArray or WordArray), eight to a row. The controls are added to the form here and each
    /// writes its own element back on SetValue.
    /// </summary>
    public class DynamicControlArray : iDynamicControl
    {
        private const int MaxPerRow = 8;
        private List<Control> _controlList = new List<Control>();
        private Point _location;

        public Size Size { get; private set; }

        public DynamicControlArray(Form form, iBaseMessage message, PropertyInfo propertyInfo, MessageDataAttribute messageDataAttribute,
            int x, int y, ref int controlNumber, ref int tabIndex)
            : this(form, message, propertyInfo, (Array)propertyInfo.GetValue(message, null), messageDataAttribute, x, y, ref controlNumber, ref tabIndex)
        {
        }

        public DynamicControlArray(Form form, iBaseMessage message, PropertyInfo propertyInfo, Array data, MessageDataAttribute messageDataAttribute,
            int x, int y, ref int controlNumber, ref int tabIndex)
        {
            _location = new Point(x, y);
            Type elementType = data.GetType().GetElementType();
            int width = 0;
            int height = 0;
            int nextX = x;
            int nextY = y;
            for (int i = 0; i < data.Length; i++)
            {
                if (i > 0 && i % MaxPerRow == 0)
                {
                    nextX = x;
                    nextY += height + 3;
                }
                Control control = DynamicControl.CreateControl(propertyInfo, messageDataAttribute, elementType, nextX, nextY,
                    controlNumber++, tabIndex++, i);
                if (control == null)
                {
                    continue;
                }
                if (control is TextBoxBase)
                {
                    control.Text = data.GetValue(i).ToString();
                }
                ((iDynamicControl)control).AddControl(form);
                _controlList.Add(control);
                nextX += control.Width + 3;
                width = Math.Max(width, nextX - x);
                height = Math.Max(height, control.Height);
            }
            Size = new Size(width, _controlList.Count == 0 ? 0 : nextY - y + height);
        }

        #region Properties

        /// <summary>
        /// Moving the array moves every element by the same amount.
        /// </summary>
        public Point Dynamic_Location
        {
            get { return _location; }
            set
            {
                foreach (Control control in _controlList)
                {
                    control.Location = new Point(control.Location.X + value.X - _location.X, control.Location.Y + value.Y - _location.Y);
                }
                _location = value;
            }
        }

        public void SetValue(iBaseMessage msg)
        {
            foreach (iDynamicControl control in _controlList)
            {
                control.SetValue(msg);
            }
        }

        /// <summary>
        /// Width of the widest row of elements.
        /// </summary>
        public int MaxWidth
        {
            get { return Size.Width; }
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
        /// The elements were added to the form when they were built.
        /// </summary>
        public void AddControl(Form form)
        {
        }

        #endregion
    }
}
