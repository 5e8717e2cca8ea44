/*
 * Checks the Json helper apart from the tray: malformed text gives the type's default (null for a
 * class, 0 for an int) rather than an exception, an anonymous object serialized by StringifyAsync
 * reads back into MyRamFan1p5, Stringify writes compact JSON, and LoadFromJsonAsync reads a string
 * dictionary from an ms-appx file.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using UWP_Refactor.Helpers;
using UWP_Refactor.MyControls.Setting;
using Xunit;

namespace SystrayComponent.Tests
{
    public class JsonTests
    {
        [Fact]
        public async Task ToObjectGivesDefaultOnBadInput()
        {
            Assert.Null(Json.ToObject<MyRamFan1p5>("{bad"));
            Assert.Equal(0, await Json.ToObjectAsync<int>("not json"));
            var fan = await Json.ToObjectAsync<MyRamFan1p5>(await Json.StringifyAsync(new { OperatingMode = "2" }));
            Assert.Equal("2", fan.OperatingMode);
            Assert.Equal("{\"key\":\"GETSTATUS\"}", Json.Stringify(new { key = "GETSTATUS" }));
        }

        [Fact]
        public async Task LoadFromJsonAsyncReadsAPackageFile()
        {
            string root = Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/')).FullName;
            File.WriteAllText(Path.Combine(root, "SystrayTests.json"), "{\"strTrayExit\":\"Quit\"}");
            var strings = await Json.LoadFromJsonAsync(new Uri("ms-appx:///SystrayTests.json"));
            Assert.Equal("Quit", strings["strTrayExit"]);
            // A missing package file is expected to give null, not a FileNotFoundException from
            // the stub's lookup.
            Assert.Null(await Json.LoadFromJsonAsync(new Uri("ms-appx:///missing.json")));
        }
    }
}
