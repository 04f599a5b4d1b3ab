/*
 * Groups one DynamicTLV per value into a vertical list bound to a list property of a message. The
 * constructor stacks the children 25 pixels apart from the given position, advances the shared
 * control and tab counters through them, and gives every child the widest child's width as its
 * label width. AddControl and Dynamic_Location pass through to the children, and SetValue rebuilds
 * the message's list from the checked children.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ApplicationSuiteLibrary;
using System.Reflection;

namespace Dynamic_Forms
{
    public class DynamicTLVList : Control, iDynamicControl
    {
        private List<DynamicTLV> _ControlList = new List<DynamicTLV>();

        public DynamicTLVList(PropertyInfo propertyInfo, List<object> valueList, int x, int y, string control_name, ref int control_number, ref int tabIndex)
        {
            // The PropertyInfo is stored directly rather than in a DynamicTag, and SetValue casts
            // it back.
            this.Tag = propertyInfo;
            AutoSize = false;
            Location = new Point(x, y);
            this.Name = control_name;
            TabIndex = tabIndex;

            this.DoubleClick += new EventHandler(DynamicTLV_DoubleClick);

            int maxWidth = 0;
            foreach (var item in valueList)
            {
                // control_number and tabIndex are passed by reference, so each child continues
                // numbering after the previous one. For example, starting at y 100 with three
                // values, the children sit at 100, 125 and 150, and y ends at 175.
                DynamicTLV control = new DynamicTLV(item, x, y, control_name, ref control_number, ref tabIndex);
                _ControlList.Add(control);
                y += 25;
                Height = y;
                if (control.MaxWidth > maxWidth)
                {
                    maxWidth = control.MaxWidth;
                }
            }

            ClientSize = new Size(MaxWidth + 3, y);

            // Every child gets the same label width, taken from the widest child, so all labels
            // are equally wide.
            foreach (var control in _ControlList)
            {
                control.LabelWidth = maxWidth;
            }
        }


        /// <summary>
        /// The first child's state is flipped, and that new state is copied to every child. With no
        /// children, nothing happens.
        /// </summary>
        private void DynamicTLV_DoubleClick(object sender, EventArgs e)
        {
            bool newChecked = true;
            bool firstItem = false;

            foreach (var item in _ControlList)
            {
                if (!firstItem)
                {
                    newChecked = !item.Checked;
                    firstItem = true;
                }

                item.Checked = newChecked;
            }
        }

        public int MaxWidth
        {
            get
            {
                int maxWidth = 0;

                foreach (iDynamicControl item in _ControlList)
                {
                    if (item.MaxWidth > maxWidth)
                    {
                        maxWidth = item.MaxWidth;
                    }
                }

                return maxWidth;
            }

            set
            {
                // do nothing
                int newValue = value;
            }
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

        public Point Dynamic_Location
        {
            get
            {
                return Location;
            }

            set
            {
                // Each child moves by the same vertical offset and takes the new X.
                int deltaY = value.Y - Location.Y;
                Location = value;
                int newX = value.X;

                foreach (iDynamicControl control in _ControlList)
                {
                    // Children move by the same amount, keeping their vertical spacing.
                    control.Dynamic_Location = new Point(newX, control.Dynamic_Location.Y + deltaY);
                }
            }
        }

        public void AddControl(Form form)
        {
            // Only the children are added to the form; this container is not.
            foreach (iDynamicControl control in _ControlList)
            {
                control.AddControl(form);
            }
        }

        public void SetValue(iBaseMessage msg)
        {
            PropertyInfo propInfo = (PropertyInfo)Tag;
            Type listType = propInfo.GetValue(msg, null).GetType();
            Type[] genericArguments = listType.GetGenericArguments();
            System.Collections.IList ib = (System.Collections.IList)propInfo.GetValue(msg, null);
            // The message's existing list is emptied and then refilled from the checked children
            // only.
            ib.Clear();

            foreach (var control in _ControlList)
            {
                if (control.Checked)
                {
                    // The list's element type must have a parameterless constructor and implement
                    // iDynamicField.
                    iDynamicField df = (iDynamicField) Activator.CreateInstance(genericArguments[0]);

                    uint id = control.Id;
                    ushort length = control.Length;

                    control.SetValue(msg);
                    object data = control.Data;
                    // Each entry is filled from the child's id, length and data, passed as one
                    // parameter array after the child's own SetValue has run.
                    object[] paramArray = { id, length, data };

                    df.SetValue(paramArray, null);

                    ib.Add(df);

                }
            }            
        }
    }
}
