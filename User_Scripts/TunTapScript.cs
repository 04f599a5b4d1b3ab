using System;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;
using System.Net;
using ApplicationSuiteLibrary;
using System.IO;
using Scripts;
using System_GUI;
using PLC_Host_Message_Library;
using PLC_Message_Library;

namespace User_Scripts
{
    public class TunTapScript : PLC_Script
    {
        #region win_file_bits
        // CTL_CODE bits
        const uint METHOD_BUFFERED = 0;
        const uint FILE_ANY_ACCESS = 0;
        const uint FILE_DEVICE_UNKNOWN = 0x00000022;

        // http://msdn.microsoft.com/en-us/library/aa363858.aspx
        /// <summary>
        /// Creates or opens a file or I/O device.
        /// </summary>
        /// <param name="filename">The name of the file or device to be created or opened.</param>
        /// <param name="fileaccess">The requested access to the file or device.</param>
        /// <param name="fileshare">The requested sharing mode of the file or device.</param>
        /// <param name="securityattributes">A pointer to a SECURITY_ATTRIBUTES structure.</param>
        /// <param name="creationdisposition">An action to take on a file or device that exists or does not exist.</param>
        /// <param name="flags">The file attributes and flags for the file.--in this case setting flags to take create the file asynchronously--uses 
        /// ReadFileAsync function.</param>
        /// <param name="template">A valid handle to a template file with the GENERIC_READ access right.</param>
        /// <returns></returns>
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern IntPtr CreateFile(string filename,
          [MarshalAs(UnmanagedType.U4)] FileAccess fileaccess,
          [MarshalAs(UnmanagedType.U4)] FileShare fileshare,
          int securityattributes,
          [MarshalAs(UnmanagedType.U4)] FileMode creationdisposition,
          int flags,
          IntPtr template);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true, ExactSpelling = true)]
        static extern bool DeviceIoControl(
          IntPtr hDevice,
          uint dwIoControlCode,
          IntPtr lpInBuffer,
          uint nInBufferSize,
          IntPtr lpOutBuffer,
          uint nOutBufferSize,
          out int lpBytesReturned,
          IntPtr lpOverlapped);

        const int FILE_ATTRIBUTE_SYSTEM = 0x4;
        const int FILE_FLAG_OVERLAPPED = unchecked((int)0x40000000);
        #endregion

        private static int BytesRead;
        private static FileStream Tap;
        AsyncCallback readCallback = new AsyncCallback(ReadDataCallback);
        AsyncCallback writeCallback = new AsyncCallback(WriteDataCallback);
        private static EventWaitHandle WaitObject;
        private static EventWaitHandle WaitObject2;

        [Script(Type = ScriptType.Commands, ShortName = "Echo TunTap")]
        public void EchoTunTap()
        {
            /* 
             * Register the callback that will process the received Data Transfer Confirmation,
             * Data Transfer Indication and Protocol Alert messages.
             */

            RegisterMessageCallback(TunTap_ReceiveMessageCallback);

            /* 
             * Data Transfer mode corresponds to the type of Convergence Layer used. In this case
             * it is Ethernet SSCS
             */

            Data_Transfer.DataTransferMode = DataTransferMode.Ethernet;
        }

        [Script(Type = ScriptType.Commands, ShortName = "Start TunTap")]
        public void StartTunTap()
        {
            RegisterMessageCallback(TunTap_ReceiveMessageCallback);

            Data_Transfer.DataTransferMode = DataTransferMode.Ethernet;

            string guid = GetDeviceGuid();
            Console.WriteLine(HumanName(guid));
            // Opens the adapter by its instance GUID under the global device namespace; overlapped
            // mode is needed because the handle is later wrapped in an asynchronous FileStream.
            IntPtr tap = CreateFile("\\\\.\\Global\\" + guid + ".tap", FileAccess.ReadWrite, FileShare.ReadWrite, 0, FileMode.Open, FILE_ATTRIBUTE_SYSTEM | FILE_FLAG_OVERLAPPED, IntPtr.Zero);
            bool bRet;
            int bytesRet;

            // populate data
            IntPtr th1_outdata = Marshal.AllocHGlobal(4);
            // Writing 1 and sending it with the media-status control code marks the virtual
            // adapter's link as connected.
            Marshal.WriteInt32(th1_outdata, 1); // reference_count
            const uint TAP_IOCTL_SET_MEDIA_STATUS = 6;
            bRet = DeviceIoControl(
                        tap, //device handle
                        TAP_CONTROL_CODE(TAP_IOCTL_SET_MEDIA_STATUS, METHOD_BUFFERED),
                        th1_outdata, //input buffer
                        4, //input buffer length
                        th1_outdata, //output buffer
                        4, //output buffer length
                        out bytesRet, //where to store the output buffer actual length
                        IntPtr.Zero); //not used--always use zero

            // create local memory
            IntPtr th3_indata = Marshal.AllocHGlobal(120);
            System.Net.IPAddress local_ip;
            if (!System.Net.IPAddress.TryParse("192.168.12.2", out local_ip))
                local_ip = null;
            // The address literal always parses, so the null fallback is never reached here.
            byte[] local_ip_bytes = local_ip.GetAddressBytes();
            int chr = 0;
            for (int i = 0; i < local_ip_bytes.Length; i++)
                Marshal.WriteByte(th3_indata, chr++, local_ip_bytes[i]);
            for (int i = 0; i < local_ip_bytes.Length - 1; i++)
                Marshal.WriteByte(th3_indata, chr++, local_ip_bytes[i]);
            Marshal.WriteByte(th3_indata, chr++, 0);
            Marshal.WriteInt32(th3_indata, chr, 255 << 16 | 255 << 8 | 255); // 255.255.255.0
            chr += 4;
            const uint TAP_IOCTL_CONFIG_TUN = 10;
            bRet = true;
            bRet = DeviceIoControl(
                        tap, //device handle
                        TAP_CONTROL_CODE(TAP_IOCTL_CONFIG_TUN, METHOD_BUFFERED),
                        th3_indata, //input buffer
                        (uint)chr, //input buffer length
                        th3_indata, //output buffer
                        (uint)chr, //output buffer length
                        out bytesRet, //where to store the output buffer actual length
                        IntPtr.Zero); //not used--always use zero
            
            // http://msdn.microsoft.com/en-us/library/aa363468.aspx
            // http://msdn.microsoft.com/en-us/library/system.io.filestream.filestream.aspx
            // SafeFileHandle is a class from Microsoft.Win32.SafeHandles
            Microsoft.Win32.SafeHandles.SafeFileHandle fh = new Microsoft.Win32.SafeHandles.SafeFileHandle(tap, false);
            // The SafeFileHandle does not own the handle, so disposing the stream leaves the
            // device open.
            Tap = new FileStream(fh, FileAccess.ReadWrite, 10000, true);
            object locker = false;

            // used by the main thread, ReadDataCallback is called
            WaitObject = new EventWaitHandle(false, EventResetMode.AutoReset);
            object locker2 = false;
            WaitObject2 = new EventWaitHandle(false, EventResetMode.AutoReset);

            byte[] data2 = new byte[65535];

            bool within = true;
            while (within)
            {
                // Blocks until the adapter delivers one frame; each read returns one whole packet.
                BytesRead = Tap.Read(data2, 0, 65535);
                Data_Transfer_Request_G3 g3Msg = new Data_Transfer_Request_G3();

                g3Msg.Data = new byte[BytesRead];
                Buffer.BlockCopy(data2, 0, g3Msg.Data, 0, BytesRead);

                g3Msg.Origin = Origin.Up;
                SendMessage(g3Msg);
                // Waits for the indication handler to write the reply before reading the next
                // frame, so only one frame is in flight at a time.
                WaitObject2.WaitOne();
            }
        }

        private void TunTap_ReceiveMessageCallback(object sender, iBaseMessage msg)
        {
            object locker = false;
            // A request arriving from the modem is echoed: bytes 12-15 and 16-19 are the IPv4
            // source and destination in a tun-mode packet with no Ethernet header.
            if (msg is Data_Transfer_Request_G3)
            {
                Data_Transfer_Request_G3 G3 = msg as Data_Transfer_Request_G3;

                byte[] data_in = G3.Data;
                // This code just switches the source and destination IP addresses
                for (int i = 0; i < 4; i++)
                {
                    // Assumes at least 20 bytes of data; a shorter frame throws here.
                    byte temp = data_in[12 + i];
                    data_in[12 + i] = data_in[16 + i];
                    data_in[16 + i] = temp;
                }
                G3.Data = data_in;

                G3.Origin = Origin.Host;
                SendMessage(G3);
            }
            else if (msg is Data_Transfer_Indication_G3)
            {
                Data_Transfer_Indication_G3 G3 = msg as Data_Transfer_Indication_G3;
                // Frames received over the line go back into the adapter, and setting the event
                // releases the read loop in StartTunTap.
                Tap.Write(G3.Data, 0, G3.Data.Length);
                WaitObject2.Set();
            }
        }

        public static void WriteDataCallback(IAsyncResult asyncResult)
        {
            Tap.EndWrite(asyncResult);
            TunTapScript.WaitObject2.Set();
        }

        public static void ReadDataCallback(IAsyncResult asyncResult)
        {
            // retrieve the data
            BytesRead = Tap.EndRead(asyncResult);
            WaitObject.Set();
        }

        private static string GetDeviceGuid()
        {
            // This class GUID is the Windows network adapter class; each subkey is one installed
            // adapter.
            RegistryKey adapters = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Class\{4D36E972-E325-11CE-BFC1-08002BE10318}", true);
            string[] adapterGuids = adapters.GetSubKeyNames();
            String tapGuid = "";
            foreach (String p in adapterGuids)
            {
                RegistryKey rk = adapters.OpenSubKey(p);
                object o = rk.GetValue("ComponentId");
                // The last adapter whose ComponentId is tap0901 wins; an empty string is returned
                // when none matches.
                if (o != null)
                    if (o.ToString() == "tap0901")
                        tapGuid = rk.GetValue("NetCfgInstanceId").ToString();
            }
            return tapGuid;
        }

        private static string HumanName(string guid)
        {
            // An empty GUID has no Connection key, so the name lookup is skipped.
            if (guid != "")
            {
                RegistryKey adapter = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + guid + @"\Connection", true);
                object human_name = adapter.GetValue("Name");
                if (human_name != null)
                    return human_name.ToString();
            }
            return "";
        }

        static uint CTL_CODE(uint DeviceType, uint Function, uint Method, uint Access)
        {
            // Windows IOCTL layout: device type in bits 16-31, access in 14-15, function in 2-13,
            // method in 0-1. Function 6 gives (0x22<<16)|(6<<2) = 0x220018.
            return ((DeviceType << 16) | (Access << 14) | (Function << 2) | Method);
        }

        static uint TAP_CONTROL_CODE(uint request, uint method)
        {
            return CTL_CODE(FILE_DEVICE_UNKNOWN, request, method, FILE_ANY_ACCESS);
        }
    }
}
