/*
 * Exposes one configurable email message to the runtime host. The constructor copies every SMTP
 * and message argument into an OdinEmailSettings object and builds the current OdinEmail from it.
 * The methods and properties then forward to that OdinEmail. Reset drops the current mail and
 * builds a fresh one from the stored settings. Operations such as loading, adding, setting the
 * server and sending wrap any exception in an OdinRuntimeException with a component name, an error
 * token and a localized message. The property accessors and the Get/Set method pairs call straight
 * through. Cleanup disposes the mail when the host cleans up the component.
 */
namespace IxleRen.Odin.RuntimeComponent
{
   using IxleRen.Common.Types;
   using IxleRen.Odin.Email;
   using IxleRen.Odin.Types;
   using IxleRen.Runtime;
   using System;

   public class OdinEmailComponent : IxleRenRuntimeHostObject
   {
      /// <summary>
      /// Current mail that every member uses; Reset replaces it and Cleanup sets it to null.
      /// </summary>
      private OdinEmail fEmail;
      /// <summary>
      /// Settings from the constructor; nothing in this class writes to them afterwards, so each
      /// Reset starts from the same values.
      /// </summary>
      private OdinEmailSettings fDefaultSettings;

      /// <summary>
      /// Each argument is stored in the matching settings property, and the mail is built from them
      /// at once, so fEmail is set as soon as construction finishes.
      /// </summary>
      public OdinEmailComponent(
         string smtpHost,
         int smtpPort,
         string smtpUserName,
         string smtpPassword,
         string smtpDomain,
         bool useDefaultCredentials,
         OdinSmtpDeliveryMethod smtpDeliveryMethod,
         string smtpPickupDirectory,
         OdinDeliveryNotificationOptions deliveryNotificationOptions,
         OdinMailPriority mailPriority,
         string encoding,
         string subject,
         string bodyText,
         string bodyHtml,
         bool isBodyHtml,
         string mailFrom,
         string mailTo,
         string mailCC,
         string mailBcc,
         string mailReplyTo,
         string bodyHtmlImages,
         bool useSsl) : base()
      {
         // The settings are kept so that Reset can rebuild the mail from them.
         this.fDefaultSettings = new OdinEmailSettings();
         this.fDefaultSettings.SmtpHost = smtpHost;
         this.fDefaultSettings.SmtpPort = smtpPort;
         this.fDefaultSettings.SmtpUserName = smtpUserName;
         this.fDefaultSettings.SmtpPassword = smtpPassword;
         this.fDefaultSettings.SmtpDomain = smtpDomain;
         this.fDefaultSettings.UseDefaultCredentials = useDefaultCredentials;
         this.fDefaultSettings.SmtpDeliveryMethod = smtpDeliveryMethod;
         this.fDefaultSettings.SmtpPickupDirectory = smtpPickupDirectory;
         this.fDefaultSettings.DeliveryNotificationOptions = deliveryNotificationOptions;
         this.fDefaultSettings.MailPriority = mailPriority;
         this.fDefaultSettings.Encoding = encoding;
         this.fDefaultSettings.Subject = subject;
         this.fDefaultSettings.BodyText = bodyText;
         this.fDefaultSettings.BodyHtml = bodyHtml;
         this.fDefaultSettings.IsBodyHtml = isBodyHtml;
         this.fDefaultSettings.MailFrom = mailFrom;
         this.fDefaultSettings.MailTo = mailTo;
         this.fDefaultSettings.MailCC = mailCC;
         this.fDefaultSettings.MailBcc = mailBcc;
         this.fDefaultSettings.MailReplyTo = mailReplyTo;
         this.fDefaultSettings.BodyHtmlImages = bodyHtmlImages;
         this.fDefaultSettings.UseSsl = useSsl;
         // The mail is created from the same settings object that Reset uses later.
         this.fEmail = OdinEmail.Create(this.fDefaultSettings);
      }

      protected override void Load()
      {
         this.Initialize();
      }

      /// <summary>
      /// The mail is disposed before the base cleanup and the field is nulled, so a repeated
      /// Cleanup does not dispose it again.
      /// </summary>
      protected override void Cleanup(bool disposing)
      {
         if (this.fEmail != null)
         {
            this.fEmail.Dispose();
            this.fEmail = null;
         }

         base.Cleanup(disposing);
      }

      /// <summary>
      /// Builds a new mail from the constructor settings. Attachments, headers, certificates,
      /// images and property values set on the previous mail are not carried over. Calling it after
      /// Cleanup creates a usable mail again.
      /// </summary>
      public void Reset()
      {
         if (this.fEmail != null)
         {
            this.fEmail.Dispose(); 
         }
         // Create runs even when there was no previous mail to dispose.
         this.fEmail = OdinEmail.Create(this.fDefaultSettings);
      }

      public void ClearCertificates()
      {
         // The Clear methods forward without wrapping, so their exceptions reach the caller
         // unchanged.
         this.fEmail.ClearCertificates();
      }

