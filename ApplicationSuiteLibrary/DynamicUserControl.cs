using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using System.Drawing;
using Dynamic_Forms;

namespace ApplicationSuiteLibrary
{
    /// <summary>
    /// This is a hack atttempt to make an complex type control that is dynamically defined. 
    /// Here we are attempting to:
    /// *FIRST: Build all the required dynamic controls
    /// *SECOUND: Building a function to dyanmically update the dynamic control when a
    ///         specified message if received.
    /// </summary>
    public class DynamicUserControl : UserControl
    {
        /// <summary>
        /// Vertical cursor for the next panel line; each CreatePanelControl overload advances it by
        /// _deltaRow or a multiple of it.
        /// </summary>
        protected int _row = 0;
        /// <summary>
        /// _deltaRow, _firstCol and _secondCol are not set here; a derived class must set them
        /// before creating controls, or every line lands on the same spot.
        /// </summary>
        protected int _deltaRow;
        protected int _firstCol;
        protected int _secondCol;

        /// <summary>
        /// Create a user control for the Statistics
        /// </summary>
        public DynamicUserControl()
        {
            Dock = DockStyle.Fill;
            Location = new Point(3, 3);
            Name = "DynamicUserControl";
            BackColor = System.Drawing.Color.White;
            AutoScroll = true;
            AutoSize = true;

            TabIndex = 0;    
        }        

        /// <summary>
        /// This is where we display the statistics
        /// </summary>
        /// <param name="counter"></param>
        public virtual void UpdateData(iBaseMessage msg)
        {}

        #region Utility Functions

        public void CreatePanelControl(out DynamicLabel labelControl, string label, DynamicLabel[] dataControl, string initialValue, int perRow)
        {
            labelControl = new DynamicLabel(label, _firstCol, _row, label + "Label");

            int row = 0;
            for (int i = 0; i < dataControl.Length; i++)
            {
                // Wraps to a new row every perRow values; with perRow 4, items 4 and 8 start rows
                // two and three. A perRow of 0 throws on the modulo.
                if (i % perRow == 0 && i > 0)
                {
                    _row += _deltaRow;
                    row = 0;
                }

                dataControl[i] = new DynamicLabel(initialValue, _secondCol + row, _row, label + "_value_" + i);    
                Controls.Add(dataControl[i]);
                // Values in a row are spaced a fixed 40 pixels apart.
                row += 40;
            }

            Controls.Add(labelControl);

            // Moves past the last row, so the next line starts below it.
            _row += _deltaRow;
        }

        public DynamicLine CreatePanelControl(string label, string intialValue)
        {
            DynamicLine newDynamicLine = new DynamicLine(label, intialValue, _firstCol, _secondCol, _row);
            Controls.Add(newDynamicLine.Label);
            Controls.Add(newDynamicLine.Value);
            _row += _deltaRow;

            newDynamicLine.Label.ForeColor = Color.Black;
            newDynamicLine.Value.ForeColor = Color.Black;

            return newDynamicLine;
        }

        public void RemoveDynamicControls()
        {
            if (this.InvokeRequired)
            {
                // Control collections must be changed on the UI thread, so calls from other
                // threads are marshalled and rerun there.
                this.Invoke(new SimpleDelegate(RemoveDynamicControls));
                return;
            }

            // list all the dynamic controls.
            List<Control> controlList = new List<Control>();
            // Matches are collected first and removed afterwards so the collection is not changed
            // while it is being walked.
            for (int i = Controls.Count - 1; i >= 0; i--)
            {
                Control oldControl = Controls[i];
                if (oldControl is iDynamicControl)
                {
                    controlList.Add(oldControl);
                }
            }

            foreach (Control oldControl in controlList)
            {
                Controls.Remove(oldControl);
            }

        }


        /// <summary>
        /// Create a Dynamic Line from array
        /// </summary>
        /// <param name="label"></param>
        /// <param name="intialValue"></param>
        /// <param name="valueArraySize"></param>
        /// <param name="horizonalSpacing"></param>
        /// <param name="maxPerRow"></param>
        /// <returns></returns>
        public DynamicLine CreatePanelControl(string label, int intialValue, int valueArraySize, int horizonalSpacing, int maxPerRow)

