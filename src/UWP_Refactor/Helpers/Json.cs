/*
 * Wraps Newtonsoft.Json to read a packaged file by application URI into a string dictionary and to
 * convert between JSON text and objects, either inline or on a thread-pool task. Most failures
 * become null or default(T) instead of exceptions; the synchronous Stringify and the parse in
 * LoadFromJsonAsync let their exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using SystrayComponent.Models;

using Windows.Storage;

namespace UWP_Refactor.Helpers {
    /// <summary>Help functions for JSON serialization and deserialization.</summary>
    public static class Json {
        /// <summary>
        /// A missing file gives null, but a parse error propagates to the caller.
        /// </summary>
        public static async Task<Dictionary<string, string>> LoadFromJsonAsync(Uri JsonFile) {
            var JsonString = await ReadFileAsync(JsonFile);
            if (JsonString != null)
                return Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(JsonString);

            return null;
        }

        private static async Task<string> ReadFileAsync(Uri fileName) {
            try {
                // Only FileNotFoundException is mapped to null; any other storage error
                // propagates.
                StorageFile jsonFile = await StorageFile.GetFileFromApplicationUriAsync(fileName);
                return await FileIO.ReadTextAsync(jsonFile);
            }
            catch (FileNotFoundException) {
                return null;
            }
        }

        public static T ToObject<T>(string value) {
            try {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(value);
            }
            catch {
                // default(T) is null for reference types and zero for numbers, so a parse failure
                // looks the same as JSON "null".
                return default(T);
            }
        }

        public static string Stringify(object value) {
            return Newtonsoft.Json.JsonConvert.SerializeObject(value);
        }

        public static async Task<T> ToObjectAsync<T>(string value) {
            try {
                // Parsing runs on the thread pool, and any exception is rethrown at the await and
                // caught below.
                return await Task.Run(() => {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(value);
                });
            }
            catch {
                return default(T);
            }
        }

        public static async Task<string> StringifyAsync(object value) {
            try {
                return await Task.Run(() => {
                    return Newtonsoft.Json.JsonConvert.SerializeObject(value);
                });
            }
            catch {
                // Serialization errors give null, which callers must handle before encoding.
                return null;
            }
        }
    }
}
