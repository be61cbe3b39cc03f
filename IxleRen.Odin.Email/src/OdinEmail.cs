/*
 * Builds one e-mail from settings or setter calls and sends it with System.Net.Mail. Create copies
 * an OdinEmailSettings into a new instance, and the properties and the Add, Load and Clear methods
 * change it afterwards. Send turns the current state into a MailMessage through CreateMessage and
 * hands it to an SmtpClient set up from the Smtp properties. Attachments, extra headers and client
 * certificates wait in lists until Send, so attachment and image files are opened only while a
 * message is built and are let go when Send returns.
 */
namespace IxleRen.Odin.Email
{
   using IxleRen.Common.Types;
   using System;
   using System.Collections.Generic;
   using System.IO;
   using System.Net;
   using System.Net.Mail;
   using System.Net.Mime;
   using System.Security.Cryptography.X509Certificates;
   using System.Text;

   /// <summary>
   /// One e-mail and the SMTP server it is sent through (System.Net.Mail). Addresses are lists
   /// separated by commas; the client certificates are offered to the server when it asks.
   /// </summary>
   public class OdinEmail : IOdinEmail, IDisposable
   {
      /// <summary>
      /// File paths; each must exist when it is added, and the file is opened when CreateMessage
      /// builds a message.
      /// </summary>
      private readonly List<string> fAttachments = new List<string>();
      /// <summary>
      /// Extra headers in the order they were added; a name may appear more than once, and each
      /// entry becomes its own header.
      /// </summary>
      private readonly List<KeyValuePair<string, string>> fHeaders = new List<KeyValuePair<string, string>>();
      private readonly X509CertificateCollection fCertificates = new X509CertificateCollection();
      /// <summary>
      /// Null stands for the default, UTF-8; MailEncoding and MailEncodingCodepage both read and
      /// write this one field.
      /// </summary>
      private Encoding fEncoding;

      private OdinEmail()
      {
      }

      /// <summary>
      /// Every setting is copied; Encoding goes through MailEncoding, so an unknown encoding name
      /// throws here.
      /// </summary>
      public static OdinEmail Create(OdinEmailSettings settings)
      {
         OdinEmail email = new OdinEmail();
         email.SmtpHost = settings.SmtpHost;
         email.SmtpPort = settings.SmtpPort;
         email.SmtpUserName = settings.SmtpUserName;
         email.SmtpPassword = settings.SmtpPassword;
         email.SmtpDomain = settings.SmtpDomain;
         email.UseDefaultCredentials = settings.UseDefaultCredentials;
         email.SmtpDeliveryMethod = settings.SmtpDeliveryMethod;
         email.SmtpPickupDirectory = settings.SmtpPickupDirectory;
         email.DeliveryNotificationOptions = settings.DeliveryNotificationOptions;
         email.MailPriority = settings.MailPriority;
         email.MailEncoding = settings.Encoding;
         email.MailSubject = settings.Subject;
         email.BodyText = settings.BodyText;
         email.BodyHtml = settings.BodyHtml;
         email.IsBodyHtml = settings.IsBodyHtml;
         email.MailFrom = settings.MailFrom;
         email.MailTo = settings.MailTo;
         email.MailCC = settings.MailCC;
         email.MailBcc = settings.MailBcc;
         email.MailReplyTo = settings.MailReplyTo;
         email.BodyHtmlImages = settings.BodyHtmlImages;
         email.UseSsl = settings.UseSsl;
         return email;
      }

      public string SmtpHost { get; set; }
      public int SmtpPort { get; set; }
      public string SmtpUserName { get; set; }
      public string SmtpPassword { get; set; }
      public string SmtpDomain { get; set; }
      public bool UseDefaultCredentials { get; set; }
      public OdinSmtpDeliveryMethod SmtpDeliveryMethod { get; set; }
      public string SmtpPickupDirectory { get; set; }
      public OdinDeliveryNotificationOptions DeliveryNotificationOptions { get; set; }
      public OdinMailPriority MailPriority { get; set; }
      public string MailSubject { get; set; }
      public string BodyText { get; set; }
      public string BodyHtml { get; set; }
      public bool IsBodyHtml { get; set; }
      public string MailFrom { get; set; }
      public string MailTo { get; set; }
      public string MailCC { get; set; }
      public string MailBcc { get; set; }
      public string MailReplyTo { get; set; }
      public bool UseSsl { get; set; }

