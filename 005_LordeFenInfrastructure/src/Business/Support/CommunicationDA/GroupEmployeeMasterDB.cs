/*
 * Manages employee groups: saving a group header, saving its membership sources as one XML batch,
 * listing and loading groups, checking whether a group is referenced, and deleting it. Each
 * database call goes through a new clConn taken from the clConnObj property, and every statement
 * is a stored procedure. Loading one group takes two reads in order, first the header by id and
 * then its source rows, which are attached to GroupEmployeeSourceList. Most methods log an error
 * and rethrow it, but DeleteGroupEmployeeMaster logs it and returns 0.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.CommunicationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using LordeFen.Infrastructure.Component.Alert.AlertProcessor;
using LordeFen.Infrastructure.Framework.UtilityDA;
using Serilog;
using Serilog.Context;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.CommunicationDA
{
    public class GroupEmployeeMasterDB
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// These settings go to AlertNotification. The second AppSettings object, Options, is kept
        /// separately and is the one given to SendAlertRecipient.
        /// </summary>
        private readonly IOptions<AppSettings> appSettingsProperties;
        public IConfiguration Configuration { get; }
        public IOptions<AppSettings> Options { get; }
        private clConn clConnObj { get { return new clConn(_strConnectionString); } }        
        /// <summary>
        /// SMSHelperObject and AlertNotificationClient each construct a new AlertNotification on
        /// every read, from the same three settings objects.
        /// </summary>
        public AlertNotification SMSHelperObject { get { return new AlertNotification(_strConnectionString, Configuration, appSettingsProperties); } }
        private AlertNotification AlertNotificationClient { get { return new AlertNotification(_strConnectionString, Configuration, appSettingsProperties); } }
        private Core.Helper helperObj { get { return new Core.Helper(_strConnectionString); } }
        /// <summary>
        /// The two AppSettings arguments are stored in different members, so whether they are the
        /// same instance depends on the caller.
        /// </summary>
        public GroupEmployeeMasterDB(IOptions<ConnectionStrings> strConnectionString, IOptions<AppSettings> _appSettingsProperties, IOptions<AppSettings> options, IConfiguration configuration)
        {
            Configuration = configuration;
            _strConnectionString = strConnectionString;
            appSettingsProperties = _appSettingsProperties;
            Options = options;
        }
        /// <summary>
        /// Creates a new SendAlertRecipient on every read, using Options instead of
        /// appSettingsProperties.
        /// </summary>
        public SendAlertRecipient _sendAlertRecipient { get { return new SendAlertRecipient(_strConnectionString, Options); } }
        /// <summary>
        /// Adds or updates a group. A null Code or Title is sent as an empty string, numeric and
        /// bit values are sent as their string forms, and the procedure's scalar is returned as an
        /// int, with null becoming 0.
        /// </summary>
        public async Task<int> CreateorUpdateGroupEmployeeMaster(GroupEmployeeMaster GroupEmployeeMasterObj)
        {
            int statusCode = 0;
            string sql = "[sHrm].[pGroupEmployeeMasterAddOrUpdate]";
            try
            {
                statusCode = Convert.ToInt32(
                    await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, GroupEmployeeMasterObj.Id.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, GroupEmployeeMasterObj.Code ?? ""),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, GroupEmployeeMasterObj.Title ?? ""),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, GroupEmployeeMasterObj.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, GroupEmployeeMasterObj.UserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, GroupEmployeeMasterObj.OrgId.ToString()))
                      );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return statusCode;
        }
        /// <summary>
        /// Serializes every source in the list into one AssignmentSources XML document and sends it
        /// in a single procedure call, so the whole set is written in one round trip. For example,
        /// one item with Id 0 and GroupEmployeeMasterId 7 yields
        /// &lt;AssignmentSources&gt;&lt;AssignmentSource Id = '0' GroupEmployeeMasterId = '7' ...
        /// /&gt;&lt;/AssignmentSources&gt;.
        /// </summary>
        public async Task<int> CreateorUpdateGroupEmployeeMasterAssignmentSource(List<GroupEmployeetSource> GroupEmployeetSourceListObj, string Title, short Orgid)
        {
            int statusCode = 0;
            string sp = "[sHrm].[pCGroupEmployeeMasterDetailsAssignmentSourceAddOrUpdate]";
            try
            {
                StringBuilder MasterXml = new StringBuilder();
                MasterXml.Append("<AssignmentSources>");
                foreach (var item in GroupEmployeetSourceListObj)
                {
                    // Spaces around the equals sign are allowed in XML attribute syntax, so the
                    // attributes still parse.
                    MasterXml.Append("<AssignmentSource Id = '" + item.Id.ToString() + "'");
                    MasterXml.Append(" GroupEmployeeMasterId = '" + item.GroupEmployeeMasterId.ToString() + "'");
                    MasterXml.Append(" SourceTypeId = '" + item.SourceTypeId.ToString() + "'");
                    MasterXml.Append(" SourceId = '" + item.SourceId.ToString() + "'");
                    MasterXml.Append(" IsObsolete = '" + item.IsObsolete.ToString() + "'");
                    MasterXml.Append(" UserId = '" + item.UserId.ToString() + "'");
                    MasterXml.Append(" />");
                    if (item.SourceTypeId == 95 && item.SourceTypeId > 0)
                    {
                        var EmployeeObj = "[sHrm].[pGetDepartmentWiseEmployee]";
                        var resultast = (await clConnObj.ExecuteSQLAsync<GroupEmployeetSource>(EmployeeObj, CommandType.StoredProcedure,
                          clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, item.SourceId.ToString()),
                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Orgid.ToString()))).ToList();
                    }
                }
                MasterXml.Append("</AssignmentSources>");

                // An empty list still sends the root element with no children, and a null list
                // throws in the foreach before this call is reached.
                statusCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(sp, CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@AssignmentSourcesXML", SqlDbType.NVarChar, MasterXml.ToString())));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return statusCode;
        }
        /// <summary>
        /// Lists the groups that match the filter values, with a null Title or Code sent as an
        /// empty string. The rows are mapped to GroupEmployeeMaster and collected with ToList, and
        /// errors are logged and rethrown.
        /// </summary>
        public async Task<List<GroupEmployeeMaster>> GetGroupEmployeeMasterList(GroupEmployeeMaster GroupEmployeeMasterObj)
        {
            List<GroupEmployeeMaster> ResultItem = new List<GroupEmployeeMaster>();
            string SP = "[sHrm].[pGroupEmployeeMasterListGet]";
            try
            {
                ResultItem = (await clConnObj.ExecuteSQLAsync<GroupEmployeeMaster>(SP, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, GroupEmployeeMasterObj.Id.ToString()),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, GroupEmployeeMasterObj.Title ?? ""),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, GroupEmployeeMasterObj.Code ?? ""),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, GroupEmployeeMasterObj.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, GroupEmployeeMasterObj.UserId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, GroupEmployeeMasterObj.OrgId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ResultItem;
        }
        /// <summary>
        /// Loads the group's header, then its membership sources. The group lookup returns null
        /// when no row matches, and null is then returned.
        /// </summary>
        public async Task<GroupEmployeeMaster> GetGroupEmployeeMasterById(GroupEmployeeMaster GroupEmployeeMasterObj)
        {
            GroupEmployeeMaster ResultItem = new GroupEmployeeMaster();
            try
            {
                ResultItem = await GetGroupEmployeeMasterListById(GroupEmployeeMasterObj);
                if (ResultItem == null)
                    return null;
                // Only GroupEmployeeMasterId is set on this object, taken from the requested Id,
                // because the source list query filters on that field alone.
                GroupEmployeetSource calenderAssignmentSource = new GroupEmployeetSource();
                calenderAssignmentSource.GroupEmployeeMasterId = GroupEmployeeMasterObj.Id;
                ResultItem.GroupEmployeeSourceList = await GetGroupEmployeeAssignmentSourceList(calenderAssignmentSource);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ResultItem;
        }
        /// <summary>
        /// Returns the first row for Id and OrgId, or null through FirstOrDefault when nothing
        /// matches. GetGroupEmployeeMasterById depends on that null to report a missing group.
        /// </summary>
        public async Task<GroupEmployeeMaster> GetGroupEmployeeMasterListById(GroupEmployeeMaster GroupEmployeeMasterObj)
        {
            GroupEmployeeMaster ResultItem = new GroupEmployeeMaster();

            string SP = "[sHrm].[pGroupEmployeeMasterrListById]";
            try
            {
                ResultItem = (await clConnObj.ExecuteSQLAsync<GroupEmployeeMaster>(SP, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, GroupEmployeeMasterObj.Id.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, GroupEmployeeMasterObj.OrgId.ToString()))).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ResultItem;
        }
        /// <summary>
        /// Returns every source row for one group id; no other field of the argument is sent.
        /// </summary>
        public async Task<List<GroupEmployeetSource>> GetGroupEmployeeAssignmentSourceList(GroupEmployeetSource CalenderAssignmentSourceObj)
        {
            List<GroupEmployeetSource> ResultItem = new List<GroupEmployeetSource>();
            var sql = "[sHrm].[pGroupEmployeeMasterDetailsSourceListGet]";
            try
            {
                ResultItem = (await clConnObj.ExecuteSQLAsync<GroupEmployeetSource>(sql, CommandType.StoredProcedure,
                                       clConnObj.GetSqlParam("@rGroupEmployeeMasterId", SqlDbType.Int, CalenderAssignmentSourceObj.GroupEmployeeMasterId))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ResultItem;
        }
        /// <summary>
        /// Asks CommonUtilityDB whether the group row is referenced elsewhere. The row is
        /// identified by the tGroupEmployeeMaster table enum, its OrgId and its row id, and
        /// IsScreenNameReturn is set to true.
        /// </summary>
        public async Task<bool> IsReffered(GroupEmployeeMaster GroupEmployeeMasterObj)
        {
            CommonUtilityDB commonUtilityDB = new CommonUtilityDB(_strConnectionString);
            CommonUtility commonUtility = new CommonUtility();
            commonUtility.TableEnumValue = TableEnum.tGroupEmployeeMaster;
            commonUtility.IsScreenNameReturn = true;
            commonUtility.OrgId = GroupEmployeeMasterObj.OrgId;
            commonUtility.TableRowId = Convert.ToInt32(GroupEmployeeMasterObj.Id);
            return await commonUtilityDB.CheckForReferalIntigrity(commonUtility);
        }
        /// <summary>
        /// Deletes a group and returns the procedure's scalar as an int. A failure is logged but
        /// not rethrown, so 0 comes back after an exception as well as for a null scalar.
        /// </summary>
        public async Task<int> DeleteGroupEmployeeMaster(GroupEmployeeMaster GroupEmployeeMasterObj)
        {
            int statusCode = 0;
            try
            {
                var strId = await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pGroupEmployeeMasterDelete]", CommandType.StoredProcedure,
                                                      clConnObj.GetSqlParam("@rId", SqlDbType.Int, GroupEmployeeMasterObj.Id.ToString()),
                                                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, GroupEmployeeMasterObj.OrgId.ToString())
                                                        );
                statusCode = Convert.ToInt32(strId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return statusCode;
        }
    }
}
