/*
 * Serves the report criteria page's dropdown lookups as POST handlers that return JSON. Each
 * handler parses the posted object as JSON and checks that a key value is positive. It then runs a
 * query through clConnObj, maps the rows to SelectListItem and returns them. If the check fails,
 * or the query throws (which is logged), it returns an empty JSON string instead. Sectors are
 * queried by Business with text SQL, and companies by Business and ExamYear through a stored
 * procedure.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Portal;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.DiagnosisReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {        
        #region GetSectorList
        public async Task<JsonResult> OnPostGetSectorListAsync(object Obj)
        {
            // Parsed before the try block, so a body that is not valid JSON throws out of this
            // handler instead of reaching the catch below.
            dynamic jsonObj = JObject.Parse(Obj.ToString());

            try
            {
                // Business is used as the sector id, and a value of 0 or below skips the query and
                // yields an empty string.
                if (jsonObj.Business > 0)
                {
                    string sqlQuery = clstblSectorlib.uspGetSectorList_SQL;

                    // Parameter values are passed as strings via ToString, so the bit flag goes in
                    // as "False".
                    var SectorsCriteria = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlQuery, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, jsonObj.Business.ToString()));
                                                            
                    return new JsonResult(SectorsCriteria);
                }

                else
                {
                    return new JsonResult("");
                }              
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                return new JsonResult("");
            }
        }
        #endregion GetSectorList

        #region GetCompanyList
        public async Task<JsonResult> OnPostGetCompanyListAsync(object Obj)
        {
            try
            {
                dynamic jsonObj = JObject.Parse(Obj.ToString());

                // Only ExamYear is checked here, but Business is still passed, typed as BigInt
                // rather than the Int used in the sector query.
                if (jsonObj.ExamYear > 0)
                {
                    string sqlInputCompanyList = clstblCompanylib.uspGetCompanyListForDiagReport_SQL;
                    var sqlCoParameter = new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rSectorId", SqlDbType.BigInt, jsonObj.Business.ToString()),
                        clConnObj.GetSqlParam("@rExamYear", SqlDbType.SmallInt, jsonObj.ExamYear.ToString())
                    };

                    List<SelectListItem> CompanyListData = (await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlInputCompanyList, CommandType.StoredProcedure, sqlCoParameter)).ToList();

                    return new JsonResult(CompanyListData);
                }

                else
                {
                    return new JsonResult("");
                }              
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                return new JsonResult("");
            }
        }
        #endregion GetCompanyList
    }
}