      /// <summary>
      /// The images of the HTML body, "id=file" pairs separated by ';' or line breaks (cid:id in the
      /// HTML).
      /// </summary>
      public string BodyHtmlImages { get; set; }

      /// <summary>
      /// The encoding of subject and body by name; empty is the default (UTF-8).
      /// </summary>
      public string MailEncoding
      {
         get { return fEncoding == null ? string.Empty : fEncoding.WebName; }
         // Encoding.GetEncoding throws ArgumentException for a name it does not know; the getter
         // returns the web name, such as "utf-8".
         set { fEncoding = string.IsNullOrEmpty(value) ? null : Encoding.GetEncoding(value); }
      }

      public int MailEncodingCodepage
      {
         get { return fEncoding == null ? 0 : fEncoding.CodePage; }
         // 0 means the default, and any other value is a code page, such as 65001 for UTF-8;
         // setting it replaces an encoding set by name.
         set { fEncoding = value == 0 ? null : Encoding.GetEncoding(value); }
      }

      public void ClearCertificates()
      {
         fCertificates.Clear();
      }

      public void ClearAttachments()
      {
         fAttachments.Clear();
      }

      public void ClearBodyHtmlImages()
      {
         BodyHtmlImages = string.Empty;
      }

      public void LoadCertifacteFromSignedFile(string fileName)
      {
         fCertificates.Add(X509Certificate.CreateFromSignedFile(fileName));
      }

      public void LoadCertificateFromCertFile(string fileName)
      {
         fCertificates.Add(X509Certificate.CreateFromCertFile(fileName));
      }

      public void LoadBodyFromFile(string fileName, bool isHtml)
      {
         // The file is read with the chosen encoding, UTF-8 by default; only the body of the given
         // kind is replaced, so loading an HTML body leaves BodyText in place as its plain
         // alternative.
         string body = File.ReadAllText(fileName, fEncoding ?? Encoding.UTF8);
         if (isHtml)
         {
            BodyHtml = body;
         }
         else
         {
            BodyText = body;
         }
         IsBodyHtml = isHtml;
      }

      public void AddToHeader(string name, string value)
      {
         fHeaders.Add(new KeyValuePair<string, string>(name, value));
      }

      public void RemoveFromHeader(string name)
      {
         // Removes every entry with that name, compared without regard to case.
         fHeaders.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
      }

      public void AddAttachment(string fileName)
      {
         if (!File.Exists(fileName))
         {
            throw new FileNotFoundException("The attachment does not exist.", fileName);
         }
         fAttachments.Add(fileName);
      }

      public void AddBodyHtmlImage(string id, string imageFileName)
      {
         if (!File.Exists(imageFileName))
         {
            throw new FileNotFoundException("The image does not exist.", imageFileName);
         }
         string image = id + "=" + imageFileName;
         // Appends with ';': "logo=a.png" plus id "sig" and file "b.png" gives
         // "logo=a.png;sig=b.png".
         BodyHtmlImages = string.IsNullOrEmpty(BodyHtmlImages) ? image : BodyHtmlImages + ";" + image;
      }

      public void SetSmtpServer(string host, int port, bool useDefaultCredentials)
      {
         SmtpHost = host;
         SmtpPort = port;
         UseDefaultCredentials = useDefaultCredentials;
      }

      public void SetCredentials(string userName, string password, string domain)
      {
         SmtpUserName = userName;
         SmtpPassword = password;
         SmtpDomain = domain;
         // Explicit credentials switch default credentials off, because Send checks
         // UseDefaultCredentials first.
         UseDefaultCredentials = false;
      }

