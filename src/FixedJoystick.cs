/// <summary>
/// Uses the Joystick base behaviour as is, adding no members of its own.
/// </summary>
public class FixedJoystick : Joystick
{
}
