namespace CommonComponent
{
    /// <summary>
    /// Listener of an event raised through the EventBus.
    /// </summary>
    public delegate void Callback<T>(T arg);
}
