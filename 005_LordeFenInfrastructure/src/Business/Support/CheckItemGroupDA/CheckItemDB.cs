/*
 * Reads and writes check items and their child records through a shared SQL helper. Reads send
 * typed parameters to a text query or a stored procedure and map the rows onto model lists. Writes
 * call stored procedures and turn the single scalar they return into an int status. The in-charge
 * employee, approval authority, custom field and check point collections are each sent as one XML
 * string built here. GetCheckItemMasterListById assembles a full item from five reads.
 * GetDataTableResult checks imported check point rows before they are used. The only state the
 * methods share is the connection string options, and several methods also read the signed-in
 * user's profile from SecuritySession, so a profile must be present when they run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.CheckItemGroup;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using Serilog;
using static LordeFen.Core.Common.clConn;

namespace LordeFen.Infrastructure.Business.Support.CheckItemGroupDA
{
    /// <summary>
    /// Data-access class for check items and their related records. It keeps no per-call state, so
    /// one instance can serve many calls.
    /// </summary>
    public class CheckItemDB
    {
        #region "Private Variables"
        /// <summary>
        /// Connection settings injected by the host. They are the only state shared across calls
        /// and are also passed on to CommonUtilityDB in IsReffered.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;

        /// <summary>
        /// Returns a new clConn built from the stored options on every access, so each GetSqlParam
        /// call and each execute call within a method works on a separate helper instance.
        /// </summary>
        private Core.Common.clConn clConnObj
        {
            get
            {
                return new Core.Common.clConn(this._strConnectionString);
            }
        }
        #endregion
        /// <summary>
        /// Stores the injected options. No connection is opened here; that happens per call through
        /// clConnObj.
        /// </summary>
        public CheckItemDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }
        /// <summary>
        /// Loads the check point field types as value/text pairs for a drop-down. Only
        /// MyCheckPoint.IsObsolete is read, so passing false returns the current types and passing
        /// true returns the obsolete ones.
        /// </summary>
        public async Task<List<SelectListItem>> GetCheckItemPointFieldTypeList(MyCheckPoint MyCheckPoint)
        {
            #region <Variables>
            List<SelectListItem> SelectListItem = new List<SelectListItem>();
            string ProcedureName = "select Id as Value, Title as Text from sSupport.tCheckItemPointFieldType where  IsObsolete=@rIsObsolete";
            try
            {
                // The flag is passed as the text that bool.ToString gives ("True" or "False"), and
                // the helper types it as Bit.
                SqlParameter[] objParam = { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, MyCheckPoint.IsObsolete.ToString()) };
                SelectListItem = (await clConnObj.ExecuteSQLAsync<SelectListItem>(ProcedureName, CommandType.Text, objParam)).ToList();
            }
            catch (Exception ex)
            {
                // Logs and rethrows, so the caller still sees the failure. The empty list set
                // above is never returned on error.
                Log.Error(ex, ex.Message);
                throw;
            }
            #endregion
            return SelectListItem;
        }
        /// <summary>
        /// Lists the check item groups of one organisation and location as drop-down pairs,
        /// filtered by the obsolete flag.
        /// </summary>
        public async Task<List<SelectListItem>> GetCheckItemGroupMasterList(CheckItemGroupMaster checkItemGroupMaster)
        {
            #region <Variables>
            List<SelectListItem> SelectListItem = new List<SelectListItem>();
            string ProcedureName = "select Id as Value, Title as Text from [sSupport].[tCheckItemGroupMaster] where OrgId=@rOrgId and LocationId=@rLocationId and IsObsolete=@rIsObsolete";
            try
            {
                // A LocationId of 0 means "not chosen" and falls back to the session user's
                // location. For example, LocationId 0 with a profile location of 7 sends "7",
                // while LocationId 3 sends "3" whatever the profile holds.
                SqlParameter[] objParam = {clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, checkItemGroupMaster.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, checkItemGroupMaster.LocationId == 0 ? SecuritySession.UserProfile.LocationId.ToString() : checkItemGroupMaster.LocationId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, checkItemGroupMaster.OrgId.ToString())};
                SelectListItem = (await clConnObj.ExecuteSQLAsync<SelectListItem>(ProcedureName, CommandType.Text, objParam)).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            #endregion
            return SelectListItem;
        }
        /// <summary>
        /// Runs the check item search procedure with every field of the model as a filter or
        /// context value and returns all the rows it yields. The rows are mapped onto
        /// CheckItemMaster by the helper.
        /// </summary>
        public async Task<List<CheckItemMaster>> GetCheckItemMasterList(CheckItemMaster CheckItemMaster)
        {
            #region <Variables>
            List<CheckItemMaster> checkItemMasterModels = new List<CheckItemMaster>();
            string ProcedureName = "sSupport.pCheckItemGet";
            try
            {
                // Null strings become empty strings so the NVarChar parameters always carry a
                // value. StartDate is formatted as yyyy-MM-dd, so only its date part reaches the
                // procedure.
                SqlParameter[] objParam = { clConnObj.GetSqlParam("@rId", SqlDbType.Int, CheckItemMaster.Id.ToString()),
                clConnObj.GetSqlParam("@rCheckItemGroupId", SqlDbType.Int, CheckItemMaster.CheckItemGroupId.ToString()),
                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, CheckItemMaster.Title ?? ""),
                clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, CheckItemMaster.Description ?? ""),
                clConnObj.GetSqlParam("@rOrderIndex", SqlDbType.Int, CheckItemMaster.OrderIndex.ToString()),
                clConnObj.GetSqlParam("@rFrequencyId", SqlDbType.Int, CheckItemMaster.FrequencyId.ToString()),
                clConnObj.GetSqlParam("@rRepeatDays", SqlDbType.Int, CheckItemMaster.RepeatDays.ToString()),
                clConnObj.GetSqlParam("@rStartDate", SqlDbType.DateTime, CheckItemMaster.StartDate.ToString("yyyy-MM-dd") ),
                clConnObj.GetSqlParam("@rAllowBulk", SqlDbType.Bit, CheckItemMaster.AllowBulk.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, CheckItemMaster.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, CheckItemMaster.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, CheckItemMaster.UserId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, CheckItemMaster.OrgId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, CheckItemMaster.LocationId.ToString())
                };
                checkItemMasterModels = (await clConnObj.ExecuteSQLAsync<CheckItemMaster>(ProcedureName, CommandType.StoredProcedure, objParam)).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            #endregion
            return checkItemMasterModels;
        }
        /// <summary>
        /// Fetches a single check item. The parameter set matches GetCheckItemMasterList except
        /// that no LocationId is sent.
        /// </summary>
        public async Task<CheckItemMaster> GetCheckItemMasterById(CheckItemMaster CheckItemMaster)
        {
            #region <Variables>
            CheckItemMaster checkItemMasterModel = new CheckItemMaster();
            string ProcedureName = "sSupport.pCheckItemGetById";
            try
            {
                SqlParameter[] objParam = { clConnObj.GetSqlParam("@rId", SqlDbType.Int, CheckItemMaster.Id.ToString()),
                clConnObj.GetSqlParam("@rCheckItemGroupId", SqlDbType.Int, CheckItemMaster.CheckItemGroupId.ToString()),
                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, CheckItemMaster.Title ?? ""),
                clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, CheckItemMaster.Description ?? ""),
                clConnObj.GetSqlParam("@rOrderIndex", SqlDbType.Int, CheckItemMaster.OrderIndex.ToString()),
                clConnObj.GetSqlParam("@rFrequencyId", SqlDbType.Int, CheckItemMaster.FrequencyId.ToString()),
                clConnObj.GetSqlParam("@rRepeatDays", SqlDbType.Int, CheckItemMaster.RepeatDays.ToString()),
                clConnObj.GetSqlParam("@rStartDate", SqlDbType.DateTime, CheckItemMaster.StartDate.ToString("yyyy-MM-dd") ),
                clConnObj.GetSqlParam("@rAllowBulk", SqlDbType.Bit, CheckItemMaster.AllowBulk.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, CheckItemMaster.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, CheckItemMaster.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, CheckItemMaster.UserId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, CheckItemMaster.OrgId.ToString())
                };
                // FirstOrDefault gives null when the procedure returns no row, so callers must
                // handle a null result. The default object created above is replaced either way.
                checkItemMasterModel = (await clConnObj.ExecuteSQLAsync<CheckItemMaster>(ProcedureName, CommandType.StoredProcedure, objParam)).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            #endregion
            return checkItemMasterModel;
        }
        /// <summary>
        /// Lists the employees in charge of a check item. Usually only CheckItemMasterId is set, as
        /// GetCheckItemMasterListById does, and the other fields keep their default values.
        /// </summary>
        public async Task<List<CheckItemInChargeEmployee>> GetCheckItemInChargeEmployeeList(CheckItemInChargeEmployee checkItemInChargeEmployee)
        {
            #region <Variables>
            List<CheckItemInChargeEmployee> CheckItemInChargeEmployeeList = new List<CheckItemInChargeEmployee>();
            string ProcedureName = "sSupport.pCheckItemInChargeEmployeeGet";
            try
            {
                SqlParameter[] objParam = { clConnObj.GetSqlParam("@rId", SqlDbType.Int, checkItemInChargeEmployee.Id.ToString()),
                clConnObj.GetSqlParam("@rCheckItemMasterId", SqlDbType.Int, checkItemInChargeEmployee.CheckItemMasterId.ToString()),
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, checkItemInChargeEmployee.EmployeeId.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, checkItemInChargeEmployee.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, checkItemInChargeEmployee.UserId.ToString())
                };
                CheckItemInChargeEmployeeList = (await clConnObj.ExecuteSQLAsync<CheckItemInChargeEmployee>(ProcedureName, CommandType.StoredProcedure, objParam)).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            #endregion
            return CheckItemInChargeEmployeeList;
        }
        /// <summary>
        /// Lists the approval authority employees of a check item, with the same parameter pattern
        /// as the in-charge employee read.
        /// </summary>
        public async Task<List<CheckItemApprovalAuthorityEmployee>> GetCheckItemApprovalAuthorityEmployeeList(CheckItemApprovalAuthorityEmployee CheckItemApprovalAuthorityEmployee)
        {
            #region <Variables>
            List<CheckItemApprovalAuthorityEmployee> CheckItemApprovalAuthorityEmployeeList = new List<CheckItemApprovalAuthorityEmployee>();
            string ProcedureName = "sSupport.pCheckItemApprovalAuthorityEmployeeGet";
            try
            {
                SqlParameter[] objParam = { clConnObj.GetSqlParam("@rId", SqlDbType.Int, CheckItemApprovalAuthorityEmployee.Id.ToString()),
                clConnObj.GetSqlParam("@rCheckItemMasterId", SqlDbType.Int, CheckItemApprovalAuthorityEmployee.CheckItemMasterId.ToString()),
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, CheckItemApprovalAuthorityEmployee.EmployeeId.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, CheckItemApprovalAuthorityEmployee.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, CheckItemApprovalAuthorityEmployee.UserId.ToString())
                };
                CheckItemApprovalAuthorityEmployeeList = (await clConnObj.ExecuteSQLAsync<CheckItemApprovalAuthorityEmployee>(ProcedureName, CommandType.StoredProcedure, objParam)).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            #endregion
            return CheckItemApprovalAuthorityEmployeeList;
        }
        /// <summary>
        /// Lists the check points of a check item. All check point fields are sent, with null text
        /// turned into empty strings.
        /// </summary>
        public async Task<List<CheckItemCheckPoint>> GetCheckItemCheckPointList(CheckItemCheckPoint checkItemCheckPoint)
        {
            #region <Variables>
            List<CheckItemCheckPoint> checkItemCheckPointList = new List<CheckItemCheckPoint>();
            string ProcedureName = "sSupport.pCheckItemCheckPointGet";
            try
            {
                SqlParameter[] objParam = { clConnObj.GetSqlParam("@rId", SqlDbType.Int, checkItemCheckPoint.Id.ToString()),
                clConnObj.GetSqlParam("@rCheckItemMasterId", SqlDbType.Int, checkItemCheckPoint.CheckItemMasterId.ToString()),
                clConnObj.GetSqlParam("@rCheckPointGroup", SqlDbType.NVarChar, checkItemCheckPoint.CheckPointGroup ?? ""),
                clConnObj.GetSqlParam("@rCheckPointDescription", SqlDbType.NVarChar, checkItemCheckPoint.CheckPointDescription ?? ""),
                clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, checkItemCheckPoint.TypeId.ToString()),
                clConnObj.GetSqlParam("@rTypeValueList", SqlDbType.NVarChar, checkItemCheckPoint.TypeValueList ?? ""),
                clConnObj.GetSqlParam("@rDefaultValue", SqlDbType.NVarChar, checkItemCheckPoint.DefaultValue ?? ""),
                clConnObj.GetSqlParam("@rInstruction", SqlDbType.NVarChar, checkItemCheckPoint.Instruction ?? ""),
                clConnObj.GetSqlParam("@rOrderIndex", SqlDbType.Int, checkItemCheckPoint.OrderIndex.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, checkItemCheckPoint.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, checkItemCheckPoint.UserId.ToString()),
                };
                checkItemCheckPointList = (await clConnObj.ExecuteSQLAsync<CheckItemCheckPoint>(ProcedureName, CommandType.StoredProcedure, objParam)).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            #endregion
            return checkItemCheckPointList;
        }

        /// <summary>
        /// Reads the custom fields of a check item by Id and CheckItemMasterId only.
        /// </summary>
        public async Task<List<CheckItemCustomFieldList>> GetCheckItemCCustomFieldList(CheckItemCustomFieldList CheckItemCustomFieldList)
        {
            #region <Variables>
            List<CheckItemCustomFieldList> CheckItemCustomFieldLists = new List<CheckItemCustomFieldList>();
            string ProcedureName = "sSupport.pCheckItemCustomFieldGet";
            try
            {
                SqlParameter[] objParam = { clConnObj.GetSqlParam("@rId", SqlDbType.Int, CheckItemCustomFieldList.Id.ToString()),
                clConnObj.GetSqlParam("@rCheckItemMasterId", SqlDbType.Int, CheckItemCustomFieldList.CheckItemMasterId.ToString()),
                };
                CheckItemCustomFieldLists = (await clConnObj.ExecuteSQLAsync<CheckItemCustomFieldList>(ProcedureName, CommandType.StoredProcedure, objParam)).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            #endregion
            return CheckItemCustomFieldLists;
        }

        /// <summary>
        /// Builds a complete check item: the master row first, then its in-charge employees, check
        /// points, custom fields and approval authorities. Each read is awaited in turn.
        /// </summary>
        public async Task<CheckItemMaster> GetCheckItemMasterListById(CheckItemMaster checkItemMaster)
        {
            CheckItemMaster ResultItem = new CheckItemMaster();
            try
            {
                // The checkItemMaster.Id must match an existing row. If none comes back,
                // ResultItem is null, the next property assignment throws, and the catch below
                // logs it and rethrows.
                ResultItem = await GetCheckItemMasterById(checkItemMaster);

                CheckItemInChargeEmployee checkItemInChargeEmployee = new CheckItemInChargeEmployee();
                // Each child query is filtered by the caller's Id rather than by the Id on the
                // loaded row, and every other filter field stays at its default value.
                checkItemInChargeEmployee.CheckItemMasterId = checkItemMaster.Id;
                ResultItem.CheckItemInChargeEmployeeList = await GetCheckItemInChargeEmployeeList(checkItemInChargeEmployee);

                CheckItemCheckPoint checkItemCheckPoint = new CheckItemCheckPoint();
                checkItemCheckPoint.CheckItemMasterId = checkItemMaster.Id;
                ResultItem.CheckItemCheckPointList = await GetCheckItemCheckPointList(checkItemCheckPoint);

                CheckItemCustomFieldList CheckItemCustomFieldList = new CheckItemCustomFieldList();
                CheckItemCustomFieldList.CheckItemMasterId = checkItemMaster.Id;
                ResultItem.CheckItemCustomFieldList = await GetCheckItemCCustomFieldList(CheckItemCustomFieldList);

                CheckItemApprovalAuthorityEmployee CheckItemApprovalAuthorityEmployee = new CheckItemApprovalAuthorityEmployee();
                CheckItemApprovalAuthorityEmployee.CheckItemMasterId = checkItemMaster.Id;
                ResultItem.CheckItemApprovalAuthorityEmployeeList = await GetCheckItemApprovalAuthorityEmployeeList(CheckItemApprovalAuthorityEmployee);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ResultItem;
        }

        /// <summary>
        /// Replaces the markup characters &amp;, &gt;, ", &lt; and ' with hash-prefixed tokens so a
        /// value can sit inside a single-quoted XML attribute. For example, "a&lt;b's" becomes
        /// "a#lt;b#39;s". The check point XML uses this instead of SecurityElement.Escape, so the
        /// procedure receives these tokens and not standard entities.
        /// </summary>
        internal static string era(string? str)
        {
            if (str != null)
            {
                str = str.Replace("&", "#amp;");
                str = str.Replace(">", "#gt;");
                str = str.Replace("\"", "#quot;");
                str = str.Replace("<", "#lt;");
                str = str.Replace("'", "#39;");
                str = str.Replace("#39;'", "\"");

            }
            // A null input is returned unchanged. When it is concatenated into the XML, C# treats
            // the null as an empty string, giving an empty attribute.
            return str;
        }

        /// <summary>
        /// Saves a check item through the add-or-update procedure and returns the procedure's
        /// scalar as the status code. The Id value decides between insert and update inside the
        /// procedure.
        /// </summary>
        public async Task<int> CreateorUpdateCheckItem(CheckItemMaster CheckItemMaster)
        {
            #region <Try>
            int StatusCode = 0;
            string ProcedureName = "sSupport.pCheckItemAddOrUpdate";
            try
            {
                // The location parameter comes from the session profile, not from
                // CheckItemMaster.LocationId. FixDate and FixDay are sent as DateTime parameters
                // from their yyyy-MM-dd text.
                SqlParameter[] objParam ={
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, CheckItemMaster.Id.ToString()),
                clConnObj.GetSqlParam("@rCheckItemGroupId", SqlDbType.Int, CheckItemMaster.CheckItemGroupId.ToString()),
                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, CheckItemMaster.Title ?? ""),
                clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, CheckItemMaster.Description ?? ""),
                clConnObj.GetSqlParam("@rOrderIndex", SqlDbType.Int, CheckItemMaster.OrderIndex.ToString()),
                clConnObj.GetSqlParam("@rFrequencyId", SqlDbType.Int, CheckItemMaster.FrequencyId.ToString()),
                clConnObj.GetSqlParam("@rRepeatDays", SqlDbType.Int, CheckItemMaster.RepeatDays.ToString()),
                clConnObj.GetSqlParam("@rStartDate", SqlDbType.DateTime, CheckItemMaster.StartDate.ToString("yyyy-MM-dd")),
                clConnObj.GetSqlParam("@rAllowBulk", SqlDbType.Bit, CheckItemMaster.AllowBulk.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, CheckItemMaster.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, CheckItemMaster.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, CheckItemMaster.UserId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, CheckItemMaster.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rItemLocation", SqlDbType.NVarChar, CheckItemMaster.ItemLocation??""),
                 clConnObj.GetSqlParam("@rSerialNumber", SqlDbType.NVarChar, CheckItemMaster.SerialNumber??""),
                 clConnObj.GetSqlParam("@rIsFixDate", SqlDbType.DateTime, CheckItemMaster.FixDate.ToString("yyyy-MM-dd")),
                 clConnObj.GetSqlParam("@rIsFixDay", SqlDbType.DateTime, CheckItemMaster.FixDay.ToString("yyyy-MM-dd")),
                 clConnObj.GetSqlParam("@rLocationid", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
                };
                // Convert.ToInt32 on the scalar text gives 0 for a null result and throws
                // FormatException for non-numeric text. That exception is then logged and
                // rethrown.
                StatusCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(ProcedureName, CommandType.StoredProcedure, objParam));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            #endregion
            return StatusCode;
        }
        /// <summary>
        /// Saves all in-charge employee rows in one procedure call by packing them into a single
        /// XML string.
        /// </summary>
        public async Task<int> CreateorUpdateCheckItemInChargeEmployee(List<CheckItemInChargeEmployee> checkItemInChargeEmployee)
        {
            #region <Try>
            int StatusCode = 0;
            string ProcedureName = "sSupport.pCheckItemInChargeEmployeeAddOrUpdate";
            try
            {
                // The XML has the form <InchargeEmployees><InchargeEmployee Id='..' ...
                // /></InchargeEmployees>. An empty list still sends the bare root element.
                System.Text.StringBuilder XmlString = new System.Text.StringBuilder();
                XmlString.Append("<InchargeEmployees>");
                foreach (var Module in checkItemInChargeEmployee)
                {
                    // Attribute values are single-quoted. The values here are numbers and bools
                    // rendered with ToString, so IsObsolete appears as 'True' or 'False'.
                    XmlString.Append("<InchargeEmployee Id = '" + Module.Id.ToString() + "'");
                    XmlString.Append(" CheckItemMasterId = '" + Module.CheckItemMasterId.ToString() + "'");
                    XmlString.Append(" EmployeeId = '" + Module.EmployeeId.ToString() + "'");
                    XmlString.Append(" IsObsolete = '" + Module.IsObsolete.ToString() + "'");
                    XmlString.Append(" UserId = '" + Module.UserId.ToString() + "'");
                    XmlString.Append(" />");
                }
                XmlString.Append("</InchargeEmployees>");
                SqlParameter[] objParam ={
                clConnObj.GetSqlParam("@InchargeEmployeesXML", SqlDbType.NVarChar, XmlString.ToString())
                };
                // The XML goes as one NVarChar parameter, and the procedure's scalar becomes the
                // status code, the same way as in CreateorUpdateCheckItem.
                StatusCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(ProcedureName, CommandType.StoredProcedure, objParam));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            #endregion
            return StatusCode;
        }
        /// <summary>
        /// Saves approval authority rows as one XML batch, with the same layout as the in-charge
        /// employees plus OrderIndex and OrgId attributes.
        /// </summary>
        public async Task<int> CreateorUpdateCheckItemApprovalAuthorityEmployee(List<CheckItemApprovalAuthorityEmployee> checkItemApprovalAuthorityEmployee)
        {
            #region <Try>
            int StatusCode = 0;
            string ProcedureName = "sSupport.pCheckItemApprovalAuthorityEmployeeAddOrUpdate";
            try
            {
                System.Text.StringBuilder XmlString = new System.Text.StringBuilder();
                XmlString.Append("<ApprovalAuthorityEmployees>");
                foreach (var Module in checkItemApprovalAuthorityEmployee)
                {
                    XmlString.Append("<ApprovalAuthorityEmployee Id = '" + Module.Id.ToString() + "'");
                    XmlString.Append(" CheckItemMasterId = '" + Module.CheckItemMasterId.ToString() + "'");
                    XmlString.Append(" EmployeeId = '" + Module.EmployeeId.ToString() + "'");
                    XmlString.Append(" IsObsolete = '" + Module.IsObsolete.ToString() + "'");
                    XmlString.Append(" UserId = '" + Module.UserId.ToString() + "'");
                    XmlString.Append(" OrderIndex = '" + Module.OrderIndex.ToString() + "'");
                    // OrgId is taken from the session profile for every element, whatever
                    // organisation the rows themselves came from.
                    XmlString.Append(" OrgId = '" + SecuritySession.UserProfile.OrgId.ToString() + "'");
                    XmlString.Append(" />");
                }
                XmlString.Append("</ApprovalAuthorityEmployees>");
                SqlParameter[] objParam ={
                clConnObj.GetSqlParam("@ApprovalAuthorityEmployeesXML", SqlDbType.NVarChar, XmlString.ToString())
                };
                StatusCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(ProcedureName, CommandType.StoredProcedure, objParam));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            #endregion
            return StatusCode;
        }
        /// <summary>
        /// Saves custom field rows as one XML batch. The root and child elements are both named
        /// CustomField.
        /// </summary>
        public async Task<int> CreateorUpdateCheckItemCustomFieldList(List<CheckItemCustomFieldList> CheckItemCustomFieldList)
        {
            #region <Try>
            int StatusCode = 0;
            string ProcedureName = "sSupport.pCheckItemCustomFieldAddOrUpdate";
            try
            {
                System.Text.StringBuilder XmlString = new System.Text.StringBuilder();
                XmlString.Append("<CustomField>");
                foreach (var Module in CheckItemCustomFieldList)
                {
                    XmlString.Append("<CustomField Id = '" + Module.Id.ToString() + "'");
                    XmlString.Append(" CheckItemMasterId = '" + Module.CheckItemMasterId.ToString() + "'");
                    // The free-text values go through SecurityElement.Escape, which turns <, >, ",
                    // ' and & into standard XML entities. An apostrophe in a title therefore
                    // cannot end the single-quoted attribute.
                    XmlString.Append(" CustomTitle = '" + SecurityElement.Escape(Module.CustomTitle) + "'");
                    XmlString.Append(" CustomType = '" + SecurityElement.Escape(Module.CustomType.ToString()) + "'");
                    XmlString.Append(" CustomValue = '" + SecurityElement.Escape(Module.CustomValue) + "'");
                    XmlString.Append(" IsObsolete = '" + Module.IsObsolete.ToString() + "'");
                    // UserId is the session user's UserSourceId and not the value on the row, so
                    // each saved field is stamped with whoever is signed in.
                    XmlString.Append(" UserId = '" + SecuritySession.UserProfile.UserSourceId.ToString() + "'");
                    XmlString.Append(" />");
                }
                XmlString.Append("</CustomField>");
                SqlParameter[] objParam ={
                clConnObj.GetSqlParam("@CustomFieldXML", SqlDbType.NVarChar, XmlString.ToString())
                };
                StatusCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(ProcedureName, CommandType.StoredProcedure, objParam));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            #endregion
            return StatusCode;
        }
        /// <summary>
        /// Saves the check points of one check item as an XML batch. Settings from the check item
        /// itself are copied onto every check point element.
        /// </summary>
        public async Task<int> CreateorUpdateCheckItemCheckPoint(List<CheckItemCheckPoint> checkItemCheckPoint, CheckItemMaster CheckItemMaster)
        {
            #region <Try>
            int StatusCode = 0;
            string ProcedureName = "sSupport.pCheckItemCheckPointAddOrUpdate";
            try
            {

                System.Text.StringBuilder XmlString = new System.Text.StringBuilder();
                XmlString.Append("<CheckPoints>");
                foreach (var Module in checkItemCheckPoint)
                {
                    XmlString.Append("<CheckPoint Id = '" + Module.Id.ToString() + "'");
                    XmlString.Append(" CheckItemMasterId = '" + Module.CheckItemMasterId.ToString() + "'");
                    // The text attributes go through era, so they arrive with the #-prefixed
                    // tokens rather than standard entities.
                    XmlString.Append(" CheckPointGroup = '" + era(Module.CheckPointGroup) + "'");
                    XmlString.Append(" CheckPointDescription = '" + era(Module.CheckPointDescription) + "'");
                    XmlString.Append(" TypeId = '" + Module.TypeId.ToString() + "'");
                    XmlString.Append(" TypeValueList = '" + era(Module.TypeValueList) + "'");
                    XmlString.Append(" DefaultValue = '" + era(Module.DefaultValue) + "'");
                    XmlString.Append(" Instruction = '" + era(Module.Instruction) + "'");
                    XmlString.Append(" OrderIndex = '" + Module.OrderIndex.ToString() + "'");
                    XmlString.Append(" IsObsolete = '" + Module.IsObsolete.ToString() + "'");
                    XmlString.Append(" UserId = '" + Module.UserId.ToString() + "'");
                    // Convert.ToString renders ExpiryDate in the current culture's default format,
                    // and the result is then entity-escaped.
                    XmlString.Append(" ExpiryDate = '" + SecurityElement.Escape(Convert.ToString(Module.ExpiryDate)) + "'");
                    // FixDate, FixDay and TypeForDate come from the parent CheckItemMaster, so all
                    // check points in one call carry the same values.
                    XmlString.Append(" FixDate = '" + CheckItemMaster.FixDate.ToString("yyyy-MM-dd") + "'");
                    XmlString.Append(" FixDay = '" + CheckItemMaster.FixDay.ToString("yyyy-MM-dd") + "'");
                    XmlString.Append(" TypeForDate = '" + CheckItemMaster.TypeForDate.ToString() + "'");
                    XmlString.Append(" />");
                }
                XmlString.Append("</CheckPoints>");
                // Besides the XML, OrgId and StoreLocationId come from the check item, and
                // LocationId comes from the session profile.
                SqlParameter[] objParam ={ clConnObj.GetSqlParam("@CheckPointXML", SqlDbType.NVarChar, XmlString.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, CheckItemMaster.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, CheckItemMaster.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())};

                StatusCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(ProcedureName, CommandType.StoredProcedure, objParam));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            #endregion
            return StatusCode;
        }
        /// <summary>
        /// Asks the shared referential check whether the check item's row is referenced elsewhere.
        /// The table is fixed to CheckItemMaster and the row is chosen by Id and OrgId. The result
        /// comes straight from CheckForReferalIntigrity.
        /// </summary>
        public async Task<bool> IsReffered(CheckItemMaster CheckItemMaster)
        {
            CommonUtilityDB commonUtilityDB = new CommonUtilityDB(_strConnectionString);
            CommonUtility commonUtility = new CommonUtility();
            commonUtility.TableEnumValue = Core.Framework.DatabaseBE.TableEnum.CheckItemMaster;
            commonUtility.IsScreenNameReturn = true;
            commonUtility.OrgId = CheckItemMaster.OrgId;
            // The Id is converted to int because TableRowId takes the row key in that form.
            commonUtility.TableRowId = Convert.ToInt32(CheckItemMaster.Id);
            return await commonUtilityDB.CheckForReferalIntigrity(commonUtility);
        }
        /// <summary>
        /// Deletes a check item through the delete procedure, scoped by Id, OrgId and
        /// StoreLocationId, and returns the procedure's scalar as the status.
        /// </summary>
        public async Task<int> DeleteCheckItemMaster(CheckItemMaster checkItemMaster)
        {
            #region <Variables>
            int statusCode = 0;
            #endregion
            #region <Try>Master Consolidation
            try
            {
                #region <Variables>
                SqlParameter[] objParam ={
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, checkItemMaster.Id.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, checkItemMaster.OrgId.ToString())
				,
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, checkItemMaster.StoreLocationId.ToString())
                };
                // The scalar comes back as text and is converted below. A null scalar gives 0.
                string Results = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pCheckItemMasterDelete]", CommandType.StoredProcedure, objParam);
                statusCode = Convert.ToInt32(Results);
                #endregion
            }
            #endregion
            #region <Catch>
            catch (Exception ex)
            {
                // Unlike most methods here, the exception is logged and not rethrown, so a failed
                // delete returns the initial status of 0. The caller cannot tell that apart from a
                // procedure that returned 0.
                Log.Error(ex, ex.Message);
            }
            #endregion
            return statusCode;
        }

        /// <summary>
        /// Returns the expected field names for a check item import, one row per field, in
        /// ColumnIndex order.
        /// </summary>
        public async Task<DataSet> GetImportFieldMaster()
        {
            DataSet dtdbtable = new DataSet();
            try
            {

                string query = "select FieldName from [sCommon].[tImportFieldMaster] where FunctionalityName='CheckItemMaster' order by ColumnIndex";
                dtdbtable = await clConnObj.getDataSetAsync(query, CommandType.Text, []);

            }
            catch (Exception ex)
            {
                // On failure the error is logged and an empty DataSet is returned instead of
                // throwing.
                Log.Error(ex, ex.Message);
            }
            return dtdbtable;
        }



        /// <summary>
        /// Checks imported check point rows in ds.Tables[0], normalising the group and description
        /// text in place as it goes. It returns a single "Success" tuple carrying dt when no row
        /// fails. Otherwise it returns a single "HtmlValidation" tuple whose text lists every
        /// problem found.
        /// </summary>
        public async Task<List<Tuple<string, object, int, bool>>> GetDataTableResult(DataSet ds, DataTable dt)
        {
            List<Tuple<string, object, int, bool>> lstmsg = new List<Tuple<string, object, int, bool>>(); //responsecode value: -1 is error, 1 is success
            try
            {
                // Row numbers in the messages are 1-based, so the first data row is reported as
                // line no: 1.
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    // An empty group is reported. A non-empty one is rewritten in place with the
                    // cleaned text.
                    if (ds.Tables[0].Rows[i]["CheckPointGroup"].ToString() == "")
                    {
                        lstmsg.Add(new Tuple<string, object, int, bool>("Enter Check Point Group at line no: " + (i + 1).ToString(), null, -1, false));
                    }
                    else
                    {
                        // The group is read from column 0. After trimming, the chain collapses
                        // runs of spaces into one space: "a   b" becomes "a<><><>b", removing "><"
                        // leaves "a<>b", and that becomes "a b". Non-breaking spaces and the
                        // &#39;, &quot; and &amp; entities are then turned back into plain
                        // characters.
                        ds.Tables[0].Rows[i]["CheckPointGroup"] = ds.Tables[0].Rows[i][0].ToString().Trim().Replace(" ", "<>").Replace("><", "").Replace("<>", " ").Replace("&#160;", " ").Replace("\u00A0", " ").Replace("&#39;", "'").Replace("&quot;", "\"").Replace("&amp;", "&");
                    }
                    if (ds.Tables[0].Rows[i]["CheckPointDescription"].ToString() == "")
                    {
                        lstmsg.Add(new Tuple<string, object, int, bool>("Enter Check Point Description at line no: " + (i + 1).ToString(), null, -1, false));
                    }
                    else
                    {
                        // The description gets the same cleanup as the group but is read from
                        // column 1, so the import layout must keep the description in the second
                        // column.
                        ds.Tables[0].Rows[i]["CheckPointDescription"] = ds.Tables[0].Rows[i][1].ToString().Trim().Replace(" ", "<>").Replace("><", "").Replace("<>", " ").Replace("&#160;", " ").Replace("\u00A0", " ").Replace("&#39;", "'").Replace("&quot;", "\"").Replace("&amp;", "&");
                    }
                    string Query = "Select CheckPointGroup,CheckPointDescription,TypeId as Type,TypeValueList,DefaultValue,Instruction,OrderIndex  from sSupport.tCheckItemCheckPoint  where replace(CheckPointGroup,CHAR(39),'')=@rCheckPointGroup";
                    SqlParameter[] objParam = { clConnObj.GetSqlParam("@rCheckPointGroup", SqlDbType.NVarChar, (ds.Tables[0].Rows[i][0].ToString()).Trim().Trim().Replace(" ", "<>").Replace("><", "").Replace("<>", " ").Replace("&#160;", " ").Replace("\u00A0", " ").Replace("&#39;", "'").Replace("'", "")) };
                    await clConnObj.getDataSetAsync(Query, CommandType.Text, objParam);
                    // This check runs on the cleaned value, so a group made only of spaces passes
                    // the first test but is reported here once trimming leaves it empty.
                    if (ds.Tables[0].Rows[i]["CheckPointGroup"].ToString().Trim() == "")
                    {
                        lstmsg.Add((new Tuple<string, object, int, bool>("Enter Check Point Group at line no: " + (i + 1).ToString(), null, -1, false)));
                    }
                    if (ds.Tables[0].Rows[i]["CheckPointDescription"].ToString().Trim() == "")
                    {
                        lstmsg.Add((new Tuple<string, object, int, bool>("Enter Check Point at line no: " + (i + 1).ToString(), null, -1, false)));
                    }
                    // Type must be LIST, NUMERIC or TEXT. The comparison trims the value and
                    // ignores case, so " numeric " is accepted and "Number" is reported as an
                    // improper type.
                    if (ds.Tables[0].Rows[i]["Type"].ToString() == "")
                    {
                        lstmsg.Add((new Tuple<string, object, int, bool>("Enter Type at line no: " + (i + 1).ToString(), null, -1, false)));
                    }
                    else if (ds.Tables[0].Rows[i]["Type"].ToString().Trim().ToUpper() != "LIST" && ds.Tables[0].Rows[i]["Type"].ToString().Trim().ToUpper() != "NUMERIC" && ds.Tables[0].Rows[i]["Type"].ToString().Trim().ToUpper() != "TEXT")
                    {
                        lstmsg.Add((new Tuple<string, object, int, bool>("Enter Proper Type at line no: " + (i + 1).ToString(), null, -1, false)));
                    }
                    // The default value is required for every type and is compared after trimming.
                    if (ds.Tables[0].Rows[i]["DefaultValue"].ToString().Trim() == "")
                    {
                        lstmsg.Add((new Tuple<string, object, int, bool>("Enter Default Value at line no: " + (i + 1).ToString(), null, -1, false)));
                    }
                    if (ds.Tables[0].Rows[i]["OrderIndex"].ToString() == "")
                    {
                        lstmsg.Add(new Tuple<string, object, int, bool>("Enter Order Index at line no: " + (i + 1).ToString(), null, -1, false));
                    }
                    // OrderIndex must parse as a 32-bit int. "3" passes, while "3.5" or "abc" adds
                    // the "must be int" message.
                    if (ds.Tables[0].Rows[i]["OrderIndex"].ToString() != "" && !int.TryParse(ds.Tables[0].Rows[i]["OrderIndex"].ToString(), out _ ))
                    {
                        lstmsg.Add(new Tuple<string, object, int, bool>("Order Index must be int at line no: " + (i + 1).ToString(), null, -1, false));
                    }
                    // ExpiryDate is optional. An empty cell skips both the format check and the
                    // date check.
                    if (ds.Tables[0].Rows[i]["ExpiryDate"].ToString() != "" && ds.Tables[0].Rows[i]["ExpiryDate"].ToString().Length > 0)
                    {
                        // The date must match dd/MM/yyyy exactly under the invariant culture. A
                        // value written with hyphens or with the year first fails and is reported
                        // as badly formatted.
                        if (!DateTime.TryParseExact(ds.Tables[0].Rows[i]["ExpiryDate"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dt1))
                        {
                            lstmsg.Add((new Tuple<string, object, int, bool>("Expiry Date is not in correct format: " + (i + 1).ToString(), null, -1, false)));
                        }
                        else
                        {
                            // A parsed expiry date earlier than today's local date is rejected. A
                            // date equal to today is accepted.
                            if (dt1 < DateTime.Now.Date)
                                lstmsg.Add((new Tuple<string, object, int, bool>("Please Enter valid Expiry date on line no: " + (i + 1).ToString(), null, -1, false)));
                        }
                    }
                }
                // A list with no messages means every row passed. The success tuple then hands
                // back the dt argument unchanged, with code 1.
                if (lstmsg == null || lstmsg.Count <= 0)
                {
                    lstmsg.Add(new Tuple<string, object, int, bool>("Success", dt, 1, true));
                }
                else
                {
                    // Gathers every failure message (Item4 false and a negative code) into one
                    // text, each with a leading space and a trailing newline.
                    string Str = string.Empty;
                    foreach (Tuple<string, object, int, bool> itm in lstmsg)
                    {
                        if (itm.Item4 == false)
                        {
                            if (itm.Item3 < 0)
                            {
                                Str = Str + " " + itm.Item1 + System.Environment.NewLine;
                            }
                        }
                    }
                    if (Str != null && !string.IsNullOrEmpty(Str))
                    {
                        // The per-row tuples are replaced by one "HtmlValidation" tuple, so the
                        // caller gets a single combined message instead of the list.
                        lstmsg = null;
                        lstmsg = new List<Tuple<string, object, int, bool>>();
                        lstmsg.Add(new Tuple<string, object, int, bool>("HtmlValidation", Str, -1, false));
                    }
                }
            }
            catch (Exception ex)
            {
                // On an unexpected error, an "Error" tuple is added after any messages already
                // collected, and the list is returned instead of throwing.
                Log.Error(ex, ex.Message);
                lstmsg.Add(new Tuple<string, object, int, bool>("Error", null, -1, false));
            }
            return lstmsg;
        }
        /// <summary>
        /// Lists check items for the approver view. The parameters match GetCheckItemMasterList
        /// except that the session user's UserSourceId replaces the model's UserId.
        /// </summary>
        public async Task<List<CheckItemMaster>> GetCheckApproverList(CheckItemMaster CheckItemMaster)
        {
            #region <Variables>
            List<CheckItemMaster> checkItemMasterModels = new List<CheckItemMaster>();
            string ProcedureName = "sSupport.pCheckApproverItemList";
            try
            {
                SqlParameter[] objParam = { clConnObj.GetSqlParam("@rId", SqlDbType.Int, CheckItemMaster.Id.ToString()),
                clConnObj.GetSqlParam("@rCheckItemGroupId", SqlDbType.Int, CheckItemMaster.CheckItemGroupId.ToString()),
                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, CheckItemMaster.Title ?? ""),
                clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, CheckItemMaster.Description ?? ""),
                clConnObj.GetSqlParam("@rOrderIndex", SqlDbType.Int, CheckItemMaster.OrderIndex.ToString()),
                clConnObj.GetSqlParam("@rFrequencyId", SqlDbType.Int, CheckItemMaster.FrequencyId.ToString()),
                clConnObj.GetSqlParam("@rRepeatDays", SqlDbType.Int, CheckItemMaster.RepeatDays.ToString()),
                clConnObj.GetSqlParam("@rStartDate", SqlDbType.DateTime, CheckItemMaster.StartDate.ToString("yyyy-MM-dd") ),
                clConnObj.GetSqlParam("@rAllowBulk", SqlDbType.Bit, CheckItemMaster.AllowBulk.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, CheckItemMaster.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, CheckItemMaster.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rUserSourceId", SqlDbType.BigInt, SecuritySession.UserProfile.UserSourceId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, CheckItemMaster.OrgId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, CheckItemMaster.LocationId.ToString())
                };
                checkItemMasterModels = (await clConnObj.ExecuteSQLAsync<CheckItemMaster>(ProcedureName, CommandType.StoredProcedure, objParam)).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            #endregion
            return checkItemMasterModels;
        }

        /// <summary>
        /// Records an approval step on a check item's timeline and returns the procedure's scalar
        /// as the status.
        /// </summary>
        public async Task<int> CreateapprovalauthoritiesTimelIne(CheckItemApprovalAuthorityEmployee CheckItemApprovalAuthority)
        {
            #region <Try>
            int StatusCode = 0;
            string ProcedureName = "sSupport.pCreateApprovalAuthoritiesTimeline";
            try
            {
                // @rId carries the CheckItemMasterId, and the user and organisation come from the
                // session profile, so the entry is attributed to whoever is signed in. A null
                // remark is sent as empty text.
                SqlParameter[] objParam ={
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, CheckItemApprovalAuthority.CheckItemMasterId.ToString()),
                clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, CheckItemApprovalAuthority.StatusId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, CheckItemApprovalAuthority.Remark??"")
                };
                StatusCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(ProcedureName, CommandType.StoredProcedure, objParam));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            #endregion
            return StatusCode;
        }

        /// <summary>
        /// Reads the approval timeline of one check item, scoped to the session user's
        /// organisation.
        /// </summary>
        public async Task<List<CheckItemApprovalAuthorityEmployee>> CheckApprovalauthoritiesTimeLineList(CheckItemApprovalAuthorityEmployee CheckItemApprovalAuthorityEmployee)
        {
            #region <Variables>
            List<CheckItemApprovalAuthorityEmployee> checkItemInchargeEmployeeTimeLIneList = new List<CheckItemApprovalAuthorityEmployee>();
            string ProcedureName = "sSupport.pCheckItemApprovalAuthorityTimeline";
            try
            {
                // Only CheckItemMasterId is taken from the argument, and OrgId comes from the
                // session profile, so other fields set on the argument have no effect.
                SqlParameter[] objParam = { clConnObj.GetSqlParam("@rCheckItemMasterId", SqlDbType.Int, CheckItemApprovalAuthorityEmployee.CheckItemMasterId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) };
                checkItemInchargeEmployeeTimeLIneList = (await clConnObj.ExecuteSQLAsync<CheckItemApprovalAuthorityEmployee>(ProcedureName, CommandType.StoredProcedure, objParam)).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            #endregion
            return checkItemInchargeEmployeeTimeLIneList;
        }
    }
}
