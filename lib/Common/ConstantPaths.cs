namespace Common
{
    public static class ConstantPaths
    {
        /// <summary>
        /// The application's key under HKEY_CURRENT_USER.
        /// </summary>
        public const string WorkDownloaderRegistryKey = @"Software\WorkDownloader";
    }
}
