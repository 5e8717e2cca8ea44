using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace SystrayComponent.Tests
{
    [TestCaseOrderer(typeof(ExitLast))]
    public class SystrayTests
    {
        static string Texts(Menu menu)
        {
            return string.Join("|", menu.MenuItems.Cast<MenuItem>().Select(item => item.Text));
        }

        [Fact]
        public void StartBuildsTheMenuFromEnUs()
        {
            var menu = Tray.Get<ContextMenu>(Tray.Context, "contextMenu");
            Assert.Equal("Launch|Operating Modes|Exit", Texts(menu));
            Assert.Equal("Gaming|Office", Texts(menu.MenuItems[1]));
            Assert.True(menu.MenuItems[0].DefaultItem);
            Assert.True(Tray.Get<NotifyIcon>(Tray.Context, "notifyIcon").Visible);
        }
    }
}
