/*
 * Checks a folder for an update and copies its files into a destination folder. It reads the
 * update version, gathers the listed files and prerequirements, verifies them against the folder,
 * then passes only the verified list to the download dialog and prints the dialog's result.
 */
using System;
using System.IO;
using System.Linq;
using Jalbeno.Update.Config;
using Jalbeno.Update.Core;

namespace Jalbeno.Update.Example
{
    /// <summary>
    /// The caller's part of an update: Example.exe UPDATE-FOLDER DESTINATION-FOLDER.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // The provider copies through a file Uri, which needs an absolute update folder.
            var config = new UpdateControllerConfig { UpdateUrl = Path.GetFullPath(args[0]) };
            var provider = new FileFolderUpdateProvider(config);

            var version = provider.GetUpdateVersion();
            if (version == null)
            {
                Console.WriteLine("No update found.");
                return;
            }
            Console.WriteLine("Update version: {0}", version);

            // Update files come first and prerequirements after them. Both are turned into
            // DownloadFileInfo so that one verification pass covers them alike.
            var files = provider.GetUpdateInfo().Files.Select(file => new DownloadFileInfo(file))
                .Concat(provider.GetUpdateConfig().Prerequirements.Select(prerequirement => new DownloadFileInfo(prerequirement)))
                .ToList();
            var result = provider.VerifyUpdateFiles(files);
            if (!result.Success)
            {
                Console.WriteLine(StringResources.UpdateController_RequiredFilesNotFoundMessage);
                return;
            }

            // CreateDirectory raises no error when the folder already exists, so a second run into
            // the same destination still works.
            Directory.CreateDirectory(args[1]);
            Console.WriteLine(DownloadDialog.DownloadFiles(provider, result.Files, args[1]));
        }
    }
}
