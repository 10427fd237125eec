/*
 * Pairs an item Id with an int Status; plain data with no behaviour.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class StockItemFreezeVerification
    {
        public int Id { get; set; }
        public int Status { get; set; }
    }
}
