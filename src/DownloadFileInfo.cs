/*
 * Describes one file to fetch: its name, an optional expected SHA-256 hash and whether it may be
 * absent from the update source.
 */
using Jalbeno.Update.Config;

namespace Jalbeno.Update.Core
{
    public class DownloadFileInfo
    {
        public string FileName { get; }
        public string Sha256Hash { get; }
        public bool IsOptional { get; }

        public DownloadFileInfo(FileInfo fileInfo, bool isOptional = false)
            :this(fileInfo.Name, fileInfo.Sha256Hash, isOptional)
        {
        }

        /// <summary>
        /// A null or empty hash turns off both hash checks in DownloadDialog for this file.
        /// </summary>
        public DownloadFileInfo(string fileName, string sha256Hash = null, bool isOptional = false)
        {
            FileName = fileName;
            Sha256Hash = sha256Hash;
            IsOptional = isOptional;
        }

        /// <summary>
        /// Name and hash come from the prerequirement's File, and then IsOptional is replaced by
        /// the prerequirement's own flag.
        /// </summary>
        public DownloadFileInfo(Prerequirement prerequirement)
            :this(prerequirement.File)
        {
            IsOptional = prerequirement.IsOptional;
        }
    }
}
