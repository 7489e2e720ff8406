/*
 * Cmdlet that renames a list found by title in the web at the Web URL and writes the list object
 * to the pipeline. The change is only saved through Update when a non-empty NewTitle is given.
 */
using System.Management.Automation;
using Microsoft.SharePoint;

namespace SPPoSh.Cmdlets.Artefacts.Lists
{
    [Cmdlet(VerbsCommon.Set, "SPList", HelpUri = "http://cmdlet-help.example")]
    public class SetSPList : Cmdlet
    {
        [Parameter(Position = 0, Mandatory = true, HelpMessage = "URL of the web containing the list.")]
        public string Web;

        [Parameter(Position = 1, Mandatory = true, HelpMessage = "Name of the list to modify.")]
        public string Title;

        [Parameter(Position = 2, Mandatory = false, HelpMessage = "New name for the list.")]
        public string NewTitle;

        protected override void ProcessRecord()
        {
            using (SPSite site = new SPSite(this.Web))
            {
                using (SPWeb w = site.OpenWeb())
                {
                    SPList lst = w.Lists[this.Title];

                    // The title is set on the in-memory object first. Update, which saves it, runs
                    // only for a non-empty NewTitle, so an omitted NewTitle saves nothing.
                    lst.Title = this.NewTitle;
                    if (!string.IsNullOrEmpty(this.NewTitle))
                        lst.Update();

                    // The object written carries the assigned Title even when Update was skipped.
                    this.WriteObject(lst);
                }
            }
        }

    }
}
