// Stand-in for the files the service offers for download: the add-in's version file (latest.xml), which lists
// the versions published per branch; nothing is published until a run or a test publishes a version.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Stubs.Server
{
    /// <summary>An answer written as its bytes are, under its own content type.</summary>
    public class FileAnswer
    {
        public string ContentType;

        public byte[] Content;
    }

    public partial class QuadalorServer
    {
        /// <summary>branch tag (the alias lower-cased) → the version published on it</summary>
        private readonly Dictionary<string, string> publishedVersions = new Dictionary<string, string>();

        partial void RouteFiles()
        {
            Route("update/", form => LatestVersions());
        }

        /// <summary>Publishes version on the branch of that alias (e.g. StandardBranch); the version file lists it from then on.</summary>
        public void PublishVersion(string branch, string version)
        {
            lock (publishedVersions)
            {
                publishedVersions[branch.ToLower()] = version;
            }
        }

        /// <summary>
        /// Finds the prefix route (a path ending in '/') that path lies under; its handler reads the rest of
        /// path from form["path"].
        /// </summary>
        private bool TryPrefix(string path, NameValueCollection form, out Func<NameValueCollection, object> handler)
        {
            var prefix = routes.Keys.FirstOrDefault(x => x.EndsWith("/") && path.StartsWith(x));
            handler = prefix is null ? null : routes[prefix];
            form["path"] = path.Substring(prefix?.Length ?? 0);
            return handler != null;
        }

        /// <summary>The version file: under Latest, one Branch (its Tag) with its Version per published branch.</summary>
        private FileAnswer LatestVersions()
        {
            lock (publishedVersions)
            {
                var latest = new XElement("Latest", publishedVersions.Select(x => new XElement("Branch", new XAttribute("Tag", x.Key), new XElement("Version", x.Value))));
                return new FileAnswer { ContentType = "text/xml; charset=utf-8", Content = Encoding.UTF8.GetBytes(latest.ToString()) };
            }
        }
    }
}
