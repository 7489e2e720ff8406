namespace SPPoSh.Cmdlets.CustomObjects
{
    using System.Collections.Generic;
    using Microsoft.SharePoint.Administration;

    public class SPPoShVersionInfo
    {
        private string _componentVersion;
        private string _farmVersion;

        public SPPoShVersionInfo()
        {
            SPFarm farm = SPFarm.Local;
            this.FarmVersion = farm.BuildVersion.ToString();
            
            SPProductVersions spV = SPProductVersions.GetProductVersions();

            // There may be multiple servers; for this example, we choose
            // the first one.
            System.Collections.Generic.List<SPServerProductInfo> spSPI = spV.ServerInformation;
            SPServerProductInfo spServer = spSPI[0];

            // There may be multiple known products; for this example, we choose
            // the first one.
            string product = spServer.Products[0];
            SPProduct spP = spServer.GetSingleProductInfo(product);
            // There may be multiple known backup/restorable units, also known
            // as patchable units; for this example, we choose the first.
            string patchable = spP.PatchableUnitDisplayNames[0];
            SPPatchableUnitInfo spPUI = spP.GetPatchableUnitInfoByDisplayName(
              patchable)[0];
            this.ComponentVersion = spPUI.BaseVersionOnServer(spServer.ServerId).ToString();
        }

        public string ComponentVersion
        {
            get { return _componentVersion; }
            set { _componentVersion = value; }
        }

        public string FarmVersion
        {
            get { return _farmVersion; }
            set { _farmVersion = value; }
        }
    }
}
