// Stand-in for SharePoint's farm administration (Microsoft.SharePoint.Administration): web applications
// kept in memory for the process, each holding one site collection, and a farm of this one machine
// whose versions are this stand-in assembly's own.
namespace Microsoft.SharePoint.Administration
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;

    public class SPWebApplication
    {
        private static readonly ConcurrentDictionary<string, SPWebApplication> WebApplications =
            new ConcurrentDictionary<string, SPWebApplication>(StringComparer.OrdinalIgnoreCase);

        private SPWebApplication()
        {
            this.Webs["/"] = new SPWeb(this, "/");
        }

        public int BlobCacheFlushCount { get; internal set; }

        /// <summary>The webs of the site collection at "/", by server-relative path.</summary>
        internal Dictionary<string, SPWeb> Webs { get; } = new Dictionary<string, SPWeb>(StringComparer.OrdinalIgnoreCase);

        internal SPListTemplateCollection Templates { get; } = new SPListTemplateCollection();

        /// <summary>The web application at the URI's scheme, host and port, made the first time one names it.</summary>
        public static SPWebApplication Lookup(Uri requestUri)
        {
            return WebApplications.GetOrAdd(requestUri.GetLeftPart(UriPartial.Authority), key => new SPWebApplication());
        }
    }

    public class SPFarm
    {
        public static SPFarm Local { get; } = new SPFarm();

        public Version BuildVersion
        {
            get { return typeof(SPFarm).Assembly.GetName().Version; }
        }
    }

    public class SPProductVersions
    {
        /// <summary>
        /// In this stub the single server gets a new random ID in each process, and its product and
        /// unit names are fixed strings. In SharePoint, ServerInformation lists each server of the
        /// farm under its own ID, with the products actually installed on it.
        /// </summary>
        private static readonly SPServerProductInfo ThisServer = new SPServerProductInfo(Guid.NewGuid());

        public List<SPServerProductInfo> ServerInformation { get; } = new List<SPServerProductInfo> { ThisServer };

        public static SPProductVersions GetProductVersions()
        {
            return new SPProductVersions();
        }
    }

    public class SPServerProductInfo
    {
        private readonly SPProduct product;

        internal SPServerProductInfo(Guid serverId)
        {
            this.ServerId = serverId;
            this.product = new SPProduct(new SPPatchableUnitInfo(serverId));
        }

        public Guid ServerId { get; }

        public List<string> Products
        {
            get { return new List<string> { SPProduct.Name }; }
        }

        public SPProduct GetSingleProductInfo(string productName)
        {
            if (!Names.Same(SPProduct.Name, productName))
                throw new ArgumentException("There is no product " + productName + ".");
            return this.product;
        }
    }

    public class SPProduct
    {
        internal const string Name = "SharePoint Server stand-in";

        private readonly SPPatchableUnitInfo unit;

        internal SPProduct(SPPatchableUnitInfo unit)
        {
            this.unit = unit;
        }

        public List<string> PatchableUnitDisplayNames
        {
            get { return new List<string> { SPPatchableUnitInfo.DisplayName }; }
        }

        public List<SPPatchableUnitInfo> GetPatchableUnitInfoByDisplayName(string displayName)
        {
            List<SPPatchableUnitInfo> found = new List<SPPatchableUnitInfo>();
            if (Names.Same(SPPatchableUnitInfo.DisplayName, displayName))
                found.Add(this.unit);
            return found;
        }
    }

    public class SPPatchableUnitInfo
    {
        internal const string DisplayName = "Microsoft.SharePoint";

        private readonly Guid serverId;

        internal SPPatchableUnitInfo(Guid serverId)
        {
            this.serverId = serverId;
        }

        public Version BaseVersionOnServer(Guid serverId)
        {
            if (serverId != this.serverId)
                throw new ArgumentException("There is no server " + serverId + ".");
            return SPFarm.Local.BuildVersion;
        }
    }
}
