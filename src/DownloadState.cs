/*
 * Turns download byte counts into DownloadDialogProgressInfo messages posted through a
 * BackgroundWorker, where the dialog's ProgressChanged handler shows them. DownloadState is the
 * plain value a provider reports, and DownloadStateProgress formats it with a fixed status line
 * and a progress format taken from the dialog.
 */
using System;

namespace Jalbeno.Update.Core
{
    public struct DownloadState
    {
        public long BytesReceived { get; set; }
        public long TotalBytesToReceive { get; set; }
    }

    class DownloadStateProgress
        : IProgress<DownloadState>
    {
        private readonly System.ComponentModel.BackgroundWorker m_backgroundWorker;
        private readonly string m_statusText;
        private readonly string m_progressTextFormat;

        public DownloadStateProgress(System.ComponentModel.BackgroundWorker backgroundWorker, string statusText, string progressTextFormat)
        {
            m_backgroundWorker = backgroundWorker;
            m_statusText = statusText;
            m_progressTextFormat = progressTextFormat;
        }

        public void Report(DownloadState value)
        {
            // Both counts zero marks the initial report. It shows only the status line at 0% and
            // avoids dividing by a zero total.
            if ((value.BytesReceived == 0) && (value.TotalBytesToReceive == 0))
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
                // For example, 5,242,880 of 20,971,520 bytes gives 25; the cast truncates, so
                // 99.9% shows as 99.
                var progressPercentage = (int)(value.BytesReceived * 100.0 / value.TotalBytesToReceive);
                string receivedUnit;
                var bytesReceived = Tools.ConvertByteSize(value.BytesReceived, out receivedUnit);
                string totalBytesToReceiveUnit;
                var totalBytesToReceive = Tools.ConvertByteSize(value.TotalBytesToReceive, out totalBytesToReceiveUnit);
                // Placeholders are {0} percent, {1} received, {2} total, {3} received unit and {4}
                // total unit, each size converted separately by Tools.ConvertByteSize.
                var progressText = string.Format(m_progressTextFormat, progressPercentage, bytesReceived, totalBytesToReceive, receivedUnit, totalBytesToReceiveUnit);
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
