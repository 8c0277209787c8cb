// Stand-in for the school's website: serves, on 127.0.0.1, the category's RSS 2.0 feed for any GET
// whose path ends in /feed, built from a UTF-8 file that is read again for each request, one post a
// line: title, TAB, definition, and optionally TAB and a date (yyyy-MM-dd).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace FeedServer
{
    public static class FeedServer
    {
        static readonly XNamespace Content = "http://purl.org/rss/1.0/modules/content/";

        // dotnet run --project stubs/FeedServer -- PORT FILE
        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]), args[1]);
            Console.WriteLine($"Serving the feed of {args[1]} on http://127.0.0.1:{args[0]}/");
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(int port, string file)
        {
            string baseAddress = $"http://127.0.0.1:{port}/";
            var listener = new HttpListener();
            listener.Prefixes.Add(baseAddress);
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                    Serve(await listener.GetContextAsync(), baseAddress, file);
            });
            return listener;
        }

        static void Serve(HttpListenerContext context, string baseAddress, string file)
        {
            var response = context.Response;
            try
            {
                if (context.Request.HttpMethod == "GET" && context.Request.Url.AbsolutePath.EndsWith("/feed"))
                {
                    byte[] body = Encoding.UTF8.GetBytes(Feed(baseAddress, File.ReadAllLines(file, Encoding.UTF8)).ToString());
                    response.ContentType = "application/rss+xml; charset=utf-8";
                    response.OutputStream.Write(body, 0, body.Length);
                }
                else
                    response.StatusCode = 404;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                response.StatusCode = 500;
            }
            response.Close();
        }

        static XDocument Feed(string baseAddress, string[] lines)
        {
            var items = from line in lines
                        where line.Trim() != ""
                        let post = line.Split('\t')
                        select new XElement("item",
                            new XElement("title", post[0]),
                            new XElement("link", baseAddress + Regex.Replace(post[0].ToLowerInvariant(), "[^a-z0-9]+", "-").Trim('-') + "/"),
                            new XElement("description", post[1]),
                            new XElement(Content + "encoded", "<p>" + post[1] + "</p>"),
                            post.Length > 2
                                ? new XElement("pubDate", DateTime.ParseExact(post[2], "yyyy-MM-dd", CultureInfo.InvariantCulture)
                                    .ToString("ddd, dd MMM yyyy HH:mm:ss +0000", CultureInfo.InvariantCulture))
                                : null);
            return new XDocument(new XElement("rss",
                new XAttribute("version", "2.0"),
                new XAttribute(XNamespace.Xmlns + "content", Content.NamespaceName),
                new XElement("channel",
                    new XElement("title", "Nautical Terms"),
                    new XElement("link", baseAddress),
                    new XElement("description", "The school's nautical terms"),
                    items)));
        }
    }
}
