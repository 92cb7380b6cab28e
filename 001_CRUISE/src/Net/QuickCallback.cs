namespace CRUISE.Net
{
    /// <summary>
    /// Called by a QuickCallbackHandler with the Data of the reply it receives.
    /// </summary>
    public delegate void QuickCallback(Payload data);
}
