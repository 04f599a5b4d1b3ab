using System;
using System.Collections.Generic;
using Scripts;
using System_GUI;
using PLC_Message_Library;
using PLC_Host_Message_Library;
using System.Reflection;
using System.Threading;
using ApplicationSuiteLibrary;

namespace User_Scripts
{
    public class Test_Alarm_Reply : PLC_Script
    {
        [Script(Type = ScriptType.Prime_Commands, ShortName = "Test Alarm Reply")]
        public void TestAlarmReply()
        {
            Enum a = PLC_Host_Message_Library.Alarms.IDIS_RF_RX_ERROR;
            Type t = a.GetType();
            PRIME_Alarm_Reply p = new PRIME_Alarm_Reply();
            // Fieldinfo will let us read out a programatically assigned value out of
            // the enum list
            FieldInfo[] fi = t.GetFields();
            int i = 0;
                      
            // get all of the fieldInfo's from the alarm structure
            foreach (FieldInfo f in fi)            
            {              
                // Skip the first alarm, because it is usually a bad alarm number
                if (i > 0)
                 {
                    // Create an Alarm TLV to be used in the Alarm List
                    Alarm_TLV aTLV = new Alarm_TLV((Alarms)(f.GetValue(f)));
                    // Make sure that only this alarm is in the list
                    p.AlarmList.Clear();
                    p.AlarmList.Add(aTLV);
                    // send the alarm
                    SendMessage(p);
                    try
                    {
                        // Check to see what the status was of the Message
                        WaitForResponse(p.Id, typeof(Status_Reply), Origin.Device);
                        }
                    catch (MessageTimeOutException)
                    {
                        // A timeout is logged and the loop continues with the next alarm type.
                        Basic.BasicForm.DisplayStatus(Basic.BasicForm._logStatus,
                            "Alarm Replay timed out");
                    }
                }
                i++;
            }
        }
        public void ExecuteThisScript()
        {
            Thread n = new Thread(new ThreadStart(TestAlarmReply));
            n.Name = "Test Alarm Reply";
            n.IsBackground = true;
            n.Start();            
        }
    }
}
