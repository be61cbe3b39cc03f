namespace IxleRen.Repository.Types
{
    /// <summary>
    /// The outcome of one import step for one item: whether the item goes on to the next step, and
    /// the error, if any. An item has an error exactly when it has an error message.
    /// </summary>
    public class TransferItemResult
    {
        public bool ProcessItem { get; set; }

        public string ErrorMessage { get; set; }

        public bool HasError
        {
            get { return !string.IsNullOrEmpty(ErrorMessage); }
        }
    }

    /// <summary>
    /// The outcome of importing an item's custom attributes.
    /// </summary>
    public class TransferProgress
    {
        public string ErrorMessage { get; set; }
    }
}
