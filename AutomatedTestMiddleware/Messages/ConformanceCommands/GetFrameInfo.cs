/*
 * Defines the Get_Frame_Info conformance command, which has no fields of its own, so building and
 * parsing fall entirely to ConformanceCommandBaseMessage.
 */
using System;
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace AutomatedTestMiddleware.Messages.ConformanceCommands
{
    [MessageAttribute("DC", "Host", "Prime")]
    [MiddleWareAttribute(MiddlewareDevices.PrimeIDA, MessageType.Command, (UInt16)ConformanceCommandId.Get_Frame_Info)]
    public class GetFrameInfo : ConformanceCommandBaseMessage
    {
        public GetFrameInfo()
            : base(ConformanceCommandId.Get_Frame_Info)
        {
        }

        public GetFrameInfo(Byte[] serialData, Int32 offset)
            : this()
        {
            // This form discards the end offset that ReadMessage returns; the ref overload keeps
            // it for data that follows.
            ReadMessage(serialData, offset);
        }

        public GetFrameInfo(Byte[] serialData, ref Int32 offset)
            : this()
        {
            offset = ReadMessage(serialData, offset);
        }
    }
}
