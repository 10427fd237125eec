/*
 * Holds only an issue's id and number.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class OtherStockIssue
    {
        public long Id { get; set; }
        public string Number { get; set; }
    }
}
