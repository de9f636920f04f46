namespace com.bravoro.zendetro.commons.connection
{
    /// <summary>
    /// Callback signature the timers invoke, with arguments in one object array.
    /// </summary>
    delegate void executeCommand(object[] args);
}
