/*
 * Reads document search criteria from a JSON string, runs a stored procedure for matching
 * documents and returns them as JSON. It checks the current user's read and delete-document
 * permissions for document search and maps the page's UploadConfiguration text to a number. Both
 * are passed to the procedure along with the criteria and the session's organisation and user ids.
 * The first result table is returned with that configuration number, and when Common.CheckDsIsNull
 * returns true an audit activity entry is recorded first. Any exception is logged and answered
 * with an empty JSON string instead of the usual object.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;


namespace LordeFen.Web.Pages.Pages.clinicalinformation.MRO.DocumentSearch
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Razor Pages maps this to a GET request whose handler name is DocIdNameslist. Obj must be
        /// a JSON object with the keys code, Name, DocName, setup, DepartmentId, RoundGroup, etyp,
        /// storelocationid and CodeLike. A missing key fails at its .Value access, and text that is
        /// not a number fails in Convert.ToInt32; both end in the catch block.
        /// </summary>
        public async Task<JsonResult> OnGetDocIdNameslist(string Obj)
        {

            try
            {
                dynamic oJsonObject = JObject.Parse(Obj.ToString());
                // Every '?' in the code is turned into a backslash before the search, so "A?B" is
                // sent as "A\B".
                string code = Convert.ToString(oJsonObject.code.Value).Replace("?", "\\");
                string Name = Convert.ToString(oJsonObject.Name.Value);
                string docName= Convert.ToString(oJsonObject.DocName.Value);
                int setupid = Convert.ToInt32(oJsonObject.setup.Value);
                int departmentid = Convert.ToInt32(oJsonObject.DepartmentId.Value);
                int roundgroup = Convert.ToInt32(oJsonObject.RoundGroup.Value);
                int etypid= Convert.ToInt32(oJsonObject.etyp.Value);
                int storelocation = Convert.ToInt32(oJsonObject.storelocationid.Value);
             
                string CodeLike= Convert.ToString(oJsonObject.CodeLike.Value);

                // FromDate and ToDate are optional: a missing or empty value becomes 1 January
                // 1900, which is later sent to the procedure as "1900-01-01".
                DateTime Fromdate = (oJsonObject.FromDate != null && !string.IsNullOrEmpty(oJsonObject.FromDate.ToString())) ? Convert.ToDateTime(oJsonObject.FromDate.Value):new DateTime(1900, 01, 01);
                DateTime Todate = (oJsonObject.ToDate != null && !string.IsNullOrEmpty(oJsonObject.ToDate.ToString())) ? Convert.ToDateTime(oJsonObject.ToDate.Value) : new DateTime(1900, 01, 01);

                // The permission results go to the procedure as bit parameters, written as the
                // strings "True" or "False".
                bool HasRead = SecurityHelper.IsTaskPermissionAllowed(TaskId.MRO.DocumentSearch, PermissionType.Read);
                bool HasDel = SecurityHelper.IsTaskPermissionAllowed(TaskId.MRO.DocumentSearch, PermissionType.DeleteDocument);


                // Empty text and "Local Drive" both give 0, "Different Drive" gives 1, and any
                // other text gives 2, so "Cloud" would give 2. The comparisons are exact and
                // case-sensitive.
                int UploadConfiguration= 0;
                if (string.IsNullOrEmpty(this.UploadConfiguration))
                {
                    UploadConfiguration = 0;
                }
                else if (this.UploadConfiguration == "Local Drive")
                {
                    UploadConfiguration = 0;
                }
                else if (this.UploadConfiguration == "Different Drive")
                {
                    UploadConfiguration = 1;
                }
                else
                {
                    UploadConfiguration = 2;
                }
                    

                // All values are passed as strings and typed by the SqlDbType given. Each date
                // goes in as yyyy-MM-dd, so 5 March 2024 becomes "2024-03-05".
                DataSet dsAppl = await clConnObj.getDataSetAsync("prc_getDocuments_newsearchNewDocumentSearch", CommandType.StoredProcedure,
                                                    clConnObj.GetSqlParam("@maintypeid", SqlDbType.Int, 4, Convert.ToString(etypid)),
                                                    clConnObj.GetSqlParam("@setupid", SqlDbType.Int, 4, Convert.ToString(setupid)),
                                                    clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, Convert.ToString(code)),
                                                    clConnObj.GetSqlParam("@Name", SqlDbType.VarChar, 300, Convert.ToString(Name)),
                                                    clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, Convert.ToString(SecuritySession.UserProfile.OrgId)),
                                                    clConnObj.GetSqlParam("@ruserid", SqlDbType.BigInt, Convert.ToString(SecuritySession.UserProfile.UserId)),
                                                    clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, Convert.ToString(HasRead)),
                                                    clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, Convert.ToString(HasDel)),
                                                    clConnObj.GetSqlParam("@DocName", SqlDbType.VarChar, 300, Convert.ToString(docName)),
                                                    clConnObj.GetSqlParam("@rConfigurationValue", SqlDbType.Int, Convert.ToString(UploadConfiguration)),
                                                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, Convert.ToString(departmentid)),
                                                    clConnObj.GetSqlParam("@RoundGroup", SqlDbType.Int, Convert.ToString(roundgroup)),
                                                    clConnObj.GetSqlParam("@StoreLocationId", SqlDbType.Int, 300, Convert.ToString(storelocation)),
                                                    clConnObj.GetSqlParam("@codelike", SqlDbType.VarChar, 300, Convert.ToString(CodeLike)),
                                                    clConnObj.GetSqlParam("@FromDate", SqlDbType.Date, Convert.ToString(Fromdate== new DateTime(1900, 01, 01)? "1900-01-01":Fromdate.ToString("yyyy-MM-dd"))),
                                                    clConnObj.GetSqlParam("@ToDate", SqlDbType.Date, Convert.ToString(Todate== new DateTime(1900, 01, 01) ? "1900-01-01" : Todate.ToString("yyyy-MM-dd"))));
                                                    
                

                if (LordeFen.Core.Common.Common.CheckDsIsNull(dsAppl))
                {
                    // The audit call uses the session's organisation, user and session ids plus
                    // the document search task id; the remaining arguments are fixed values.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.MRO.DocumentSearch,
                    "Search", 0, "", 3, 2023);
                }

                // Only the first table of the result set is serialised, and it is returned under
                // Data next to the numeric UploadConfiguration.
                var configStatus = new { Data = clConnObj.DataTableToJSONArray(dsAppl.Tables[0], false), UploadConfiguration };

                return new JsonResult(configStatus);
                
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On failure the client gets an empty string, not an object with Data and
                // UploadConfiguration, so callers must handle both shapes.
                var tableresult = "";
                return new JsonResult(tableresult);
            }
        }
        
    }
}
