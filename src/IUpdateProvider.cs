using System;
using System.Collections.Generic;
using System.Threading;
using Jalbeno.Update.Config;

namespace Jalbeno.Update.Core
{
    /// <summary>
    /// DownloadFile is called on the dialog's worker thread and must block until the file is
    /// written or fails. Afterwards the dialog checks the token and then hashes the destination
    /// file. FileFolderUpdateProvider reports missing files from VerifyUpdateFiles as Success false
    /// rather than throwing.
    /// </summary>
    public interface IUpdateProvider
    {
        /// <summary>
        /// Loads version number of current update. 
        /// </summary>
        /// <returns>Update version or null if no update is available.</returns>
        Version GetUpdateVersion();

        /// <summary>
        /// Loads additional information about current update.
        /// </summary>
        /// <returns>Information about update or null if no update is available.</returns>
        UpdateInfo GetUpdateInfo();

        /// <summary>
        /// Loads configuration describing update process.
        /// </summary>
        /// <returns>Update configuration or default conguration if no update is available.</returns>
        UpdateConfig GetUpdateConfig();

        /// <summary>
        /// Verify update files
        /// </summary>
        /// <param name="updateFiles">Files to be verified.</param>
        /// <returns>Files permitted with results or false if there are files missing.</returns>
        VerifyUpdateFilesResult VerifyUpdateFiles(IList<DownloadFileInfo> updateFiles);

        /// <summary>
        /// Downloads file and puts it in destination folder. Throws exception if file cannot be obtained or downloaded. 
        /// </summary>
        /// <param name="fileInfo">Describes file to be downloaded. Only FileName property is used.</param>
        /// <param name="destinationFilePath">Path to the file where it should be saved. Caller is responsible for ensuring it is accessible.</param>
        /// <param name="progress">Progress reporting instance for download progress.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        void DownloadFile(DownloadFileInfo fileInfo, string destinationFilePath, IProgress<DownloadState> progress, CancellationToken cancellationToken);
    }
}