      public void Send()
      {
         using (MailMessage message = CreateMessage())
         using (SmtpClient client = new SmtpClient())
         {
            client.Host = SmtpHost;
            // With a port of 0 or less, the client keeps its own default port.
            if (SmtpPort > 0)
            {
               client.Port = SmtpPort;
            }
            client.EnableSsl = UseSsl;
            // The cast maps by numeric value, so OdinSmtpDeliveryMethod's values must match
            // SmtpDeliveryMethod's; the same holds for the priority and delivery notification
            // casts in CreateMessage.
            client.DeliveryMethod = (SmtpDeliveryMethod)(int)SmtpDeliveryMethod;
            if (!string.IsNullOrEmpty(SmtpPickupDirectory))
            {
               client.PickupDirectoryLocation = SmtpPickupDirectory;
            }
            // Default credentials win; otherwise credentials are sent only if a user name is set,
            // and with neither the client connects without any.
            if (UseDefaultCredentials)
            {
               client.UseDefaultCredentials = true;
            }
            else if (!string.IsNullOrEmpty(SmtpUserName))
            {
               client.Credentials = new NetworkCredential(SmtpUserName, SmtpPassword, SmtpDomain);
            }
            client.ClientCertificates.AddRange(fCertificates);
            client.Send(message);
         }
      }

      private MailMessage CreateMessage()
      {
         MailMessage message = new MailMessage();
         try
         {
            // MailFrom must be one valid address; null or a malformed value throws, and the catch
            // below disposes the half-built message.
            message.From = new MailAddress(MailFrom);
            // MailAddressCollection.Add parses lists separated by commas; null or empty lists are
            // skipped.
            AddAddresses(message.To, MailTo);
            AddAddresses(message.CC, MailCC);
            AddAddresses(message.Bcc, MailBcc);
            AddAddresses(message.ReplyToList, MailReplyTo);
            Encoding encoding = fEncoding ?? Encoding.UTF8;
            // Any UTF8Encoding, the default included, is swapped for one without a byte order
            // mark; other encodings are used as given.
            if (encoding is UTF8Encoding)
            {
               // Without its byte order mark, which would otherwise open the body.
               encoding = new UTF8Encoding(false);
            }
            message.Subject = MailSubject ?? string.Empty;
            message.SubjectEncoding = encoding;
            message.BodyEncoding = encoding;
            message.Priority = (MailPriority)(int)MailPriority;
            message.DeliveryNotificationOptions = (System.Net.Mail.DeliveryNotificationOptions)(int)DeliveryNotificationOptions;
            foreach (KeyValuePair<string, string> header in fHeaders)
            {
               message.Headers.Add(header.Key, header.Value);
            }
            // The text body is the message's body, and the plain alternative of an HTML body (Mono's
            // SmtpClient opens the alternatives next to attachments only when the message has a body).
            message.Body = BodyText ?? string.Empty;
            if (IsBodyHtml)
            {
               AlternateView html = AlternateView.CreateAlternateViewFromString(BodyHtml ?? string.Empty, encoding, MediaTypeNames.Text.Html);
               // Empty entries are dropped. Each entry is split at its first '=' and both sides
               // are trimmed, so " logo = a.png " gives content id "logo" and file "a.png"; an
               // entry with no '=', or one that starts with '=', throws FormatException.
               foreach (string image in (BodyHtmlImages ?? string.Empty).Split(new[] { ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
               {
                  int separator = image.IndexOf('=');
                  if (separator <= 0)
                  {
                     throw new FormatException("An HTML body image is not given as id=file: " + image);
                  }
                  // The resource reads from the file, so a missing image throws here, as a missing
                  // attachment does below.
                  LinkedResource resource = new LinkedResource(image.Substring(separator + 1).Trim());
                  resource.ContentId = image.Substring(0, separator).Trim();
                  html.LinkedResources.Add(resource);
               }
               message.AlternateViews.Add(html);
            }
            foreach (string fileName in fAttachments)
            {
               message.Attachments.Add(new Attachment(fileName));
            }
            return message;
         }
         catch
         {
            // Disposing the message releases any files that attachments or linked resources have
            // already opened, and then the exception goes on to the caller.
            message.Dispose();
            throw;
         }
      }

      private static void AddAddresses(MailAddressCollection addresses, string list)
      {
         if (!string.IsNullOrEmpty(list))
         {
            addresses.Add(list);
         }
      }

      /// <summary>
      /// Only empties the attachment and certificate lists; Send disposes each message and client
      /// itself.
      /// </summary>
      public void Dispose()
      {
         fAttachments.Clear();
         fCertificates.Clear();
      }
   }
}
