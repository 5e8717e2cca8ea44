/*
 * Keeps small values as JSON lines in one file per key, under a Logs folder in the user profile.
 * SaveAsync appends a timestamped line, and ReadAsync returns the value from the newest line. Both
 * use one lock and wait at most one second for it. A save that cannot get the lock is dropped, and
 * a read that cannot get it returns the type's default.
 */
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace SystrayComponent.Helpers
{
    public static class StorageExtensions
    {
        private const string FileExtension = ".json";
        /// <summary>
        /// Monitor lets the thread that holds this lock enter it again, and ReadAsync relies on
        /// that when it saves from inside its own locked section.
        /// </summary>
        private static object _SettingLock = new object();

        /// <summary>
        /// Gives callers no task to wait on. Any exception that escapes SaveAsync leaves through an
        /// async void method.
        /// </summary>
        public static async void WriteLog<T>(string key, T Value)
        {
            await SaveAsync(key, Value);
        }

        public static async Task SaveAsync<T>(string key, T Value)
        {
            // The key goes into the path unchanged, so key "NavigationSwitch" is stored in
            // Logs\NavigationSwitch.json.
            String Path = System.Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\Logs\\";

            if (!Directory.Exists(Path))
                Directory.CreateDirectory(Path);

            if (System.Threading.Monitor.TryEnter(_SettingLock, 1000))
            {
                try
                {
                    using (StreamWriter w = File.AppendText(Path + key + FileExtension))
                    {
                        // The time text contains hyphens but never " - ", so ReadAsync can split
                        // each line at its first " - ".
                        w.WriteLine("{0} - {1} ", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), JsonConvert.SerializeObject(Value));
                    }
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(key + " Write settings error !" + ex.ToString());
                }
                finally
                {
                    System.Threading.Monitor.Exit(_SettingLock);
                }
            }
        }

        public static async Task<T> ReadAsync<T>(string key)
        {
            String Path = System.Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\Logs\\";

            if (System.Threading.Monitor.TryEnter(_SettingLock, 1000))
            {
                try
                {
                    try
                    {
                        // The last line SaveAsync wrote holds the latest value, after its date and " - ".
                        // Nothing under the lock awaits work that is still running (SaveAsync completes
                        // at once), so the lock is released on the thread that took it.
                        if (File.ReadAllLines(Path + key + FileExtension).LastOrDefault() is string Settings)
                        {
                            // For a last line of the form "time - true ", this passes "true " to
                            // ToObject, including the trailing space SaveAsync wrote.
                            return UWP_Refactor.Helpers.Json.ToObject<T>(Settings.Substring(Settings.IndexOf(" - ") + 3));
                        }
                    }
                    catch (Exception e)
                    {
                        // A missing or unreadable file lands here. For this key only, true is
                        // written and returned, so later reads find a file.
                        if (key == "NavigationSwitch")
                        {
                            // This thread already holds the lock, so the nested TryEnter succeeds
                            // at once instead of timing out.
                            await SaveAsync("NavigationSwitch", true);
                            return UWP_Refactor.Helpers.Json.ToObject<T>("true");
                        }
                        else
                        {
                            Debug.WriteLine(key + " Read settings error !" + e.ToString());
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(_SettingLock);
                }
            }
            // Reached for an empty file, a failed read of any other key, or a lock not obtained
            // within one second.
            return default(T);
        }
    }
}
