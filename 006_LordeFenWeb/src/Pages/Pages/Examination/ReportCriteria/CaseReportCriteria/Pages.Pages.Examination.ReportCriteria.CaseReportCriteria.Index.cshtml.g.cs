using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Portal;
using System.Data;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CaseReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> GetFunctionDepartmentJson(dynamic Obj) {
            dynamic joParam = JObject.Parse(Obj.ToString());
            try {
                string sql;
                            if(joParam.Function > 0)
                        {
                            sql = ExaminationSQL.FunctionDepartmentQuery;
                            bool bool_rsGetConfigDGLW = bool.Parse(
                            LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise"));

                            if(bool_rsGetConfigDGLW){
                            sql=ExaminationSQL.FunctionDepartmentLocationQuery+LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId+ " WHERE IsObsolete=0 AND FunctionId=@rFunctionId order by title";
                            }
                        // START CORE Connection
                            var ds = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text, 
                                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,false.ToString()),
                                    clConnObj.GetSqlParam("@rFunctionId",SqlDbType.Int,joParam.Function.ToString())
                                    );
                        //  END CORE Connection
                                JsonResult json_Result = new JsonResult(ds);
                                return json_Result;
                        }
                        else{
                            JsonResult json_Result = new JsonResult("");
                                        return json_Result;
                        }
                }
                catch(Exception ex)                     
                {
                    Log.Error(ex, ex.Message);
                }
                {
                    JsonResult json_Result = new JsonResult("");
            return json_Result;
                }
        }

        public async Task<IActionResult> GetRoleMemberJson(dynamic Obj) {
                string jDepartmentSQL;
              dynamic joParam = JObject.Parse(Obj.ToString());
              jDepartmentSQL=joParam.Department==-99?"":" and UR.DepartmentId=@rDepartmentId";
              string sql = @"
                Select 
                    ur.EmployeeId InternalId,
                    CONCAT(e.FirstName,' ',e.LastName,' - Emp ID:',e.EmployeeId,' - ',d.Title) InternalTitle,
                    p.MRN ExternalId,
                    CONCAT(p.Title,' ',p.GivenName,' ',p.MiddleName,' ',p.FamilyName,' - MRN:',p.MRN,' - IC:',p.IdentificationNo) ExternalTitle
                    ,'' ReasonForExamination
                from tbHrmUserRole ur WITH (NOLOCK)
                    join tbHrmEmployee e WITH (NOLOCK) ON ur.EmployeeId = e.InternalId
                    join tbHrmDepartment d WITH (NOLOCK) ON ur.DepartmentId = d.InternalId
                    join tbPmsPatient p WITH (NOLOCK) ON ur.PatientId = p.InternalId
                Where 
                    ur.Isobsolete=0 and d.IsObsolete=0 and p.IsObsolete=0
                    and ur.ServiceType=@rServiceType
                    and p.PatientType=@rPatientType and ur.RoleId=@rRoleId
                    "+jDepartmentSQL;
              var ls_sql =sql.Replace("collation","Collate Latin1_General_CI_AI");
              DataSet ds = await clConnObj.ExecuteSQLAsync<SelectListItem>(ls_sql, CommandType.Text,
                    clConnObj.GetSqlParam("@rRoleId",SqlDbType.Int,joParam.Role.ToString()),
                    clConnObj.GetSqlParam("@rServiceType",SqlDbType.Int,joParam.ServiceType.ToString()),
                    clConnObj.GetSqlParam("@rPatientType",SqlDbType.Int,joParam.PatientType.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId",SqlDbType.Int,joParam.Department.ToString()));
              var formData = (
                  from DataRow row in ds.Tables[0].Rows
                  select new
                  {
                      InternalId = row["InternalId"],
                      InternalTitle = row["InternalTitle"],
                      ExternalId = row["ExternalId"],
                      ExternalTitle = row["ExternalTitle"],
                      ReasonForExamination = row["ReasonForExamination"],
                  }
                ).ToList();
              return new JsonResult(formData);
        }
    }
}
