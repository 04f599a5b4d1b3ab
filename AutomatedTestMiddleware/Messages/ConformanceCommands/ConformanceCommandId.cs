/*
 * Lists the conformance command numbers that conformance messages hand to
 * ConformanceCommandBaseMessage, as ShowMulticastConnection does with Show_Multicast_Connections.
 */
namespace AutomatedTestMiddleware.Messages.ConformanceCommands
{
    public enum ConformanceCommandId
    {
        Open_Multicast_Connection = 12,
        Close_Multicast_Connection = 13,
        Show_Multicast_Connections = 14,
        /// <summary>
        /// Values are explicit and not contiguous, jumping from 14 to 27, so a new member needs its
        /// own number rather than the next in order.
        /// </summary>
        Open_Unicast_Connection = 27,
        Close_Unicast_Connection = 28,
        PRM_Config_Reject_Request = 29,
        Clear_Pro_Reject_Node = 30,
        Set_Pro_Reject_Node = 31,
        Get_Pro_Reject_Node =32,
        CNM_Config_Reject_Connection = 33,
        Configure_MAC_Frame = 34,
        Get_Frame_Info = 35,
        Set_Data_TX_Priority = 36,
        Start_Data_Test = 37,
        Stop_Data_Test = 38
    }
}
