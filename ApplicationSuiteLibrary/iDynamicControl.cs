/*
 * Contract for a form control with a width limit and value range, updated from messages and added
 * to a Form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ApplicationSuiteLibrary
{
	public interface iDynamicControl
	{
		Int32 MaxWidth
		{
			get;
			set;
		}

		UInt64 MinValue
		{
			get;
			set;
		}

		UInt64 MaxValue
		{
			get;
			set;
		}

		void SetValue( iBaseMessage message );

		Point Dynamic_Location
		{
			get;
			set;
		}

		void AddControl( Form form );
	}
}
