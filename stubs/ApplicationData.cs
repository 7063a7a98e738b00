// Stand-in for Windows' app data of a packaged app: its local folder is LocalApplicationData.
namespace Windows.Storage
{
    public class ApplicationData
    {
        public static ApplicationData Current { get; } = new ApplicationData();

        public StorageFolder LocalFolder { get; } = new StorageFolder();
    }
}
