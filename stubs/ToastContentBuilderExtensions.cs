// Stand-in for Windows' notification platform: Show() keeps the toast in
// ToastNotificationManagerCompat.ShownToasts instead of displaying it.
namespace Microsoft.Toolkit.Uwp.Notifications
{
    public static class ToastContentBuilderExtensions
    {
        public static void Show(this ToastContentBuilder builder)
        {
            lock (ToastNotificationManagerCompat.ShownToasts)
            {
                ToastNotificationManagerCompat.ShownToasts.Add(builder.GetToastContent());
            }
        }
    }
}
