public enum eControllerType
{
    /// <summary>
    /// Set to -1 so Joystick starts at 0 and qty equals 6, excluding Hardware.
    /// </summary>
    Hardware = -1,
    Joystick,
    Keyboard,
    MogaWP8,
    MogaIOS,
    Xperia,
    HID,

    // Total number of controller options.
    qty
}

public struct eInputEvent
{
    public eControllerType controllerType;
    public bool isDirty;
}
