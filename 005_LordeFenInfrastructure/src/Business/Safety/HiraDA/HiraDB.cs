/*
 * Reads and writes hazard statement records (HIRA) in SQL Server: dropdown lookups, filtered
 * statement lists, control measures, tags and attached documents, plus soft deletes. Most methods
 * pick the organisation, location or user from SecuritySession.UserProfile when a profile exists
 * and fall back to the caller's arguments otherwise, so the same code serves both a logged-in
 * request and a call with no session profile. All database work goes through clConn instances
 * built from the injected connection strings. The two classification lookups go through LazyCache
 * keyed by organisation. Apart from GetEmployeeDetails, which rethrows, failures are logged with
 * Serilog and turned into null, 0 or -1.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.HiraBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using System.Data;
using LordeFen.SessionHelper;
using LazyCache;
using LazyCache.Providers;

namespace LordeFen.Infrastructure.Business.Safety.HiraDA
{
    /// <summary>
    /// The only instance state is the options object; user, organisation and location are resolved
    /// again on every call from SecuritySession or the arguments.
    /// </summary>
    public class HiraDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public HiraDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read builds a new clConn, so a single statement that calls ClConn several times,
        /// such as a query plus its GetSqlParam calls, works on separate instances that share only
        /// the connection options.
        /// </summary>
        public clConn ClConn
        {
            get { return new clConn(strConnectionString); }
        }

        public async Task<List<SelectListItem>> GetHiraClassificationList(int? cOrgId)
        {
            string q;
            // Results are stored under a key built from the organisation id, so a later call with
            // the same key returns the stored list without querying. Rows added or made obsolete
            // in the master table may not appear until that entry is gone.
            IAppCache cache = new CachingService();

            try
            {
                // A session profile always wins over cOrgId. When both are missing, OrgId is null
                // and ToString gives an empty string, so the cache key becomes just the suffix.
                int? OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;

                q = "select Id as Value,Title as Text from sSafety.tHiraClassificationsMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";

                // GetOrAddAsync runs the factory only when the key is absent. The cached value is
                // the full list for the organisation, and ToList copies it for the caller.
                return (await cache.GetOrAddAsync(OrgId.ToString() + "_GetClassificationmasterDropDownList", async () => await ClConn.ExecuteSQLAsync<SelectListItem>(q, CommandType.Text, ClConn.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Int, "0"), ClConn.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString())))).ToList();
            }
            catch (Exception ex)
            {
                // Returning null rather than an empty list lets callers tell a failed lookup from
                // an organisation with no classifications.
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }

        public async Task<List<SelectListItem>> GetHiraSubClassificationList(string ClassificationId, int? cOrgId)
        {
            IAppCache cache = new CachingService();

            // Split runs here, outside the try, so a null ClassificationId throws straight to the
            // caller. The int.Parse inside Select is deferred and runs only while the Where below
            // enumerates, inside the try. A value such as "3,x" is therefore caught and logged and
            // yields null, but only when the cached list has at least one row to test.
            IEnumerable<int> ids = ClassificationId.Split(',').Select(str => int.Parse(str));
            int? OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;

            try
            {
                string q = "select Id as Value,Title as Text,ClassificationId from sSafety.tHiraSubClassificationsMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";
                // The cache holds every sub-classification of the organisation, and filtering by
                // classification happens in memory afterwards, so one cache entry serves any
                // selection. Example: ClassificationId "3,5" keeps rows whose ClassificationId is
                // 3 or 5 and maps each to a SelectListItem with its Value as a string.
                return (await cache.GetOrAddAsync(OrgId.ToString() + "_GetHiraSubClassificationList", async () => await ClConn.ExecuteSQLAsync<GetSelectList>(q, CommandType.Text, ClConn.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Int, "0"), ClConn.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString() )))).Where(rec => ids.Contains(rec.ClassificationId)).Select(m => new SelectListItem
                {
                    Text = m.Text,
                    Value = m.Value.ToString()
                }).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }

        public async Task<List<SelectListItem>> GetHiraSubClassificationRecommendationList(string ClassificationId)
        {
            try
            {
                // Each comma-separated item goes through int.Parse and is joined back, so only
                // integers reach the IN list. For example, "4,7" becomes "in (4,7)". An empty
                // string splits into one empty item, int.Parse throws, and the method returns
                // null.
                string q = "select Id as Value, Title as Text from [sSafety].[tHiraSubClassificationsRecommendation] where SubClassificationId in (" + String.Join(",", ClassificationId.Split(',').Select(str => int.Parse(str))) + ")";
                return (await ClConn.ExecuteSQLAsync<SelectListItem>(q, CommandType.Text)).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }
        
        /// <summary>
        /// Unlike the other readers, this one reads SecuritySession.UserProfile.OrgId with no
        /// fallback, so a missing profile raises an exception. The exception propagates to the
        /// caller, as every other exception here does.
        /// </summary>
        public async Task<DataSet> GetEmployeeDetails(string EmployeeCode)
        {
            DataSet ds = new DataSet();
            try
            {
                // The stored procedure's result sets come back whole in the DataSet; the employee
                // code is passed as NVarChar exactly as given.
                ds = await ClConn.getDataSetAsync("[sSafety].[pEmployeeDetails]", CommandType.StoredProcedure, ClConn.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId), ClConn.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, EmployeeCode));
            }
            catch (Exception) { throw; }

            return ds;
        }

        public async Task<List<SelectListItem>> GetEmployeesList(int? cOrgId, int? cStoreLocationId)
        {
            try
            {
                // Organisation and location are taken from the profile together, or both from the
                // arguments when there is no profile.
                int? OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                int? LocationId = SecuritySession.UserProfile == null ? cStoreLocationId : SecuritySession.UserProfile.LocationId;

                // The left join is filtered on JD.EmployeeLocationId in WHERE, so employees with
                // no job detail row at that location are excluded. The list shows the employee
                // code as text but is sorted by first name.
                string q = "select EM.Id as Value, EM.Code  as Text from sHrm.tEmployeeMaster EM left join sHrm.tEmployeeJobDetail JD on EM.Id = JD.EmployeeId where EM.StatusId = 7 and EM.IsObsolete = @rIsObsolete and JD.EmployeeLocationId = @rLocationId order by EM.FirstName";
                return (await ClConn.ExecuteSQLAsync<SelectListItem>(q, CommandType.Text, ClConn.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString()), ClConn.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, LocationId.ToString()), ClConn.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Int, "0"))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }

        public async Task<List<SelectListItem>> GetDepartmentList(int? cOrgId)
        {
            try
            {
                int? OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;

                string q = "select Id as Value,Title as Text from sCommon.tOrganizationDepartmentMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";
                return (await ClConn.ExecuteSQLAsync<SelectListItem>(q, CommandType.Text, ClConn.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString()), ClConn.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Int, "0"))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// All filter values come from the hiraHazardStatement argument except store location and
        /// organisation, which are resolved from the session first.
        /// </summary>
        public async Task<List<HiraHazardStatement>> GetHiraHazardStatementList(HiraHazardStatement hiraHazardStatement, int? cStoreLocationId, int? cOrgId)
        {
            try
            {
                int? StoreLocationId = SecuritySession.UserProfile == null ? cStoreLocationId : SecuritySession.UserProfile.StoreLocationId;
                int? OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;

                var result = (await ClConn.ExecuteSQLAsync<HiraHazardStatement>("sSafety.pHiraStatementGet",
                        CommandType.StoredProcedure,
                        ClConn.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, StoreLocationId.ToString()),
                        ClConn.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString()),
                        ClConn.GetSqlParam("@rId", System.Data.SqlDbType.Int, hiraHazardStatement.Id.ToString()),
                        ClConn.GetSqlParam("@rReferenceId", System.Data.SqlDbType.Int, hiraHazardStatement.ReferenceId.ToString()),
                        ClConn.GetSqlParam("@rClassificationId", System.Data.SqlDbType.Int, hiraHazardStatement.ClassificationId.ToString()),
                        ClConn.GetSqlParam("@rSubClassificationId", System.Data.SqlDbType.Int, hiraHazardStatement.SubClassificationId.ToString()),
                        ClConn.GetSqlParam("@rFromDate", System.Data.SqlDbType.DateTime, hiraHazardStatement.FromDate.ToString("yyyy-MM-dd")),
                        ClConn.GetSqlParam("@rToDate", System.Data.SqlDbType.DateTime, hiraHazardStatement.ToDate.ToString("yyyy-MM-dd")),
                        ClConn.GetSqlParam("@rDepartment", System.Data.SqlDbType.Int, hiraHazardStatement.Department.ToString())
                    )).ToList();

                return result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// All three ids are passed straight to the procedure, which decides how they combine to
        /// filter the measures.
        /// </summary>
        public async Task<List<HiraControlMeasures>> GetHiraControlMeasures(int id, int hiraHazardId, int measureTypeId)
        {
            try
            {
                var result = (await ClConn.ExecuteSQLAsync<HiraControlMeasures>("sSafety.pHiraControlMeasuresGet",
                        CommandType.StoredProcedure,
                        ClConn.GetSqlParam("@rId", System.Data.SqlDbType.Int, id.ToString()),
                        ClConn.GetSqlParam("@rHiraHazardId", System.Data.SqlDbType.Int, hiraHazardId.ToString()),
                        ClConn.GetSqlParam("@rMeasureTypeId", System.Data.SqlDbType.Int, measureTypeId.ToString())
                    )).ToList();

                return result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }

        public async Task<List<Tag>> GetHiraTags(int id)
        {
            try
            {
                var result = (await ClConn.ExecuteSQLAsync<Tag>("sSafety.pHiraTagGet",
                        CommandType.StoredProcedure,
                        ClConn.GetSqlParam("@rHiraHazardId", System.Data.SqlDbType.Int, id.ToString())
                    )).ToList();

                return result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns the procedure's scalar converted to int, or 0 after any failure. A null
        /// HazardDescription or other string field makes its ToString call throw, which also ends
        /// in 0.
        /// </summary>
        public async Task<int> HiraHazardStatementSave(HiraHazardStatement hiraHazardStatement, int? cStoreLocationId, int cOrgId, long? cUserId)
        {
            try
            {
                int? StoreLocationId = SecuritySession.UserProfile == null ? cStoreLocationId : SecuritySession.UserProfile.StoreLocationId;
                // OrgId is non-nullable here, so without a profile the caller must supply a real
                // organisation id.
                int OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                long? UserId = SecuritySession.UserProfile == null ? cUserId : SecuritySession.UserProfile.UserId;

                var result = Convert.ToInt32(await ClConn.ExecuteSQLScalarAsync("sSafety.pHiraStatementSave", CommandType.StoredProcedure,
                        ClConn.GetSqlParam("@rId", System.Data.SqlDbType.Int, hiraHazardStatement.Id.ToString()),
                        ClConn.GetSqlParam("@rHazardDescription", System.Data.SqlDbType.NVarChar, hiraHazardStatement.HazardDescription.ToString()),
                        ClConn.GetSqlParam("@rHazardRisk", System.Data.SqlDbType.NVarChar, hiraHazardStatement.HazardRisk.ToString()),
                        ClConn.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, hiraHazardStatement.LocationId.ToString()),
                        ClConn.GetSqlParam("@rReferenceId", System.Data.SqlDbType.Int, hiraHazardStatement.ReferenceId.ToString()),
                        ClConn.GetSqlParam("@rReviewFrequency", System.Data.SqlDbType.Int, hiraHazardStatement.ReviewFrequency.ToString()),
                        ClConn.GetSqlParam("@rRiskRatingX", System.Data.SqlDbType.Int, hiraHazardStatement.RiskRatingX.ToString()),
                        ClConn.GetSqlParam("@rRiskRatingY", System.Data.SqlDbType.Int, hiraHazardStatement.RiskRatingY.ToString()),
                        ClConn.GetSqlParam("@rResidualRiskRatingX", System.Data.SqlDbType.Int, hiraHazardStatement.ResidualRiskRatingX.ToString()),
                        ClConn.GetSqlParam("@rResidualRiskRatingY", System.Data.SqlDbType.Int, hiraHazardStatement.ResidualRiskRatingY.ToString()),
                        ClConn.GetSqlParam("@rRiskSource", System.Data.SqlDbType.NVarChar, hiraHazardStatement.RiskSource.ToString()),
                        ClConn.GetSqlParam("@rRiskImpact", System.Data.SqlDbType.NVarChar, hiraHazardStatement.RiskImpact.ToString()),
                        ClConn.GetSqlParam("@rSubClassificationIds", System.Data.SqlDbType.NVarChar, hiraHazardStatement.SubClassificationIdList.ToString()),
                        ClConn.GetSqlParam("@rAssessedByIds", System.Data.SqlDbType.NVarChar, hiraHazardStatement.AssessedByIds.ToString()),
                        ClConn.GetSqlParam("@rReviewedByIds", System.Data.SqlDbType.NVarChar, hiraHazardStatement.ReviewedByIds.ToString()),
                        ClConn.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString()),
                        ClConn.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, StoreLocationId.ToString()),
                        ClConn.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, hiraHazardStatement.IsObsolete.ToString()),
                        ClConn.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, UserId.ToString()),
                        ClConn.GetSqlParam("@rWhoHarmed", System.Data.SqlDbType.NVarChar, hiraHazardStatement.WhoHarmed.ToString()),
                        ClConn.GetSqlParam("@rStatus", System.Data.SqlDbType.SmallInt, hiraHazardStatement.Status.ToString()),
                        ClConn.GetSqlParam("@rEmergency", System.Data.SqlDbType.SmallInt, hiraHazardStatement.Emergency.ToString()),
                        ClConn.GetSqlParam("@rDepartment", System.Data.SqlDbType.SmallInt, hiraHazardStatement.Department.ToString()),
                        ClConn.GetSqlParam("@rReviewDate", System.Data.SqlDbType.DateTime, hiraHazardStatement.ReviewDate.ToString("yyyy-MM-dd"))
                    ));

                return result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// The procedure is called once per measure, and only the last call's scalar is returned.
        /// An empty list leaves result as "", so Convert.ToInt32 throws a FormatException that is
        /// caught and logged, and the method returns 0. The first failing measure stops the loop
        /// and also yields 0.
        /// </summary>
        public async Task<int> HiraControlMeasuresSave(List<HiraControlMeasures> hiraControlMeasures, long? cUserId)
        {
            try
            {
                string result = "";
                long? UserId = SecuritySession.UserProfile == null ? cUserId : SecuritySession.UserProfile.UserId;
                foreach (var data in hiraControlMeasures)
                {
                    // Items flagged IsNew are sent with id 0 whatever Id they carry, so a
                    // client-side temporary id never reaches the procedure.
                    int id = data.IsNew == true ? 0 : data.Id;
                    // Several responsible employees become one comma-separated string, for example
                    // [5, 9] becomes "5,9". A null collection is sent as an empty string.
                    string ResponsibleEmployeeId = data.ResponsibleEmployeeId != null ? String.Join(',', data.ResponsibleEmployeeId.ToList()) : "";
                    result = await ClConn.ExecuteSQLScalarAsync("sSafety.pHiraControlMeasuresSave", CommandType.StoredProcedure,
                        ClConn.GetSqlParam("@rId", System.Data.SqlDbType.Int, id.ToString()),
                        ClConn.GetSqlParam("@rHiraHazardId", System.Data.SqlDbType.Int, data.HiraHazardId.ToString()),
                        ClConn.GetSqlParam("@rControlMeasureType", System.Data.SqlDbType.NVarChar, data.ControlMeasureType.ToString()),
                        ClConn.GetSqlParam("@rType", System.Data.SqlDbType.Int, data.ControlType.ToString()),
                        ClConn.GetSqlParam("@rControlDescription", System.Data.SqlDbType.NVarChar, data.ControlDescription.ToString()),
                        ClConn.GetSqlParam("@rResponsibleEmployeeIds", System.Data.SqlDbType.NVarChar, ResponsibleEmployeeId),
                        ClConn.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, data.IsObsolete.ToString()),
                        ClConn.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, UserId.ToString()),
                        ClConn.GetSqlParam("@rActionDate", System.Data.SqlDbType.NVarChar, data.ActionDate != null ? data.ActionDate.ToString() : "1900/01/01")
                    );
                }
                return Convert.ToInt32(result);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// Follows the same per-item loop as HiraControlMeasuresSave, with the same last-scalar
        /// result and the same 0 for an empty list or any failure.
        /// </summary>
        public async Task<int> HiraTagsSave(List<Tag> tags, long? cUserId)
        {
            try
            {
                string result = "";
                long? UserId = SecuritySession.UserProfile == null ? cUserId : SecuritySession.UserProfile.UserId;
                foreach (var data in tags)
                {
                    int id = data.IsNew == true ? 0 : data.Id;
                    result = await ClConn.ExecuteSQLScalarAsync("sSafety.pHiraTagSave", CommandType.StoredProcedure,
                        ClConn.GetSqlParam("@rId", System.Data.SqlDbType.Int, id.ToString()),
                        ClConn.GetSqlParam("@rHiraHazardId", System.Data.SqlDbType.Int, data.HiraHazardId.ToString()),
                        ClConn.GetSqlParam("@rTagName", System.Data.SqlDbType.NVarChar, data.TagName.ToString()),
                        ClConn.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, data.IsObsolete.ToString()),
                        ClConn.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, UserId.ToString())
                    );
                }
                return Convert.ToInt32(result);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// New documents are always saved with IsObsolete false. Failure returns -1, which lets
        /// callers tell it apart from a scalar of 0.
        /// </summary>
        public async Task<int> HiraDocumentSave(string fileName, int hiraHazardId, int configurationTypeId, long UserId)
        {
            try
            {
                return Convert.ToInt32(await ClConn.ExecuteSQLScalarAsync("[sSafety].[pHiraDOcumentSave]", CommandType.StoredProcedure,
                    ClConn.GetSqlParam("@rHiraHazardId", System.Data.SqlDbType.Int, hiraHazardId.ToString()),
                    ClConn.GetSqlParam("@rFileName", System.Data.SqlDbType.VarChar, fileName),
                    ClConn.GetSqlParam("@rTypeId", System.Data.SqlDbType.Int, configurationTypeId.ToString()),
                    ClConn.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, UserId.ToString()),
                    ClConn.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString())));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return Convert.ToInt32(-1);
            }
        }

        public async Task<string> GetHiraDocuments(int hiraHazardId, int? cOrgId)
        {
            try
            {
                int? OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                // The upload configuration value selects the attachment source code sent to the
                // procedure. "Local Drive" maps to 1, "Different Drive" to 2, and any other value,
                // including unexpected spellings, to 3.
                string ConfVal = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                // Read and delete rights for the Hira task belong to the current user. Both are
                // passed down so the procedure can shape its output around them.
                bool rPermission = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Incident.Hira, Core.Framework.BaseFrameworkBE.PermissionType.CanRead);
                bool dPermission = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Incident.Hira, Core.Framework.BaseFrameworkBE.PermissionType.CanDelete);
                string AttachmentSource;
                if (ConfVal == "Local Drive")
                {
                    AttachmentSource = "1";
                }
                else if (ConfVal == "Different Drive")
                {
                    AttachmentSource = "2";
                }
                else
                {
                    AttachmentSource = "3";
                }

                // The procedure's scalar string is returned unchanged, and null means a failure
                // was logged.
                return await ClConn.ExecuteSQLScalarAsync("sSafety.pHiraDocumentsGet", CommandType.StoredProcedure,
                    ClConn.GetSqlParam("@rHiraHazardId", System.Data.SqlDbType.Int, hiraHazardId.ToString()),
                    ClConn.GetSqlParam("@rReadPermission", System.Data.SqlDbType.Bit, rPermission.ToString()),
                    ClConn.GetSqlParam("@rDeletePermission", System.Data.SqlDbType.Bit, dPermission.ToString()),
                    ClConn.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString()),
                    ClConn.GetSqlParam("@rConfVal", System.Data.SqlDbType.Int, AttachmentSource.ToString()));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }

        public async Task<int> DeleteHiraDocument(int docId)
        {
            try
            {
                // This is a soft delete: the row stays and is only marked obsolete. The trailing
                // "select 1" makes the scalar 1 even when no row has that Id, so 1 confirms that
                // the statement ran, not that a row matched.
                string q = "Update sSafety.tHiraHazardDocuments set IsObsolete = 1 where Id = @rId select 1";
                return Convert.ToInt32(await ClConn.ExecuteSQLScalarAsync(q, CommandType.Text,
                    ClConn.GetSqlParam("@rId", System.Data.SqlDbType.Int, docId.ToString())));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return -1;
            }
        }

        public async Task<int> DeleteControlMeasureEmployee(List<long> deleteEmployees, int id)
        {
            try
            {
                // @rId is added first, then one BigInt parameter per employee, so ids never enter
                // the SQL text itself.
                List<SqlParameter> sqlParams = new List<SqlParameter> { ClConn.GetSqlParam("@rId", System.Data.SqlDbType.Int, id.ToString()) };
                List<string> employeeParamNames = new List<string>();
                for (int i = 0; i < deleteEmployees.Count; i++)
                {
                    // Names are numbered by position. For example, [12, 40] gives
                    // @rDeleteEmployee0 and @rDeleteEmployee1, with values 12 and 40.
                    employeeParamNames.Add("@rDeleteEmployee" + i);
                    sqlParams.Add(ClConn.GetSqlParam("@rDeleteEmployee" + i, System.Data.SqlDbType.BigInt, deleteEmployees[i].ToString()));
                }
                // With no employees the list becomes "in (NULL)". A comparison with NULL is never
                // true in SQL, so no rows change and the statement still returns 1.
                string q = "update sSafety.tControlMeasureResponsible set IsObsolete = 1 WHERE ControlMeasureId = @rId and ResponsibleEmployeeId in (" + (employeeParamNames.Count > 0 ? String.Join(",", employeeParamNames) : "NULL") + ") select 1";
                return Convert.ToInt32(await ClConn.ExecuteSQLScalarAsync(q, CommandType.Text, sqlParams.ToArray()));
            }
            catch (Exception ex)
            {
                // A return of -1 marks a failure here, as in the other delete and the document
                // save.
                Serilog.Log.Error(ex, ex.Message);
                return -1;
            }
        }
    }
}
