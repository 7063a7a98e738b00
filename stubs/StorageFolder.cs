// Stand-in for Windows' storage folder of a packaged app.
using System;

namespace Windows.Storage
{
    public class StorageFolder
    {
        public string Path
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData); }
        }
    }
}
