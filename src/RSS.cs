/*
 * Downloads an RSS feed from the helper's base URL and turns each item element into an RSS object.
 * GetRSSFeed fetches the "/feed" document and reads title, description, link, encoded content and
 * publication date from every item. It then orders the items by title and numbers them from 1 in
 * that order. A non-success status yields an empty list.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http.Headers;

using System.Linq;
using System.Xml.Linq;

namespace PriveLor
{
    public class RSS
    {
        public string item { get; set; }
        public string title { get; set; }
        public string link { get; set; }
        public string description { get; set; }
        public string content_encoded { get; set; }
        public DateTime pubDate { get; set; }
        public int id { get; set; }

        public async Task<List<RSS>> GetRSSFeed()
        {
            List<RSS> rss = new List<RSS>();
            using (var client = new Helper().HTTPClient())
            {
                string baseURL = new Helper().BaseURL();

                client.BaseAddress = new Uri(baseURL);

                client.DefaultRequestHeaders.Accept.Clear();

                var URL = new Uri(string.Format(baseURL + "/feed", string.Empty));

                HttpResponseMessage response = await client.GetAsync(URL);
                // On a non-success status the body is never read, and the still-empty list is
                // returned.
                if (response.IsSuccessStatusCode)
                {
                    var xmlResponse = await response.Content.ReadAsStringAsync();
                    // content:encoded lives in this namespace, so a plain "encoded" name would not
                    // match and Encoded would always be null.
                    XNamespace content = "http://purl.org/rss/1.0/modules/content/";
                    var items = from i in XDocument.Parse(xmlResponse).Descendants("item")
                                select new
                                {
                                    // Casting a missing element to string gives null instead of
                                    // throwing, so absent fields stay null.
                                    Title = (string)i.Element("title"),
                                    Description = (string)i.Element("description"),
                                    Link = (string)i.Element("link"),
                                    Encoded = (string)i.Element(content + "encoded"), //content
                                    PubDate = (string)i.Element("pubDate")
                                };
                    // Sorting happens before numbering, so ids follow title order, not feed order:
                    // items titled "B" then "A" get ids 2 and 1.
                    var sortedItems = items.ToList().OrderBy(r => r.Title);

                    int cnt = 1;

                    foreach (var item in sortedItems)
                    {
                        RSS rssFeed = new RSS();
                        rssFeed.title = item.Title;
                        rssFeed.description = item.Description;
                        rssFeed.content_encoded = item.Encoded;
                        rssFeed.link = item.Link;
                        // A missing pubDate (null) becomes DateTime.MinValue, while text that the
                        // current culture cannot parse throws a FormatException and aborts the
                        // whole call.
                        rssFeed.pubDate = Convert.ToDateTime(item.PubDate);
                        rssFeed.id = cnt;

                        rss.Add(rssFeed);

                        cnt += 1;
                    }

                }
            }
            return rss;
        }
    }
}
