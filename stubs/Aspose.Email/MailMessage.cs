// Stands in for Aspose.Email's MailMessage and MapiMessage: one MIME message, parsed and written by MimeKit.
using MimeKit;

namespace Aspose.Email
{
    public class MailMessage
    {
        internal readonly MimeMessage mimeMessage;

        internal MailMessage(MimeMessage message)
        {
            mimeMessage = message;
        }

        public static MailMessage Load(string fileName)
        {
            return new MailMessage(MimeMessage.Load(fileName));
        }

        public void Save(string fileName)
        {
            mimeMessage.WriteTo(fileName);
        }
    }
}

namespace Aspose.Email.Mapi
{
    public class MapiMessage
    {
        internal readonly MailMessage mailMessage;

        private MapiMessage(MailMessage message)
        {
            mailMessage = message;
        }

        /// <summary>
        /// Only wraps the message, unconverted; Aspose.Email builds a separate MAPI message from
        /// it.
        /// </summary>
        public static MapiMessage FromMailMessage(MailMessage message)
        {
            return new MapiMessage(message);
        }
    }
}
