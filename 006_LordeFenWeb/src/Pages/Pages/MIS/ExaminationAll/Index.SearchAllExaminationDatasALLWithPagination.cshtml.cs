/*
 * Handles an AJAX POST from the examination grid. It merges a JSON filter string with the grid's
 * paging, sorting and search state into one Examination object, which it sends to the examination
 * service. It returns the matching page of rows together with the counts and the draw counter that
 * the grid reads back.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.SessionHelper;
using System.Security.Cryptography;
using LordeFen.Core;


namespace LordeFen.Web.Pages.Pages.MIS.ExaminationAll
{
    public partial class IndexModel : MasterPageModel
    {




        /// <summary>
        /// The str argument must be a JSON object with every filter key present, and every ID key
        /// must hold a numeric string, because each one is read through int.Parse.
        /// </summary>
        public async Task<JsonResult> OnPostSearchAllExaminationDatasALLWithPagination(string str, DataTableAjaxPostModel AjaxPostModel)
        {
            dynamic jSearchFilter = JObject.Parse(str.ToString());
            //parsing screen inputs
            string strEmpCode = jSearchFilter.EmpCode.Value.Replace("?", "\\");
            LordeFen.Core.Business.ClinicalInformationBE.Examination examination = new LordeFen.Core.Business.ClinicalInformationBE.Examination();
            //sorting
            if (AjaxPostModel != null)
            {
                // getting search parameters from grid
                string sortOrder = AjaxPostModel.order[0].dir; // asc or desc
                // Only the first sort entry is used, and its column index looks up the column name
                // sent by the grid.
                string sortColumn = AjaxPostModel.columns[AjaxPostModel.order[0].column].name;
                if (sortOrder != null && sortColumn != null)
                {
                    examination.SortColumnName = Convert.ToString(sortColumn);
                }
                // Any order other than "asc" leaves IsAscendingOrder as it was set when the object
                // was created.
                if (sortOrder == "asc")
                {
                    examination.IsAscendingOrder = true;
                }
                examination.PageSize = Convert.ToInt32(AjaxPostModel.length);
                if (AjaxPostModel.start == 0)
                {
                    examination.PageNumber = 1;
                }
                else
                {
                    // Turns the row offset into a 1-based page number with integer division, so
                    // for example start 20 and length 10 give 20/10+1 = 3.
                    examination.PageNumber = Convert.ToInt32(AjaxPostModel.start / AjaxPostModel.length + 1);
                }
                examination.GlobalSearch = AjaxPostModel.search.value; //whatever written in text box
            }

            // PageIndex comes from the screen filter and is separate from the PageNumber worked
            // out from the grid above.
            examination.PageIndex = int.Parse(jSearchFilter.PageIndex.Value);

            examination.MainTypeId = int.Parse(jSearchFilter.MainTypeId.Value);
            examination.RoundGroupId = int.Parse(jSearchFilter.RoundGroupId.Value);
            examination.RoundId = int.Parse(jSearchFilter.RoundId.Value);
            examination.SectorId = int.Parse(jSearchFilter.SectorId.Value);
            examination.VerticalId = int.Parse(jSearchFilter.VerticalId.Value);
            examination.CompanyGroupId = int.Parse(jSearchFilter.CompanyGroupId.Value);
            examination.DepartmentGroupId = int.Parse(jSearchFilter.DepartmentGroupId.Value);
            examination.DepartmentId = int.Parse(jSearchFilter.DepartmentId.Value);
            examination.DesignationId = int.Parse(jSearchFilter.DesignationId.Value);
            examination.EmpCode = strEmpCode;
            examination.EmpFirstName = jSearchFilter.EmpFirstName.Value;
            // An empty FromDate becomes DateTime.MinValue and an empty ToDate becomes the current
            // time, which leaves either end of the date range open.
            examination.FromDate = jSearchFilter.FromDate.Value != "" ? Convert.ToDateTime(jSearchFilter.FromDate.Value) : DateTime.MinValue;
            examination.ToDate = jSearchFilter.ToDate.Value != "" ? Convert.ToDateTime(jSearchFilter.ToDate.Value) : DateTime.Now;
            // The organisation comes from the session profile, not from the posted filter.
            examination.OrgId = SecuritySession.UserProfile.OrgId;
            examination.FunctionId = int.Parse(jSearchFilter.FunctionId.Value);
            examination.GradeId = int.Parse(jSearchFilter.GradeId.Value); // GradeId
            examination.GenderId = int.Parse(jSearchFilter.GenderId.Value);
            examination.MedicalId = int.Parse(jSearchFilter.MedicalId.Value);
            examination.StatusId = int.Parse(jSearchFilter.StatusId.Value); // StatusId
            examination.LocationId = int.Parse(jSearchFilter.LocationId.Value);
            examination.EmpTypeGroupId = int.Parse(jSearchFilter.EmpTypeGroupId.Value);
            examination.EmpTypeId = int.Parse(jSearchFilter.EmpTypeId.Value);
            examination.EmpSubTypeId = int.Parse(jSearchFilter.EmpSubTypeId.Value); // EmpSubTypeId
            examination.LocationMaingroup = int.Parse(jSearchFilter.LocationMaingroup.Value);
            examination.LocationSubgroup = int.Parse(jSearchFilter.LocationSubgroup.Value);
            examination.LocationsId = int.Parse(jSearchFilter.LocationsId.Value);
            examination.ContractorId = int.Parse(jSearchFilter.ContractorId.Value);

            var data = await ExaminationService().SearchAllExaminationDatasALLWithPagination(examination);
            // The total count is read from the RecordCount of the first returned row, and an empty
            // result gives 0.
            var recordCount = data.FirstOrDefault() != null ? data.FirstOrDefault().RecordCount : 0;
            var jsonResult = new
            {
                draw = AjaxPostModel.draw, //counter
                recordsFiltered = recordCount,
                recordsTotal = recordCount,
                data = data
            };
            return new JsonResult(jsonResult);


        }
    }
}
