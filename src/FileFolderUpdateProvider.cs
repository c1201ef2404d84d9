/*
 * Serves updates from a directory whose path is held in the config's UpdateUrl. Version, info and
 * config are read from fixed file names in that directory. VerifyUpdateFiles checks which listed
 * files are present there, and DownloadFile copies one of them with WebClient through a Uri built
 * from the path. The copy blocks the calling thread and polls for cancellation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading;
using Jalbeno.Update.Config;
using FileInfo = Jalbeno.Update.Config.FileInfo;

namespace Jalbeno.Update.Core
{
    public class FileFolderUpdateProvider
        : IUpdateProvider
    {
        private readonly string m_updatePath;

        public FileFolderUpdateProvider(UpdateControllerConfig config)
        {
            m_updatePath = config.UpdateUrl;
        }

        /// <summary>
        /// Only UpdateException is turned into null; any other failure while loading the info
        /// propagates.
        /// </summary>
        public Version GetUpdateVersion()
        {
            try
            {
                return GetUpdateInfo().UpdateVersion;
            }
            catch (UpdateException)
            {
                return null;
            }
        }

        public UpdateInfo GetUpdateInfo()
        {
            return UpdateInfo.LoadFromFile(Path.Combine(m_updatePath, UpdateInfo.DefaultFileName));
        }

        public UpdateConfig GetUpdateConfig()
        {
            var filePath = Path.Combine(m_updatePath, UpdateConfig.DefaultFileName);
            if (File.Exists(filePath))
            {
                return UpdateConfig.LoadFromFile(filePath);
            }

            // A missing config file yields a default UpdateConfig instead of an error.
            return new UpdateConfig();
        }

        /// <summary>
        /// Stops at the first missing required file or at any exception. Missing optional files are
        /// only left out, so for a present, b optional and missing, and c present, the result is
        /// Success with Files [a, c].
        /// </summary>
        public VerifyUpdateFilesResult VerifyUpdateFiles(IList<DownloadFileInfo> updateFiles)
        {
            var files = new List<DownloadFileInfo>(updateFiles.Count);
            foreach (var updateFile in updateFiles)
            {
                try
                {
                    if (File.Exists(PathTools.GetFilePathWithinDirectory(m_updatePath, updateFile.FileName)))
                    {
                        files.Add(updateFile);
                    }
                    else
                    {
                        if (!updateFile.IsOptional)
                        {
                            return new VerifyUpdateFilesResult
                            {
                                Success = false
                            };
                        }
                    }
                }
                catch (Exception)
                {
                    return new VerifyUpdateFilesResult
                    {
                        Success = false
                    };
                }
            }

            return new VerifyUpdateFilesResult
            {
                Success = true,
                Files = files
            };
        }

        /// <summary>
        /// Downloads file and puts it in destination folder. Throws exception if file cannot be obtained or downloaded. 
        /// </summary>
        /// <param name="fileInfo">Describes file to be downloaded. Only FileName property is used.</param>
        /// <param name="destinationFilePath">Path to the file where it should be saved. Caller is responsible for ensuring it is accessible.</param>
        /// <param name="progress">Progress reporting instance for download progress.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public void DownloadFile(DownloadFileInfo fileInfo, string destinationFilePath, IProgress<DownloadState> progress, CancellationToken cancellationToken)
        {
            // These locals are written by the completion handler and polled by the wait loop
            // below.
            bool downloading = true;
            Exception error = null;
            var webClient = new WebClient();
            webClient.DownloadProgressChanged += delegate(object sender, DownloadProgressChangedEventArgs args)
            {
                progress.Report(new DownloadState
                {
                    BytesReceived = args.BytesReceived,
                    TotalBytesToReceive = args.TotalBytesToReceive
                });
            };
            webClient.DownloadFileCompleted += delegate(object sender, AsyncCompletedEventArgs args)
            {
                error = args.Error;
                downloading = false;
                // A failed or cancelled copy deletes the partial destination file so that it is
                // not mistaken for a finished one later.
                if ((args.Error != null) || args.Cancelled)
                {
                    try
                    {
                        File.Delete(destinationFilePath);
                    }
                    catch
                    {
                        //Deleting is best effort, skip problems
                    }
                }
            };
            var source = PathTools.GetFilePathWithinDirectory(m_updatePath, fileInfo.FileName);
            // The transfer runs asynchronously while this thread waits in the loop, which keeps
            // the method blocking for its caller.
            webClient.DownloadFileAsync(new Uri(source), destinationFilePath);

            // Polls every 500 ms, so cancellation takes effect after up to half a second plus the
            // time WebClient needs to finish. CancelAsync may be called again on each pass until
            // completion fires.
            while (downloading)
            {
                Thread.Sleep(500);
                if (cancellationToken.IsCancellationRequested)
                {
                    webClient.CancelAsync();
                }
            }

            webClient.Dispose();

            if (error != null)
            {
                // A cancelled copy with no error returns normally, so the caller must check its
                // own token.
                throw error;
            }
        }
    }
}
