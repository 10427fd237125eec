/*
 * Contract for starting an Excel export from an Examination, an organisation id, a screen id and
 * an event name; it returns a string asynchronously.
 */
using LordeFen.Core.Business.ClinicalInformationBE;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Web.PageController
{
    public interface IExcelExportService
    {
        Task<string> InitiateExcelExportAsync(Examination ObjExamination, int OrgId, int CurrentScreenId, string EventName);
    }
}
