/*
 * Serial-port transport for the CommunicationChannel base. Open or OpenSerialPort creates and
 * opens the port, hooks SerialPort_DataReceived and then calls base.Open. Incoming bytes go into
 * the inherited _ReadMessageQueue. Outgoing data is padded to an even length. Close detaches the
 * handler before base.Close runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace ApplicationSuiteLibrary {
    public class SerialCommunicationsChannel : CommunicationChannel {
        private SerialPort _serialPort;
        public SerialPort SerialPort {
            get {
                return _serialPort;
            }
            set {
                _serialPort = value;
            }
        }

        /// <summary>
        /// SerialPort stays null until OpenSerialPort succeeds.
        /// </summary>
        public SerialCommunicationsChannel(iMessageHeader header): base(header) {
        }

        /// <summary>
        /// Takes the handle from the port name but does not open the port; Open or OpenSerialPort
        /// must still be called.
        /// </summary>
        public SerialCommunicationsChannel(iMessageHeader header, SerialPort sp): base(header, sp.PortName) {
            this.SerialPort= sp;
        }

        public override string ToString() {
            StringBuilder sb= new StringBuilder(256);
            sb.AppendFormat("Comm port {0}\r\n", this.SerialPort.PortName);
            sb.AppendFormat("          : Baud Rate = {0}\r\n", this.SerialPort.BaudRate);
            sb.AppendFormat("          : MessageData Bits = {0}\r\n", this.SerialPort.DataBits);
            sb.AppendFormat("          : Stop Bits = {0}\r\n", this.SerialPort.StopBits);
            sb.AppendFormat("          : Parity    = {0}\r\n", this.SerialPort.Parity);
            sb.AppendFormat("          : Handshake = {0}\r\n", this.SerialPort.Handshake);
            sb.AppendFormat("          : RTS Enable= {0}\r\n", this.SerialPort.RtsEnable);
            return sb.ToString();
        }

        /// <summary>
        /// The argument count decides which settings are supplied and which keep their defaults.
        /// For example, ("COM3", 9600) gives 9600 baud, 8 data bits, one stop bit, no parity, no
        /// handshake and RTS on. A port that is already open is closed first.
        /// </summary>
        public override bool Open(params object[] parameters) {
            bool rc= true;
            try {
                if (SerialPort != null && SerialPort.IsOpen) {
                    this.Close();
                }

                if (parameters.Length == 1) {
                    this.OpenSerialPort((string)parameters[0], 57600, 8, StopBits.One, Parity.None, Handshake.None, true);
                } else if (parameters.Length == 2) {
                    this.OpenSerialPort((string)parameters[0], (int)parameters[1],8, StopBits.One, Parity.None, Handshake.None, true);
                } else if (parameters.Length == 3) {
                    this.OpenSerialPort((string)parameters[0], (int)parameters[1], (int)parameters[2], StopBits.One, Parity.None, Handshake.None, true);
                } else if (parameters.Length == 4) {
                    this.OpenSerialPort((string)parameters[0], (int)parameters[1], (int)parameters[2], (StopBits)parameters[3], Parity.None, Handshake.None, true);
                } else if (parameters.Length == 5) {
                    this.OpenSerialPort((string)parameters[0], (int)parameters[1], (int)parameters[2], (StopBits)parameters[3], (Parity)parameters[4], Handshake.None, true);
                } else if (parameters.Length == 6) {
                    this.OpenSerialPort((string)parameters[0], (int)parameters[1], (int)parameters[2], (StopBits)parameters[3], (Parity)parameters[4], (Handshake)parameters[5], true);
                } else if (parameters.Length == 7) {
                    this.OpenSerialPort((string)parameters[0], (int)parameters[1], (int)parameters[2], (StopBits)parameters[3], (Parity)parameters[4], (Handshake)parameters[5], (bool)parameters[6]);
                } else {
                    // This and any bad cast of an argument are caught below, so the caller gets
                    // false instead of an exception.
                    throw new Exception("Invalid number of parameters for serial port open");
                }
                rc= SerialPort != null;
            } catch (Exception e) {
                this.OpenExceptionError(e, null);
                rc= false;
                SerialPort= null;
            }
            return rc;
        }

        
        /// <summary>
        /// Returns false and leaves SerialPort null if creating, opening or configuring the port
        /// throws. In that case the handler is detached and the port is closed.
        /// </summary>
        public bool OpenSerialPort(string comPort, int baudRate= 57600, int dataBits= 8, StopBits stopBits= StopBits.One, Parity parity= Parity.None, Handshake handshake= Handshake.None, bool rtsEnable= true) {
            bool rc = true;
            try {
                Handle = comPort;
                SerialPort = new SerialPort(comPort);
                // The handler is attached before Open so no DataReceived event is missed once the
                // port is live.
                this.SerialPort.DataReceived += new SerialDataReceivedEventHandler(SerialPort_DataReceived);
                this.SerialPort.Open();
                // This stops the finalizer of the port's base stream from running, so that stream
                // is released only through Close.
                GC.SuppressFinalize(SerialPort.BaseStream);
                // On Mono this starts the polling reader thread. It must run after Open, because
                // it captures the BaseStream of this opening.
                ReadOnMono(SerialPort, SerialPort_DataReceived);

                // set up parameters
                SerialPort.BaudRate= baudRate;
                SerialPort.DataBits= dataBits;
                SerialPort.StopBits= stopBits;
                SerialPort.Parity= parity;
                SerialPort.Handshake= handshake;
                SerialPort.RtsEnable= rtsEnable;

                if (rc) {
                    base.Open(null);
                }
            } catch (Exception e) {
                this.OpenExceptionError(e, null);
                rc= false;
                if (SerialPort != null) {
                    SerialPort.DataReceived -= new SerialDataReceivedEventHandler(SerialPort_DataReceived);
                    SerialPort.Close();
                }
                SerialPort= null;
            }
            return rc;
        }

        private void Write_RawMessageHandler(object sender, byte[] message) {
            if (SerialPort != null && SerialPort.IsOpen) {
                try {
                    SerialPort.Write(message,0, message.Length);
                } catch (Exception e) {
                    this.WriteExceptionError(e, null);
                }
            }
        }

        public override bool Close() {
            bool rc= true;
            // The handler is detached only when the port was open. A channel that is already
            // closed still reaches base.Close.
            if (SerialPort != null && SerialPort.IsOpen) {
                SerialPort.Close();
                this.SerialPort.DataReceived -= new SerialDataReceivedEventHandler(SerialPort_DataReceived);
            }
            if (rc) {
                rc = base.Close();
            }
            return rc;
        }
        
        /// <summary>
        /// Mono never raises DataReceived, so there a reader thread polls the port and calls the
        /// same handler; it ends when this opening of the port closes.
        /// </summary>
        public static void ReadOnMono(SerialPort sp, SerialDataReceivedEventHandler handler) {
            if (Type.GetType("Mono.Runtime") != null) {
                Stream stream= sp.BaseStream;
                new Thread(() => {
                    try {
                        // The captured stream is compared with the current one, so a thread left
                        // from an earlier opening exits once the port is reopened. The handler
                        // receives null event args, which SerialPort_DataReceived never reads. Any
                        // exception ends the thread silently.
                        while (sp.IsOpen && sp.BaseStream == stream) {
                            if (sp.BytesToRead > 0) handler(sp, null); else Thread.Sleep(5);
                        }
                    } catch (Exception) {}
                }) { IsBackground= true, Name= "Serial Read Thread: " + sp.PortName }.Start();
            }
        }

        private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e) {
            SerialPort sp= sender as SerialPort;
            // The buffer is sized from the bytes pending at this moment. Read may return fewer,
            // so the array is trimmed to the count actually read.
            int bytesToRead= sp.BytesToRead;
            byte[] data = new byte[bytesToRead];
            try {
                int bytesRead= sp.Read(data, 0, bytesToRead);
                if (bytesRead < bytesToRead) {
                    Array.Resize(ref data, bytesRead);
                }
                // Each chunk is queued exactly as it arrived. Splitting it into messages is left
                // to the queue.
                _ReadMessageQueue.QueueMessage(data);
            } catch (Exception ec) {
                // If a read fails, the error is reported and nothing is queued for that event.
                this.ReadExceptionError(ec, null);
            }
        }

        public override void ReadMessageQueue_RawMessageEventHandler(iCommunicationChannel sender, byte[] msg) {
            // does nothing
        }
        

        public override void ReadMessageQueue_MessageEventHandler(iCommunicationChannel sender, iBaseMessage bm) {
            // does nothing...
        }

        /// <summary>
        /// MakeMessage fills the stream and returns its length. For example, a 7-byte message gets
        /// one zero byte and 8 bytes are sent.
        /// </summary>
        public override int Write(iBaseMessage bm) {
            MemoryStream msgBuffer= new MemoryStream();
            int length= bm.MakeMessage(msgBuffer);
            if ((length & 1) == 1) {
                // if the message is odd in length, make it even; the start of the next message
                // will overwrite this trailing alignment byte
                msgBuffer.WriteByte((byte)0);                
            }
            return this.Write(msgBuffer.ToArray());
        }
 
        public override void WriteMessageQueue_RawMessageEventHandler(iCommunicationChannel sender, byte[] msg) {
            if (SerialPort != null && SerialPort.IsOpen) {
                try {
                    SerialPort.Write(msg, 0, msg.Length);
                    // This pads the same way as Write(iBaseMessage), but writes the extra zero
                    // byte as a separate call after the message.
                    if ((msg.Length & 1) != 0) {
                        // if the message is odd in length, make it even; the start of the next message
                        // will overwrite this trailing alignment byte
                        byte[] lastByte= new byte[1];

                        SerialPort.Write(lastByte, 0, 1);
                    }

                } catch (Exception e) {
                    this.WriteExceptionError(e, null);
                }
            }
        }

        public override void WriteMessageQueue_MessageEventHandler(iCommunicationChannel sender, iBaseMessage bm) {
            // does nothing
        }
        
        /// <summary>
        /// Returns unopened SerialPort objects sorted by port number. The first three characters of
        /// each name are dropped and the rest is parsed, so COM10 sorts after COM2.
        /// </summary>
        public static List<SerialPort> EnumerateSerialPorts() {
            List<SerialPort> serialPorts= new List<SerialPort>();
            string[] comPorts= SerialPort.GetPortNames();
            SortedList<int, string> comPortNums= new SortedList<int,string>();
            foreach (string cp in comPorts) {
                try {
                    string num= cp.Substring(3);
                    int n_num= 0;
                    n_num= Convert.ToInt32(num);
                    // A name whose remainder is not a number is skipped. A repeated number makes
                    // Add throw, so only the first port with that number is kept.
                    comPortNums.Add(n_num,cp);
                } catch (Exception) {}
            }
            foreach (KeyValuePair<int,string> p in comPortNums) {
                serialPorts.Add(new SerialPort(p.Value));
            }
            return serialPorts;
        }
    }
}
