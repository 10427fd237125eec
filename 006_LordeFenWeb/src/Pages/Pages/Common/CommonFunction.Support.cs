using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.Support.HealthCheckupBE;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Common
{
    public partial class CommonFunction
    {
        public async Task<List<SelectListItem>> LoadTripTypeDropDown(int OrgId, int LocationId)
        {
            var tripTypes = await new TripTypeDB(strConnectionString).GetTripTypeList(new TripType { Code = "", Title = "", OrgId = (short)OrgId });
            return tripTypes.Where(t => !t.IsObsolete).Select(t => new SelectListItem { Value = t.Id.ToString(), Text = t.Title }).ToList();
        }

        public async Task<DataSet> GetScreenValidationList(int ScreenId, int OrgId)
        {
            return await new ImportExaminationDB(strConnectionString).GetScreenValidationList(ScreenId, OrgId);
        }
    }
}
