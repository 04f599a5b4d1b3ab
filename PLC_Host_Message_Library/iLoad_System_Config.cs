/*
 * Contract for a config block that is built or read at an offset in serial bytes, reports its
 * length, and is written into message streams.
 */
namespace PLC_Host_Message_Library
{
    public interface iLoad_System_Config
    {
        System.Int32 CreateConfigMessage(byte[] serialData, int offset);
        System.Int32 ReadData(byte[] serialData, int offset);
        System.Int32 ConfigLength { get; }
        System.Int32 MakeMessage(System.IO.MemoryStream headerStream, System.IO.MemoryStream messageStream);
    }
}
