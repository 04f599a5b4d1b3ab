/*
 * Stand-in PLC modem (not part of the program), alarm area: the host's reply to PRIME alarms
 * (PRIME_Alarm_Reply, id 7) is acknowledged with a status reply, Success when it names only
 * alarms the modem knows (the Alarms ids), Invalid Parameter otherwise.
 */
using System;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;

namespace PLC_Modem
{
    public partial class Modem
    {
        [Handles(typeof(PRIME_Alarm_Reply))]
        iBaseMessage[] AlarmReply(PRIME_Alarm_Reply request)
        {
            bool known = request.AlarmList.TrueForAll(alarm => Enum.IsDefined(typeof(Alarms), alarm.Id));
            return new iBaseMessage[] { new Status_Reply(request.Id) { Status = known ? StatusCode.Success : StatusCode.Invalid_Parameter } };
        }
    }
}
