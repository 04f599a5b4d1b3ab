/*
 * Holds a tone mask byte buffer whose default length comes from the device type and firmware
 * version stored on BaseMessage, and reads it from or writes it to message bytes. Most
 * constructors chain to the parameterless one and then fill the buffer, so BaseMessage must be set
 * up before any instance is made.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.ComponentModel;
using ApplicationSuiteLibrary;



namespace PLC_Message_Library
{
  [TypeConverter(typeof(ToneMaskConverter))]
  public class ToneMask
  {
    private ByteArray _ToneMaskArray;

    public ByteArray ToneMaskArray
    {
      get { return _ToneMaskArray; }
      set
      {
        // Bytes are copied into the existing buffer, so its length never changes here; a 12-byte
        // array given to a 14-byte mask throws.
        if (value.Length == _ToneMaskArray.Length)
          System.Buffer.BlockCopy(value, 0, _ToneMaskArray, 0, _ToneMaskArray.Length);
        else
          throw new InvalidMsgDataException(String.Format("The byte array is the incorrect size, {0} should be {1}", 
            value.Length, _ToneMaskArray.Length));
      }
    }

    public static implicit operator ToneMask(string value)
    {
      return new ToneMask(value);
    }

    public ToneMask()
    {
      // G3 with firmware 0x05000000 or higher gets 14 bytes, G3 from 0x02000000 up to that gets
      // 12, and older G3 falls through to 10.
      if (BaseMessage.PLC_Type == DeviceType.P1901_2)
      {
        _ToneMaskArray = new ByteArray(14);
      }
      else if (BaseMessage.PLC_Type == DeviceType.FLEX_Lite)
      {
        _ToneMaskArray = new ByteArray(10);
      }
      else if (BaseMessage.PLC_Type == DeviceType.G3 && BaseMessage.FirmwareVersion >= 0x05000000)
      {
        _ToneMaskArray = new ByteArray(14);
      }
      else if (BaseMessage.PLC_Type == DeviceType.G3 && BaseMessage.FirmwareVersion >= 0x02000000)
      {
        _ToneMaskArray = new ByteArray(12);
      }
      else if (BaseMessage.PLC_Type == DeviceType.PRIME_LLC_Convergence ||
         BaseMessage.PLC_Type == DeviceType.PRIME_IP_Convergence)
      {
        _ToneMaskArray = new ByteArray(12);
      }

      else
        _ToneMaskArray = new ByteArray(10);
    }

    /// <summary>
    /// ToneMask constructor -- takes a known size.
    /// </summary>
    public ToneMask(int size)
    {
      // Only 10, 12 or 14 are accepted; other sizes throw before any buffer is made.
      if (size == 10 || size == 12 || size == 14)
        _ToneMaskArray = new ByteArray(size);
      else
        throw new InvalidMessageException("ReadMessage: Invalid Message format, Bad Tonemask length " + size.ToString());
      _ToneMaskArray = new ByteArray(size);
    }


    public ToneMask(ToneMask tm):this()
    {
        // Goes through the setter, so the source length must match the length chosen for the
        // current device type.
        ToneMaskArray = tm._ToneMaskArray;
    }

    public ToneMask(string tm):this()
    {
      // Replaces the default buffer, so the length follows the string rather than the device type.
      _ToneMaskArray = new ByteArray(tm, ' ');
    }
    public ToneMask(byte[] data):this()
    {
      _ToneMaskArray.ReadMessage(data, 0);
    }
    public ToneMask(byte[] data, int offset) : this()
    {
      _ToneMaskArray.ReadMessage(data,offset);
    }
    public ToneMask(byte[] data, ref int offset) : this()
    {
      // Takes the offset returned by ReadMessage, so the caller can keep parsing after the mask.
      offset = _ToneMaskArray.ReadMessage(data, offset);
    }

    public int ReadMessage(byte[] data, int offset)
    {
      return _ToneMaskArray.ReadMessage(data, offset);
    }
    public void MakeMessage(MemoryStream ms)
    {
      _ToneMaskArray.MakeMessage(ms);
    }


    public override string ToString()
    {
      return _ToneMaskArray.ToString();
    }
    public int Length
    {
      get { return _ToneMaskArray.Length; }
    }

  }
}
