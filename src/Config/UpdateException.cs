using System;

namespace Jalbeno.Update.Config
{
    /// <summary>
    /// Thrown when an update file is missing or can't be read. FileFolderUpdateProvider maps it
    /// to "no update" in GetUpdateVersion.
    /// </summary>
    public class UpdateException
        : Exception
    {
        public UpdateException(string message)
            : base(message)
        {
        }

        public UpdateException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
