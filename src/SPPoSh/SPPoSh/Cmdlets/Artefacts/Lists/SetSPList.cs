/*
 * Renames a list on the given web when a new title is supplied, and writes the list to the
 * pipeline either way.
 */
namespace SPPoSh.Cmdlets.Artefacts.Lists
{
    using Microsoft.SharePoint;
    using System.Management.Automation;

    [Cmdlet("Set", "SPList")]
    public class SetSPListCmdlet : Cmdlet
    {
        [Parameter(Position = 0, Mandatory = true, HelpMessage = "URL of the web containing the list.")]
        public string Web;
        
        [Parameter(Position = 1, Mandatory = true, HelpMessage = "Name of the list to modify.")]
        public string Title;

        [Parameter(Position = 2, Mandatory = false, HelpMessage = "New name for the list.")]
        public string NewTitle;


        protected override void ProcessRecord()
        {
            using (var site = new SPSite(this.Web))
            using (var web = site.OpenWeb())
            {
                var list = web.Lists[this.Title];
                // With NewTitle null or empty, nothing is changed or saved, so the cmdlet then
                // only returns the list, like Get-SPList.
                if (!string.IsNullOrEmpty(this.NewTitle))
                {
                    list.Title = this.NewTitle;
                    // Update persists the new title.
                    list.Update();
                }
                WriteObject(list);
            }
        }
    }
}
