namespace zaltania.VeraControllerLib
{
    /// <summary>
    /// Event handler to notify when a controller request has been finalized.
    /// </summary>
    /// <param name="sender">The request that was finalized</param>
    public delegate void RequestComplete(PendingRequest sender);
}
