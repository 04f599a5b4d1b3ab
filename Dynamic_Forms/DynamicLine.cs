using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Dynamic_Forms
{
    /// <summary>
    /// One line of a panel: a caption label and its value label, or a row (or rows) of value
    /// labels. The caller adds the labels to its controls; the text setters may be called from any
    /// thread.
    /// </summary>
    public class DynamicLine
    {
        private int _count;

        public DynamicLabel Label { get; private set; }
        /// <summary>
        /// The value label; null for a line built with a value array.
        /// </summary>
        public DynamicLabel Value { get; private set; }
        /// <summary>
        /// The value labels of an array line; empty (never null) for a single-value line.
        /// </summary>
        public DynamicLabel[] ValueArray { get; private set; }

        public DynamicLine(string label, string initialValue, int firstCol, int secondCol, int row)
        {
            Label = new DynamicLabel(label, firstCol, row, label + "_label");
            Value = new DynamicLabel(label, secondCol, row, label + "_value");
            Value.Text = initialValue;
            ValueArray = new DynamicLabel[0];
        }

        public DynamicLine(string label, int initialValue, int firstCol, int secondCol, int row)
            : this(label, initialValue.ToString(), firstCol, secondCol, row)
        {
            _count = initialValue;
        }

        /// <summary>
        /// A line of valueArraySize values, maxPerRow to a row, horizontalSpacing apart; rowsUsed
        /// returns the number of rows taken.
        /// </summary>
        public DynamicLine(string label, int initialValue, int firstCol, int secondCol, int row, int valueArraySize,
            int horizontalSpacing, int deltaRow, int maxPerRow, out int rowsUsed)
        {
            Label = new DynamicLabel(label, firstCol, row, label + "_label");
            ValueArray = new DynamicLabel[valueArraySize];
            rowsUsed = 1;
            for (int i = 0; i < valueArraySize; i++)
            {
                int y = row + (i / maxPerRow) * deltaRow;
                ValueArray[i] = new DynamicLabel(label, secondCol + (i % maxPerRow) * horizontalSpacing, y, label + "_value_" + i);
                ValueArray[i].Text = initialValue.ToString();
                rowsUsed = i / maxPerRow + 1;
            }
            _count = initialValue;
        }

        #region Properties

        /// <summary>
        /// A numeric value shown in the value label.
        /// </summary>
        public int Count
        {
            get { return _count; }
            set
            {
                _count = value;
                SetText(value.ToString());
            }
        }

        public bool Visible
        {
            set
            {
                SetVisible(Label, value);
                SetVisible(Value, value);
                foreach (DynamicLabel valueLabel in ValueArray)
                {
                    SetVisible(valueLabel, value);
                }
            }
        }

        #endregion

        #region Functions

        public void SetText(string text)
        {
            SetText(Value, text);
        }

        /// <summary>
        /// Fills the value array in order; extra texts are dropped.
        /// </summary>
        public void SetText(List<string> textList)
        {
            for (int i = 0; i < textList.Count && i < ValueArray.Length; i++)
            {
                SetText(ValueArray[i], textList[i]);
            }
        }

        private static void SetText(Control control, string text)
        {
            if (control == null)
            {
                return;
            }
            if (control.InvokeRequired)
            {
                control.BeginInvoke(new Action(() => control.Text = text));
            }
            else
            {
                control.Text = text;
            }
        }

        private static void SetVisible(Control control, bool visible)
        {
            if (control == null)
            {
                return;
            }
            if (control.InvokeRequired)
            {
                control.BeginInvoke(new Action(() => control.Visible = visible));
            }
            else
            {
                control.Visible = visible;
            }
        }

        #endregion
    }
}
