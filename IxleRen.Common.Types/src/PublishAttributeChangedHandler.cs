/*
 * Event delegate taking a sender and AttributeChangedEventArgs, returning nothing.
 */
namespace IxleRen.Common.Types
{
    public delegate void PublishAttributeChangedHandler(object sender, AttributeChangedEventArgs e);
}
