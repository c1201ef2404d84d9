using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
        private static readonly byte[] s_content = { 1, 2, 3 };
        private readonly UpdateFolder m_folder = new UpdateFolder();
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
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    foreach (var form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (form is DownloadDialog)
                        {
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
            var large = new byte[3 * 1024 * 1024 / 2];
            new Random(1).NextBytes(large);
            var files = m_folder.WriteUpdate(("Large.bin", large, UpdateFolder.Sha256(large)), ("Small.txt", s_content, null));

            Assert.Equal(DialogResult.OK, Download(m_folder.Provider.VerifyUpdateFiles(files).Files));

            Assert.Equal(large, File.ReadAllBytes(DestinationFile("Large.bin")));
            Assert.Equal(s_content, File.ReadAllBytes(DestinationFile("Small.txt")));
            Assert.Empty(m_errorBoxCaptions);
        }
    }
}
