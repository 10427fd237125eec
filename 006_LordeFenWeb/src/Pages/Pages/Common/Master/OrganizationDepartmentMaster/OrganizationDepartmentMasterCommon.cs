/*
 * Holds the data work behind the department pages: the department-group dropdown, the referential
 * check, saving, and employee lookups. SaveDepartmentData picks insert or update from the entity's
 * Id and writes an audit entry. It then turns the database's integer result into a two-entry
 * dictionary that the Create page reads: "Id" is "1" for success or "2" for failure, and
 * "Tempvalue" holds the message. On success it also clears cached department dropdowns for the
 * user's organization. Every query is scoped to the organization in SecuritySession, and the
 * employee lookups also use the user's location and store location.
 */
using LazyCache;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Common.Master.OrganizationDepartmentMaster
{
    public class OrganizationDepartmentMasterCommon
    {
        readonly IOptions<ConnectionStrings> strConnectionString;
        public OrganizationDepartmentMasterCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Expression-bodied, so each access opens the way to a new clConn; the dropdown query
        /// below builds several of them.
        /// </summary>
        public clConn clConnObj => new clConn(strConnectionString);

        /// <summary>
        /// Synchronous: it blocks on the async query and returns the department groups of the
        /// user's organization as dropdown items.
        /// </summary>
        public List<SelectListItem> BindDropDownList()
        {
            bool IsObsoleteCheck = false;
            string sql = QueryStrings.GetDepartmentGroupDropdown;
            // The obsolete flag is sent as false, so the query is asked for groups that are not
            // marked obsolete.
            var ddvalue = clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                new SqlParameter[] {
                                     clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, IsObsoleteCheck.ToString())
                                       ,clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                }).Result;
            return ddvalue.ToList();
        }

        

        /// <summary>
        /// Asks the shared utility layer whether the given row of the department table is
        /// referenced elsewhere; the bool comes straight from CheckForReferalIntigrity.
        /// </summary>
        public async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            CommonUtilityDB commonUtilityDB = new CommonUtilityDB(strConnectionString);
            CommonUtility commonUtilityBE = new CommonUtility();
            bool result;
            commonUtilityBE.TableEnumValue = TableEnum.OrganizationDepartmentMaster;
           
            commonUtilityBE.IsScreenNameReturn = true;
            commonUtilityBE.TableRowId = Convert.ToInt32(tableRowId);
            result = await commonUtilityDB.CheckForReferalIntigrity(commonUtilityBE);
           
            return result;
        }

        /// <summary>
        /// An entity Id of 0 inserts and any other value updates the row named by DocumentId.
        /// OrganizationDepartmentMasterInfo_Old is only used to build the audit JSON and may be
        /// null.
        /// </summary>
        public async Task<IDictionary<string, string>> SaveDepartmentData(LordeFen.Core.Application.MasterBE.OrganizationDepartmentMaster OrganizationDepartmentMasterInfo, string DocumentId, LordeFen.Core.Application.MasterBE.OrganizationDepartmentMaster OrganizationDepartmentMasterInfo_Old)
        {
            IAppCache cache = new CachingService();
            OrganizationDepartmentMasterDB dbOrganizationDepartmentMaster = new OrganizationDepartmentMasterDB(strConnectionString);
            int IsUpdate = 0;
            int Result;
            // Insert path. For example, a new department has Id 0, so
            // InsertOrganizationDepartmentInfo runs and IsUpdate stays 0, which selects the
            // creation message later.
            if (OrganizationDepartmentMasterInfo.Id == 0)
            {
                Result = await dbOrganizationDepartmentMaster.InsertOrganizationDepartmentInfo(OrganizationDepartmentMasterInfo);
                // The audit entry is written right after the database call, whatever its result,
                // so failed saves are audited too.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.CommonScreenId.Master.OrganizationDepartmentMaster, "Create", 0, ControllHelper.GetJsonStringFromClass(OrganizationDepartmentMasterInfo_Old, OrganizationDepartmentMasterInfo), (int)LordeFen.Core.Framework.AuditBE.AuditLogDetail.detaildescription);
            }
            else
            {
                // On update the entity Id is overwritten from DocumentId; a non-numeric DocumentId
                // makes Convert.ToInt32 throw out of this method.
                OrganizationDepartmentMasterInfo.Id = Convert.ToInt32(DocumentId);
                Result = await dbOrganizationDepartmentMaster.UpdateOrganizationDepartmentInfo(OrganizationDepartmentMasterInfo);
                IsUpdate = 1;
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.CommonScreenId.Master.OrganizationDepartmentMaster, "Update", 0, ControllHelper.GetJsonStringFromClass(OrganizationDepartmentMasterInfo_Old, OrganizationDepartmentMasterInfo), (int)LordeFen.Core.Framework.AuditBE.AuditLogDetail.detaildescription);

            }

            // A positive result is success. It clears the organization-scoped dropdown caches for
            // department groups and departments, so the next load reads fresh data.
            if (Result > 0)
            {
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.LocationId.ToString() + "_LoadDropDownsDepartmentGroupMaster");
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadDepartmentMasterDropDownNg");
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadDepartmentByDepartmentGroupNg");
                if (IsUpdate == 0)
                {
                    return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0101") } };
                }
                else
                {
                    return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0102") } };
                }
            }
            else if (Result == -103)
            {
                return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Name Already Exists " } };
            }
            else if (Result == -102)
            {
                return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Code Already Exists " } };
            }
            else
            {
                // Any other result, including 0, is reported as a generic create or update failure
                // depending on which path ran.
                if (IsUpdate == 0)
                {
                    return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error in Creation" } };
                }
                else
                {
                    return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error in Updation" } };
                }
            }

        }
        /// <summary>
        /// Searches employees by first name within the user's organization and locations.
        /// </summary>
        public async Task<List<EmployeeSearch>> GetEmployeeList(string EmployeeName)
        {
            List<EmployeeSearch> EmployeeSearchListObject = new List<EmployeeSearch>();
            EmployeeSearch EmployeeSearchData = new EmployeeSearch();
            try
            {
                // Only an exact empty string skips the database and returns an empty list; a null
                // name still goes to the query.
                if (EmployeeName == string.Empty)
                {
                    EmployeeSearchData.EmployeeId = 0;
                    EmployeeSearchData.EmployeeCode = "";

                }
                else
                {
                    EmployeeSearchDB objEmployeeSearch = new EmployeeSearchDB(strConnectionString);

                    EmployeeSearchData.FirstName = EmployeeName;
                    EmployeeSearchData.OrgId = SecuritySession.UserProfile.OrgId;

                    EmployeeSearchData.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    EmployeeSearchData.EmployeeLocationId = SecuritySession.UserProfile.LocationId;
                    // Errors are logged and the list built so far, empty on failure, is returned
                    // rather than thrown.
                    EmployeeSearchListObject = await objEmployeeSearch.GetEmployeeDetails(EmployeeSearchData);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeSearchListObject;
        }
        /// <summary>
        /// Looks up one employee by code and returns the probe object filled from the first match.
        /// </summary>
        public async Task<EmployeeSearch> GetEmployeeDetail(string EmployeeCode)
        {
            List<EmployeeSearch> EmployeeSearchListObject = new List<EmployeeSearch>();
            EmployeeSearch EmployeeSearchData = new EmployeeSearch();
            try
            {
                if (EmployeeCode == string.Empty)
                {
                    EmployeeSearchData.EmployeeId = 0;
                    EmployeeSearchData.EmployeeCode = "";

                }
                else
                {
                    EmployeeSearchDB objEmployeeSearch = new EmployeeSearchDB(strConnectionString);
                    EmployeeSearchData.EmployeeCode = EmployeeCode;
                    EmployeeSearchData.OrgId = SecuritySession.UserProfile.OrgId;
                    EmployeeSearchData.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    EmployeeSearchData.EmployeeLocationId = SecuritySession.UserProfile.LocationId;
                    EmployeeSearchListObject = await objEmployeeSearch.GetEmployeeDetails(EmployeeSearchData);
                    // Only the first row is used when several match; its Id is copied into
                    // EmployeeId.
                    if (EmployeeSearchListObject != null && EmployeeSearchListObject.Count > 0)
                    {
                        EmployeeSearchData.EmployeeCode = EmployeeSearchListObject[0].EmployeeCode;
                        EmployeeSearchData.EmployeeName = EmployeeSearchListObject[0].EmployeeName;
                        EmployeeSearchData.EmployeeId = EmployeeSearchListObject[0].Id;
                        EmployeeSearchData.ParticipantSourceTypeId = EmployeeSearchListObject[0].ParticipantSourceTypeId;
                        EmployeeSearchData.DepartmentName = EmployeeSearchListObject[0].DepartmentName;
                    }
                    else
                    {
                        // With no match the code is blanked, so callers can tell "not found" by an
                        // empty EmployeeCode.
                        EmployeeSearchData.EmployeeCode = "";
                    }
                }
            }
            catch (Exception ex)
            {
                // On an exception the partly filled probe object is still returned.
                Log.Error(ex, ex.Message);
            }
            return EmployeeSearchData;
        }
    }
}
