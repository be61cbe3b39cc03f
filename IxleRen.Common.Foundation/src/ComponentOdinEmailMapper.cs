/*
 * Describes the email component with the identity strings shared by the Odin mappers plus
 * twenty-two property descriptors built once in a static constructor. The descriptors fall under
 * the SMTP, Email and Emailaddress categories. Editors and one type converter are attached by
 * array index, and the array then becomes the static collection that PropertyCollection returns.
 * Every descriptor passes the same flag values and the same two trailing arguments, so entries
 * differ only in key, name, type, default, description and category. The types include int for
 * SmtpPort with a default of 25, several booleans defaulting to false, and three enums.
 */
using System.Text;
using System.ComponentModel;
using IxleRen.Common.Types;


namespace IxleRen.Common.Foundation
{
  public class ComponentOdinEmailMapper : AbstractOdinComponentMapper
  {
    /// <summary>
    /// Assigned once by the static constructor, before any instance can read it through
    /// PropertyCollection, and shared by all instances.
    /// </summary>
    private static PropertyDescriptorCollection fPropertyCollection = null;


    /// <summary>
    /// Array positions matter because the SetEditor and SetTypeConverter calls below address
    /// descriptors by index, so inserting, removing or reordering an entry attaches editors to
    /// different properties without any error. Current map: 3 SmtpPassword, 7 SmtpPickupDirectory,
    /// 10 Encoding, 11 to 13 Subject, BodyText and BodyHtml, 14 IsBodyHtml, 15 to 19 the five
    /// address fields, 20 BodyHtmlImages, 21 UseSsl. Entries 0 to 7 fall under the SMTP category, 8
    /// to 14 and 20 to 21 under Email, and 15 to 19 under Emailaddress.
    /// </summary>
    static ComponentOdinEmailMapper()
    {
      // Create the collection of properties.
      IxleRenPropertyDescriptor[] lPropertyDescriptors = new IxleRenPropertyDescriptor[]
      {

        new IxleRenPropertyDescriptor("smtphost", "SmtpHost", typeof(string),
          "localhost", false /*isLocked*/, true /*isVisible*/, true /*isReadOnly*/, true /*isModified*/,
          SR.SmtpHost, 
          "SMTP" /*category*/, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1),
        
        new IxleRenPropertyDescriptor("smtpport", "SmtpPort", typeof(int),
          25, false /*isLocked*/, true /*isVisible*/, true /*isReadOnly*/, true /*isModified*/,
          SR.SmtpPort, 
          "SMTP" /*category*/, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1),
        
        new IxleRenPropertyDescriptor("smtpusername", "SmtpUserName", typeof(string),
          string.Empty, false /*isLocked*/, true /*isVisible*/, true /*isReadOnly*/, true /*isModified*/,
          SR.SmtpUserName, 
          "SMTP" /*category*/, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1),
        
        new IxleRenPropertyDescriptor("smtppassword", "SmtpPassword", typeof(string),
          string.Empty, false /*isLocked*/, true /*isVisible*/, true /*isReadOnly*/, true /*isModified*/,
          SR.SmtpPassword, 
          "SMTP" /*category*/, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1),
        
        new IxleRenPropertyDescriptor("smtpdomain", "SmtpDomain", typeof(string),
          string.Empty, false /*isLocked*/, true /*isVisible*/, true /*isReadOnly*/, true /*isModified*/,
          SR.SmtpDomain, 
          "SMTP" /*category*/, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1),

        new IxleRenPropertyDescriptor("usedefaultcredentials", "UseDefaultCredentials", typeof(bool),
          false, false /*isLocked*/, true /*isVisible*/, true /*isReadOnly*/, true /*isModified*/,
          SR.UseDefaultCredentials, 
          "SMTP" /*category*/, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1),

        new IxleRenPropertyDescriptor("smtpdeliverymethod", "SmtpDeliveryMethod", typeof(OdinSmtpDeliveryMethod),
          OdinSmtpDeliveryMethod.Network, false /*isLocked*/, true /*isVisible*/, true /*isReadOnly*/, true /*isModified*/,
          SR.SmtpDeliveryMethod, 
          "SMTP" /*category*/, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1),

        new IxleRenPropertyDescriptor("smtpPickupDirectory", "SmtpPickupDirectory", typeof(string),
          string.Empty, false /*isLocked*/, true /*isVisible*/, true /*isReadOnly*/, true /*isModified*/,
          SR.SmtpPickupDirectory, 
          "SMTP" /*category*/, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1),

        new IxleRenPropertyDescriptor("deliverynotificationoptions", "DeliveryNotificationOptions", typeof(OdinDeliveryNotificationOptions),
          OdinDeliveryNotificationOptions.None, false /*isLocked*/, true /*isVisible*/, true /*isReadOnly*/, true /*isModified*/,
          SR.DeliveryNotificationOptions, 
          "Email" /*category*/, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1),

        new IxleRenPropertyDescriptor("mailpriority", "MailPriority",  typeof(OdinMailPriority),
          OdinMailPriority.Normal, false /*isLocked*/, true /*isVisible*/, true /*isReadOnly*/, true /*isModified*/,
          SR.MailPriority, 
          "Email" /*category*/, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1),

        new IxleRenPropertyDescriptor("encoding", "Encoding",  typeof(string),
          "windows-1252", false /*isLocked*/, true /*isVisible*/, true /*isReadOnly*/, true /*isModified*/,
          SR.Encoding, 
          "Email" /*category*/, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1),

        new IxleRenPropertyDescriptor("subject", "Subject", typeof(string),
          string.Empty, false /*isLocked*/, true /*isVisible*/, true /*isReadOnly*/, true /*isModified*/,
          SR.Subject, 
          "Email" /*category*/, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1),
        
        new IxleRenPropertyDescriptor("bodytext", "BodyText", typeof(string),
          string.Empty, false /*isLocked*/, true /*isVisible*/, true /*isReadOnly*/, true /*isModified*/,
          SR.BodyText,
          "Email" /*category*/, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1),
        
        new IxleRenPropertyDescriptor("bodyhtml", "BodyHtml", typeof(string),
          string.Empty, false /*isLocked*/, true /*isVisible*/, true /*isReadOnly*/, true /*isModified*/,
          SR.BodyHtml,
          "Email" /*category*/, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1),
        
        new IxleRenPropertyDescriptor("isbodyhtml", "IsBodyHtml", typeof(bool),
          false, false /*isLocked*/, true /*isVisible*/, true /*isReadOnly*/, true /*isModified*/,
          SR.IsBodyHtml,
          "Email" /*category*/, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1),
        
        new IxleRenPropertyDescriptor("mailFrom", "MailFrom", typeof(string),
          string.Empty, false /*isLocked*/, true /*isVisible*/, true /*isReadOnly*/, true /*isModified*/,
          SR.MailFrom,
          "Emailaddress" /*category*/, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1),
        
        new IxleRenPropertyDescriptor("mailTo", "MailTo", typeof(string),
          string.Empty, false /*isLocked*/, true /*isVisible*/, true /*isReadOnly*/, true /*isModified*/,
          SR.MailTo, 
          "Emailaddress" /*category*/, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1),
        
        new IxleRenPropertyDescriptor("mailCC", "MailCC", typeof(string),
          string.Empty, false /*isLocked*/, true /*isVisible*/, true /*isReadOnly*/, true /*isModified*/,
          SR.MailCC, 
          "Emailaddress" /*category*/, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1),
        
        new IxleRenPropertyDescriptor("mailBcc", "MailBcc", typeof(string),
          string.Empty, false /*isLocked*/, true /*isVisible*/, true /*isReadOnly*/, true /*isModified*/,
          SR.MailBCC,
          "Emailaddress" /*category*/, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1),
        
        new IxleRenPropertyDescriptor("mailReplyTo", "MailReplyTo", typeof(string),
          string.Empty, false /*isLocked*/, true /*isVisible*/, true /*isReadOnly*/, true /*isModified*/,
          SR.MailReplyTo,
          "Emailaddress" /*category*/, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1),
        
        new IxleRenPropertyDescriptor("bodyhtmlimages", "BodyHtmlImages", typeof(string),
          string.Empty, false /*isLocked*/, true /*isVisible*/, true /*isReadOnly*/, true /*isModified*/,
          SR.BodyHtmlImages,
          "Email" /*category*/, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1),
        
        new IxleRenPropertyDescriptor("useSsl", "UseSsl", typeof(bool),
          false, false /*isLocked*/, true /*isVisible*/, /*isReadOnly*/true, /*isModified*/true,
          SR.UseSsl,
          "Email" /*category*/, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1),
       
      };
      
      // Index 3 is SmtpPassword, which gets the password editor; like the user name and domain, it
      // defaults to an empty string.
      lPropertyDescriptors[3].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.PasswordPropertyEditor);
      // Index 7 is SmtpPickupDirectory. As in the other mappers, the folder picker is paired with
      // AssemblySystemDesign, while every other editor in this constructor uses AssemblyName.
      lPropertyDescriptors[7].SetEditor(PropertyEditorConsts.AssemblySystemDesign, PropertyEditorConsts.UI.FolderNameEditor);
      
