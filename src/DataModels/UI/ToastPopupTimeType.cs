namespace Evritra.Voice.DataModels.UI
{
    /// <summary>
    /// When a toast row pops up: at launch, or at its begin time.
    /// </summary>
    public enum ToastPopupTimeType
    {
        POWERUP = 1,
        HANDWARE = 2,
    }
}
