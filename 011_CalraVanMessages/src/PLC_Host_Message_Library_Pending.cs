// Build shim until 007 (PLC_Host_Message_Library) is in the build: the three of its enums that
// NeighborTable_PIB_Read and PRIME_Messages/Get_PIB_Response name. 007 declares them
// (G3_Modulation, RelativePhase, MAC_PIB); delete this file once 007 compiles.
namespace PLC_Host_Message_Library
{
    public enum G3_Modulation { }
    public enum RelativePhase { }
    public enum MAC_PIB { }
}
