/*
 * Identifiers for messages passed between view models, covering login, media status, window
 * activation, account editing, drop-out closing and premium activation.
 */
namespace RalsaBex
{
    /// <summary>
    /// Members take implicit values from zero in declaration order, so inserting one shifts the
    /// numbers of all that follow.
    /// </summary>
    public enum ViewModelMessage
    {
        LoginPasswordChanged,
        LoginCompleted,
        LoginCancelled,
        CapsLockStatus,

        MediaFileStatusChanged,
        QualitySelectViewGridColumnSizeChanged,

        MainWindowActivateRequested,
        BrowserPluginMessageReceived,

        ApplicationClosing,
        AutomationViewModelCreated,
        CollapsePanelViewModelCreated,
        MultiImageThumbnailViewModelCreated,
        AdvertisingViewModelCreated,

        MainViewShowed,

        AddAccountConfirmed,
        EditAccountConfirmed,
        AddAccountCancelled,
        EditAccountCancelled,
        AccountChanged,

        CloseAccountDropOuts,
        CloseCaptureErrorMessageDropOuts,
        ClosePersistentDownloadsDropOuts,

        OutputFoldersUpdated,
        ItemSelectionUpdated,
        PremiumPackActivated
    }
}
