/*
 * Writes one SPPoShVersionInfo object, whose constructor reads the farm build version and a
 * component version from the local farm.
 */
namespace SPPoSh.Cmdlets.CustomArtefacts
{
    using System.Management.Automation;
    using SPPoSh.Cmdlets.CustomObjects;

    [Cmdlet("Get", "SPVersion")]
    public class GetSPVersionCmdlet : Cmdlet
    {
        protected override void ProcessRecord()
        {
            SPPoShVersionInfo versionInfo = new SPPoShVersionInfo();
            WriteObject(versionInfo);
        }
    }
}
