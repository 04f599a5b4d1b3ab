/*
 * Contract for a field that takes a value, optionally at an index.
 */
using System;
using System.Windows.Forms;

namespace ApplicationSuiteLibrary
{
	public interface iDynamicField
	{
		void SetValue( Object value, Int32? index );
		Type GetValueType();
	}
}
