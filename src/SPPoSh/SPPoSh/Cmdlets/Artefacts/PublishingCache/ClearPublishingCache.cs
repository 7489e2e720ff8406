/*
 * Finds the web application that serves the given URL and flushes its publishing BLOB cache.
 */
namespace SPPoSh.Cmdlets.Artefacts.PublishingCache
{
    using Microsoft.SharePoint.Administration;
    using Microsoft.SharePoint.Publishing;
    using System;
    using System.Management.Automation;

    [Cmdlet("Clear", "PublishingCache")]
    public class ClearPublishingCacheCmdlet : Cmdlet
    {
        [Parameter(Position = 0, Mandatory = true, HelpMessage = "URL of the web application.")]
        public string WebApplication;

        protected override void ProcessRecord()
        {
            // The string must be an absolute URL; new Uri throws for a relative or malformed one.
            SPWebApplication webApp = SPWebApplication.Lookup(new Uri(WebApplication)); 
            PublishingCache.FlushBlobCache(webApp);
        }
    }
}
