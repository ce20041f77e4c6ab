// Stand-in for the licence server, which is not here: it refuses every key.
using Common.Tools.License;

namespace Stubs
{
    public class RefusingLicenseChecker : ILicenseChecker
    {
        public KeyValidationResult CheckKey(string key, bool online)
        {
            return new KeyValidationResult { IsKeyValid = false };
        }
    }
}
