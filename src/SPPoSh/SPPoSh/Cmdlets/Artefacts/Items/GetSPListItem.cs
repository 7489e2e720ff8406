/*
 * Looks up one item in a named list on the given web and writes that SPListItem to the pipeline.
 * The site and web are opened for each record and disposed when the using blocks end.
 */
namespace SPPoSh.Cmdlets.Artefacts.Items
{
    using Microsoft.SharePoint;
    using System.Management.Automation;

    [Cmdlet("Get", "SPListItem")]
    public class GetSPListItemCmdlet : Cmdlet
    {
        [Parameter(Position = 0, Mandatory = true, HelpMessage = "URL of the web containing the list.")]
        public string Web;
        
        [Parameter(Position = 1, Mandatory = true, HelpMessage = "Name of the list.")]
        public string List;

        [Parameter(Position = 2, Mandatory = true, HelpMessage = "ID of the item in the list")]
        public int ItemID;

        protected override void ProcessRecord()
        {
            using(var site = new SPSite(Web))
            using (var web = site.OpenWeb())
            {
                // The string indexer finds the list by its title, as given in List, not by its
                // URL.
                SPList list = web.Lists[this.List];
                SPListItem item = list.GetItemById(this.ItemID);

                WriteObject(item);
            }
        }
    }
}
