// Stand-in for the UWP app package host (Windows.ApplicationModel, Windows.Foundation.Collections,
// Windows.Storage), which these machines lack: plain, with only the members the tray program calls.
// Tasks stand for the Windows Runtime's async operations; the main app's side is a line on the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Windows.ApplicationModel.AppService;
using Windows.ApplicationModel.Core;
using Windows.Foundation.Collections;

namespace Windows.ApplicationModel
{
    public class Package
    {
        public static Package Current { get; } = new Package();

        public PackageId Id { get; } = new PackageId();

        public Task<IReadOnlyList<AppListEntry>> GetAppListEntriesAsync()
        {
            // Always exactly one entry; a real package gives one entry per app its manifest
            // declares.
            return Task.FromResult<IReadOnlyList<AppListEntry>>(new[] { new AppListEntry() });
        }
    }

    public class PackageId
    {
        public string FamilyName { get; } = "SystrayComponent.Host_stand-in";
    }
}

namespace Windows.ApplicationModel.Core
{
    public class AppListEntry
    {
        public Task<bool> LaunchAsync()
        {
            // Only writes a console line and reports true; no app is started.
            Console.WriteLine("Package host: the main app is launched");
            return Task.FromResult(true);
        }
    }
}

namespace Windows.ApplicationModel.AppService
{
    public enum AppServiceConnectionStatus { Success }

    public class AppServiceResponse { }

    public class AppServiceClosedEventArgs : EventArgs { }

    public class AppServiceConnection
    {
        public string PackageFamilyName { get; set; }

        public string AppServiceName { get; set; }

        public event Action<AppServiceConnection, AppServiceClosedEventArgs> ServiceClosed;

        public Task<AppServiceConnectionStatus> OpenAsync()
        {
            // Always Success, whatever names were set, while the Windows Runtime gives other
            // statuses when the app or service can't be reached; ServiceClosed is never raised in
            // this stub.
            return Task.FromResult(AppServiceConnectionStatus.Success);
        }

        public Task<AppServiceResponse> SendMessageAsync(ValueSet message)
        {
            foreach (var item in message)
            {
                Console.WriteLine("Package host: {0} got {1} = {2}", AppServiceName, item.Key, item.Value);
            }
            // The response is empty here; the Windows Runtime's AppServiceResponse carries a
            // status and a reply ValueSet.
            return Task.FromResult(new AppServiceResponse());
        }
    }
}

namespace Windows.Foundation.Collections
{
    public class ValueSet : Dictionary<string, object> { }
}

namespace Windows.Storage
{
    public class StorageFile
    {
        public string Path { get; private set; }

        /// <summary>ms-appx:///path is a file under the package root, the folder above the program's own.</summary>
        public static Task<StorageFile> GetFileFromApplicationUriAsync(Uri uri)
        {
            string root = Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(System.IO.Path.DirectorySeparatorChar)).FullName;
            string path = System.IO.Path.Combine(root, uri.AbsolutePath.TrimStart('/'));
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("No such file in the package.", path);
            }
            return Task.FromResult(new StorageFile { Path = path });
        }
    }

    public static class FileIO
    {
        public static Task<string> ReadTextAsync(StorageFile file)
        {
            return Task.FromResult(File.ReadAllText(file.Path));
        }
    }
}
