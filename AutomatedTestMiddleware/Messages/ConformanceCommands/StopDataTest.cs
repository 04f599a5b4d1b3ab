/*
 * Builds the stop-data-test conformance request, either empty or parsed from a byte array; every
 * constructor first sets the command id through the base class before any bytes are read.
 */
#region Using Directives

using ApplicationSuiteLibrary;
using PLC_Attributes;
#endregion

namespace AutomatedTestMiddleware.Messages.ConformanceCommands
{
	[MessageAttribute("DC", "Host", "Prime")]
    [MiddleWareAttribute(MiddlewareDevices.AutomatedTestMiddleware, MessageType.REQUEST, 5414)]
	public class StopDataTest : ConformanceCommandBaseMessage  
	{
		#region Constructors

        public StopDataTest()
            : base(ConformanceCommandId.Stop_Data_Test)
		{
		}

        public StopDataTest(byte[] serialData, int offset)
            : this()
		{
			this.ReadMessage(serialData,offset);
		}

		//the following constructor will automatically increment the offset
        public StopDataTest(byte[] serialData, ref int offset)
            : this()
        {
            // The caller's offset is replaced by ReadMessage's return value, whereas the non-ref
            // overload above discards it.
            offset = this.ReadMessage(serialData, offset);
        }

		#endregion
    }
}
