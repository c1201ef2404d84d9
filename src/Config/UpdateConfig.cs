using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Jalbeno.Update.Core;

namespace Jalbeno.Update.Config
{
    /// <summary>
    /// How the update runs, read from UpdateConfig.xml in the update folder. A new instance is the
    /// empty config, with no prerequirements.
    /// </summary>
    public class UpdateConfig
    {
        public const string DefaultFileName = "UpdateConfig.xml";

        public List<Prerequirement> Prerequirements { get; set; } = new List<Prerequirement>();

        /// <summary>
        /// Throws UpdateException when the file is missing, or can't be read or parsed.
        /// </summary>
        public static UpdateConfig LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                throw new UpdateException(String.Format(StringResources.UpdateConfig_LoadFromFile_FileNotFoundException, path));
            }

            try
            {
                return new UpdateConfig
                {
                    Prerequirements = XDocument.Load(path).Root.Elements("Prerequirement").Select(element => new Prerequirement
                    {
                        File = FileInfo.FromXml(element.Element("File")),
                        IsOptional = (bool?)element.Attribute("IsOptional") ?? false
                    }).ToList()
                };
            }
            catch (Exception exception)
            {
                throw new UpdateException(String.Format(StringResources.UpdateConfig_LoadFromFile_LoadDataException, path), exception);
            }
        }
    }
}
