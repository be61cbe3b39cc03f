using Hashtable = System.Collections.Hashtable;
using ChartObjectInterfaces = IxleRen.Common.Types.ChartObjectInterfaces;
using Tx = IxleRen.Common.Types;


namespace IxleRen.Common.Types {
    
    
    /// <summary>
    /// Content is a MonalisaVariable with alias Inhalt, while FormattedContent is a read-only
    /// string.
    /// </summary>
    public interface ITextVariableContext : ICommonTextContext {
        
        /// <summary>
        /// This property via script: DataLink
        /// </summary>
        [ScriptAliasName("Datenobjekt")]
        string DataLink { get; }
        
        /// <summary>
        /// Get the XPath expression for this variable, or an empty string if the variable
        /// does not have a valid data link.
        /// </summary>
        string XPathExpression { get; }
        
        /// <summary>
        /// This property via script: AttributeName
        /// </summary>
        [ScriptAliasName("Datenbankvariable")]
        string AttributeName { get; }
        
        /// <summary>
        /// This property via script: Content
        /// </summary>
        [ScriptAliasName("Inhalt")]
        MonalisaVariable Content { get; set; }
        
        /// <summary>
        /// This property via script: FormattedContent
        /// </summary>
        string FormattedContent { get; }
        
        /// <summary>
        /// Get or set the text which should be used as manual variable input prompt.
        /// </summary>
        string Prompt { get; set; }
        
        /// <summary>
        /// ***** added by script modelator: (Omit)
        /// </summary>
        [ScriptAliasName("Input")]
        string IsManualS { get; set; }
        
        /// <summary>
        /// Bool twin of IsManualS, alias Input.
        /// </summary>
        bool IsManual { get; set; }
         
        /// <summary>
        /// ***** added by script modelator: (Omit)
        /// </summary>
        [ScriptAliasName("InputEnabled")]
        string IsFreeInputS { get; set; }
        
        /// <summary>
        /// Bool twin of IsFreeInputS, alias InputEnabled.
        /// </summary>
        bool IsFreeInput { get; set; }
        
        /// <summary>
        /// ***** added by script modelator: (Omit)
        /// </summary>
        [ScriptAliasName("InputRequired")]
        string IsInputRequiredS { get; set; }
        
        /// <summary>
        /// Bool twin of IsInputRequiredS, alias InputRequired.
        /// </summary>
        bool IsInputRequired { get; set; }
        
        /// <summary>
        /// Read together with Chart below.
        /// </summary>
        bool HasChartDefinition { get; }
        
        ChartObjectInterfaces.IChartDefinitionContext Chart { get; }
    }
}