      public void ClearAttachments()
      {
         this.fEmail.ClearAttachments();
      }

      public void ClearBodyHtmlImages()
      {
         this.fEmail.ClearBodyHtmlImages();
      }

      /// <summary>
      /// Certificate loading failures use the ERR_TOK_EmailCertificateError token, unlike the
      /// EmailSettingsError token used by the other setting calls.
      /// </summary>
      public void LoadCertifacteFromSignedFile(string fileName)
      {
         try
         {
            fEmail.LoadCertifacteFromSignedFile(fileName);
         }
         catch (Exception e)
         {
            throw new OdinRuntimeException("OdinEmail", "ERR_TOK_EmailCertificateError", SR.ErrorEmailLoadCertificate(e.Message), e);
         }
      }

      public void LoadCertificateFromCertFile(string fileName)
      {
         try
         {
            fEmail.LoadCertificateFromCertFile(fileName);
         }
         catch (Exception e)
         {
            throw new OdinRuntimeException("OdinEmail", "ERR_TOK_EmailCertificateError", SR.ErrorEmailLoadCertificate(e.Message), e);
         }
      }

      public void LoadBodyFromFile(string fileName, bool isHtml)
      {
         try
         {
            // isHtml is passed through to the mail, which decides how the loaded text is used as
            // the body.
            fEmail.LoadBodyFromFile(fileName, isHtml);
         }
         catch (Exception e)
         {
            throw new OdinRuntimeException("OdinEmail", "EmailSettingsError", SR.ErrorEmailSettings(e.Message), e);
         }
      }

      public void AddToHeader(string name, string value)
      {
         try
         {
            fEmail.AddToHeader(name, value);
         }
         catch (Exception e)
         {
            throw new OdinRuntimeException("OdinEmail", "EmailSettingsError", SR.ErrorEmailSettings(e.Message), e);
         }
      }

      public void AddAttachment(string fileName)
      {
         try
         {
            // Any failure to add the file is reported as a settings error, not as a send error.
            fEmail.AddAttachment(fileName);
         }
         catch (Exception e)
         {
            throw new OdinRuntimeException("OdinEmail", "EmailSettingsError", SR.ErrorEmailSettings(e.Message), e);
         }
      }

      public void AddBodyHtmlImage(string id, string imageFileName)
      {
         try
         {
            // The id given here is passed to the mail together with the image file name.
            fEmail.AddBodyHtmlImage(id, imageFileName);
         }
         catch(Exception e)
         {
            throw new OdinRuntimeException("OdinEmail", "EmailSettingsError", SR.ErrorEmailSettings(e.Message), e);
         }
      }

      public void SetSmtpServer(string host, int port, bool useDefaultCredentials)
      {
         try
         {
            // These values act on the current mail only, so Reset restores the constructor's host,
            // port and default-credential flag.
            fEmail.SetSmtpServer(host, port, useDefaultCredentials);
         }
         catch (Exception e)
         {
            throw new OdinRuntimeException("OdinEmail", "EmailSettingsError", SR.ErrorEmailSettings(e.Message), e);
         }
      }

      public void SetCredentials(string userName, string password, string domain)
      {
         try
         {
            // These values act on the current mail only, so Reset restores the constructor's
            // credentials.
            fEmail.SetCredentials(userName, password, domain);
         }
         catch (Exception e)
         {
            throw new OdinRuntimeException("OdinEmail", "EmailSettingsError", SR.ErrorEmailSettings(e.Message), e);
         }
      }

      /// <summary>
      /// Send is the only operation reported with the EmailSendError token, so callers can tell
      /// delivery failures apart from setup errors.
      /// </summary>
      public void Send()
      {
         try
         {
            fEmail.Send();
         }
         catch (Exception e)
         {
            throw new OdinRuntimeException("OdinEmail", "EmailSendError", SR.ErrorEmailSend(e.Message), e);
         }
      }

     public void RemoveFromHeader(string name)
     {
        try
        {
           // Header removal failures use the same settings error token as AddToHeader.
           fEmail.RemoveFromHeader(name);
        }
        catch(Exception e)
        {
           throw new OdinRuntimeException("OdinEmail", "EmailSettingsError", SR.ErrorEmailSettings(e.Message), e);
        }
     }


      /// <summary>
      /// Properties read and write the current mail directly, so values set here last only until
      /// the next Reset.
      /// </summary>
      public string SmtpHost
      {
         get
         {
            return fEmail.SmtpHost;
         }
         set
         {
            fEmail.SmtpHost = value;
         }
      }

      public int SmtpPort
      {
         get
         {
            return fEmail.SmtpPort;
         }
         set
         {
            fEmail.SmtpPort = value;
         }
      }

      public string SmtpUserName
      {
         get
         {
            return fEmail.SmtpUserName;
         }
         set
         {
            fEmail.SmtpUserName = value;
         }
      }

