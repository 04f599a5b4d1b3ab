/*
 * Tags a message with a numeric id, a MessageType and the set of MiddlewareDevices it applies to.
 * DeviceTypeValid reports whether a given device is in that set. Several properties are second
 * names for the same state: MessageType for Type, MessageId and Destination both for UniqueId, and
 * Connectivity for DeviceArray. Setting either name changes the shared value.
 */
using System;
using System.Linq;
using ApplicationSuiteLibrary;

namespace PLC_Attributes
{
    public class MiddleWareAttribute : Attribute
    {
        private MiddlewareDevices[] deviceArray;
        private MessageType messageType;
        private int uniqueId;

        public MiddlewareDevices[] DeviceArray
        {
            get { return deviceArray; }
            set { deviceArray = value; }
        }

        public MessageType Type
        {
            get { return messageType; }
            set { messageType = value; }
        }

        public int UniqueId
        {
            get { return uniqueId; }
            set { uniqueId = value; }
        }

        public MessageType MessageType
        {
            get { return Type; }
            set { Type = value; }
        }

        public int MessageId
        {
            get { return UniqueId; }
            set { UniqueId = value; }
        }

        public int Destination
        {
            get { return UniqueId; }
            set { UniqueId = value; }
        }

        public MiddlewareDevices[] Connectivity
        {
            get { return DeviceArray; }
            set { DeviceArray = value; }
        }

        /// <summary>
        /// No constructor sets this, so it keeps its type's default unless it is assigned as a
        /// named argument.
        /// </summary>
        public DeviceProcessor Processor { get; set; }

        /// <summary>
        /// These defaults describe an empty attribute: no devices, MessageType.Invalid and id -1.
        /// DeviceTypeValid returns false for every device.
        /// </summary>
        public MiddleWareAttribute()
        {
            DeviceArray = new MiddlewareDevices[0];
            Type = MessageType.Invalid;
            UniqueId = -1;
        }

        /* in <paramref name="device"/> <paramref name="type"/> and <paramref name="uid"/> are recognized as parameters of the MiddleWareAttribute
         * this constructor is only called while initializing a parametrized attribute*/
        public MiddleWareAttribute(MiddlewareDevices device, MessageType type, int uid)
        {
            UniqueId = uid;
            Type = type;
            DeviceArray = new MiddlewareDevices[1];
            DeviceArray[0] = device;
        }

        /// <summary>
        /// Casts raw byte values to the enums. A byte with no named enum member is still stored
        /// unchanged.
        /// </summary>
        public MiddleWareAttribute(byte device, byte type, int uid)
            : this((MiddlewareDevices)device, (MessageType)type, uid)
        {
        }

        /// <summary>
        /// The two params constructors differ only in argument order. Both keep the passed array
        /// itself, so an empty list leaves DeviceTypeValid false for every device.
        /// </summary>
        public MiddleWareAttribute(int uid, MessageType type, params MiddlewareDevices[] devices)
        {
            UniqueId = uid;
            Type = type;
            DeviceArray = devices;
        }

        public MiddleWareAttribute(MessageType type, int uid, params MiddlewareDevices[] devices)
        {
            UniqueId = uid;
            Type = type;
            DeviceArray = devices;
        }

        /// <summary>
        /// returns if the device passed to the method is valid for the attribute 
        /// </summary>
        public bool DeviceTypeValid(MiddlewareDevices device)
        {
            return DeviceArray.Contains(device);
        }
    }
}