        {
            int index = 1;

            DynamicLine newDynamicLine = new DynamicLine(label, intialValue, 
                _firstCol, _secondCol, _row, valueArraySize, horizonalSpacing, _deltaRow, maxPerRow, out index);
            
            Controls.Add(newDynamicLine.Label);

            if (newDynamicLine.Value != null)
            {
                Controls.Add(newDynamicLine.Value);
            }
            else if (newDynamicLine.ValueArray != null && newDynamicLine.ValueArray.Length > 0)
            {
                foreach (var value in newDynamicLine.ValueArray)
                {
                    Controls.Add(value);
                }
            }

            // index comes back from DynamicLine as the number of rows used, so the cursor moves
            // past all of them.
            _row += _deltaRow * index;

            newDynamicLine.Label.ForeColor = Color.Black;
            // ValueArray is walked without a null check, unlike the branch above.
            foreach (var value in newDynamicLine.ValueArray)
            {
                value.ForeColor = Color.Black;
            }

            return newDynamicLine;
        }

        public DynamicLine CreatePanelControl(string label, int intialValue)
        {
            DynamicLine newDynamicLine = new DynamicLine(label, intialValue, _firstCol, _secondCol, _row);
            Controls.Add(newDynamicLine.Label);
            Controls.Add(newDynamicLine.Value);
            newDynamicLine.Label.ForeColor = Color.Black;
            newDynamicLine.Value.ForeColor = Color.Black;
            _row += _deltaRow;

            return newDynamicLine;
        }

        /// <summary>
        /// Places text in a label.
        /// </summary>
        /// <param name="label"></param>
        /// <param name="value"></param>
        public void CreatePanelControl(out DynamicLabel dLabel, string label, out DynamicLabel value, string intialValue)
        {
            dLabel = new DynamicLabel(label, _firstCol, _row, label + "_label");
            value = new DynamicLabel(intialValue, _secondCol, _row, label + "_value");

            Controls.Add(dLabel);
            Controls.Add(value);

            _row += _deltaRow;
        }

        /// <summary>
        /// Set the text of the dynamic label 
        /// </summary>
        /// <param name="label"></param>
        /// <param name="value"></param>
        public Color SetText(Control label, Control[] valueArray, string[] dataArray)
        {
            if (label != null)
            {
                bool anyReds = false;

                // Pairs up only as many entries as both arrays hold.
                for (int i = 0; i < valueArray.Length && i < dataArray.Length; i++)
                {
                    valueArray[i].Visible = true;
                    var color = SetText(label, valueArray[i], dataArray[i]);
                    if (color == Color.Red)
                    {
                        anyReds = true;
                    }
                }

                // there is not port for port speed values so set these others to hidden.
                for (int i = dataArray.Length; i < valueArray.Length; i++)
                {
                    // Value slots with no matching data are hidden.
                    valueArray[i].Visible = false;
                }

                if (anyReds)
                {
                    // The label turns red if any value changed; it is left as is otherwise, so a
                    // later all-black pass does not reset it here.
                    label.ForeColor = Color.Red;
                }
            }

            return label != null ? label.ForeColor : Color.Black;
        }

        private delegate Color SetTextDelegate(Control label, Control value, string data);

        private delegate void SimpleDelegate();

        /// <summary>
        /// Setting the Text variable of the Label and labels value.
        /// Labels should be black if data does not chamge from one message to another.
        /// Label should be red when data changes from one message to another. 
        /// </summary>
        /// <param name="label"></param>
        /// <param name="value"></param>
        public Color SetText(Control label, Control value, string data)
        {
            Color txtColor = Color.Black;

            if (label != null && value != null && data != null)
            {
                if (value.InvokeRequired)
                {
                    // The call is rerun on the UI thread and its returned color is passed back.
                    txtColor = (Color)value.Invoke(new SetTextDelegate(SetText), label, value, data);
                }
                else
                {
                    string comparString = value.Text;

                    // remember the previous text to compare with the new text.
                    if (comparString.CompareTo(data) != 0)
                    {
                        label.ForeColor = Color.Red;
                        value.ForeColor = Color.Red;
                    }
                    else
                    {
                        label.ForeColor = Color.Black;
                        value.ForeColor = Color.Black;
                    }

                    value.Text = data;

                    txtColor = value.ForeColor;
                }
            }

            return txtColor;
        }

        #endregion
    }
}
