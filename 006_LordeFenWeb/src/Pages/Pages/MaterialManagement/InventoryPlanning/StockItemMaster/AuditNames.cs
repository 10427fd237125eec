namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.StockItemMaster
{
    // Ids the stock item screens hand to the audit log; they are not in the repository.
    public enum MenuMaster { ItemMaster = -1 }
    public enum ProductModuleMaster { IP = -1 }
    public enum AuditTableName { sipTstockItemMaster = -1 }
}
