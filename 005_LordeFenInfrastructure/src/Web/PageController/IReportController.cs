/*
 * Contract for objects that receive a ReportDetail and act on its data.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Infrastructure.Web.PageController
{
    public interface IReportController
    {
        void ManipulateData(ReportDetail reportDetailData);
    }
}
