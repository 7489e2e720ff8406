/*
 * Moves a list by way of a temporary custom list template. The source list is saved as a template
 * under a random name, and that template is read back from the site collection's custom templates.
 * A new list is then built from it in the destination web, and the source list goes to the recycle
 * bin. Both webs are opened from the one SPSite created from Web.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Microsoft.SharePoint;

namespace SPPoSh.Cmdlets.Artefacts.Lists
{
    [Cmdlet(VerbsCommon.Move, "SPList", HelpUri = "http://cmdlet-help.example")]
    public class MoveSPList: Cmdlet
    {
        [Parameter(Position = 0, Mandatory = true, HelpMessage = "URL of the source web where the list to move is located.")]
        public string Web;

        [Parameter(Position = 1, Mandatory = true, HelpMessage = "Name of the source list.")]
        public string Title;

        [Parameter(Position = 2, Mandatory = false, HelpMessage = "URL of the destination web (same site collection has source.")]
        public string Destination;

        [Parameter(Position = 3, Mandatory = false, HelpMessage = "Name of the destination list. Same as source if empty.")]
        public string NewTitle;

        protected override void ProcessRecord()
        {
            // An empty or omitted NewTitle reuses the source title, so moving "Tasks" gives a list
            // also named "Tasks" in the destination.
            if (string.IsNullOrEmpty(this.NewTitle))
                this.NewTitle = this.Title;

            using (SPSite site = new SPSite(this.Web))
            {
                using (SPWeb w = site.OpenWeb())
                {
                    SPList lst = w.Lists[this.Title];

                    // The seed is the current millisecond, from 0 to 999.
                    Random rnd = new Random(DateTime.Now.Millisecond);
                    // The name ends in rnd.Next() written as a decimal, for example "SPPoSh -
                    // SPMoveList - 1559595546". The same string serves as file name and template
                    // name.
                    string tmpltName = "SPPoSh - SPMoveList - " + rnd.Next().ToString();

                    // The final true stores the list's items in the template, so the new list
                    // starts with the source's content as well as its structure.
                    lst.SaveAsTemplate(tmpltName, tmpltName, "Temporary template Generated from SPPoSh SP-MoveList operation", true);
                    // The template is looked up by name among the custom templates available to
                    // the source web, so the name must match what was just saved.
                    SPListTemplateCollection tmplts = site.GetCustomListTemplates(w);
                    SPListTemplate tmplt = tmplts[tmpltName];

                    using (SPWeb destW = site.OpenWeb(this.Destination))
                    {
                        Guid listId = destW.Lists.Add(this.NewTitle, lst.Description, tmplt);

                        SPList destLst = destW.Lists[listId];

                        // Recycling happens only after Lists.Add has returned, so if creating the
                        // new list throws, the source list stays in place.
                        lst.Recycle();

                        this.WriteObject(destLst); 
                    }
                }
            }
        }
    }
}
