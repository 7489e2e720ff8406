namespace SPPoSh.Cmdlets.CustomObjects
{
    using System.Collections.Generic;
    using Microsoft.SharePoint.Administration;

    public class SPPoShVersionInfo
    {
        private string _componentVersion;
        private string _farmVersion;

        /// <summary>
        /// Both versions are read once here. SPFarm.Local is null on a machine outside a farm, and
        /// this constructor then throws.
        /// </summary>
        public SPPoShVersionInfo()
        {
            SPFarm farm = SPFarm.Local;
            this.FarmVersion = farm.BuildVersion.ToString();
            
            SPProductVersions productVersions = SPProductVersions.GetProductVersions();

            // There may be multiple servers; for this example, we choose
            // the first one.
            SPServerProductInfo spServer = productVersions.ServerInformation[0];

            // There may be multiple known products; for this example, we choose
            // the first one.
            string product = spServer.Products[0];
            SPProduct productInfo = spServer.GetSingleProductInfo(product);
            // There may be multiple known backup/restorable units, also known
            // as patchable units; for this example, we choose the first.
            string patchable = productInfo.PatchableUnitDisplayNames[0];
            // Only the first unit with this display name is used.
            SPPatchableUnitInfo patchableUnit = productInfo.GetPatchableUnitInfoByDisplayName(
              patchable)[0];
            // This is the unit's base version on the first server, which can differ from the farm
            // build version.
            this.ComponentVersion = patchableUnit.BaseVersionOnServer(spServer.ServerId).ToString();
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
