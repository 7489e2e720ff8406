/*
 * Cmdlet that opens the site collection at the Web URL, opens the web that URL points to, looks
 * the list up by its title and writes that SPList to the pipeline. The web and site are disposed
 * once ProcessRecord ends.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Microsoft.SharePoint;

namespace SPPoSh.Cmdlets.Artefacts.Lists
{
    /// <summary>
    /// Gets a list by name from the web at the given URL.
    /// </summary>
    
    [Cmdlet(VerbsCommon.Get, "SPList", HelpUri = "http://cmdlet-help.example")]
    public class GetSPList : Cmdlet
    {
        [Parameter(Position = 0, Mandatory = true, HelpMessage = "URL of the web containing the list.")]
        public string Web;

        [Parameter(Position = 1, Mandatory = true, HelpMessage = "Name of the list.")]
        public string List;

        protected override void ProcessRecord()
        {
            using (SPSite site = new SPSite(this.Web))
            {
                using (SPWeb w = site.OpenWeb())
                {
                    // The lookup goes through the web's Lists indexer with the List parameter as
                    // the title, so it matches the list's display name.
                    SPList lst = w.Lists[this.List];

                    this.WriteObject(lst);
                }
            }
        }
    }
}
