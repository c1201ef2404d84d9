namespace Jalbeno.Update.Config
{
    /// <summary>
    /// A file the update needs beside its own files. An optional one may be absent from the
    /// update folder.
    /// </summary>
    public class Prerequirement
    {
        public FileInfo File { get; set; }
        public bool IsOptional { get; set; }
    }
}
