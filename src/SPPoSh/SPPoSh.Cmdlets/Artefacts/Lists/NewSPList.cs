/*
 * Cmdlet that creates a list in the web at the Web URL from a built-in template type, then writes
 * the new SPList to the pipeline. Lists.Add returns only the new list's Guid, so the list object
 * is fetched back by that id before it is output.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using Microsoft.SharePoint;

namespace SPPoSh.Cmdlets.Artefacts.Lists
{
    [Cmdlet(VerbsCommon.New, "SPList", HelpUri = "http://cmdlet-help.example")]
    public class NewSPList: Cmdlet
    {
        [Parameter(Position = 0, Mandatory = true, HelpMessage = "URL of the web where to create the new list.")]
        public string Web;

        [Parameter(Position = 1, Mandatory = true, HelpMessage = "Name of the new list to create.")]
        public string Title;

        [Parameter(Position = 2, Mandatory = false, HelpMessage = "Template type for the list to create (Custom List, Document Library, etc.).")]
        public SPListTemplateType Type;

        [Parameter(Position = 3, Mandatory = false, HelpMessage = "Description for the new list.")]
        public string Description;

        protected override void ProcessRecord()
        {
            using (SPSite site = new SPSite(this.Web))
            {
                using (SPWeb w = site.OpenWeb())
                {
                    Guid id = w.Lists.Add(this.Title, this.Description, this.Type);

                    SPList lst = w.Lists[id];

                    this.WriteObject(lst);
                }
            }
        }
    }
}
