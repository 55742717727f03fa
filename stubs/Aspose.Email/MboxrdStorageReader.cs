// Stands in for Aspose.Email's MboxrdStorageReader: reads the messages of an MBOX stream one by one with MimeKit.
using System;
using System.IO;
using MimeKit;

namespace Aspose.Email.Storage.Mbox
{
    public class MboxrdStorageReader : IDisposable
    {
        private readonly Stream stream;
        private readonly bool leaveOpen;
        private readonly MimeParser parser;

        public MboxrdStorageReader(Stream stream, bool leaveOpen)
        {
            this.stream = stream;
            this.leaveOpen = leaveOpen;
            parser = new MimeParser(stream, MimeFormat.Mbox);
        }

        public MailMessage ReadNextMessage()
        {
            if (parser.IsEndOfStream)
                return null;
            return new MailMessage(parser.ParseMessage());
        }

        public void Dispose()
        {
            if (!leaveOpen)
                stream.Dispose();
        }
    }
}
