/*
 * Cmdlet that finds a list by title in the web at the Web URL and deletes it. Unlike Move-SPList,
 * which recycles its source, this calls Delete, and it writes nothing to the pipeline.
 */
using System.Collections.Generic;
using System.Management.Automation;
using Microsoft.SharePoint;

namespace SPPoSh.Cmdlets.Artefacts.Lists
{
    [Cmdlet(VerbsCommon.Remove, "SPList", HelpUri = "http://cmdlet-help.example")]
    public class RemoveSPList: Cmdlet
    {
        [Parameter(Position = 0, Mandatory = true, HelpMessage = "URL of the web containing the list to delete.")]
        public string Web;

        [Parameter(Position = 1, Mandatory = true, HelpMessage = "Name of the list to delete.")]
        public string List;

        protected override void ProcessRecord()
        {
            using (SPSite site = new SPSite(this.Web))
            {
                using (SPWeb w = site.OpenWeb())
                {
                    w.Lists[this.List].Delete();
                }
            }
        }
    }
}
