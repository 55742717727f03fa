// Stands in for Aspose.Email's PST writer: the .pst file is a ZIP archive,
// each folder a path in it and each message an .eml entry under its folder's path.
using System;
using System.IO;
using System.IO.Compression;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst
{
    public enum FileFormatVersion
    {
        Unicode
    }

    public class FolderInfo
    {
        private readonly ZipArchive archive;
        private readonly string path;
        private int messageCount;

        internal FolderInfo(ZipArchive archive, string path)
        {
            this.archive = archive;
            this.path = path;
        }

        public FolderInfo AddSubFolder(string name)
        {
            string subFolderPath = path + name + "/";
            archive.CreateEntry(subFolderPath);
            return new FolderInfo(archive, subFolderPath);
        }

        public void AddMessage(MapiMessage message)
        {
            messageCount++;
            using (Stream entryStream = archive.CreateEntry(path + messageCount + ".eml").Open())
            {
                message.mailMessage.mimeMessage.WriteTo(entryStream);
            }
        }
    }

    public class PersonalStorage : IDisposable
    {
        private readonly ZipArchive archive;

        private PersonalStorage(string fileName)
        {
            archive = new ZipArchive(File.Create(fileName), ZipArchiveMode.Create);
            RootFolder = new FolderInfo(archive, "");
        }

        public FolderInfo RootFolder { get; private set; }

        /// <summary>
        /// The version argument is ignored, so every value gives the same archive, whereas
        /// Aspose.Email uses it to choose the PST format.
        /// </summary>
        public static PersonalStorage Create(string fileName, FileFormatVersion version)
        {
            return new PersonalStorage(fileName);
        }

        public void Dispose()
        {
            archive.Dispose();
        }
    }
}
