using ChartObjectInterfaces = IxleRen.Common.Types.ChartObjectInterfaces;

namespace IxleRen.Common.Types {
    /// <summary>
    /// Bool properties have string twins with German script aliases: Visible and Sichtbar,
    /// Expandable and Aufklappen, TextBlockProtection and Blockprotection. The string forms carry
    /// IgnoreAtDebug. IsVisible is read-only and separate from Visible.
    /// </summary>
    public interface ITextComponentContext : ICommonTextContext {
        
        /// <summary>
        /// This property via script: DataLink
        /// </summary>
        [ScriptAliasName("Datenobjekt")]
        string DataLink { get; }
        
        /// <summary>
        /// Get the XPath expression for this component, or an empty string if the component
        /// does not have a valid data link.
        /// </summary>
        string XPathExpression { get; }
        
        /// <summary>
        /// Sets the blockprotection flag on the Ds-Rs instance.
        /// </summary>
        bool TextBlockProtection { get; set; }
        
        /// <summary>
        /// ***** added by script modelator: (Omit)
        /// </summary>
        [ScriptAliasName("Blockprotection")]
        [IgnoreAtDebug()]
        string BlockProtectionS { get; set; }
        
        /// <summary>
        /// This property via script: Title
        /// </summary>
        [ScriptAliasName("Titel")]
        string Title { get; set; }
        
        /// <summary>
        /// Get or set the visible flag for this Ds-Rs instance. At the present time the
        /// flag defines whether this document will be contained in
        /// a document bundle that will be sent to the download destination's user's inbox.
        /// </summary>
        /// <value><b>Boolean</b>: Das Properties Get gibt die Ergebnisse der Funktion ITextComponentContext aus.<para/><b>Boolean</b>: Das Properties Let setzt die Visibility auf den Wert des nachfolgenden Typs.<para/><b>Boolean</b>: Das Properties Get gibt die Ergebnisse der Funktion ITextComponentContext aus.<para/><b>Boolean</b>: Das Properties Let setzt die Visibility auf den Wert des nachfolgenden Typs.</value>
        /// <remarks>
        /// Get or set the visible flag for this Ds-Rs instance. At the present time the
        /// flag defines whether this document will be contained in
        /// a document bundle that will be sent to the download destination's user's inbox.
        /// </remarks>
        bool Visible { get; set; }
        
        /// <summary>
        /// ***** added by script modelator: (Omit)
        /// </summary>
        [ScriptAliasName("Sichtbar")]
        [IgnoreAtDebug()]
        string VisibleS { get; set; }
        
        /// <summary>
        /// Gets whether the component is visible or not visible
        /// </summary>
        bool IsVisible { get; }
        
        /// <summary>
        /// Get or set the expandable flag for this Ds-Rs instance. At the present time the
        /// flag defines whether a document bundle that will be sent to the download destination's
        /// user's inbox will be shown expanded.
        /// </summary>
        /// <value><b>Boolean</b>: Das Properties Get gibt die Ergebnisse der Funktion ITextComponentContext aus.<para/><b>Boolean</b>: Das Properties Let setzt Expandable auf den Wert des nachfolgenden Typs.<para/><b>Boolean</b>: Das Properties Get gibt die Ergebnisse der Funktion ITextComponentContext aus.<para/><b>Boolean</b>: Das Properties Let setzt Expandable auf den Wert des nachfolgenden Typs.</value>
        /// <remarks>
        /// Get or set the expandable flag for this Ds-Rs instance. At the present time the
        /// flag defines whether a document bundle that will be sent to the download destination's
        /// user's inbox will be shown expanded.
        /// </remarks>
        bool Expandable { get; set; }
        
        /// <summary>
        /// ***** added by script modelator: (Omit)
        /// </summary>
        [ScriptAliasName("Aufklappen")]
        [IgnoreAtDebug()]
        string ExpandableS { get; set; }
        
        /// <summary>
        /// Get or set the ASTORIA type of the program element. The type determined the
        /// object/element type in the V3/V4 repository which is used/written for automatic
        /// synchronization.
        /// </summary>
        [ScriptAliasName("BausteinTyp")]
        string BlockType { get; set; }
        /// <summary>
        /// Loads the external document from a file path. The overload below takes bytes already in
        /// memory. ITextDocumentContext has the same pair.
        /// </summary>
        void LoadExternalDocument(string fileSource);
        void LoadExternalDocument(byte[] bytes);
    }
}
