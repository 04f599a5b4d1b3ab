/*
 * Contract for a disposable script object run from a MethodInfo, with access to a serial port,
 * send and receive message queues, and a log queue. Its events let a script ask the host to turn
 * display, full, condensed or raw message logging on or off, clear the display, and start, stop or
 * delete a log file.
 */
using System;
using System.IO.Ports;
using System.Reflection;
using System.Windows.Forms;

namespace ApplicationSuiteLibrary
{
	public interface iScript : IDisposable
	{
		event LogCommandDelegate EnableLogToDisplayFunction;
		event LogCommandDelegate DisableLogToDisplayFunction;
		event LogCommandDelegate EnableFullMessageLogFunction;
		event LogCommandDelegate DisableFullMessageLogFunction;
		event LogCommandDelegate EnableCondensedMessageLogFunction;
		event LogCommandDelegate DisableCondensedMessageLogFunction;
		event LogCommandDelegate EnableRawMessageLogFunction;
		event LogCommandDelegate DisableRawMessageLogFunction;
		event LogCommandDelegate ClearLogDisplayFunction;
		event LogCommandFileDelegate LogToFileFunction;
		event LogCommandDelegate DisableLogToFileFunction;
		event LogCommandDelegate DeleteLogFileFunction;

		void ExecuteScript( MethodInfo mi );

		SerialPort SerialPort
		{
			get;
			set;
		}

		MessageQueue ReceiveMessageQueue
		{
			get;
			set;
		}

		MessageQueue SendMessageQueue
		{
			get;
			set;
		}

		StringQueue LogQueue
		{
			get;
			set;
		}
	}
}
