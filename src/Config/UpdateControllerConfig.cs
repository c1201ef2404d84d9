namespace Jalbeno.Update.Config
{
    /// <summary>
    /// Settings of the program that updates itself. FileFolderUpdateProvider reads UpdateUrl as
    /// the update folder.
    /// </summary>
    public class UpdateControllerConfig
    {
        public string UpdateUrl { get; set; }
    }
}
