// Stand-in for Windows Input Simulator (WindowsInput.Native): Win32 virtual key codes used by the project.
namespace WindowsInput.Native
{
    /// <summary>
    /// Only five of the library's key codes.
    /// </summary>
    public enum VirtualKeyCode
    {
        BACK = 0x08,
        RETURN = 0x0D,
        ESCAPE = 0x1B,
        LEFT = 0x25,
        RIGHT = 0x27,
    }
}
