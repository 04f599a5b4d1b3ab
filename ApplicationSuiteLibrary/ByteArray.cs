/*
 * Holds a sized byte buffer that can be parsed from hex text, compared, and copied into or out of
 * message streams. _size and the array are set together by Length and the constructors, and
 * ReadMessage fills exactly _size bytes, so a field must be sized before it is read.
 * ByteArrayConverter builds instances through the string constructor.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace ApplicationSuiteLibrary
{
	[System.ComponentModel.TypeConverter(typeof(ByteArrayConverter))]
	public class ByteArray :iDynamicField
	{
		private int _size = 0;
		private byte[] _byteArray = new byte[0];

		#region Constructors

		public ByteArray() { }
		public ByteArray(int size)
		{
			_size = size;
			_byteArray = new byte[size];
		}

		public ByteArray(params byte[] array)
			: this(array.Length)
		{
			System.Buffer.BlockCopy(array, 0, _byteArray, 0, Length);
		}

		public ByteArray(ByteArray array)
			: this(array.Length)
		{
			System.Buffer.BlockCopy(array.Data, 0, _byteArray, 0, Length);
		}

		public ByteArray(ByteArray array, int offset, int length)
			: this(length)
		{
			System.Buffer.BlockCopy(array.Data, offset, _byteArray, 0, length);
		}

		/// <summary>
		/// Each separator-delimited token is read as hex after lowercasing and removing every "0x",
		/// so "0x1A ff zz" gives {26, 255, 0}. Tokens that fail to parse or exceed 255 become 0
		/// instead of throwing, and null or empty input gives an empty array.
		/// </summary>
		public ByteArray(string input, char seperator = ' ')
		{
			if (input == null || input.Length == 0)
			{
				_byteArray = new byte[0];
				_size = 0;
			}
			else
			{
				var trimmed = input.ToLower().Replace("0x", "");
				var strings = trimmed.Split(new char[] { seperator }, StringSplitOptions.RemoveEmptyEntries);
				_byteArray = new byte[strings.Length];
				_size = strings.Length;

				for (int i = 0; i < strings.Length; i++)
				{
					string s = strings[i].Trim();
					if (s.Length == 0)
					{
						_byteArray[i] = 0;
					}
					else
					{
						try
						{
							_byteArray[i] = Convert.ToByte(s, 16);
						}
						catch (Exception)
						{
							_byteArray[i] = 0;
						}
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Library overridden length - sets underlying array as well
		/// </summary>
		public int Length 
		{ 
			get { return _size; }
			// Setting the length allocates a new zeroed array, so existing bytes are lost.
			set
			{
				_size = value;
				_byteArray = new byte[_size];
			}
		}

		/// <summary>
		/// Returns the internal array itself, so writes through the result change this instance;
		/// the reverse conversion copies.
		/// </summary>
		public static implicit operator byte[](ByteArray array)
		{
			return array._byteArray;
		}

		public static implicit operator ByteArray(byte[] array)
		{
			return new ByteArray(array);
		}

		/// <summary>
		/// Indices at or past the array's length read as 0, and writes to them are ignored.
		/// </summary>
		public byte this[int index]
		{
			get
			{
				byte retval = 0;
				if (Data != null && index < Data.Length)
				{
					retval = Data[index];
				}
				return retval;
			}
			set
			{
				if (Data != null && index < Data.Length)
				{
					Data[index] = value;
				}
			}
		}
		public byte[] Data
		{
			get { return _byteArray; }
			set
			{
				// Rejects null or any array whose length differs from _size, so Length must be set
				// first.
				if (value == null || value.Length != _size)
				{
					throw new InvalidMsgDataException("Invalid array size, expecting " + _size.ToString() + " received " + (value == null ? "null" : value.Length.ToString()));
				}
				_byteArray = value;
			}
		}

		/// <summary>
		/// Compare two arrays
		/// </summary>
		/// <param name="byteArray">Array to compare</param>
		/// <returns>0 means equal, 1 indicates greater and -1 indicates less</returns>
		public int Compare(params byte[] byteArray)
		{
			int retVal = 0;

			// Arrays of different lengths give -1 without comparing bytes. Otherwise the first
			// differing byte decides, with 1 when this array's byte is smaller: {1,2} against
			// {1,3} gives 1.
			if (Data.Length != byteArray.Length)
			{
				retVal = -1;
			}
			else
			{
				for (int i = 0; i < Length; i++)
				{
					if (Data[i] < byteArray[i])
					{
						retVal = 1;
						break;
					}

					if (Data[i] > byteArray[i])
					{
						retVal = -1;
						break;
					}
				}
			}

			return retVal;
		}
		public int Compare(string value)
		{
			ByteArray array = new ByteArray(value);
			return Compare(array);
		}

		public int Compare(ByteArray byteArray)
		{
			int retVal = 0;

			if (byteArray == null)
			{
				retVal = -1;
			}
			else if (_byteArray == null)
			{
				retVal = 1;
			}
			else if (Length > byteArray.Length)
			{
				retVal = -1;
			}
			else if (Length < byteArray.Length)
			{
				retVal = 1;
			}
			else
			{
				for (int i = 0; i < Length; i++)
				{
					if (Data[i] < byteArray.Data[i])
					{
						retVal = 1;
						break;
					}

					if (Data[i] > byteArray.Data[i])
					{
						retVal = -1;
						break;
					}
				}
			}

			return retVal;
		}


		public void MakeMessage(MemoryStream memoryStream)
		{
			if (_byteArray != null && _byteArray.Length > 0)
			{
				memoryStream.Write(_byteArray, 0, _byteArray.Length);
			}
		}

		public void MakeMessage(MemoryStream memoryStream, int min)
		{
			if (_byteArray != null && _byteArray.Length > 0)
			{
				memoryStream.Write(_byteArray, 0, _byteArray.Length);
			}

			// Pads with zeros up to min bytes: 3 bytes with min 5 writes 3 bytes, then 2 zeros.
			// When min is not above the length, nothing is added.
			for (int i = 0; i < min - _byteArray.Length; i++)
			{
				memoryStream.WriteByte(0);
			}
		}

		/// <summary>
		/// Copies _size bytes starting at offset into a new array and returns the offset just past
		/// them. For example, offset 10 with size 4 reads bytes 10 to 13 and returns 14; size 0
		/// returns offset unchanged.
		/// </summary>
		public int ReadMessage(byte[] incomingData, int offset)
		{
			if (_size > 0)
			{
				_byteArray = new byte[_size];
				System.Buffer.BlockCopy(incomingData, offset, _byteArray, 0, _size);
				offset += _size;
			}
			return offset;
		}

		override public string ToString()
		{
			return Print.ByteArray(_byteArray);
		}

		#region iDynaimcField Members

		/// <summary>
		/// Only acts when an index is given, and value must be a boxed byte for the unboxing cast
		/// to succeed.
		/// </summary>
		public void SetValue(object value, int? index)
		{
			if (index.HasValue)
			{
				_byteArray[index.Value] = (byte)value;
			}
		}

		public Type GetValueType()
		{
			return typeof(Byte);
		}

		#endregion
	}
}
