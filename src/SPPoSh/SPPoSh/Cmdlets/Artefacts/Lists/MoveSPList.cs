/*
 * Moves a list by saving it, with its data, as a list template, creating a new list from that
 * template in the destination web, and then recycling the source list. The template is found again
 * among the site collection's custom templates by its generated name, so the save must come before
 * the lookup. The new list must exist before the source is recycled.
 */
namespace SPPoSh.Cmdlets.Artefacts.Lists
{
    using Microsoft.SharePoint;
    using System;
    using System.Management.Automation;

    [Cmdlet("Move", "SPList")]
    public class MoveSPListCmdlet : Cmdlet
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
            // An empty or missing NewTitle means the new list keeps the source title.
            if(string.IsNullOrEmpty(this.NewTitle))
                this.NewTitle = this.Title;
            
            using (var site = new SPSite(this.Web))
            using (var web = site.OpenWeb())
            {
                // Save source Template.
                var list = web.Lists[this.Title];
                // The seed is the current millisecond, 0 to 999, so the suffix comes from one of
                // at most 1000 seeds, for example "SPPoSh - SPMoveList - 1846577112".
                Random r = new Random(DateTime.Now.Millisecond);
                string templateName = "SPPoSh - SPMoveList - " + r.Next().ToString();
                

                // The template is stored in the root web of the site collection,
                // in the Template, ListTemplates directory.
                list.SaveAsTemplate(templateName, templateName, "Temporary template Generated from SPPoSh SP-MoveList operation", true);

                // Create List from source template
                SPListTemplateCollection templates = site.GetCustomListTemplates(web);
                SPListTemplate template = templates[templateName];

                using (var dstWeb = site.OpenWeb(this.Destination))
                {                    
                    // The source description is carried over, and the returned Guid is used to
                    // fetch the new SPList for output.
                    Guid newListId = dstWeb.Lists.Add(this.NewTitle, list.Description, template);
                    SPList newlist = dstWeb.Lists[newListId];

                    // Send the source list to the recycle bin.
                    list.Recycle();
                    WriteObject(newlist);
                }               
            }
        }
    }
}
