/*
 * Checks how the provider reads UpdateInfo.xml and UpdateConfig.xml from a temporary folder and
 * how VerifyUpdateFiles judges a file list. The cases are absent, malformed and present XML,
 * optional files, and names that lead outside the folder. Each test gets its own UpdateFolder,
 * which is deleted in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using Jalbeno.Update.Config;
using Xunit;

namespace Jalbeno.Update.Core.Tests
{
    public class FileFolderUpdateProviderTests
        : IDisposable
    {
        private readonly UpdateFolder m_folder = new UpdateFolder();

        public void Dispose()
        {
            m_folder.Dispose();
        }

        [Fact]
        public void UpdateInfoGivesVersionAndFiles()
        {
            // With no UpdateInfo.xml written yet, the version comes back null instead of an
            // exception.
            Assert.Null(m_folder.Provider.GetUpdateVersion());

            // Readme.txt has no Sha256Hash attribute, so its hash reads as null below.
            m_folder.Write("UpdateInfo.xml", "<UpdateInfo><UpdateVersion>2.1.0</UpdateVersion><File Name=\"App.exe\" Sha256Hash=\"AB12\" /><File Name=\"Readme.txt\" /></UpdateInfo>");

            Assert.Equal(new Version(2, 1, 0), m_folder.Provider.GetUpdateVersion());
            var files = m_folder.Provider.GetUpdateInfo().Files;
            Assert.Equal(new[] { "App.exe", "Readme.txt" }, files.Select(file => file.Name));
            Assert.Equal(new[] { "AB12", null }, files.Select(file => file.Sha256Hash));
        }

        [Fact]
        public void MalformedUpdateInfoThrowsUpdateExceptionAndGivesNoVersion()
        {
            // The XML is cut off, so the parser fails. The resulting UpdateException names the
            // full path and keeps the parser's error as its inner exception.
            m_folder.Write("UpdateInfo.xml", "<UpdateInfo><UpdateVersion>2.1");

            var exception = Assert.Throws<UpdateException>(() => m_folder.Provider.GetUpdateInfo());
            Assert.Equal(String.Format(StringResources.UpdateInfo_LoadFromFile_LoadDataException, Path.Combine(m_folder.UpdatePath, "UpdateInfo.xml")), exception.Message);
            Assert.NotNull(exception.InnerException);
            // The same broken file gives a null version, while GetUpdateInfo throws for it.
            Assert.Null(m_folder.Provider.GetUpdateVersion());
        }

        [Fact]
        public void UpdateConfigGivesPrerequirementsOrEmptyConfigWhenAbsent()
        {
            // With no UpdateConfig.xml, the provider gives an empty config instead of throwing.
            Assert.Empty(m_folder.Provider.GetUpdateConfig().Prerequirements);

            m_folder.Write("UpdateConfig.xml", "<UpdateConfig><Prerequirement IsOptional=\"true\"><File Name=\"Redist.exe\" /></Prerequirement><Prerequirement><File Name=\"Lib.dll\" Sha256Hash=\"CD34\" /></Prerequirement></UpdateConfig>");

            var files = m_folder.Provider.GetUpdateConfig().Prerequirements.Select(prerequirement => new DownloadFileInfo(prerequirement)).ToList();
            Assert.Equal(new[] { "Redist.exe", "Lib.dll" }, files.Select(file => file.FileName));
            Assert.Equal(new[] { null, "CD34" }, files.Select(file => file.Sha256Hash));
            // Lib.dll has no IsOptional attribute, so it reads as false.
            Assert.Equal(new[] { true, false }, files.Select(file => file.IsOptional));
        }

        [Fact]
        public void VerifyUpdateFilesListsPresentFilesAndLeavesOutMissingOptionalOnes()
        {
            m_folder.Write("App.exe", "app");
            var present = new DownloadFileInfo("App.exe");

            // Redist.exe is optional and never written, so it is left out of Files while Success
            // stays true.
            var result = m_folder.Provider.VerifyUpdateFiles(new[] { present, new DownloadFileInfo("Redist.exe", isOptional: true) });

            Assert.True(result.Success);
            Assert.Equal(new[] { present }, result.Files);
        }

        [Theory]
        [InlineData("Missing.exe")]
        [InlineData("../Outside.txt")]
        public void VerifyUpdateFilesFailsOnMissingRequiredFileOrNameOutsideFolder(string fileName)
        {
            // The file beside the update folder exists, so only the path rule can fail it.
            File.WriteAllText(Path.Combine(m_folder.Root, "Outside.txt"), "outside");

            // Missing.exe is required and absent. ../Outside.txt combines to
            // update/../Outside.txt, which resolves beside the update folder rather than within
            // it.
            Assert.False(m_folder.Provider.VerifyUpdateFiles(new[] { new DownloadFileInfo(fileName) }).Success);
        }
    }
}
