// Stand-in for the phone and its Xamarin.Forms platform (Android or iOS cannot run here): it starts
// the app, prints the page shown as text and takes commands from standard input.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using PriveLor;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public class Phone : IPlatformServices
    {
        static readonly object AlertSubscriber = new object();
        readonly MainLoop mainLoop = new MainLoop();
        readonly TextWriter output;
        Page shown;

        public Phone(TextWriter output, string runtimePlatform = Device.Android)
        {
            this.output = output;
            RuntimePlatform = runtimePlatform;
        }

        public App App { get; private set; }

        // dotnet run --project stubs/Phone [-- iOS]
        public static void Main(string[] args)
        {
            var phone = new Phone(Console.Out, args.FirstOrDefault() ?? Device.Android);
            phone.Start();
            string command;
            while ((command = Console.ReadLine()) != null && phone.Run(command)) { }
        }

        public void Start()
        {
            SynchronizationContext.SetSynchronizationContext(mainLoop);
            Device.PlatformServices = this;
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            Device.SetIdiom(TargetIdiom.Phone);
            MessagingCenter.Unsubscribe<Page, AlertArguments>(AlertSubscriber, Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(AlertSubscriber, Page.AlertSignalName, (page, alert) =>
            {
                output.WriteLine($"alert: {alert.Title}: {alert.Message} [{alert.Cancel}]");
                // Completes each alert at once with false and only prints it, where a real
                // platform shows a dialog and waits for the user to dismiss it.
                alert.SetResult(false);
            });
            App = new App();
            App.SendStart();
            Show();
        }

        // Runs one command and prints the page then shown; false for quit.
        public bool Run(string command)
        {
            string[] words = command.Trim().Split(new[] { ' ' }, 2);
            var tabs = (TabbedPage)App.MainPage;
            try
            {
                switch (words[0])
                {
                    case "quit":
                        return false;
                    case "tab":
                        tabs.CurrentPage = tabs.Children[int.Parse(words[1]) - 1];
                        break;
                    case "tap":
                        shown.Descendants().OfType<ListView>().First().NotifyRowTapped(int.Parse(words[1]) - 1, null);
                        break;
                    case "press":
                        shown.Descendants().OfType<Button>().First(b => b.Text == words[1]).SendClicked();
                        break;
                    case "look":
                        break;
                    default:
                        throw new FormatException();
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidOperationException || e is IndexOutOfRangeException)
            {
                output.WriteLine("commands: tab N, tap N, press TEXT, look, quit");
            }
            Show();
            return true;
        }

        // Once the app's async handlers end, sends Disappearing and Appearing when the page shown
        // changes, waits for them too, then prints the page.
        void Show()
        {
            mainLoop.WaitIdle();
            var tabs = (TabbedPage)App.MainPage;
            Page page = tabs.Navigation.ModalStack.LastOrDefault() ?? tabs.CurrentPage;
            if (page != shown)
            {
                shown?.SendDisappearing();
                shown = page;
                page.IsPlatformEnabled = true;
                page.SendAppearing();
                mainLoop.WaitIdle();
            }
            if (page == tabs.CurrentPage)
                output.WriteLine(string.Join(" | ", tabs.Children.Select(p => p == page ? $"[*{p.Title}*]" : p.Title)));
            Print(page);
            output.WriteLine();
        }

        void Print(Element element)
        {
            switch (element)
            {
                case Label label:
                    output.WriteLine(label.Text);
                    break;
                case Button button:
                    output.WriteLine($"[{button.Text}]");
                    break;
                case ListView list:
                    int row = 1;
                    foreach (ViewCell cell in list.TemplatedItems)
                        output.WriteLine($"{row++}. " + string.Join(" ", cell.View.Descendants().OfType<Label>().Select(l => l.Text)));
                    return;
            }
            foreach (var child in element.LogicalChildren)
                Print(child);
        }

        public string RuntimePlatform { get; }

        public bool IsInvokeRequired => false;

        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

        /// <summary>
        /// Runs the action at once on the calling thread, where the platforms queue it to the UI
        /// thread and return before it runs.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action) => action();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        /// <summary>
        /// Prints the address, where the platforms hand it to the system to open.
        /// </summary>
        public void OpenUriAction(Uri uri) => output.WriteLine($"browser: {uri}");

        /// <summary>
        /// Fixed sizes for every element type, where the platforms derive them from the system's
        /// font settings.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
            size == NamedSize.Micro ? 10 : size == NamedSize.Small ? 12 : size == NamedSize.Medium ? 17 : size == NamedSize.Large ? 22 : 14;

        public Color GetNamedColor(string name) => throw new NotImplementedException();

        public IIsolatedStorageFile GetUserStoreForApplication() => new Store();

        public Ticker CreateTicker() => throw new NotImplementedException();

        public string GetHash(string input) => throw new NotImplementedException();

        public string GetMD5Hash(string input) => throw new NotImplementedException();

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotImplementedException();

        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotImplementedException();

        public void QuitApplication() => throw new NotImplementedException();

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotImplementedException();

        // The phone's main thread as the app's async void handlers see it: it counts those running.
        class MainLoop : SynchronizationContext
        {
            int running;

            public override void OperationStarted() => Interlocked.Increment(ref running);

            public override void OperationCompleted() => Interlocked.Decrement(ref running);

            // A handler still waiting after two seconds, on a slow feed say, finishes in the background.
            public void WaitIdle() => SpinWait.SpinUntil(() => Volatile.Read(ref running) == 0, TimeSpan.FromSeconds(2));
        }

        // The app's own storage, in a folder under the temporary one.
        class Store : IIsolatedStorageFile
        {
            static readonly string Root = Path.Combine(Path.GetTempPath(), "PriveLor.Phone");

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Path.Combine(Root, path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Path.Combine(Root, path)));

            public Task<bool> GetFileExistsAsync(string path) => throw new NotImplementedException();

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => throw new NotImplementedException();

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => throw new NotImplementedException();

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => throw new NotImplementedException();
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}
