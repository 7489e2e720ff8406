namespace SPPoSh.Cmdlets.Artefacts.Files
{
    using Microsoft.SharePoint;
    using System;
    using System.Management.Automation;


    /// <summary>
    /// Copies a file's content to a new URL. The source and destination may be in different site
    /// collections, since each URL opens its own site.
    /// </summary>
    [Cmdlet("Copy", "SPFile")]
    public class CopySPFileCmdlet : Cmdlet
    {
        [Parameter(Position = 0, Mandatory = true, HelpMessage = "URL of the source document")]
        public string SourceDocumentURL;
        [Parameter(Position = 1, Mandatory = true, HelpMessage = "URL of the destination document")]
        public string DestinationDocumentURL;               
 
        protected override void ProcessRecord()
        {
            // SPSite built from a document URL resolves the containing site collection, and
            // OpenWeb() with no argument opens the web that URL falls under.
            using (SPSite site = new SPSite(this.SourceDocumentURL))
            using (SPWeb web = site.OpenWeb())
            {
                // Get the source file.
                SPFile file = web.GetFile(this.SourceDocumentURL);
                // The stream is read during Files.Add below, so it must stay open until the
                // destination scope finishes.
                System.IO.Stream source = file.OpenBinaryStream();
                this.WriteDebug("Obtained stream");

                // Get the destination folder.
                // First, we need to retrieve name of the destination list.
                using (SPSite destinationSite = new SPSite(this.DestinationDocumentURL))
                using (SPWeb destinationWeb = destinationSite.OpenWeb())
                {
                    // Everything after the last '/' is taken as the file name. For a URL ending in
                    // /Docs/report.docx, destinationFile is report.docx and destinationListUrl
                    // keeps the prefix ending in /Docs/. A URL ending in '/' gives an empty file
                    // name, and the whole URL is kept.
                    string[] destDocTokens = this.DestinationDocumentURL.Split(new char[] { '/' });
                    string destinationFile = destDocTokens[destDocTokens.Length - 1];
                    string destinationListUrl = this.DestinationDocumentURL.Substring(0, this.DestinationDocumentURL.Length - destinationFile.Length);

                    // Next, we have to retrieve a folder object that represents the destination list.
                    SPList destinationList = destinationWeb.GetList(destinationListUrl);
                    SPFolder destinationFolder = destinationList.RootFolder;

                    // Finally, Copy a file from the source document library into the destination one.
                    destinationFolder.Files.Add(this.DestinationDocumentURL, source);               
                }
            }
        }
    }
}
