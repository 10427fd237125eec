/*
 * Holds one purchase order line: its item source, stock UOM, and ordered, received and bonus
 * quantities.
 */
namespace LordeFen.Core.Business.MaterialManagementBE {
public class PurchaseOrderDetails
{
public int Id { get; set; }
public int PurchaseOrderId { get; set; }
public int ItemSourceId { get; set; }
public int StockUOMId { get; set; }
public decimal OrderedQuantity { get; set; }
public decimal ReceivedOrderQuantity { get; set; }
public decimal BonusQuantity { get; set; }
}
}
