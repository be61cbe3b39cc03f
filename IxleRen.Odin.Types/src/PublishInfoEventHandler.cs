namespace IxleRen.Odin.Types
{
    /// <summary>
    /// Odin publish info event handler.
    /// </summary>
    public delegate void PublishInfoEventHandler(object sender, PublishInfoEventArgs e);
    /// <summary>
    /// Same signature as PublishInfoEventHandler, but a separate delegate type, so handlers for the
    /// two events are not interchangeable.
    /// </summary>
    public delegate void PublishTraceInfoEventHandler(object sender, PublishInfoEventArgs e);
}
