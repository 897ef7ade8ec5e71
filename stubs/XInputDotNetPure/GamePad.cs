// Stand-in for the XInputDotNetPure gamepad library (plain): there is no pad, so vibrating it
// does nothing.
namespace XInputDotNetPure
{
    public static class GamePad
    {
        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
        }
    }
}
