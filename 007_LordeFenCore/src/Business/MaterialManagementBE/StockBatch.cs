/*
 * Pairs a main group id with a sub group id and holds nothing else.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class StockBatch
    {
        public int MainGroupId { get; set; }
        public int SubGroupId { get; set; }
    }
}
