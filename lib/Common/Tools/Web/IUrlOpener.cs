using System;

namespace Common.Tools.Web
{
    /// <summary>
    /// Opens a link, e.g. in the user's browser.
    /// </summary>
    public interface IUrlOpener
    {
        void OpenUrl(Uri url);
    }
}
