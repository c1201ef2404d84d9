/*
 * Runs DownloadFiles against a temporary update folder and checks copying, hash checks,
 * cancelling, resource fallback and byte-size units. Each test builds its files through
 * UpdateFolder and then shows the dialog through Download. Download's timer closes any error box
 * and keeps its caption, so a test can assert on it instead of blocking. Dispose removes both
 * temporary folders after each test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Jalbeno.Update.Core.Tests
{
    /// <summary>
    /// Runs DownloadDialog.DownloadFiles as a caller does; needs a display (xvfb-run). One class,
    /// so the dialogs never run at the same time.
    /// </summary>
    public class DownloadDialogTests
        : IDisposable
    {
        /// <summary>
        /// The same three bytes serve as source content, and also as the matching content for a
        /// destination file.
        /// </summary>
        private static readonly byte[] s_content = { 1, 2, 3 };
        private readonly UpdateFolder m_folder = new UpdateFolder();
        /// <summary>
        /// Holds the captions of the forms the timer closed. A successful run expects it empty; a
        /// failing run expects exactly the unknown-error caption.
        /// </summary>
        private readonly List<string> m_errorBoxCaptions = new List<string>();

        public void Dispose()
        {
            m_folder.Dispose();
        }

        private string DestinationFile(string fileName)
        {
            return Path.Combine(m_folder.DestinationPath, fileName);
        }

        /// <summary>
        /// Shows the dialog; every 100 ms onDialog gets it, and any other open form (the error box)
        /// is closed and its caption kept.
        /// </summary>
        private DialogResult Download(IEnumerable<DownloadFileInfo> files, Action<Form> onDialog = null)
        {
            // A Windows Forms timer raises Tick through this thread's message loop, so ticks
            // arrive only while the dialog is shown on this same thread.
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    // OpenForms is copied first, because closing a form removes it from that
                    // collection while it is being enumerated.
                    foreach (var form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (form is DownloadDialog)
                        {
                            // This runs on every tick while the dialog stays open, so a callback
                            // that must act once has to guard itself.
                            onDialog?.Invoke(form);
                        }
                        else
                        {
                            m_errorBoxCaptions.Add(form.Text);
                            form.Close();
                        }
                    }
                };
                timer.Start();
                return DownloadDialog.DownloadFiles(m_folder.Provider, files, m_folder.DestinationPath);
            }
        }

        [Fact]
        public void DownloadFilesCopiesAndChecksFiles()
        {
            // The buffer is 3 × 1024 × 1024 / 2 = 1,572,864 bytes. The seed 1 makes its content
            // the same on every run.
            var large = new byte[3 * 1024 * 1024 / 2];
            new Random(1).NextBytes(large);
            // Large.bin carries its hash, so it is checked. Small.txt has a null hash, so it is
            // copied without a check.
            var files = m_folder.WriteUpdate(("Large.bin", large, UpdateFolder.Sha256(large)), ("Small.txt", s_content, null));

            Assert.Equal(DialogResult.OK, Download(m_folder.Provider.VerifyUpdateFiles(files).Files));

            Assert.Equal(large, File.ReadAllBytes(DestinationFile("Large.bin")));
            Assert.Equal(s_content, File.ReadAllBytes(DestinationFile("Small.txt")));
            Assert.Empty(m_errorBoxCaptions);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ExistingFileIsKeptOnlyWhenItsHashMatches(bool hashMatches)
        {
            var files = m_folder.WriteUpdate(("App.exe", s_content, UpdateFolder.Sha256(s_content)));
            // On a match, the destination already holds the right content; otherwise it holds the
            // single byte 9.
            File.WriteAllBytes(DestinationFile("App.exe"), hashMatches ? s_content : new byte[] { 9 });
            var mark = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            File.SetLastWriteTimeUtc(DestinationFile("App.exe"), mark);

            Assert.Equal(DialogResult.OK, Download(files));

            Assert.Equal(s_content, File.ReadAllBytes(DestinationFile("App.exe")));
            // With a matching file the old write time survives, since the file is kept. Otherwise
            // the file is rewritten and the time moves away from the mark.
            Assert.Equal(hashMatches, File.GetLastWriteTimeUtc(DestinationFile("App.exe")) == mark);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void WrongHashOrMissingSourceShowsErrorBoxAndCancels(bool sourceMissing)
        {
            // The listed hash is that of byte 9, so it never matches s_content. When sourceMissing
            // is set, WriteUpdate lists App.exe but never writes it. Either case must end in
            // Cancel with one error box.
            var files = m_folder.WriteUpdate(("App.exe", sourceMissing ? null : s_content, UpdateFolder.Sha256(new byte[] { 9 })));

            Assert.Equal(DialogResult.Cancel, Download(files));

            Assert.Equal(new[] { StringResources.DownloadDialog_UnknownErrorCaption }, m_errorBoxCaptions);
        }

        [Fact]
        public void CancelButtonStopsBeforeTheNextFile()
        {
            var files = m_folder.WriteUpdate(("First.txt", s_content, null), ("Second.txt", s_content, null));
            var clicked = false;

            var result = Download(files, dialog =>
            {
                // Only the first tick clicks Cancel; later ticks see clicked set and do nothing.
                if (!clicked)
                {
                    clicked = true;
                    ((Button)dialog.Controls["btnCancel"]).PerformClick();
                }
            });

            Assert.Equal(DialogResult.Cancel, result);
            // Only Second.txt is checked; First.txt may already have been copied when the click
            // lands.
            Assert.False(File.Exists(DestinationFile("Second.txt")));
        }

        [Fact]
        public void CultureWithoutOwnResourcesGetsTheFormResources()
        {
            var uiCulture = Thread.CurrentThread.CurrentUICulture;
            // With de-DE set, the dialog still shows English text, which is what the assertions
            // below expect.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
            try
            {
                using (var dialog = new DownloadDialog())
                {
                    Assert.Equal("Downloading update", dialog.Text);
                    Assert.Equal("Cancel", dialog.Controls["btnCancel"].Text);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = uiCulture;
            }
        }

        [Theory]
        [InlineData(10240, "Byte")]
        [InlineData(10241, "KB")]
        [InlineData(20971520, "MB")]
        public void ConvertByteSizeTakesTheNextUnitAboveTenOfIt(long bytes, string expectedUnit)
        {
            string unit;
            Tools.ConvertByteSize(bytes, out unit);
            Assert.Equal(expectedUnit, unit);
        }
    }
}
