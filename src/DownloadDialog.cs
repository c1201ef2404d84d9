/*
 * Runs a modal dialog that fetches a list of files into a destination folder on a BackgroundWorker
 * while showing per-file status and progress. Form load starts the worker. worker_DoWork walks
 * SourceFiles, keeps an existing copy whose SHA-256 already matches, and otherwise asks
 * UpdateProvider to download the file and then checks its hash. The progress objects post
 * DownloadDialogProgressInfo through ReportProgress, and worker_ProgressChanged applies it to the
 * labels and bar on the UI thread. The Cancel button trips a shared CancellationTokenSource that
 * every step polls, and worker_RunWorkerCompleted turns the outcome into a DialogResult and closes
 * the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Jalbeno.Update.Config;

namespace Jalbeno.Update.Core
{
    public partial class DownloadDialog
        : Form
    {
        private readonly string m_downloadStateFormatText;
        private readonly string m_fileDownloadingFormatText;
        private CancellationTokenSource m_cancellationTokenSource;

        public DownloadDialog()
        {
            InitializeComponent();
            // The labels' designer texts are captured as format strings before any progress
            // overwrites them, so this must follow InitializeComponent and precede the first
            // report.
            m_downloadStateFormatText = lblDownloaded.Text;
            m_fileDownloadingFormatText = lblFile.Text;
            m_cancellationTokenSource = new CancellationTokenSource();
        }

        public IEnumerable<DownloadFileInfo> SourceFiles { get; set; }

        public string Destination { get; set; }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            var worker = (BackgroundWorker)sender;
            var cancellationToken = m_cancellationTokenSource.Token;

            foreach (var sourceFile in SourceFiles)
            {
                var destinationFilePath = PathTools.GetFilePathWithinDirectory(Destination, sourceFile.FileName);

                // An existing file is reused only when an expected hash is known; without one it
                // is always downloaded again.
                if (File.Exists(destinationFilePath) && !string.IsNullOrEmpty(sourceFile.Sha256Hash))
                {
                    try
                    {
                        var progress = new HashStateProgress(worker, String.Format(StringResources.DownloadDialog_VerifyingFileHashOfExistingFile, sourceFile.FileName), m_downloadStateFormatText);
                        progress.Report(new HashState());
                        Thread.Sleep(500);
                        // A mismatch throws here and the empty catch below falls through to a
                        // fresh download; any other failure while reading the file takes the same
                        // path.
                        InternalVerifySha256Hash(destinationFilePath, sourceFile.Sha256Hash, progress, cancellationToken);
                        if (cancellationToken.IsCancellationRequested)
                        {
                            e.Cancel = true;
                            return;
                        }
                        // The existing file matched, so downloading and the second verification
                        // are skipped for it.
                        continue;
                    }
                    catch
                    {
                        //Downloading again
                    }
                }

                var downloadProgress = new DownloadStateProgress(worker, string.Format(m_fileDownloadingFormatText, sourceFile.FileName), m_downloadStateFormatText);
                downloadProgress.Report(new DownloadState());
                Thread.Sleep(500);
                // Exceptions from the provider are not caught, so they end DoWork and reach
                // worker_RunWorkerCompleted as e.Error.
                UpdateProvider.DownloadFile(sourceFile, destinationFilePath, downloadProgress, cancellationToken);

                // The provider can return normally after cancellation, so the token is checked to
                // report Cancel rather than success.
                if (cancellationToken.IsCancellationRequested)
                {
                    e.Cancel = true;
                    return;
                }

                if (!string.IsNullOrEmpty(sourceFile.Sha256Hash))
                {
                    var verificationProgress = new HashStateProgress(worker, String.Format(StringResources.DownloadDialog_VerifyingFileHash, sourceFile.FileName), m_downloadStateFormatText);
                    verificationProgress.Report(new HashState());
                    // Unlike the pre-check above, a mismatch here is not caught and fails the
                    // whole run with an error message.
                    InternalVerifySha256Hash(destinationFilePath, sourceFile.Sha256Hash, verificationProgress, cancellationToken);
                    if (cancellationToken.IsCancellationRequested)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns without comparing when cancelled, because the hash is then empty. string.Equals
        /// is ordinal and case-sensitive, and Tools produces uppercase hex, so the expected hash
        /// must be uppercase as well.
        /// </summary>
        private void InternalVerifySha256Hash(string filePath, string sha256Hash, IProgress<HashState> progress, CancellationToken cancellationToken)
        {
            var generatedHash = Tools.CalculateSha256Hash(filePath, progress, cancellationToken);
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            if (!string.Equals(generatedHash, sha256Hash))
            {
                throw new Exception(String.Format(StringResources.DownloadDialog_FileHashDoesNotMatch, Path.GetFileName(filePath)));
            }
        }

        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var progressInfo = (DownloadDialogProgressInfo)e.UserState;

            lblFile.Text = progressInfo.StatusText;
            lblDownloaded.Text = progressInfo.ProgressText;
            // ProgressBar.Value throws outside 0–100, so the percentage is clamped; for example, a
            // total of -1 bytes would give a negative value.
            pbDownload.Value = Math.Max(Math.Min(e.ProgressPercentage, 100), 0);
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Error is checked first; a cancelled run has set e.Cancel and thrown nothing, so it
            // falls to the Cancelled branch.
            if (e.Error != null)
            {
                MessageBox.Show(String.Format(StringResources.DownloadDialog_DoWork_UnknownError, e.Error.Message), StringResources.DownloadDialog_UnknownErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                DialogResult = DialogResult.Cancel;
            }
            else
            {
                if (e.Cancelled)
                {
                    DialogResult = DialogResult.Cancel;
                }
                else
                {
                    DialogResult = DialogResult.OK;
                }
            }

            Close();
        }

        private void DownloadDialog_Load(object sender, EventArgs e)
        {
            // The worker is started only on Load, once the form exists to receive ProgressChanged
            // and RunWorkerCompleted.
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Sets the three properties DoWork depends on before showing the dialog, and disposes it
        /// once ShowDialog returns.
        /// </summary>
        public static DialogResult DownloadFiles(IUpdateProvider updateProvider, IEnumerable<DownloadFileInfo> files, string destination)
        {
            using (var dialog = new DownloadDialog())
            {
                dialog.UpdateProvider = updateProvider;
                dialog.SourceFiles = files;
                dialog.Destination = destination;
                return dialog.ShowDialog();
            }
        }

        public IUpdateProvider UpdateProvider { get; set; }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Only signals the token. The dialog stays open until the worker reaches its next
            // check and RunWorkerCompleted closes it.
            m_cancellationTokenSource.Cancel();
        }
    }
}
