/*
 * Runs the examination custom search for a page post. It parses a JSON filter body into the page
 * model's properties and turns blank values into zero or an empty string. It then calls the stored
 * procedure [sMro].[pExaminationCustomSearch] with those filters and with the location,
 * organisation and user ids of the signed-in user, taken from the session. After the query it
 * writes a search entry to the audit activity log and returns the first result table as a JSON
 * array with a success flag. Any exception is logged and answered with a failure object, so the
 * client always gets JSON back.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Routing;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.Data;



using LordeFen.Core;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Helper;
using Serilog;


using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using LordeFen.Core.Common;
namespace LordeFen.Web.Pages.Pages.clinicalinformation.MRO.ExaminationCustomSearch
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// The body is bound as a plain object and parsed again from its string form, so the filter
        /// keys are read by name at run time and none are checked at compile time.
        /// </summary>
        public async Task<JsonResult> OnPostSearch([FromBody] Object str)
        {
            try
            {
                // With dynamic access an absent key gives null, which is why the optional text and
                // number fields go through the null-conditional operator before ToString.
                dynamic retData = JObject.Parse(str.ToString());
                ColumnName = retData.ColumnList?.ToString() ?? "";
                ColumnIds = retData.ColumnIds?.ToString() ?? "";

                // Only an empty string maps to 0; any other value is converted, so "12" gives 12
                // and a non-numeric value throws into the catch below.
                RoundId = retData.RoundId != ""
                                                        ? Convert.ToInt32(retData.RoundId.ToString())
                                                        : 0;
                // ToObject turns a JSON array such as [3,7] into an int array; these array filters
                // are later sent to the procedure as a single string.
                NationalId = (int[])retData.NationalId.ToObject(typeof(int[]));
                // An absent or empty value gives 0, and 0 is passed to the procedure as the
                // participant source id; "1045" gives 1045 as a long.
                EmpId = !string.IsNullOrEmpty((string)retData.EmployeeId?.ToString())
                                                        ? Convert.ToInt64(retData.EmployeeId.ToString())
                                                        : 0;

                EmpCode = retData.EmployeeCode?.ToString() ?? "";
                EmpFName = retData.EmployeeName?.ToString() ?? "";
                EmpCodeLike = retData.CodeLike?.ToString() ?? "";
                FromDate = retData.FromDate?.ToString() ?? "";
                ToDate = retData.ToDate?.ToString() ?? "";
                // The status, employee type, sub location, round group and examination type
                // filters follow the same rule: empty or absent becomes 0, otherwise Int32
                // conversion, which throws on text that is not a number.
                ExaminationStatusId = !string.IsNullOrEmpty((string)retData.ExaminationStatus?.ToString())
                                                       ? Convert.ToInt32(retData.ExaminationStatus.ToString())
                                                        : 0;
                EmployeeTypeId = !string.IsNullOrEmpty((string)retData.EmployeeType?.ToString())
                                                       ? Convert.ToInt32(retData.EmployeeType.ToString())
                                                        : 0;
                SubLocId = !string.IsNullOrEmpty((string)retData.SubLoc?.ToString())
                                                       ? Convert.ToInt32(retData.SubLoc.ToString())
                                                        : 0;
                RoundGroupId = !string.IsNullOrEmpty((string)retData.RoundGroup?.ToString())
                                                       ? Convert.ToInt32(retData.RoundGroup.ToString())
                                                        : 0;
                ExaminationTypeId = !string.IsNullOrEmpty((string)retData.ExaminationType?.ToString())
                                                       ? Convert.ToInt32(retData.ExaminationType.ToString())
                                                        : 0;

                DepartmentGroupId = (int[])retData.DepartmentGroup.ToObject(typeof(int[]));

                DepartmentId = (int[])retData.Department.ToObject(typeof(int[]));
                DesignationId = (int[])retData.Designation.ToObject(typeof(int[]));
                TargetGroupId = (int[])retData.TargetGroup.ToObject(typeof(int[]));

                CompanyGroupId = (int[])retData.CompanyGroup.ToObject(typeof(int[]));
                CompanyId = (int[])retData.Company.ToObject(typeof(int[]));
                BussinessId = (int[])retData.Bussiness.ToObject(typeof(int[]));
                VericalId = (int[])retData.Verical.ToObject(typeof(int[]));
                // Sent to the procedure as the bit "1" or "0".
                IsBussinessWise = retData.IsBussinessWise == true;


                // A code-like value overrides the exact employee filters: with CodeLike "AB1",
                // EmpCode becomes "AB1", EmpId becomes 0 and the name becomes "", so the procedure
                // is filtered by that code alone.
                if (!string.IsNullOrEmpty(EmpCodeLike))
                {
                    EmpCode = EmpCodeLike;
                    EmpId = 0;
                    EmpFName = "";
                }

                // Dates are parsed with Convert.ToDateTime under the current culture and sent back
                // out as yyyy-MM-dd text; an empty date becomes null instead of "".
                string fromDt = !string.IsNullOrEmpty(FromDate)
                                             ? Convert.ToDateTime(FromDate).ToString("yyyy-MM-dd")
                                             : null;
                string toDt = !string.IsNullOrEmpty(ToDate)
                                             ? Convert.ToDateTime(ToDate).ToString("yyyy-MM-dd")
                                             : null;

                // Integer filters go in as strings typed Int or BigInt. Each array filter is
                // reduced to one NVarChar string by GetStringFromCheckBoxList. Location, org and
                // user always come from SecuritySession, never from the request body. The
                // procedure receives SubLocId as @rStoreLocationId, RoundId as @rSetupId and
                // VericalId as @rSubBusinessIds.
                var ds = await clConnObj.getDataSetAsync("[sMro].[pExaminationCustomSearch]", System.Data.CommandType.StoredProcedure,  new Microsoft.Data.SqlClient.SqlParameter[]{clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString()), clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, SubLocId.ToString() ), clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()), clConnObj.GetSqlParam("@rParticipantCode", System.Data.SqlDbType.NVarChar, EmpCode ?? ""), clConnObj.GetSqlParam("@rEmployeeName", System.Data.SqlDbType.NVarChar, EmpFName ?? "" ), clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, RoundId.ToString()), clConnObj.GetSqlParam("@rNationalId", System.Data.SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(NationalId)), clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.Int, RoundGroupId.ToString()), clConnObj.GetSqlParam("@rEmployeeCompanyIds", System.Data.SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(CompanyId)), clConnObj.GetSqlParam("@rParticipantSourceId", System.Data.SqlDbType.BigInt, EmpId.ToString()), clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.NVarChar, fromDt ), clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.NVarChar, toDt ), clConnObj.GetSqlParam("@rExaminationStatusId", System.Data.SqlDbType.Int, ExaminationStatusId.ToString()), clConnObj.GetSqlParam("@rExaminationTypeId", System.Data.SqlDbType.Int, ExaminationTypeId.ToString()), clConnObj.GetSqlParam("@rEmployeeTypeId", System.Data.SqlDbType.Int, EmployeeTypeId.ToString()), clConnObj.GetSqlParam("@rTargetGroupIds", System.Data.SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(TargetGroupId)), clConnObj.GetSqlParam("@rDepartmentIds", System.Data.SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(DepartmentId)), clConnObj.GetSqlParam("@rDesignationIds", System.Data.SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(DesignationId)), clConnObj.GetSqlParam("@rCompanyGroupIds", System.Data.SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(CompanyGroupId)), clConnObj.GetSqlParam("@rBusinessIds", System.Data.SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(BussinessId)), clConnObj.GetSqlParam("@rSubBusinessIds", System.Data.SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(VericalId)), clConnObj.GetSqlParam("@rIsBusinessWise", System.Data.SqlDbType.Bit, IsBussinessWise == true ? "1" : "0" ), clConnObj.GetSqlParam("@rDepartmentGroupIds", System.Data.SqlDbType.NVarChar, LordeFen.Core.Common.ControllHelper.GetStringFromCheckBoxList(DepartmentGroupId))});


                // Reached only after the query succeeds. It records the custom search screen id,
                // the action "Search", the portal resource group and the search operation. An
                // exception here also lands in the catch, so the client gets a failure even though
                // the query ran.
                await AuditHelper.CreateAuditActivityLog
                                 (SecuritySession.UserProfile.OrgId
                                 , SecuritySession.UserProfile.UserId
                                 , SecuritySession.UserProfile.SessionId
                                 , (int)LordeFen.Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.MRO.ExaminationCustomSearch
                                 , "Search"
                                 , 0
                                 , ""
                                 , (int)LordeFen.Core.Framework.BaseFrameworkBE.AuditResourceGroup.Portal
                                 , (int)LordeFen.Core.Framework.BaseFrameworkBE.AuditOperation.Search
                                 );

                // Only ds.Tables[0] is returned; any further result sets from the procedure are
                // ignored.
                return new JsonResult(new
                {
                    success = true,
                    data = clConnObj.DataTableToJSONArray(ds.Tables[0],false)
                });
            }
            catch (Exception ex)
            {
                // The full exception goes to the Serilog log, while the client gets only the fixed
                // message below and not the exception text.
                Log.Error(ex, ex.Message);
                return new JsonResult(new

                {
                    success = false,
                    message = "Error occurred during search."
                });
            }

        }




    }
}
