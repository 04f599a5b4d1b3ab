/*
 * Declares the callback signatures for channel read and write traffic (raw bytes or parsed
 * messages), for errors, and for log commands.
 */
using System;
using System.Windows.Forms;

namespace ApplicationSuiteLibrary
{
	public delegate void ChannelMessageHanderEvent( iCommunicationChannel cc, iBaseMessage bm );
	public delegate void ChannelRawMessageHanderEvent( iCommunicationChannel cc, byte[] msg );
	public delegate void ExceptionErrorHandler( object cc, Exception e );
	public delegate void LogCommandDelegate();
	public delegate void LogCommandFileDelegate( String filename );
}
