/*
 * Turns hashing progress into DownloadDialogProgressInfo messages for the dialog's
 * BackgroundWorker, mirroring DownloadState for the verification step. Tools.CalculateSha256Hash
 * reports HashState values, and HashStateProgress formats them with a fixed status line and the
 * dialog's progress format.
 */
using System;

namespace Jalbeno.Update.Core
{
    struct HashState
    {
        public long BytesHashed { get; set; }
        public long TotalBytesToHash { get; set; }
        public string Description { get; set; }
    }

    class HashStateProgress
        : IProgress<HashState>
    {
        private readonly System.ComponentModel.BackgroundWorker m_backgroundWorker;
        private readonly string m_statusText;
        private readonly string m_progressTextFormat;

        public HashStateProgress(System.ComponentModel.BackgroundWorker backgroundWorker, string statusText, string progressTextFormat)
        {
            m_backgroundWorker = backgroundWorker;
            m_statusText = statusText;
            m_progressTextFormat = progressTextFormat;
        }

        public void Report(HashState value)
        {
            // The all-zero state is the dialog's own opening report. It shows the status line with
            // empty progress text and avoids dividing by a zero total.
            if ((value.BytesHashed == 0) && (value.TotalBytesToHash == 0))
            {
                m_backgroundWorker.ReportProgress(0,
                    new DownloadDialogProgressInfo
                    {
                        StatusText = m_statusText,
                        ProgressText = string.Empty
                    });
            }
            else
            {
                // For example, 3,145,728 of 12,582,912 bytes hashed gives 25. An empty file
                // reports 0 of 0 and takes the branch above.
                var progressPercentage = (int)(value.BytesHashed * 100.0 / value.TotalBytesToHash);
                string hashedUnit;
                var bytesHashed = Tools.ConvertByteSize(value.BytesHashed, out hashedUnit);
                string totalBytesToHashUnit;
                var totalBytesToHash = Tools.ConvertByteSize(value.TotalBytesToHash, out totalBytesToHashUnit);
                // Uses the same placeholder order as the download text: percent, hashed, total,
                // hashed unit, total unit.
                var progressText = string.Format(m_progressTextFormat, progressPercentage, bytesHashed, totalBytesToHash, hashedUnit, totalBytesToHashUnit);
                m_backgroundWorker.ReportProgress(progressPercentage,
                    new DownloadDialogProgressInfo
                    {
                        StatusText = m_statusText,
                        ProgressText = progressText
                    });
            }
        }

    }
}
