// Stand-in for SharePoint's publishing cache (Microsoft.SharePoint.Publishing): a flush of the blob
// cache is counted on the web application.
namespace Microsoft.SharePoint.Publishing
{
    using System;
    using Microsoft.SharePoint.Administration;

    public static class PublishingCache
    {
        public static void FlushBlobCache(SPWebApplication webApplication)
        {
            if (webApplication == null)
                throw new ArgumentNullException(nameof(webApplication));
            webApplication.BlobCacheFlushCount++;
        }
    }
}
