// Stand-in for the device APIs the app calls: each hands on to the Xamarin.Forms platform,
// which the phone stand-in (stubs/Phone) provides.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action) => Device.BeginInvokeOnMainThread(action);
    }

    public static class Browser
    {
        public static Task OpenAsync(Uri uri, BrowserLaunchOptions options)
        {
            Device.OpenUri(uri);
            return Task.CompletedTask;
        }
    }

    public class BrowserLaunchOptions
    {
        public BrowserLaunchMode LaunchMode { get; set; }
        public BrowserTitleMode TitleMode { get; set; }
    }

    public enum BrowserLaunchMode { SystemPreferred }

    public enum BrowserTitleMode { Show }
}
