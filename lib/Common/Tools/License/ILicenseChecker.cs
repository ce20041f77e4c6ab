namespace Common.Tools.License
{
    /// <summary>
    /// Asks the licence server about a key.
    /// </summary>
    public interface ILicenseChecker
    {
        KeyValidationResult CheckKey(string key, bool online);
    }

    public class KeyValidationResult
    {
        public bool IsKeyValid { get; set; }
        public bool IsKeyBlackListed { get; set; }
        public bool IsKeyActivatedOnOtherPc { get; set; }
    }
}
