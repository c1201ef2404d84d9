using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Jalbeno.Update.Config;

namespace Jalbeno.Update.Core.Tests
{
    /// <summary>
    /// A temporary update folder and destination folder with the provider on them, removed on
    /// Dispose.
    /// </summary>
    sealed class UpdateFolder
        : IDisposable
    {
        public UpdateFolder()
        {
            Root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(UpdatePath);
            Directory.CreateDirectory(DestinationPath);
            Provider = new FileFolderUpdateProvider(new UpdateControllerConfig { UpdateUrl = UpdatePath });
        }

        public string Root { get; }
        public string UpdatePath => Path.Combine(Root, "update");
        public string DestinationPath => Path.Combine(Root, "destination");
        public FileFolderUpdateProvider Provider { get; }

        public void Write(string fileName, string text)
        {
            File.WriteAllText(Path.Combine(UpdatePath, fileName), text);
        }

        public static string Sha256(byte[] content)
        {
            using (var sha = SHA256.Create())
            {
                return BitConverter.ToString(sha.ComputeHash(content)).Replace("-", "");
            }
        }

        /// <summary>
        /// Writes the files whose content is not null and an UpdateInfo.xml that lists them all,
        /// then gives the provider's files as a caller turns them into DownloadFileInfo.
        /// </summary>
        public List<DownloadFileInfo> WriteUpdate(params (string Name, byte[] Content, string Sha256Hash)[] files)
        {
            var elements = "";
            foreach (var file in files)
            {
                if (file.Content != null)
                {
                    File.WriteAllBytes(Path.Combine(UpdatePath, file.Name), file.Content);
                }
                elements += file.Sha256Hash == null ? $"<File Name=\"{file.Name}\" />" : $"<File Name=\"{file.Name}\" Sha256Hash=\"{file.Sha256Hash}\" />";
            }
            Write(UpdateInfo.DefaultFileName, $"<UpdateInfo><UpdateVersion>1.0</UpdateVersion>{elements}</UpdateInfo>");
            return Provider.GetUpdateInfo().Files.Select(file => new DownloadFileInfo(file)).ToList();
        }

        public void Dispose()
        {
            Directory.Delete(Root, true);
        }
    }
}
