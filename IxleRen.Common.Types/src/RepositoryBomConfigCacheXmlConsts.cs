/*
 * Holds the vocabulary of an XML configuration document rooted at Config: the declaration's
 * version and encoding, a default namespace with the key used to declare it, element names for
 * accounting groups, channels, correspondence and slot types, overlays, documents, rule sets,
 * organisational metadata and contact configuration, then the attribute names those elements
 * carry. Being const, each value is copied at compile time into every assembly that uses it, so a
 * change reaches that assembly only once it is rebuilt.
 */
namespace IxleRen.Common.Types
{
  public static class RepositoryBomConfigCacheXmlConsts
  {
    public const string XmlVersion = "1.0";
    public const string XmlEncoding = "UTF-8";
    public const string XmlStandalone = "";
    public const string Xmlns = "http://ccm.example/ccm";
    /// <summary>
    /// xmlns is the attribute name XML reserves for a default namespace declaration, so writing
    /// Xmlns under this key puts unprefixed elements into that namespace.
    /// </summary>
    public const string XmlnsKey = "xmlns";

    public const string RootNodeName = "Config";
    public const string AccountingGroupNodeName = "AccountingGroup";
    /// <summary>
    /// Collection elements are plural wrappers of a singular item, Channels holding Channel and
    /// Documents holding Document; XML names are case-sensitive, so readers must match these
    /// exactly.
    /// </summary>
    public const string ChannelCollectionNodeName = "Channels";
    public const string ChannelNodeName = "Channel";
    public const string CorrespondenceTypeNodeName = "CorrespondenceType";
    public const string SlotTypeNodeName = "SlotType";
    public const string OverlayNodeName = "Overlay";
    public const string DescriptionNodeName = "Description";
    public const string TranslationNodeName = "Translation";
    public const string FormNodeName = "Form";
    public const string ChannelDeliveryNodeName = "Delivery";
    public const string DocumentCollectionNodeName = "Documents";
    public const string DocumentNodeName = "Document";
    public const string OverlayStorageFileNodeName = "StorageFile";
    public const string OverlayModeNodeName = "Mode";
    public const string DocumentPackTemplateNodeName = "DocumentPackTemplate";
    public const string ApplicationRuleSetNodeName = "ApplicationRuleSet";
    public const string ApplicationRuleNodeName = "ApplicationRule";
    public const string RuleClauseNodeName = "RuleClause"; 
    public const string OrganisationalMetadataConfigNodeName = "OrganisationalMetadataConfig";
    public const string OrganisationalMetadataNodeName = "Metadata";
    public const string ConfigXmlNodeName = "PluginConfig";
    public const string ContactConfigNodeName = "ContactConfig";
    public const string ContactConfigFieldNodeName = "Field";
    public const string CommunicationRuleSetNodeName = "CommunicationRuleSet";
    public const string CorrespondenceRuleSetNodeName = "CorrespondenceRuleSet";

    public const string ObjectIdAttributeName = "ObjectID";
    public const string NameAttributeName = "Name";
    public const string ProjectAttributeName = "Project";
    public const string SlotNameAttributeName = "SlotName";
    public const string LanguageAttributeName = "Language";
    /// <summary>
    /// A value, not a name like its neighbours, meant for the attribute named by
    /// LanguageAttributeName.
    /// </summary>
    public const string LanguageAttributeDefaultValue = "default";
    public const string ChannelDeliveryTypeAttributeName = "Type";
    public const string OverlayStorageFilePathAttributeName = "Path";
    public const string ChannelDeliveryIntervalAttributName = "Interval";
    public const string OrganisationalMetadataKeyAttributeName = "Key";
    public const string OrganisationalMetadataDefaultValueAttributeName = "DefaultValue";
    public const string ContactConfigIncludeInOdinAttributeName = "IncludeInOdin";
    public const string EnableCoverLetterCreationAttributeName = "EnableCoverLetterCreation";
    public const string OutputBehaviorAttributeName = "OutputBehavior";
    public const string PriorityAttributeName = "Priority";
  }
}