      /// <summary>
      /// The password is returned unchanged by the getter, exactly as the mail holds it.
      /// </summary>
      public string SmtpPassword
      {
         get
         {
            return fEmail.SmtpPassword;
         }
         set
         {
            fEmail.SmtpPassword = value;
         }
      }

      public string SmtpDomain
      {
         get
         {
            return fEmail.SmtpDomain;
         }
         set
         {
            fEmail.SmtpDomain = value;
         }
      }

      public bool UseDefaultCredentials
      {
         get
         {
            return fEmail.UseDefaultCredentials;
         }
         set
         {
            fEmail.UseDefaultCredentials = value;
         }
      }

      /// <summary>
      /// Delivery method, notification options and priority are exposed as Get/Set method pairs
      /// instead of properties, but they forward the same way.
      /// </summary>
      public OdinSmtpDeliveryMethod GetSmtpDeliveryMethod()
      {
         return fEmail.SmtpDeliveryMethod;
      }

      public void SetSmtpDeliveryMethod(OdinSmtpDeliveryMethod smtpDeliveryMethod)
      {
         fEmail.SmtpDeliveryMethod = smtpDeliveryMethod;
      }

      public OdinDeliveryNotificationOptions GetDeliveryNotificationOptions()
      {
         return fEmail.DeliveryNotificationOptions;
      }

      public void SetDeliveryNotificationOptions(OdinDeliveryNotificationOptions deliveryNotificationOptions)
      {
         fEmail.DeliveryNotificationOptions = deliveryNotificationOptions;
      }

      public OdinMailPriority GetMailPriority()
      {
         return fEmail.MailPriority;
      }

      public void SetMailPriority(OdinMailPriority mailPriority)
      {
         fEmail.MailPriority = mailPriority;
      }

      /// <summary>
      /// Maps to the mail's MailEncoding; the constructor sets the same value through the settings'
      /// Encoding.
      /// </summary>
      public string Encoding
      {
         get
         {
            return fEmail.MailEncoding;
         }
         set
         {
            fEmail.MailEncoding = value;
         }
      }

      /// <summary>
      /// Forwards to MailEncodingCodepage on the current mail; this class keeps no link of its own
      /// between it and Encoding.
      /// </summary>
      public int EncodingCodepage
      {
        get
        {
           return fEmail.MailEncodingCodepage;
        }
        set
        {
           fEmail.MailEncodingCodepage = value;
        }
      }


      /// <summary>
      /// The pickup directory is stored with the other settings, separately from the delivery
      /// method exposed by the Get/Set methods above.
      /// </summary>
      public string SmtpPickupDirectory
      {
         get
         {
            return fEmail.SmtpPickupDirectory;
         }
         set
         {
            fEmail.SmtpPickupDirectory = value;
         }
      }

      /// <summary>
      /// Maps to the mail's MailSubject.
      /// </summary>
      public string Subject
      {
         get
         {
            return fEmail.MailSubject;
         }
         set
         {
            fEmail.MailSubject = value;
         }
      }

      public string BodyText
      {
         get
         {
            return fEmail.BodyText;
         }
         set
         {
            fEmail.BodyText = value;
         }
      }

      public string BodyHtml
      {
         get
         {
            return fEmail.BodyHtml;
         }
         set
         {
            fEmail.BodyHtml = value;
         }
      }

      /// <summary>
      /// This is the string form held by the mail, separate from the single images added through
      /// AddBodyHtmlImage and removed by ClearBodyHtmlImages.
      /// </summary>
      public string BodyHtmlImages
      {
         get
         {
            return fEmail.BodyHtmlImages;
         }
         set
         {
            fEmail.BodyHtmlImages = value;
         }
      }

      /// <summary>
      /// Forwards to the mail; whether BodyText or BodyHtml is sent depends on how the mail uses
      /// this flag.
      /// </summary>
      public bool IsBodyHtml
      {
         get
         {
            return fEmail.IsBodyHtml;
         }
         set
         {
            fEmail.IsBodyHtml = value;
         }
      }

      public string MailFrom
      {
         get
         {
            return fEmail.MailFrom;
         }
         set
         {
            fEmail.MailFrom = value;
         }
      }

      public string MailTo
      {
         get
         {
            return fEmail.MailTo;
         }
         set
         {
            fEmail.MailTo = value;
         }
      }

      public string MailCC
      {
         get
         {
            return fEmail.MailCC;
         }
         set
         {
            fEmail.MailCC = value;
         }
      }

      public string MailBcc
      {
         get
         {
            return fEmail.MailBcc;
         }
         set
         {
            fEmail.MailBcc = value;
         }
      }

      public string MailReplyTo
      {
         get
         {
            return fEmail.MailReplyTo;
         }
         set
         {
            fEmail.MailReplyTo = value;
         }
      }

      /// <summary>
      /// Like the other properties, this value reverts to the constructor's useSsl after Reset.
      /// </summary>
      public bool UseSsl
      {
         get
         {
            return fEmail.UseSsl;
         }
         set
         {
            fEmail.UseSsl = value;
         }
      }
   }
}
