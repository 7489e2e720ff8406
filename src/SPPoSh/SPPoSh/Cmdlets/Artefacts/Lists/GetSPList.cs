/*
 * Opens the web at the given URL, finds the list whose title matches Title and writes that SPList
 * to the pipeline, disposing the site and web afterwards.
 */
namespace SPPoSh.Cmdlets.Artefacts.Lists
{
    using Microsoft.SharePoint;
    using System.Management.Automation;   

    [Cmdlet("Get", "SPList")]
    public class GetSPListCmdlet : Cmdlet
    {
        [Parameter(Position = 0, Mandatory = true, HelpMessage = "URL of the web containing the list.")]
        public string Web;
        
        [Parameter(Position = 1, Mandatory = true, HelpMessage = "Name of the list.")]
        public string Title;

        protected override void ProcessRecord()
        {
            using (var site = new SPSite(this.Web))
            using (var web = site.OpenWeb())
            {
                // Title is matched against the list's display title, not its URL.
                var list = web.Lists[this.Title];
                WriteObject(list);
            }
        }
    }
}
