/*
 * Handles a JSON POST that searches examination records by building a filter from the request body
 * and returning the matching data as JSON. Each request field is copied or parsed into an
 * Examination object, the organization comes from the user's session, and the object goes to the
 * examination service, whose DataSet is handed to GetJsonResult.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using System;
using System.Data;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.MIS.ExaminationAll
{
    public partial class IndexModel : MasterPageModel
    {
        #region OnPostSearchAllExaminationDatasALL

        public async Task<JsonResult> OnPostSearchAllExaminationDatasALL([FromBody] object str)
        {
            // Because param is dynamic, every field read below must exist in the body, or
            // accessing .Value on the missing field fails at runtime.
            dynamic param = JObject.Parse(str.ToString());

            // Every "?" becomes a backslash before the code is used, so "A?12" is searched as
            // "A\12".
            string EmpCode = param.EmpCode.Value.Replace("?", "\\");

            var Data = new LordeFen.Core.Business.ClinicalInformationBE.Examination();
            // Each numeric filter must arrive as a numeric string; int.Parse throws on an empty or
            // non-numeric value such as "" or "abc".
            Data.PageIndex = int.Parse(param.PageIndex.Value);
            Data.MainTypeId = int.Parse(param.MainTypeId.Value);
            Data.RoundGroupId = int.Parse(param.RoundGroupId.Value);
            Data.RoundId = int.Parse(param.RoundId.Value);
            Data.SectorId = int.Parse(param.SectorId.Value);
            Data.VerticalId = int.Parse(param.VerticalId.Value);
            Data.CompanyGroupId = int.Parse(param.CompanyGroupId.Value);
            Data.DepartmentGroupId = int.Parse(param.DepartmentGroupId.Value);
            Data.DepartmentId = int.Parse(param.DepartmentId.Value);
            Data.DesignationId = int.Parse(param.DesignationId.Value);
            Data.EmpCode = EmpCode;
            Data.EmpFirstName = param.EmpFirstName.Value;
            // An empty FromDate gives DateTime.MinValue, so there is no lower bound; text is
            // parsed with the current culture.
            Data.FromDate = param.FromDate.Value != "" ? Convert.ToDateTime(param.FromDate.Value) : DateTime.MinValue;
            // An empty ToDate falls back to the current moment.
            Data.ToDate = param.ToDate.Value != "" ? Convert.ToDateTime(param.ToDate.Value) : DateTime.Now;
            // The organization is taken from the session, not from the request body.
            Data.OrgId = SecuritySession.UserProfile.OrgId;
            Data.FunctionId = int.Parse(param.FunctionId.Value);
            Data.GradeId = int.Parse(param.GradeId.Value);
            Data.GenderId = int.Parse(param.GenderId.Value);
            Data.MedicalId = int.Parse(param.MedicalId.Value);
            Data.StatusId = int.Parse(param.StatusId.Value);
            Data.LocationId = int.Parse(param.LocationId.Value);
            Data.EmpTypeGroupId = int.Parse(param.EmpTypeGroupId.Value);
            Data.EmpTypeId = int.Parse(param.EmpTypeId.Value);
            Data.EmpSubTypeId = int.Parse(param.EmpSubTypeId.Value);
            Data.LocationMaingroup = int.Parse(param.LocationMaingroup.Value);
            Data.LocationSubgroup = int.Parse(param.LocationSubgroup.Value);
            Data.LocationsId = int.Parse(param.LocationsId.Value);
            Data.ContractorId = int.Parse(param.ContractorId.Value);

            DataSet Datas = await ExaminationService().SearchAllExaminationDatasALL(Data);

            return GetJsonResult(Datas);
        }
        #endregion
    }
}
