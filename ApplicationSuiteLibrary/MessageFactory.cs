using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;


namespace ApplicationSuiteLibrary
    {
	    /// <summary>
	    /// This singleton class is used to create messages from serial data.  Once all the messages have been
	    /// registered with this factory on startup, a byte array can be passed to the GetMessage function
	    /// and a serial message will be returned.
	    /// </summary>
	    public sealed class MessageFactory
		    {
           
            #region Members   
            
            /// <summary>
            /// Singleton instance (see Instance Property)
            /// </summary>
			private static MessageFactory _factoryInstance = null;
			private static readonly object _factoryLock = new object();

			/// <summary>
			/// Array of all registered message factories (the unique ID is the dictionary key).
			/// </summary>
			private readonly Dictionary<UInt64, iMessageFactory> _messageFactory = new Dictionary<UInt64, iMessageFactory> ();
			
			/// <summary>
			/// Message Dictionary to help build IDs easily.
			/// </summary>
			private readonly SortedDictionary<string, iBaseMessage> _messageDictionary = new SortedDictionary<string, iBaseMessage> ();

			#endregion
			
			#region Constructor(s)
			
			/// <summary>
			/// Prevent direct instancing to enforce singleton
			/// </summary>
			private MessageFactory ()
				{
				}

			#endregion
			
			#region Public Properties

			/// <summary>
			/// Message Properties, key is name, value is base message (ie, empty message)
			/// </summary>
			public SortedDictionary<string, iBaseMessage> MessageDictionary
			{
				get
					{
					return _messageDictionary;
					}
			}

            /// <summary>
            /// Singleton Property
            /// </summary>
			public static MessageFactory Instance
				{
				get
					{
					// Double-checked locking, so the lock is taken only while the instance is
					// still null.
					if (_factoryInstance == null)
						{
						lock (_factoryLock)
							{
							if (_factoryInstance == null)
								{
								_factoryInstance = new MessageFactory ();
								}
							}
						}

					return _factoryInstance;
					}
				}

			#endregion
			
			#region Public Methods

			/// <summary>
			/// This function receives a byte array and ID and returns a valid object
			/// of the type requested (IE, a valid message derived from MessageBase class).
			/// </summary>
			/// <param name="serialData"></param>
			/// <param name="offset"></param>
			/// <returns></returns>
			public iBaseMessage GetMessage (byte[] serialData, int offset, UInt64 id)
				{
				iBaseMessage message = null;
				iMessageFactory messageFactory = null;

				try
					{
					// The exact ID is always tried first, so an exact registration takes priority
					// over the masked fallback.
					if (_messageFactory.TryGetValue (id, out messageFactory))
						{
						message = messageFactory.CreateMessage (serialData, offset);
						}
					else
						{
						// Fallback when no factory is registered for the full ID: keep only the
						// upper 32 bits, so one factory registered under the upper half serves
						// every lower-half value. For example, 0x0000000500000007 falls back to
						// 0x0000000500000000.
						UInt64 maskedId = id & 0xFFFFFFFF00000000;
						if ((_messageFactory.TryGetValue (maskedId, out messageFactory)))
							{
							message = messageFactory.CreateMessage (serialData, offset);
							}
						}
					}
				catch (Exception)
					{
					// Any exception thrown while building the message is swallowed and turns into
					// a null result. This assignment changes only the local copy of offset, so the
					// caller's value stays as it was.
					offset = serialData.Length;
					message = null;
					}

				return message;
				}

			/// <summary>
			/// This function is used to register a message factory with this factory class.  Each message
			/// provides a array of 64bit values that represent the identity along with a valid iMessageFactory
			/// object to create the message on demand.  For example, if we want to create MessageA and MessageB,
			/// and both used Message ID 5.
			/// </summary>
			/// <param name="message"></param>
			public void RegisterMessage (iMessageFactory message)
				{
				// This shares the singleton's lock so that writes to the dictionary are
				// serialized. GetMessage reads without the lock, so registration is expected to
				// finish before decoding starts.
				lock (_factoryLock)
					{
					KeyValuePair<UInt64, iMessageFactory>[] messages = message.RegisterMessage ();

					if (messages != null)
						{
						foreach (KeyValuePair<UInt64, iMessageFactory> item in messages)
							{
							UInt64 id = item.Key;
							iMessageFactory messageFactory = item.Value;
							// The first registration of an ID wins. Later duplicates are dropped
							// silently, so the order of registration at startup decides which
							// factory handles a shared ID.
							if (_messageFactory.ContainsKey (id) == false)
								{
								_messageFactory.Add (id, messageFactory);
								}
							}
						}
					}
				}

			/// <summary>
			/// This function creates an instance of a type and, if it is a message factory,
			/// registers it with this factory.
			/// </summary>
			/// <param name="messageType"></param>
			public void RegisterMessageFactory (Type messageType)
				{
				// Requires a public parameterless constructor. Types that are not iMessageFactory
				// are created and then ignored.
				var message = Activator.CreateInstance (messageType);
				iMessageFactory factory = message as iMessageFactory;

				if (factory != null)
					{
					RegisterMessage (factory);
					}
				}

			/// <summary>
			/// This function examines a type and based on attributes, registers a message to the message dictionary.
			/// This dictionary can be used to "make" messages easily. For example, make a message, look at the message
			/// Id bits and based on interpretation, set the bits.
			/// </summary>
			/// <param name="messageType"></param>
			public void RegisterMessageDictionary (Type messageType)
				{
				// Loop through all attributes on the message
				foreach (var attribute in messageType.GetCustomAttributes (false))
					{
					// Attributes are matched by interface name, ignoring case, rather than by
					// type. A type with several such attributes is created once per attribute, but
					// only the first is kept.
					if (attribute.GetType ().GetInterface ("iMessageAttribute", true) != null)
						{
						var message = Activator.CreateInstance (messageType);
						iBaseMessage baseMessage = message as iBaseMessage;

						if (baseMessage != null)
							{
							string messageText = this.FormatCamelCase (messageType.Name);
							// Names that format to the same text keep the first message
							// registered.
							if (!_messageDictionary.ContainsKey (messageText))
								{
								_messageDictionary.Add (messageText, baseMessage);
								}
							}
						}
					}
				}

			#endregion
			
			#region Private Functions

			/// <summary>
			/// Format input into a more "user friendly" version for the message dictionary.
			/// </summary>
			/// <param name="text"></param>
			/// <returns></returns>
			private string FormatCamelCase (string text)
				{
				// Replace underscore with space and trim
				string temp = text.Replace ("_", " ").Trim ();

				// The capacity allows for a space before every character.
				StringBuilder response = new StringBuilder (temp.Length * 2);

				// Seeding with an uppercase character stops a space being added before the first
				// character.
				char prev = 'A';

				foreach (char c in temp)
					{
					// A space goes in only at a lower-to-upper change. For example,
					// "StatusReply_Ack" becomes "Status Reply Ack" and "GPSData" stays "GPSData".
					if (Char.IsUpper (c) && Char.IsLower (prev))
						{
						response.Append (" ");
						}

					response.Append (c);
					prev = c;
					}

				return response.ToString ();
				}

			#endregion
		    }
    }
