using IxleRen.Common.Types;

namespace IxleRen.Odin.Email
{
   /// <summary>
   /// The values an e-mail starts from: SMTP server, delivery and the message's addresses, body and
   /// images ("id=file" pairs separated by ';' or line breaks).
   /// </summary>
   public class OdinEmailSettings
   {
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
      public string Encoding { get; set; }
      public string Subject { get; set; }
      public string BodyText { get; set; }
      public string BodyHtml { get; set; }
      public bool IsBodyHtml { get; set; }
      public string MailFrom { get; set; }
      public string MailTo { get; set; }
      public string MailCC { get; set; }
      public string MailBcc { get; set; }
      public string MailReplyTo { get; set; }
      public string BodyHtmlImages { get; set; }
      public bool UseSsl { get; set; }
   }
}
