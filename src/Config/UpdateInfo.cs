using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Jalbeno.Update.Core;

namespace Jalbeno.Update.Config
{
    /// <summary>
    /// The version and files of an update, read from UpdateInfo.xml in the update folder.
    /// </summary>
    public class UpdateInfo
    {
        public const string DefaultFileName = "UpdateInfo.xml";

        public Version UpdateVersion { get; set; }
        public List<FileInfo> Files { get; set; }

        /// <summary>
        /// Throws UpdateException when the file is missing, or can't be read or parsed.
        /// </summary>
        public static UpdateInfo LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                throw new UpdateException(String.Format(StringResources.UpdateInfo_LoadFromFile_FileNotFoundException, path));
            }

            try
            {
                var root = XDocument.Load(path).Root;
                return new UpdateInfo
                {
                    UpdateVersion = Version.Parse((string)root.Element("UpdateVersion")),
                    Files = root.Elements("File").Select(FileInfo.FromXml).ToList()
                };
            }
            catch (Exception exception)
            {
                throw new UpdateException(String.Format(StringResources.UpdateInfo_LoadFromFile_LoadDataException, path), exception);
            }
        }
    }
}
