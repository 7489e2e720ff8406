/*
 * Looks up a view by name in a list object passed in and writes it to the pipeline.
 */
namespace SPPoSh.Cmdlets.Artefacts.Views
{
    using Microsoft.SharePoint;
    using System.Management.Automation;

    [Cmdlet("Get", "SPView")]
    public class GetSPViewCmdlet : Cmdlet
    {
        [Parameter(Position = 0, Mandatory = true, HelpMessage = "View's name")]
        public string Name;

        [Parameter(Position = 1, Mandatory = true, HelpMessage = "List Object")]
        public SPList List;
       
        protected override void ProcessRecord()
        {
            SPViewCollection views = this.List.Views;
            SPView view = null;
            // Any exception from the lookup is swallowed, so a missing view makes the cmdlet write
            // null instead of failing.
            try
            {
                view = views[this.Name];
            }
            catch { }

            WriteObject(view);
        }
    }
}
