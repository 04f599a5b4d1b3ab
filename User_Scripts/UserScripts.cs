/*
 * Holds the operator scripts that drive a PLC. Most of them build a request message, send it with
 * SendMessage, and block in WaitForResponse until the PLC replies with a message that carries that
 * request's Id and the expected type. SetPorts and G3_Start_Network chain several of these
 * exchanges, and each step needs the previous one to succeed. G3_Start_Network ends in a loop that
 * starts one MessageHandler thread for each attach indication. That loop and every handler loop
 * run until ExitUserScript sets the shared ExitScript flag and signals ExitScriptEvent, which
 * G3_Start_Network resets when it starts.
 */
using System;
using System.IO.Ports;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using Scripts;
using System_GUI;
using System.Windows.Forms;
using System.Text;


namespace User_Scripts
{
  /// <summary>
  /// Methods tagged with the Script attribute carry a ShortName label, and one is limited to a
  /// script type. G3_Start_Network, ExitUserScript and ReinitializePLC are plain public methods
  /// without the attribute.
  /// </summary>
  public class UserScripts : PLC_Script
  {
    #region User-Implemented Internal Message Handling
    #region SetVendorProductId (Start Up)
    /// <summary>
    /// Opens the vendor and product dialog modally and passes this script to it. An exception from
    /// creating or showing the dialog is caught and nothing is shown.
    /// </summary>
    [Script(ShortName = "Set Vendor and Product Ids")]
    public void Set_Vendor_Product_Id()
    {
      try
      {
        SetVendorProductId f = new SetVendorProductId(this);
        f.ShowDialog();
      }
      catch (Exception)
      {
      }
    }
    #endregion
    #region SetPorts (User/Config)
    [Script(ShortName = "SetPorts")]
    public void SetPorts()
    {
      try
      {
        // The board information is requested first so that its current data and diag ports can
        // seed the dialog.
        Request_System_Information requestBoardInformation = new Request_System_Information();
        SendMessage(requestBoardInformation);

        Load_System_Config loadSystemConfig;
        Load_Port_Configuration loadPortConfiguration;
        Status_Reply statusReply;

        Port currentPort;
        Port newPort;
        System_Information boardInformation;

        try
        {
          // If the reply fails or is not a System_Information, 'as' yields null and the next line
          // throws, so both ports fall back to Port.DEFAULT instead of ending the script.
          boardInformation = WaitForResponse(requestBoardInformation.Id, typeof(System_Information), Origin.PLC) as System_Information;
          currentPort = boardInformation.DiagPort;
          newPort = boardInformation.DataPort;
        }
        catch (Exception)
        {
          currentPort = Port.DEFAULT;
          newPort = Port.DEFAULT;
        }

        // set the ports
        SetPortsDialog setPortsDialog = new SetPortsDialog(newPort);
        // Only an OK result sends a configuration; cancelling leaves the board as it was.
        if (setPortsDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
          loadSystemConfig = new Load_System_Config();
          loadPortConfiguration = new Load_Port_Configuration();
          loadPortConfiguration.DataPort = setPortsDialog.Port;
          // The data port is set to the port chosen in the dialog; the diagnostic port keeps the
          // current value read from the board, as the dialog only returns one value.
          loadPortConfiguration.DiagPort = currentPort;
          // The port settings travel inside a Load_System_Config list here, while G3_Start_Network
          // sends a Load_Port_Configuration on its own.
          loadSystemConfig.ConfigurationList.Add(loadPortConfiguration);
          SendMessage(loadSystemConfig);

          // A failed status only shows an error box; the board information is still requested
          // again below, without waiting for that reply.
          statusReply = WaitForResponse(loadSystemConfig.Id, typeof(Status_Reply), Origin.PLC) as Status_Reply;
          if (statusReply.Status != StatusCode.STATUS_SUCCESS)
          {
            Basic.BasicForm.BasicMessageBox("Unable to set the data or diag ports", "Unable to set ports", MessageBoxButtons.OK, MessageBoxIcon.Error);
          }

          // re-request board information
          SendMessage(requestBoardInformation);
        }
      }
      catch (Exception exception)
      {
        // Any exception from the outer block ends the script, with its message shown in an error
        // box.
        Basic.BasicForm.BasicMessageBox("Script Failed: " + exception.Message, "Script Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }
    #endregion
    #region ResetPLC
    [Script(ShortName = "Reset")]
    public void ResetPLC()
    {
      // send the reset
      Request_Shut_Down requestShutDown = new Request_Shut_Down();
      requestShutDown.ResetType = ResetType.PLC_RESET;
      SendMessage(requestShutDown);

      // The reset is sent before the wait, and only an InvalidMessageException from the wait is
      // caught here; any other exception leaves the method.
      try
      {
        //wait for a response message to arrive
        Status_Reply statusReply = (WaitForResponse(requestShutDown.Id, typeof(Status_Reply), Origin.PLC)) as Status_Reply;
      }
      catch (InvalidMessageException e)
      {
        Basic.BasicForm.BasicMessageBox(e.Message);
      }
    }
    #endregion
    #region LQI Script
    [Script(ShortName = "StopReports")]
    public void StopLinkQualityReports()
    {
      Link_Quality_Control linkQualityControl = new Link_Quality_Control();
      // A NONE mask together with a zero interval switches link quality reporting off.
      linkQualityControl.ControlMask = LinkQualityControlMask.NONE;
      linkQualityControl.ReportInterval = 0;
      SendMessage(linkQualityControl);
    }

    [Script(ShortName = "StartReports")]
    public void ResumeLinkQualityReports()
    {
      // set the host up to accept link quality indications
      Link_Quality_Control linkQualityControl = new Link_Quality_Control();
      // Reporting is enabled with memory allocation required, and the interval passed is 5.
      linkQualityControl.ControlMask = LinkQualityControlMask.REPORTING_ENABLED | LinkQualityControlMask.MEMORY_ALLOCATION_REQUIRED;
      linkQualityControl.ReportInterval = 5;
      SendMessage(linkQualityControl);
    }
    #endregion
    #region RequestSystemInformation
    [Script()]
    public void RequestSystemInformation()
    {
      Request_System_Information requestBoardInformation = new Request_System_Information();
      SendMessage(requestBoardInformation);

      // Sends the request and waits for its System_Information reply; an InvalidMessageException
      // is shown in a message box.
      try
      {
        System_Information boardInformation = WaitForResponse(requestBoardInformation.Id, typeof(System_Information), Origin.PLC) as System_Information;
      }
      catch (InvalidMessageException e)
      {
        Basic.BasicForm.BasicMessageBox(e.Message);
      }
    }
    #endregion
    #region G3.Start_Network
    /// <summary>
    /// Configures the board as a G3 coordinator, resets it, enables every alarm, starts the network
    /// and then logs devices as they attach. Any status other than STATUS_SUCCESS throws a
    /// ScriptException, which skips the remaining steps and ends in a message box.
    /// </summary>
    public void G3_Start_Network()
    {
      // initialize user script variables
      PLC_Script.ExitScriptEvent.Reset();

      // configure logging and GUI messages
      LogToFile(@"C:\G3_Start_Network.log");
      // The log file set above and the on-screen log are cleared before the run, so the log only
      // shows this run.
      DeleteLogFile();
      ClearLogDisplay();
      EnableCondensedMessageLog();

      // display system information
      RequestSystemInformation();

      // A second request is needed because the call above already waited for its own reply; this
      // reply supplies the serial number and EUI used below.
      Request_System_Information requestInformation = new Request_System_Information();
      SendMessage(requestInformation);

      System_Information information;
      Load_Port_Configuration loadPortConfiguration;
      Status_Reply statusReply;
      Load_Configuration loadConfiguration;
      Request_Shut_Down requestShutDown;
      Setup_Alarm_Request setupAlarmRequest;
      Network_Start_Request networkStartRequest;
      G3_Attach_Indication attachIndication;
      StringBuilder stringBuilder;

      try
      {
        information = WaitForResponse(requestInformation.Id, typeof(System_Information), Origin.PLC) as System_Information;
        Log("Received System Information");

        // config port
        loadPortConfiguration = new Load_Port_Configuration();
        // Both the data port and the diag port are set to the serial port before the board is
        // configured.
        loadPortConfiguration.DataPort = Port.SERIAL_PORT;
        loadPortConfiguration.DiagPort = Port.SERIAL_PORT;
        SendMessage(loadPortConfiguration);

        statusReply = WaitForResponse(loadPortConfiguration.Id, typeof(Status_Reply), Origin.PLC) as Status_Reply;
        if (statusReply.Status != StatusCode.STATUS_SUCCESS)
          throw new ScriptException("Invalid Status returned from Load Config.Set Ports: " + Print.Enum(statusReply.Status));

        // config system
        loadConfiguration = new Load_Configuration();

        // Only the mode and the auto mode are new; the serial number, its length and the EUI are
        // copied from the board's own information reply.
        loadConfiguration.DeviceMode = DeviceMode.G3_COORDINATOR;

        loadConfiguration.SerialNumberLength = information.PLC_SerialNumberLength;
        loadConfiguration.SerialNumber = information.PLC_SerialNumber;
        loadConfiguration.EUI = information.EUI;
        loadConfiguration.AppyReply = false;

        loadConfiguration.AutoMode = AutoMode.COORD_START_G3;

        SendMessage(loadConfiguration);

        // wait for the response
        statusReply = WaitForResponse(loadConfiguration.Id, typeof(Status_Reply), Origin.PLC) as Status_Reply;
        if (statusReply.Status != StatusCode.STATUS_SUCCESS)
          throw new ScriptException("Invalid Status returned from Load Config: " + Print.Enum(statusReply.Status));

        // reset with new configuration
        requestShutDown = new Request_Shut_Down();
        // The new configuration takes effect through a PLC reset, which is awaited like the other
        // steps.
        requestShutDown.ResetType = ResetType.PLC_RESET;
        SendMessage(requestShutDown);

        statusReply = WaitForResponse(requestShutDown.Id, typeof(Status_Reply), Origin.PLC) as Status_Reply;
        if (statusReply.Status != StatusCode.STATUS_SUCCESS)
          throw new ScriptException("The reset was unsuccessful: " + Print.Enum(statusReply.Status));

        Log("System Configuration has been set");

        // setup the alarms
        setupAlarmRequest = new Setup_Alarm_Request();
        // Every alarm is requested with AlarmState.ON in one message.
        setupAlarmRequest.RequestAllAlarms(AlarmState.ON);
        SendMessage(setupAlarmRequest);

        statusReply = WaitForResponse(setupAlarmRequest.Id, typeof(Status_Reply), Origin.PLC) as Status_Reply;
        if (statusReply.Status != StatusCode.STATUS_SUCCESS)
          throw new ScriptException("Invalid Status returned from Set Alarm: " + Print.Enum(statusReply.Status));

        Log("All alarms are enabled and cleared");

        // start the network
        networkStartRequest = new Network_Start_Request();
        // This is the only wait in the method that passes an explicit timeout, Base.MAX_TIME_OUT.
        networkStartRequest.PAN_Id = 0x74FF;
        SendMessage(networkStartRequest);

        statusReply = WaitForResponse(networkStartRequest.Id, typeof(Status_Reply), Origin.PLC, global::PLC_Attributes.Base.MAX_TIME_OUT) as Status_Reply;
        if (statusReply.Status != StatusCode.STATUS_SUCCESS)
          throw new ScriptException("Network failed to start: " + Print.Enum(statusReply.Status));

        Log("The network has been started");

        // Each pass waits for an attach indication matched by the Attach message id, because no
        // request of this script comes before it. The loop tests ExitScript only when a wait
        // returns.
        while (!ExitScript)
        {
          attachIndication = WaitForResponse((uint)HostMessageId.Attach, typeof(G3_Attach_Indication), Origin.PLC) as G3_Attach_Indication;

          // 256 is only the starting capacity; the builder grows if the three address lines are
          // longer.
          stringBuilder = new StringBuilder(256);

          stringBuilder.AppendFormat("Extended Address: {0}\r\n", Print.WordArray(attachIndication.ExtendedAddress));
          stringBuilder.AppendFormat("NA1: {0}\r\n", Print.WordArray(attachIndication.NetworkAddress1));
          stringBuilder.AppendFormat("NA2: {0}\r\n", Print.WordArray(attachIndication.NetworkAddress2));

          Log(stringBuilder.ToString());

          // Each attached device gets its own thread, which receives the indication as its
          // parameter.
          CreateThread(MessageHandler, attachIndication);
        }
      } 
      catch (InvalidMessageException e) 
      { 
        Basic.BasicForm.BasicMessageBox(e.Message); 
      }
      catch (ScriptException e) 
      {
        Basic.BasicForm.BasicMessageBox(e.Message);
      }
    }
    #endregion
    #region Message Handler
    /// <summary>
    /// Runs on one thread per attached device and logs each Data_Transfer indication until
    /// ExitScript is set. Every handler waits on the same message id, and the logged address is
    /// always taken from the attach indication the thread was started with.
    /// </summary>
    private void MessageHandler(object para)
    {
      // CreateThread hands over its parameters as one object[]
      G3_Attach_Indication attachIndication = ((object[])para)[0] as G3_Attach_Indication;

      while (!ExitScript)
      {
        Data_Transfer_Indication_G3 dataIndication = WaitForResponse((uint)HostMessageId.Data_Transfer, typeof(Data_Transfer_Indication_G3), Origin.PLC) as Data_Transfer_Indication_G3;

        Log("Received Message from {0}", Print.WordArray(attachIndication.ExtendedAddress));
      }
    }
    #endregion
    #region ExitUserScript
    /// <summary>
    /// Sets the flag that the G3_Start_Network and MessageHandler loops test at the top of each
    /// pass, and signals ExitScriptEvent.
    /// </summary>
    public void ExitUserScript()
    {
      ExitScript = true;
      PLC_Script.ExitScriptEvent.Set();
    }
    #endregion
    #region Reinitialize Serial Port
    public void ReinitializePLC()
    {
      // Hands PLC initialization back to the main form's InitializePLC.
      Basic.BasicForm.InitializePLC();
    }
    #endregion
    #region Valiant Only Scripts
    #region Valiant Only Scripts
    /// <summary>
    /// Offered only for the Valiant_Only script type. Like Set_Vendor_Product_Id, it opens its
    /// dialog modally and ignores any exception.
    /// </summary>
    [Script(Type = ScriptType.Valiant_Only, ShortName = "Request MAC PIB")]
    public void Request_MAC_PIB()
    {
      try
      {
        Request_PRIME_MAC_PIB f = new Request_PRIME_MAC_PIB(this);
        f.ShowDialog();
      }
      catch (Exception)
      {
      }
    }
    #endregion
    #endregion
    #endregion
  }
}
