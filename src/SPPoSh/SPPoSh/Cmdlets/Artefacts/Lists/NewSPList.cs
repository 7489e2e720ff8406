/*
 * Creates a list on the given web from a built-in template type and writes the new SPList to the
 * pipeline.
 */
namespace SPPoSh.Cmdlets.Artefacts.Lists
{
    using Microsoft.SharePoint;
    using System.Management.Automation;

    [Cmdlet("New", "SPList")]
    public class NewSPListCmdlet : Cmdlet
    {
        [Parameter(Position = 0, Mandatory = true, HelpMessage = "URL of the web where to create the new list.")]
        public string Web;

        [Parameter(Position = 1, Mandatory = true, HelpMessage = "Name of the new list to create.")]
        public string Title;

        /// <summary>
        /// Not mandatory; when it is omitted, the field keeps the default value of
        /// SPListTemplateType.
        /// </summary>
        [Parameter(Position = 2, Mandatory = false, HelpMessage = "Template type for the list to create (Custom List, Document Library, etc.).")]
        public SPListTemplateType Type;

        [Parameter(Position = 3, Mandatory = false, HelpMessage = "Description for the new list.")]
        public string Description;

        protected override void ProcessRecord()
        {
            using (var site = new SPSite(this.Web))
            using (var web = site.OpenWeb())
            {
                // Lists.Add returns only the new list's Guid, so the list is fetched by that ID to
                // output the object itself.
                System.Guid listId = web.Lists.Add(this.Title, this.Description, this.Type);
                SPList list = web.Lists[listId];
                WriteObject(list);
            }
        }
    }
}
