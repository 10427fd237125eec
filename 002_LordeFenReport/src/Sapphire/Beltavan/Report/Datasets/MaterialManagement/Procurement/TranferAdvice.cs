/*
 * Declares a memberless class whose parameterless constructor performs no work.
 */
using System.Web;
using System.Data.SqlClient;
namespace Sapphire.Beltavan.Report.Datasets.MaterialManagement.Procurement
{
    public class TranferAdvice
    {
        public TranferAdvice()
        {
		}
    }
}
