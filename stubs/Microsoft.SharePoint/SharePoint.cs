// Stand-in for SharePoint's server object model (Microsoft.SharePoint.dll), which needs a SharePoint
// server: sites, webs, lists, items, files and views kept in memory for the process, with only the
// members that the SPPoSh cmdlets call. Each web application holds one site collection at "/".
namespace Microsoft.SharePoint
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Microsoft.SharePoint.Administration;

    public enum SPListTemplateType
    {
        GenericList = 100,
        DocumentLibrary = 101
    }

    public class SPSite : IDisposable
    {
        private readonly string url;
        private readonly SPWebApplication webApplication;

        public SPSite(string requestUrl)
        {
            this.webApplication = SPWebApplication.Lookup(new Uri(requestUrl));
            this.url = requestUrl;
        }

        public SPWeb RootWeb
        {
            get { return this.OpenWeb(null); }
        }

        /// <summary>The deepest existing web whose path is the site URL's path or a parent of it.</summary>
        public SPWeb OpenWeb()
        {
            SPWeb web;
            string path = Names.Path(this.url);
            while (!this.webApplication.Webs.TryGetValue(path, out web))
                path = path.Substring(0, Math.Max(1, path.LastIndexOf('/')));
            return web;
        }

        /// <summary>The web at a server- or site-relative path, made the first time it is opened.</summary>
        public SPWeb OpenWeb(string strUrl)
        {
            SPWeb web;
            string path = Names.Path(strUrl);
            if (!this.webApplication.Webs.TryGetValue(path, out web))
                this.webApplication.Webs[path] = web = new SPWeb(this.webApplication, path);
            return web;
        }

        /// <summary>
        /// The web argument is ignored in this stub, and every site of the web application shares
        /// one template collection. SharePoint returns the custom templates of the site collection
        /// for that web.
        /// </summary>
        public SPListTemplateCollection GetCustomListTemplates(SPWeb web)
        {
            return this.webApplication.Templates;
        }

        /// <summary>
        /// Empty in this stub. In SharePoint, disposing an SPSite releases the resources the site
        /// object holds.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class SPWeb : IDisposable
    {
        internal SPWeb(SPWebApplication webApplication, string url)
        {
            this.WebApplication = webApplication;
            this.Url = url;
            this.Lists = new SPListCollection(this);
        }

        public SPListCollection Lists { get; }

        internal SPWebApplication WebApplication { get; }

        internal string Url { get; }

        public SPFile GetFile(string strUrl)
        {
            string path = Names.Path(strUrl);
            int slash = path.LastIndexOf('/');
            SPListItem item = this.GetList(path.Substring(0, slash)).Items
                .FirstOrDefault(i => Names.Same(i.Name, path.Substring(slash + 1)));
            // A missing file throws here. SharePoint's GetFile instead returns an SPFile whose
            // Exists is false.
            if (item == null)
                throw new FileNotFoundException("There is no file at " + strUrl);
            return item.File;
        }

        public SPList GetList(string strUrl)
        {
            string path = Names.Path(strUrl);
            SPList list = this.Lists.Items.FirstOrDefault(l => Names.Same(l.Url, path));
            if (list == null)
                throw new FileNotFoundException("There is no list at " + strUrl);
            return list;
        }

        /// <summary>
        /// Empty in this stub, unlike SharePoint, where disposing an SPWeb releases its resources.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class SPListCollection
    {
        private readonly SPWeb web;

        internal SPListCollection(SPWeb web)
        {
            this.web = web;
        }

        internal List<SPList> Items { get; } = new List<SPList>();

        public SPList this[string strListName]
        {
            get { return Names.Find(this.Items, l => Names.Same(l.SavedTitle, strListName), "list " + strListName); }
        }

        public SPList this[Guid uniqueID]
        {
            get { return Names.Find(this.Items, l => l.ID == uniqueID, "list " + uniqueID); }
        }

        public Guid Add(string strTitle, string strDescription, SPListTemplateType templateType)
        {
            return this.Create(strTitle, strDescription, templateType).ID;
        }

        public Guid Add(string strTitle, string strDescription, SPListTemplate template)
        {
            SPList list = this.Create(strTitle, strDescription, template.List.Type);
            template.List.CopyTo(list, true);
            return list.ID;
        }

        private SPList Create(string title, string description, SPListTemplateType templateType)
        {
            if (!Enum.IsDefined(typeof(SPListTemplateType), templateType))
                throw new ArgumentException("Unknown list template type " + templateType + ".");
            if (this.Items.Any(l => Names.Same(l.SavedTitle, title)))
                throw new ArgumentException("The web already has a list titled " + title + ".");
            SPList list = new SPList(this.web, title, description, templateType);
            this.Items.Add(list);
            return list;
        }
    }

    public class SPList
    {
        private readonly SPWeb web;
        private int lastItemId;

        internal SPList(SPWeb web, string title, string description, SPListTemplateType type)
        {
            this.web = web;
            this.ID = Guid.NewGuid();
            this.Title = this.SavedTitle = title;
            this.Description = description;
            this.Type = type;
            this.Url = Names.Path(web.Url + "/" + title);
            this.Views.Items.Add(new SPView("All Items"));
        }

        public Guid ID { get; }

        public string Title { get; set; }

        public string Description { get; }

        public SPViewCollection Views { get; } = new SPViewCollection();

        public SPFolder RootFolder
        {
            get { return new SPFolder(this); }
        }

        internal string SavedTitle { get; private set; }

        internal SPListTemplateType Type { get; }

        internal string Url { get; }

        internal List<SPListItem> Items { get; } = new List<SPListItem>();

        public void Update()
        {
            this.SavedTitle = this.Title;
        }

        public void Delete()
        {
            this.web.Lists.Items.Remove(this);
        }

        /// <summary>Deletes the list; the stand-in keeps no recycle bin, so the ID it gives back names no bin item.</summary>
        public Guid Recycle()
        {
            this.Delete();
            return Guid.NewGuid();
        }

        public void SaveAsTemplate(string strFileName, string strName, string strDescription, bool bSaveData)
        {
            // strFileName is ignored in this stub, and the template is kept in memory under
            // strName. SharePoint saves the template as a file of that name in the list template
            // gallery.
            SPList copy = new SPList(this.web, strName, strDescription, this.Type);
            this.CopyTo(copy, bSaveData);
            this.web.WebApplication.Templates.Items.Add(new SPListTemplate(copy));
        }

        public SPListItem GetItemById(int id)
        {
            return Names.Find(this.Items, i => i.ID == id, "item " + id);
        }

        internal SPListItem AddItem(string name, SPFile file)
        {
            SPListItem item = new SPListItem(this, ++this.lastItemId, name, file);
            this.Items.Add(item);
            return item;
        }

        internal void CopyTo(SPList target, bool withItems)
        {
            target.Views.Items.Clear();
            target.Views.Items.AddRange(this.Views.Items.Select(v => new SPView(v.Title)));
            if (!withItems)
                return;
            foreach (SPListItem item in this.Items)
                target.AddItem(item.Name, item.File);
        }
    }

    public class SPListTemplate
    {
        internal SPListTemplate(SPList list)
        {
            this.List = list;
        }

        internal SPList List { get; }
    }

    public class SPListTemplateCollection
    {
        internal List<SPListTemplate> Items { get; } = new List<SPListTemplate>();

        public SPListTemplate this[string strName]
        {
            get { return Names.Find(this.Items, t => Names.Same(t.List.Title, strName), "list template " + strName); }
        }
    }

    public class SPListItem
    {
        private readonly SPList list;

        internal SPListItem(SPList list, int id, string name, SPFile file)
        {
            this.list = list;
            this.ID = id;
            this.Name = name;
            this.File = file;
        }

        public int ID { get; }

        public string Name { get; }

        internal SPFile File { get; }

        public void Delete()
        {
            this.list.Items.Remove(this);
        }
    }

    public class SPFolder
    {
        internal SPFolder(SPList list)
        {
            this.Files = new SPFileCollection(list);
        }

        public SPFileCollection Files { get; }
    }

    public class SPFileCollection
    {
        private readonly SPList list;

        internal SPFileCollection(SPList list)
        {
            this.list = list;
        }

        /// <summary>Adds the stream's bytes as a new item of the list, named by the URL's last segment.</summary>
        public SPFile Add(string urlOfFile, Stream file)
        {
            MemoryStream bytes = new MemoryStream();
            file.CopyTo(bytes);
            SPFile added = new SPFile(bytes.ToArray());
            // There is no check for an existing file of the same name, so a duplicate simply
            // becomes another item. SharePoint's Add without an overwrite flag refuses a file that
            // already exists.
            this.list.AddItem(urlOfFile.Substring(urlOfFile.LastIndexOf('/') + 1), added);
            return added;
        }
    }

    public class SPFile
    {
        private readonly byte[] bytes;

        internal SPFile(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public Stream OpenBinaryStream()
        {
            return new MemoryStream(this.bytes, false);
        }
    }

    public class SPViewCollection
    {
        internal List<SPView> Items { get; } = new List<SPView>();

        public SPView this[string strDisplayName]
        {
            get { return Names.Find(this.Items, v => Names.Same(v.Title, strDisplayName), "view " + strDisplayName); }
        }
    }

    public class SPView
    {
        internal SPView(string title)
        {
            this.Title = title;
        }

        public string Title { get; }
    }

    internal static class Names
    {
        /// <summary>A server-relative path ("/a/b", "/" for the root) from an absolute, server- or site-relative URL.</summary>
        internal static string Path(string url)
        {
            url = url ?? string.Empty;
            if (url.Contains("://"))
                url = Uri.UnescapeDataString(new Uri(url).AbsolutePath);
            return "/" + url.Trim('/');
        }

        internal static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        internal static T Find<T>(IEnumerable<T> items, Func<T, bool> match, string what)
            where T : class
        {
            return items.FirstOrDefault(match) ?? throw new ArgumentException("There is no " + what + ".");
        }
    }
}
