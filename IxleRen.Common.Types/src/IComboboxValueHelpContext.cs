namespace IxleRen.Common.Types
{
    #region partial definitions

    #endregion

    #region explicit interface definitions

    /// <summary>
    /// Value help for a combo box, reached through IManualVariableContext.Combobox.
    /// </summary>
    public interface IComboboxValueHelpContext
    {
        #region Properties

        /// <summary>
        /// Just the setter is supported (due to an implementation problem).
        /// </summary>
        bool Sorted { get; set; }

        /// <summary>
        /// Get the current number of items.
        /// </summary>
        int ItemCount { get; }

        #endregion

        #region Methods

        /// <summary>
        /// ignoreCase and trim control how item is compared with existing entries.
        /// </summary>
        bool ItemExists(string item, bool ignoreCase, bool trim);

        bool AddItem(string item);

        /// <summary>
        /// Takes the same comparison flags as ItemExists and reports the outcome as a bool.
        /// </summary>
        bool AddItem(string item, bool ignoreCase, bool trim);

        void ClearItems();
        #endregion
    }
    #endregion

    #region old interface definitions
    #endregion
}
