using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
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
            // Port 0 makes the OS choose a free port. The probe is stopped again so that the feed
            // server can bind that port.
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

        /// <summary>
        /// The posts are written before phone.Start because Start waits for the first page's
        /// Appearing handlers to finish.
        /// </summary>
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
            // Clearing the screen leaves only what the press prints, and the browser line comes
            // before the page that Run prints again.
            screen.GetStringBuilder().Clear();

            phone.Run(press);

            Assert.StartsWith("browser: https://boating-school.example/" + Environment.NewLine, screen.ToString());
        }

        [Fact]
        public void TermsListsThePostsSortedByTitleAndKeepsThemCached()
        {
            // The posts are out of order. Knot carries markup characters and a date, and Bow has
            // no date.
            var phone = Start(Device.Android, "Stern\tThe back of a vessel.\t2024-01-02", "Bow\tThe front of a vessel.", "Knot\tA <fast> & nautical mile.\t2024-01-03");
            var terms = (MainPage)((TabbedPage)phone.App.MainPage).Children[0];

            Assert.Equal(new[] { "Bow", "Knot", "Stern" }, App.RSSEnum.Select(r => r.title));
            Assert.Equal(new[] { 1, 2, 3 }, App.RSSEnum.Select(r => r.id));
            var knot = App.RSSEnum[1];
            Assert.Equal("A <fast> & nautical mile.", knot.description);
            // The feed server escapes these characters as XML, and parsing undoes that, so the raw
            // text comes back.
            Assert.Equal("<p>A <fast> & nautical mile.</p>", knot.content_encoded);
            // A feed date is midnight at +0000, so it compares equal once converted to UTC.
            Assert.Equal(new DateTime(2024, 1, 3, 0, 0, 0, DateTimeKind.Utc), knot.pubDate.ToUniversalTime());
            // A post without a date keeps DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, App.RSSEnum[0].pubDate);
            Assert.Equal("PriveLor's Nautical Terms", terms.FindByName<Label>("lblTitle").Text);
            var logo = (StreamImageSource)terms.FindByName<Image>("imgLogo").Source;
            using (var stream = logo.Stream(CancellationToken.None).Result)
                Assert.True(stream.Length > 0);

            var cached = App.RSSEnum;
            // The file changes after the first load. Leaving the tab and returning sends
            // Disappearing and Appearing, and Assert.Same shows the same list is kept.
            File.WriteAllLines(feed, new[] { "Port\tThe left-hand side." });
            phone.Run("tab 2");
            phone.Run("tab 1");

            Assert.Same(cached, App.RSSEnum);
            Assert.Same(cached, terms.FindByName<ListView>("list").ItemsSource);
        }

        [Fact]
        public void AnEmptyFeedShowsTheErrorAlertAndTheNextAppearanceLoadsAgain()
        {
            var phone = Start(Device.Android);

            // With no posts, the app's error alert is printed while Show waits for the first
            // Appearing, before any page text.
            Assert.StartsWith("alert: Error: ", screen.ToString());
            Assert.Empty(App.RSSEnum);

            File.WriteAllLines(feed, new[] { "Bow\tThe front of a vessel." });
            phone.Run("tab 2");
            phone.Run("tab 1");

            Assert.Equal("Bow", Assert.Single(App.RSSEnum).title);
            // Phone.Print writes each list row as its number followed by its labels.
            Assert.Contains("1. Bow" + Environment.NewLine, screen.ToString());
        }

        [Fact]
        public void AFeedThatDoesNotAnswerLeavesThePhoneFreeAndItsFailureShowsTheErrorAlert()
        {
            // This socket never reads or answers, so the app's feed request hangs.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            Environment.SetEnvironmentVariable("PRIVELOR_BASE_URL", $"http://127.0.0.1:{((IPEndPoint)silent.LocalEndpoint).Port}/category/faq-mobile/");
            // Starting on another thread lets a blocked Start surface as a timeout. Show gives up
            // waiting after about two seconds on each wait, well within ten.
            var start = Task.Run(() => Start(Device.Android));
            bool free = start.Wait(TimeSpan.FromSeconds(10));
            // Closing the port makes the pending request fail.
            silent.Stop();

            Assert.True(free);
            // Run waits idle again, which gives the failed handler time to raise its alert.
            start.Result.Run("look");
            Assert.Contains("alert: Error: ", screen.ToString());
            Assert.Empty(App.RSSEnum);
        }

        [Fact]
        public void TappingATermShowsItsDefinitionAndBackReturns()
        {
            var phone = Start(Device.Android, "Bow\tThe front of a vessel.", "Stern\tThe back of a vessel.");
            var tabs = (TabbedPage)phone.App.MainPage;

            // Row 2 is Stern, because rows follow the title order.
            phone.Run("tap 2");

            var details = Assert.IsType<Details>(Assert.Single(tabs.Navigation.ModalStack));
            Assert.Equal("Stern", details.Title);
            var labels = details.Descendants().OfType<Label>().Select(l => l.Text).ToList();
            Assert.Contains("Stern", labels);
            Assert.Contains("The back of a vessel.", labels);
            Assert.Null(tabs.Children[0].FindByName<ListView>("list").SelectedItem);

            // Press finds the first Button on the shown modal page whose text is Back.
            phone.Run("press Back");

            Assert.Empty(tabs.Navigation.ModalStack);
        }
    }
}
