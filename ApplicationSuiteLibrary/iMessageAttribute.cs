/*
 * Describes a message: whether it is one, its type, its source and its device types.
 */
using System;

namespace ApplicationSuiteLibrary
{
	public interface iMessageAttribute
	{
		bool IsMessage { get; set; }
		String Type { get; set; }
		String Source { get; set; }
		String[] DeviceTypeArray { get; set; }
		String ExcludedDeviceType { get; set; }
	}
}
