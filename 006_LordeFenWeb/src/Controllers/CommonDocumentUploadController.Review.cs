using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Infrastructure.Business.Support.HealthCheckupDA;
using Microsoft.AspNetCore.Mvc;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    public partial class CommonDocumentUploadController
    {
        /// <summary>
        /// Drops a provider appointment's document from the report review and the examination.
        /// </summary>
        [NonAction]
        public Task<DataSet> DeleteDocumentFromAHCReportReviewAndExamination(AHCCounsellingMaster aHCCounselling)
        {
            return new AHCCounsellingDB(strConnectionString, _configuration, null).DeleteDocumentFromAHCReportReviewAndExamination(aHCCounselling);
        }
    }
}
