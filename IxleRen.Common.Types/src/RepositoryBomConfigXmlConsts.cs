/*
 * Vocabulary of a second XML document, rooted at ccmbomcfg with a version attribute of 1, that
 * lists channels, slot types and overlays along with an id attribute and per-language translations
 * of name and description.
 */
namespace IxleRen.Common.Types
{
  public static class RepositoryBomConfigXmlConsts
  {
    public const string XmlVersion = "1.0";
    public const string XmlEncoding = "UTF-8";
    public const string XmlStandalone = "";
    public const string Xmlns = "http://ccm.example/ccm/bom";

    public const string RootNodeName = "ccmbomcfg";
    public const string VersionAttributeName = "version";
    public const string VersionAttributeValue = "1";

    public const string InstanceNodeName = "bom-instance";
    public const string CreationDateNodeName = "creationdate";

    /// <summary>
    /// Lowercase plural elements wrap singular items, slottypes holding slottype; since XML
    /// matching is case-sensitive, these never match the capitalised Channels or Channel of
    /// RepositoryBomConfigCacheXmlConsts.
    /// </summary>
    public const string ChannelCollectionNodeName = "channels";
    public const string ChannelNodeName = "channel";
    public const string SlotTypeCollectionNodeName = "slottypes";
    public const string SlotTypeNodeName = "slottype";
    public const string OverlayCollectionNodeName = "overlays";
    public const string OverlayNodeName = "overlay";
    public const string IdAttributeName = "id";
    public const string TranslationCollectionNodeName = "translations";
    public const string TranslationNodeName = "translation";
    public const string TranslationLanguageAttributeName = "language";
    public const string TranslationLanguageAttributeDefaultValue = "default";
    public const string TranslationNameNodeName = "name";
    public const string TranslationDescriptionNodeName = "description";
  }
}
