/*
 * Deletes the list with the given title from the given web and writes nothing to the pipeline.
 */
namespace SPPoSh.Cmdlets.Artefacts.Lists
{
    using Microsoft.SharePoint;
    using System.Management.Automation;

    [Cmdlet("Remove", "SPList")]
    public class RemoveSPListCmdlet : Cmdlet
    {
        [Parameter(Position = 0, Mandatory = true, HelpMessage = "URL of the web containing the list to delete.")]
        public string Web;

        [Parameter(Position = 1, Mandatory = true, HelpMessage = "Name of the list to delete.")]
        public string List;

        protected override void ProcessRecord()
        {
            using (var site = new SPSite(this.Web))
            using (var web = site.OpenWeb())
            {
                // Delete removes the list permanently, unlike Move-SPList, which sends its source
                // list to the recycle bin.
                web.Lists[this.List].Delete();
            }           
        }
    }
}