      // Index 10 is Encoding, a string property whose default is "windows-1252"; it gets a
      // drop-down editor here and a matching type converter on the next line.
      lPropertyDescriptors[10].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.OdinEncodingDropDownListEditor);
      // This is the only type converter in this mapper, set on the same descriptor as the encoding
      // drop-down.
      lPropertyDescriptors[10].SetTypeConverter(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.TypeConverter.OdinEncodingTypeConverter);

      // Indexes 11 to 13 are Subject, BodyText and BodyHtml; index 14, the boolean IsBodyHtml, is
      // skipped and gets no editor here.
      lPropertyDescriptors[11].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.MultiLineEditor);
      lPropertyDescriptors[12].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.MultiLineEditor);
      lPropertyDescriptors[13].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.MultiLineEditor);
      // Indexes 15 to 19 are MailFrom, MailTo, MailCC, MailBcc and MailReplyTo, all strings with
      // empty defaults.
      lPropertyDescriptors[15].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.MultiLineEditor);
      lPropertyDescriptors[16].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.MultiLineEditor);
      lPropertyDescriptors[17].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.MultiLineEditor);
      lPropertyDescriptors[18].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.MultiLineEditor);
      lPropertyDescriptors[19].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.MultiLineEditor);
      // Index 20 is BodyHtmlImages; the last entry, index 21 UseSsl, is left without an editor.
      lPropertyDescriptors[20].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.MultiLineEditor);
        
      // Runs only after every editor and the converter are set, and passes this mapper's type
      // along with the configured array; the result is the one collection shared by all instances.
      fPropertyCollection = CreatePropertyDescriptorCollection(lPropertyDescriptors, typeof(ComponentOdinEmailMapper));

    
    }

    #region AbstractMapper overrides
    #region AbstractComponentMapper overrides

    public override IxleRenComponentType
      IxleRenComponentType
    {
      get
      {
        return IxleRenComponentType.OdinEmail;
      }
    }

    public override string
      SimpleName
    {
      get
      {
        return "odinemail";
      }
    }

    public override string
      DisplayName
    {
      get
      {
        return "OdinEmail";
      }
    }

    public override string
      FullClassName
    {
      get
      {
        return "IxleRen.Odin.RuntimeComponent.OdinEmailComponent";
      }
    }

    public override string
      AssemblyName
    {
      get
      {
        // This is the same runtime assembly that the other Odin mappers return.
        return "IxleRen.Odin.RuntimeComponent";
      }
    }

    public override PropertyDescriptorCollection
      PropertyCollection
    {
      get
      {
        return fPropertyCollection;
      }
    }

    #endregion
    #endregion
  }
}
