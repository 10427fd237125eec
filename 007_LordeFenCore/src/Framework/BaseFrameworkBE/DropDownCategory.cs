namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    /// <summary>
    /// Status drop-down categories (CommonFunction.LoadStatusDropDown). The asset maintenance
    /// category's id is not in the repository: its value matches no stored id.
    /// </summary>
    public enum DropDownCategory
    {
        AssetMaintenanceStatus = -1
    }
}
