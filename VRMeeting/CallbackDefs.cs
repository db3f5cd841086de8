/// <summary>
/// Callback shapes shared by the managers and menus.
/// </summary>
public static class CallbackDefs
{
    /// <summary>
    /// Listener that takes no arguments and returns nothing.
    /// </summary>
    public delegate void VoidDelegate();

    /// <summary>
    /// Listener that receives one string value.
    /// </summary>
    public delegate void StringDelegate(string value);

    /// <summary>
    /// Listeners receive an untyped object and must cast it themselves.
    /// </summary>
    public delegate void ObjDelegate(object value);
}
