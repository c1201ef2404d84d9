using System.Collections.Generic;

namespace Jalbeno.Update.Core
{
    /// <summary>
    /// FileFolderUpdateProvider sets Files only on success, listing the files found; on failure
    /// Files is left null.
    /// </summary>
    public class VerifyUpdateFilesResult
    {
        public bool Success { get; set; }
        public IList<DownloadFileInfo> Files { get; set; }
    }
}
