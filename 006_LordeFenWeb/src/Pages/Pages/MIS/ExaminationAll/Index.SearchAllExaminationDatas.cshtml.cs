/*
 * Answers a POST search over examination records by reading a JSON body of filters, copying them
 * into an Examination object, adding the signed-in user's organisation from the session, and
 * returning the service's DataSet as JSON.
 */
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.SessionHelper;
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Pages.Pages.MIS.ExaminationAll
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostSearchAllExaminationDatas([FromBody]dynamic str)
        {
            // The dynamic body is turned back into text and reparsed as a JObject, so that each
            // field can be read as a JValue through .Value.
            dynamic stuff = JObject.Parse(str.ToString());

            // Every question mark in the employee code becomes a backslash before the search, so
            // "A?12" is sent as "A\12".
            string key = stuff.EmpCode.Value.Replace("?", @"\");

            LordeFen.Core.Business.ClinicalInformationBE.Examination obj = new LordeFen.Core.Business.ClinicalInformationBE.Examination();
            // Each numeric filter must arrive as text that int.Parse accepts; a missing key or
            // non-numeric text throws instead of falling back to a default.
            obj.PageIndex = int.Parse(stuff.PageIndex.Value);
            obj.MainTypeId = int.Parse(stuff.MainTypeId.Value);
            obj.RoundGroupId =int.Parse(stuff.RoundGroupId.Value);
            obj.RoundId = int.Parse(stuff.RoundId.Value);
            obj.SectorId = int.Parse(stuff.SectorId.Value);
            obj.VerticalId = int.Parse(stuff.VerticalId.Value);
            obj.CompanyGroupId =int.Parse(stuff.CompanyGroupId.Value);
            obj.DepartmentGroupId = int.Parse(stuff.DepartmentGroupId.Value);
            obj.DepartmentId = int.Parse(stuff.DepartmentId.Value);
            obj.DesignationId = int.Parse(stuff.DesignationId.Value);           
            obj.EmpCode = key;
            obj.EmpFirstName = stuff.EmpFirstName.Value;
            // An empty FromDate becomes DateTime.MinValue; an empty ToDate becomes the current
            // time on the next line.
            obj.FromDate = stuff.FromDate.Value != "" ? Convert.ToDateTime(stuff.FromDate.Value) : DateTime.MinValue;
            obj.ToDate = stuff.ToDate.Value != "" ? Convert.ToDateTime(stuff.ToDate.Value) : DateTime.Now;
            // The organisation is taken from the session, not from the request body.
            obj.OrgId = SecuritySession.UserProfile.OrgId;
            obj.FunctionId = int.Parse(stuff.FunctionId.Value);
            obj.GradeId = int.Parse(stuff.GradeId.Value);
            obj.GenderId= int.Parse(stuff.GenderId.Value);
            obj.MedicalId = int.Parse(stuff.MedicalId.Value);
            obj.StatusId = int.Parse(stuff.StatusId.Value);
            obj.LocationId= int.Parse(stuff.LocationId.Value);
            obj.EmpTypeGroupId= int.Parse(stuff.EmpTypeGroupId.Value);
            obj.EmpTypeId= int.Parse(stuff.EmpTypeId.Value);
            obj.EmpSubTypeId = int.Parse(stuff.EmpSubTypeId.Value);
            obj.LocationMaingroup = int.Parse(stuff.LocationMaingroup.Value);
            obj.LocationSubgroup = int.Parse(stuff.LocationSubgroup.Value);
            obj.LocationsId = int.Parse(stuff.LocationsId.Value);
            obj.TargetGroupId = int.Parse(stuff.TargetGroupId.Value);
            obj.ContractorId = int.Parse(stuff.ContractorId.Value);

            // GetJsonResult converts the returned DataSet into the JSON response.
            System.Data.DataSet returnValue =await ExaminationService().SearchAllExaminationDatas(obj);
            return GetJsonResult(returnValue);
        }       

    }
}
