using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xamarin.Forms;
using Xunit;

// The app, Xamarin.Forms and the phone stand-in share static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PriveLor.Tests
{
    // Each test starts the feed stand-in on a file it writes and the app through the phone's start.
    public class AppTests : IDisposable
    {
        readonly string feed = Path.GetTempFileName();
        readonly HttpListener server;
        readonly StringWriter screen = new StringWriter();

        public AppTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = FeedServer.FeedServer.Start(port, feed);
            Environment.SetEnvironmentVariable("PRIVELOR_BASE_URL", $"http://127.0.0.1:{port}/category/faq-mobile/");
        }

        public void Dispose()
        {
            server.Close();
            File.Delete(feed);
        }

        Phone.Phone Start(string runtimePlatform, params string[] posts)
        {
            File.WriteAllLines(feed, posts);
            var phone = new Phone.Phone(screen, runtimePlatform);
            phone.Start();
            return phone;
        }

        [Theory]
        [InlineData(Device.iOS, 40)]
        [InlineData(Device.Android, 0)]
        public void StartsWithThreeTabsAndThePlatformsTopPadding(string runtimePlatform, double topPadding)
        {
            var tabs = (TabbedPage)Start(runtimePlatform, "Bow\tThe front of a vessel.").App.MainPage;

            Assert.Equal(new[] { "Terms", "One Day Course", "Online Boat Course" }, tabs.Children.Select(p => p.Title));
            Assert.Equal(topPadding, tabs.Padding.Top);
        }

        [Theory]
        [InlineData("tab 2", "press View Schedule")]
        [InlineData("tab 3", "press View Course")]
        public void CourseButtonOpensTheSchoolsSite(string tab, string press)
        {
            var phone = Start(Device.Android, "Bow\tThe front of a vessel.");
            phone.Run(tab);
            screen.GetStringBuilder().Clear();

            phone.Run(press);

            Assert.StartsWith("browser: https://boating-school.example/" + Environment.NewLine, screen.ToString());
        }
    }
}
