using System;
using System.IO;

namespace ApplicationSuiteLibrary
{
	/// <summary>
	/// Fixed-size buffer of 16-bit words, the ushort sibling of ByteArray. Words go on the wire
	/// little-endian.
	/// </summary>
	public class WordArray : iDynamicField
	{
		private ushort[] _wordArray = new ushort[0];

		#region Constructors

		public WordArray() { }

		public WordArray(int size)
		{
			_wordArray = new ushort[size];
		}

		public WordArray(params ushort[] array)
		{
			_wordArray = (ushort[])array.Clone();
		}

		/// <summary>
		/// Parses text such as "FE80 0 7755" into {0xFE80, 0, 0x7755}; each token is read as hex
		/// and a token that does not parse becomes 0.
		/// </summary>
		public WordArray(string input, char seperator)
		{
			string[] strings = (input ?? "").ToLower().Replace("0x", "").Split(new char[] { seperator }, StringSplitOptions.RemoveEmptyEntries);
			_wordArray = new ushort[strings.Length];
			for (int i = 0; i < strings.Length; i++)
			{
				try
				{
					_wordArray[i] = Convert.ToUInt16(strings[i].Trim(), 16);
				}
				catch (Exception)
				{
					_wordArray[i] = 0;
				}
			}
		}

		#endregion

		public int Length
		{
			get { return _wordArray.Length; }
		}

		public ushort[] Data
		{
			get { return _wordArray; }
			set { _wordArray = value; }
		}

		public ushort this[int index]
		{
			get { return _wordArray[index]; }
			set { _wordArray[index] = value; }
		}

		public static implicit operator ushort[](WordArray array)
		{
			return array._wordArray;
		}

		public void MakeMessage(MemoryStream memoryStream)
		{
			foreach (ushort word in _wordArray)
			{
				memoryStream.Write(BitConverter.GetBytes(word), 0, 2);
			}
		}

		/// <summary>
		/// Reads Length words starting at offset and returns the offset after them.
		/// </summary>
		public int ReadMessasge(byte[] incomingData, int offset)
		{
			for (int i = 0; i < _wordArray.Length; i++)
			{
				_wordArray[i] = BitConverter.ToUInt16(incomingData, offset);
				offset += 2;
			}
			return offset;
		}

		override public string ToString()
		{
			return Print.WordArray(_wordArray);
		}

		#region iDynaimcField Members

		public void SetValue(object value, int? index)
		{
			if (index.HasValue)
			{
				_wordArray[index.Value] = Convert.ToUInt16(value);
			}
		}

		public Type GetValueType()
		{
			return typeof(UInt16);
		}

		#endregion
	}
}
