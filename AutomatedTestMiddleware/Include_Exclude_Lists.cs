/*
 * Shows one checkbox per LogStatus from a LogTable and, on Accept, writes the checks back into
 * each entry's _Display flag. The include argument decides what a check means: checked entries get
 * _Display equal to include and unchecked ones get its opposite, so one dialog serves both kinds
 * of list. The context-menu handlers only move check marks, so nothing reaches _Display until
 * Accept, and Cancel leaves every entry as it was.
 */
using System;
using System.Windows.Forms;
using ApplicationSuiteLibrary;


namespace AutomatedTestMiddleware
{
	public partial class Include_Exclude_Lists : ApplicationForm
	{
		private LogStatus[] _LogStatusArray;
		private bool _IncludeExclude;

		public Include_Exclude_Lists(LogTable logTable, bool include)
		{
			InitializeComponent();

            _LogStatusArray = logTable.GetLogTable();
            _IncludeExclude = include;

			foreach ( LogStatus logStatus in _LogStatusArray)
			{
				bool check = false;

				// Pre-checks the entries already in the chosen state; with include false, an entry
				// whose _Display is false starts checked.
				if ( include == logStatus._Display)
				{
					check = true;
				}
                
                ItemWithTag iwt = new ItemWithTag(logStatus._CommChannel.Name, logStatus);
				checkedListBox.Items.Add(iwt,check);
			}
		}

         private void button_Accept_Click(object sender, EventArgs e)
        {
			CheckedListBox.CheckedItemCollection items = checkedListBox.CheckedItems;

			// Resets every entry to the unchecked state first, so entries the user unchecked flip
			// without being looked up. The list is sorted, so checked items are mapped back
			// through their Tag rather than by index.
			foreach ( LogStatus logStatus in  _LogStatusArray)
			{
				logStatus._Display = !_IncludeExclude;
			}

			foreach( Object obj in items)
			{
                ItemWithTag iwt = obj as ItemWithTag;
                LogStatus logStatus = iwt.Tag as LogStatus;
				logStatus._Display = _IncludeExclude;
			}			

            DialogResult = DialogResult.OK;

			Close();
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
			Close();
        }

		private void toolStripMenuItem_SelectAll_Click(object sender, EventArgs e)
		{
			for ( int i = 0; i < checkedListBox.Items.Count; i++)
			{
				checkedListBox.SetItemChecked(i, true);
			}
		}

		private void toolStripMenuItem_ClearAll_Click(object sender, EventArgs e)
		{
			for ( int i = 0; i < checkedListBox.Items.Count; i++)
			{
				checkedListBox.SetItemChecked(i, false);
			}
		}

		private void toggleSelectionsToolStripMenuItem_Click(object sender, EventArgs e)
		{
            for (int i = 0; i < checkedListBox.Items.Count; i++)
            {
                bool status = checkedListBox.GetItemChecked(i);
				checkedListBox.SetItemChecked(i, !status);
            }
		}

		private void selectMatchingToolStripMenuItem_Click(object sender, EventArgs e)
		{
            SelectMatching selectMatching = new SelectMatching();

            if (selectMatching.ShowDialog(this) == DialogResult.OK)
            {
                String selector = selectMatching.Selector;
                for (int i = 0; i < checkedListBox.Items.Count; i++)
                {
                    ItemWithTag iwt = checkedListBox.Items[i] as ItemWithTag;
                    LogStatus logStatus = iwt.Tag as LogStatus;
                    // The name is lowercased but the selector is used as given; items that match
                    // are checked, all others are unchecked, and an empty selector checks every
                    // item.
                    checkedListBox.SetItemChecked(i,logStatus._CommChannel.Name.ToLower().Contains(selector));
                }
            }
		}

	}
}
