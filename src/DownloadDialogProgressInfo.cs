namespace Jalbeno.Update.Core
{
    /// <summary>
    /// Carries the two label texts from a progress reporter to worker_ProgressChanged as the
    /// ReportProgress user state.
    /// </summary>
    struct DownloadDialogProgressInfo
    {
        public string StatusText { get; set; }
        public string ProgressText { get; set; }
    }
}
