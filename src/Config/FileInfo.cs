using System.Xml.Linq;

namespace Jalbeno.Update.Config
{
    /// <summary>
    /// A file of the update folder. Sha256Hash is uppercase hex without separators, or null when
    /// the file is not checked.
    /// </summary>
    public class FileInfo
    {
        public string Name { get; set; }
        public string Sha256Hash { get; set; }

        /// <summary>
        /// Reads a File element: &lt;File Name="..." Sha256Hash="..." /&gt;.
        /// </summary>
        internal static FileInfo FromXml(XElement element)
        {
            return new FileInfo
            {
                Name = (string)element.Attribute("Name"),
                Sha256Hash = (string)element.Attribute("Sha256Hash")
            };
        }
    }
}
