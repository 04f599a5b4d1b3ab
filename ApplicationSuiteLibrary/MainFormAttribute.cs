using System;

namespace ApplicationSuiteLibrary
{
	/// <summary>
	/// Marks a form class that the main window lists in its menu and opens as a window of its own.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class MainFormAttribute : Attribute
	{
	}
}
