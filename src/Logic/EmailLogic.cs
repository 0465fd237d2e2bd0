/*
 * Sends a shop's stored email template after filling in its tokens. The message goes through the
 * SMTP host in Host, or, when Host is null or empty, is written into PickupDirectory. Both static
 * fields are shared by every call and must be set before Send.
 */
namespace Telravex.Acs.Services
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net.Mail;
    using Telravex.Acs.Dal;
    using Telravex.Exceptions;

    public static class EmailLogic
    {
        public static string PickupDirectory = "mail/";
        public static string Host;

        public static void Send(long shopId, string templateName, Dictionary<string, string> tokenValues)
        {
            string body;
            using (var db = new TelravexCommerceServerDataContext())
            {
                // A missing template for this shop and name throws before any mail work starts.
                body = db.ShopConfigurations
                    .Where(c => c.ShopId == shopId && c.Type == "EmailTemplate" && c.Key == templateName)
                    .Select(c => c.Value)
                    .FirstOrDefault() ?? throw new RecordNotFoundException<ShopConfiguration>();
            }
            // Each key is replaced where it appears in square brackets; with OrderId mapped to 42,
            // "Order [OrderId]" becomes "Order 42".
            body = tokenValues.Aggregate(body, (text, token) => text.Replace("[" + token.Key + "]", token.Value));
            // The recipient comes from the EmailAddress entry, so the dictionary indexer throws
            // when that key is absent, and the template name doubles as the subject.
            using (var client = string.IsNullOrEmpty(Host) ? new SmtpClient() : new SmtpClient(Host))
            using (var message = new MailMessage("noreply@localhost", tokenValues["EmailAddress"], templateName, body))
            {
                if (string.IsNullOrEmpty(Host))
                {
                    // The directory is created if missing and resolved to a full path against the
                    // current directory.
                    Directory.CreateDirectory(PickupDirectory);
                    client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                    client.PickupDirectoryLocation = Path.GetFullPath(PickupDirectory);
                }
                client.Send(message);
            }
        }
    }
}
