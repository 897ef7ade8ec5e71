// Stand-in for the XInputDotNetPure gamepad library (plain): which pad.
namespace XInputDotNetPure
{
    public enum PlayerIndex
    {
        One = 0,
        Two = 1,
        Three = 2,
        Four = 3
    }
}
