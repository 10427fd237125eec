/*
 * Reads and writes examination setup data through named stored procedures on SQL Server. The data
 * covers sub-types, employee examination status, setup masters with their department and
 * criteria-group rows, periodic freeze state, test parameter ranges and list values, parameter
 * order, alert candidates and clinical test import. Each method turns its arguments into
 * parameters with GetSqlParam, runs one procedure, or one per row in the list writers, and maps
 * the rows or the scalar reply. The setup create and update methods first write the master row.
 * When it returns a positive id, they pass that id to the department writer and then to the
 * criteria-group writer. Most methods log a failure with Serilog and return a default value such
 * as 0, -1, false, null or an empty list, while the DataSet and import methods log it and rethrow.
 */
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.ClinicalInformationBE.OccupationalBE;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using Microsoft.Data.SqlClient;
using System.Data;
using LordeFen.Core.Common;
using Microsoft.Extensions.Options;
using static LordeFen.Core.Common.Common;
namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    /// <summary>
    /// Holds nothing but the connection options, so one instance can serve any number of calls;
    /// every method builds its own parameters and result objects. Callers must check the returned
    /// value rather than expect exceptions from most methods, because only the DataSet, import and
    /// test-check methods let errors escape.
    /// </summary>
    public class ExaminationSetupDB
    {
        #region Declaration

        /// <summary>
        /// The injected connection settings, read again each time clConnObj is used to build a new
        /// connection helper.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        #endregion
        #region Constructor
        /// <summary>
        /// Stores the options as given; nothing is opened or checked here, so a bad connection
        /// string only shows up when a method first runs a procedure.
        /// </summary>
        public ExaminationSetupDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #endregion
        /// <summary>
        /// Each read of this property builds a new clConn from the stored options. A single method
        /// call that reads it several times, once for each GetSqlParam, customMapper and Execute
        /// call, gets a separate helper every time, and no helper instance is shared between
        /// methods.
        /// </summary>
        private Core.Common.clConn clConnObj => new Core.Common.clConn(strConnectionString);
        /// <summary>
        /// Returns sub-type rows matching the given filter, with the wildcard flag sent as the text
        /// "True" or "False". On any failure the result is an empty list, not null, unlike several
        /// of the list readers further down.
        /// </summary>
        public async Task<List<SubTypeMaster>> GetSubTypeList(SubTypeMaster SubTypeObject, bool IsWildCardSearch)
        {
            // Starting with an empty list means an exception inside the try still leaves a
            // non-null list to return.
            List<SubTypeMaster> SubTypeList = new List<SubTypeMaster>();
            string StrProcedure = "sExamination.pSubtypeMasterGet";
            try
            {
                // Id, Title, MainTypeId and OrgId are passed as they stand, without the ToString
                // or null handling used in other methods, so whatever GetSqlParam does with their
                // raw values applies here.
                SubTypeList = (await clConnObj.ExecuteSQLAsync<SubTypeMaster>(StrProcedure, System.Data.CommandType.StoredProcedure,
                                                                                  clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, SubTypeObject.Id),
                                                                                  clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, SubTypeObject.Title),
                                                                                  clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int, SubTypeObject.MainTypeId),
                                                                                  clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SubTypeObject.OrgId),
                                                                                  clConnObj.GetSqlParam("@rIsWildCardSearch", System.Data.SqlDbType.Bit, IsWildCardSearch.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so a caller cannot tell a failed query
                // from a filter that matched nothing.
                Serilog.Log.Error(ex, ex.Message);
            }
            return SubTypeList;
        }

        /// <summary>
        /// Sends a whole XML text in one NVarChar parameter together with the acting user id, and
        /// returns the procedure's scalar reply as a number, or 0 when the call or the conversion
        /// fails.
        /// </summary>
        public async Task<long> ModifyEmployeeExaminationStatus(string StrXML, long UserId)
        {
            long StatusCode = 0;
            string StrProcedure = "[sExamination].[pEmployeeStatusModify]";
            try
            {
                // The scalar reply arrives as a string, and the conversion on the next step
                // decides what the caller sees.
                string result = await clConnObj.ExecuteSQLScalarAsync(StrProcedure, System.Data.CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rXML", System.Data.SqlDbType.NVarChar, StrXML),
                                    clConnObj.GetSqlParam("@rUpdatedUserID", System.Data.SqlDbType.BigInt, UserId.ToString()));
                // Convert.ToInt32 turns a null string into 0. Text that is not a whole number
                // throws FormatException, and a value outside the int range throws
                // OverflowException, and the catch below turns both into a return of 0. For
                // example, a reply of "42" gives 42, though the method's declared type is long.
                StatusCode = Convert.ToInt32(result);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// Returns employee examination status rows for one setup and main type, filtered by dates,
        /// location, status, employee and department, or an empty list on failure.
        /// </summary>
        public async Task<List<EmployeeStatus>> GetEmployeeStatusList(EmployeeStatus EmployeeStatusObject)
        {
            List<EmployeeStatus> EmployeeStatusList = new List<EmployeeStatus>();
            string StrProcedure = "sExamination.pEmployeeStatusGet";
            try
            {
                // Maps two result columns to differently named properties: the RequestId column
                // fills Id and the close column fills Closed. Renaming either column in the
                // procedure would leave that property at its default value.
                Dictionary<string, string> Columnmappings = new Dictionary<string, string>()
                {
                    { nameof(EmployeeStatus.Id), "RequestId" },
                    { nameof(EmployeeStatus.Closed), "close" }
                };
                clConnObj.customMapper<EmployeeStatus>(Columnmappings);
                // Both dates are sent as four-digit year, two-digit month and two-digit day joined
                // by hyphens, so any time of day on FromDate or ToDate is dropped before the
                // procedure sees it. The numeric filters are sent as their ToString text, so a
                // default 0 goes through as "0" rather than as null.
                IEnumerable<EmployeeStatus> result = await clConnObj.ExecuteSQLAsync<EmployeeStatus>(StrProcedure, System.Data.CommandType.StoredProcedure,
                                                                                  clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, EmployeeStatusObject.SetupId.ToString()),
                                                                                  clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int, EmployeeStatusObject.MainTypeId.ToString()),
                                                                                  clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.Date, EmployeeStatusObject.FromDate.ToString("yyyy-MM-dd")),
                                                                                  clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.Date, EmployeeStatusObject.ToDate.ToString("yyyy-MM-dd")),
                                                                                  clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, EmployeeStatusObject.StoreLocationId.ToString()),
                                                                                  clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, EmployeeStatusObject.StatusId.ToString()),
                                                                                  clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, EmployeeStatusObject.EmployeeId.ToString()),
                                                                                  clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, EmployeeStatusObject.DepartmentId.ToString()),
                                                                                  clConnObj.GetSqlParam("@rEmployeeName", System.Data.SqlDbType.NVarChar, EmployeeStatusObject.EmployeeName),
                                                                                  clConnObj.GetSqlParam("@rEmployeeStoreLocationId", System.Data.SqlDbType.Int, EmployeeStatusObject.EmployeeStoreLocationId.ToString()),
                                                                                  clConnObj.GetSqlParam("@rEmployeeCodeLike", System.Data.SqlDbType.Int, EmployeeStatusObject.EmployeeCodeLike.ToString()),
                                                                                  clConnObj.GetSqlParam("@rEmployeeCode", System.Data.SqlDbType.NVarChar, EmployeeStatusObject.EmployeeCode));
                // ToList materialises the rows before the method returns, so the caller gets a
                // list that no longer depends on the reader.
                EmployeeStatusList = result.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return EmployeeStatusList;
        }

        /// <summary>
        /// Returns setup master rows matching the filter, including group name, publish state,
        /// participant type, closed state and the year value. On failure it returns an empty list.
        /// </summary>
        public async Task<List<Setup>> GetSetupList(Setup setupObject, bool IsWildCardSearch)
        {
            List<Setup> SetupList = new List<Setup>();
            string StrProcedure = "sExamination.pSetupMasterGet";
            try
            {
                // Six result columns fill differently named Setup properties. Note that the Year
                // column fills Uid, while the write methods send setupMasterData.Year as @Uid, so
                // reading and writing use the two names the other way round.
                Dictionary<string, string> Columnmappings = new Dictionary<string, string>()
                {
                    { nameof(Setup.SetupGroup), "SetupGroupName" },
                    { nameof(Setup.IsPublishSetup), "IsPublish" },
                    { nameof(Setup.ParticipantTypeId), "ParticipantTypeID" },
                    { nameof(Setup.ParticipantName), "ParticipantTypeName" },
                    { nameof(Setup.IsClosed), "Isclose" },
                    {  nameof(Setup.Uid), "Year" },
                };
                clConnObj.customMapper<Setup>(Columnmappings);
                // A date equal to DateTime.MinValue, which is what an unset DateTime field holds,
                // is sent as null so the procedure can treat it as no date bound; any other date
                // goes through ConvertDateToStringNull. Only Id is passed through
                // Common.CheckNullInt; the other ids are passed as they stand.
                IEnumerable<Setup> result = await clConnObj.ExecuteSQLAsync<Setup>(StrProcedure, System.Data.CommandType.StoredProcedure,
                                                                                  clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, Common.CheckNullInt(setupObject.Id)),
                                                                                  clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, setupObject.Title),
                                                                                  clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, setupObject.OrgId),
                                                                                  clConnObj.GetSqlParam("@rSubTypeId", System.Data.SqlDbType.Int, setupObject.SubTypeId),
                                                                                  clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int, setupObject.MainTypeId),
                                                                                  clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.Int, setupObject.SetupGroupId),
                                                                                  clConnObj.GetSqlParam("@rParticipantTypeId", System.Data.SqlDbType.Int, setupObject.ParticipantTypeID),
                                                                                  clConnObj.GetSqlParam("@rIsWildCardSearch", System.Data.SqlDbType.Bit, IsWildCardSearch.ToString()),
                                                                                  clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, setupObject.StoreLocationId),
                                                                                  clConnObj.GetSqlParam("@rIsClosed", System.Data.SqlDbType.Bit, setupObject.Isclose.ToString()),
                                                                                  clConnObj.GetSqlParam("@rRoundNumber", System.Data.SqlDbType.Int, setupObject.RoundNumber),
                                                                                  clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.DateTime, setupObject.FromDate == DateTime.MinValue ? null : setupObject.FromDate.ConvertDateToStringNull()),
                                                                                  clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.DateTime, setupObject.ToDate == DateTime.MinValue ? null : setupObject.ToDate.ConvertDateToStringNull()));
                // An empty result gives an empty list here, not null.
                SetupList = result.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return SetupList;
        }

        /// <summary>
        /// Inserts one setup master row and, when the procedure returns a positive id, writes the
        /// department rows and then the criteria-group rows against that id. The returned id is
        /// what the caller gets back, and 0 means the insert failed or returned a non-positive
        /// code.
        /// </summary>
        public async Task<long> CreateSetupMaster(Setup setupMasterData, List<Setup> DepartmentSetuplist, List<Setup> CriteriaGroupSetupList)
        {
            long StatusCode = 0;
            string StrProcedure = "sExamination.pSetupMasterAdd";
            try
            {
                // Dates go through ConvertDateToString, the boolean flags go as "True" or "False",
                // and Year is sent under the parameter name @Uid without the usual r prefix. Any
                // parameter name here must match the procedure's declaration exactly.
                string result = await clConnObj.ExecuteSQLScalarAsync(StrProcedure, System.Data.CommandType.StoredProcedure,
                                                                             clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, setupMasterData.OrgId),
                                                                             clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, setupMasterData.Title),
                                                                             clConnObj.GetSqlParam("@rSubTypeId", System.Data.SqlDbType.Int, setupMasterData.SubTypeId),
                                                                             clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.Date, setupMasterData.FromDate.ConvertDateToString()),
                                                                             clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.Date, setupMasterData.ToDate.ConvertDateToString()),
                                                                             clConnObj.GetSqlParam("@rAgeFrom", System.Data.SqlDbType.Int, setupMasterData.AgeFrom),
                                                                             clConnObj.GetSqlParam("@rAgeTo", System.Data.SqlDbType.Int, setupMasterData.AgeTo),
                                                                             clConnObj.GetSqlParam("@rGenderId", System.Data.SqlDbType.Int, setupMasterData.GenderId),
                                                                             clConnObj.GetSqlParam("@rParticipantTypeId", System.Data.SqlDbType.Int, setupMasterData.ParticipantTypeID),
                                                                             clConnObj.GetSqlParam("@rRoundNumber", System.Data.SqlDbType.Int, setupMasterData.RoundNumber),
                                                                             clConnObj.GetSqlParam("@rRemark", System.Data.SqlDbType.NVarChar, setupMasterData.Remark),
                                                                             clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, setupMasterData.IsObsolete.ToString()),
                                                                             clConnObj.GetSqlParam("@rIsPublish", System.Data.SqlDbType.Bit, setupMasterData.IsPublish.ToString()),
                                                                             clConnObj.GetSqlParam("@rIsclosed", System.Data.SqlDbType.Bit, setupMasterData.Isclose.ToString()),
                                                                             clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.Int, setupMasterData.CreatedUserId.ToString()),
                                                                             clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, setupMasterData.StoreLocationId),
                                                                             clConnObj.GetSqlParam("@rGradeFrom", System.Data.SqlDbType.Int, setupMasterData.GradeFrom),
                                                                             clConnObj.GetSqlParam("@rGradeTo", System.Data.SqlDbType.Int, setupMasterData.GradeTo),
                                                                             clConnObj.GetSqlParam("@rProcessTypeId", System.Data.SqlDbType.Int, setupMasterData.ProcessTypeId.ToString()),
                                                                             clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.Int, setupMasterData.SetupGroupId),
                                                                             clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int, setupMasterData.MainTypeId),
                                                                             clConnObj.GetSqlParam("@Uid", System.Data.SqlDbType.Int, setupMasterData.Year),
                                                                             clConnObj.GetSqlParam("@rIsTargetGroupRestrictInHR", System.Data.SqlDbType.Bit, setupMasterData.IsTargetGroupRestrictInHR.ToString()));
                // Convert.ToInt32 limits the id to the int range even though StatusCode is long; a
                // larger id throws OverflowException, is caught below, and the method then returns
                // 0 without writing any child rows.
                StatusCode = Convert.ToInt32(result);
                // Child rows need a real parent id, so they are skipped entirely when the
                // procedure replies with 0 or a negative code.
                if (StatusCode > 0)
                {
                    if (DepartmentSetuplist != null && DepartmentSetuplist.Count > 0)
                    {
                        // Departments are written before criteria groups. The values returned by
                        // both child writers are ignored, and because those writers catch their
                        // own exceptions, a failed child row does not change the id returned here.
                        await CreateSetupDepartmentList(DepartmentSetuplist, StatusCode);
                    }
                    if (CriteriaGroupSetupList != null && CriteriaGroupSetupList.Count > 0)
                    {
                        await CreateSetupCriteriaGroupList(CriteriaGroupSetupList, StatusCode);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only failures of the master insert itself, or of the id conversion, reach this
                // catch.
                Serilog.Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Inserts a setup group row and returns the procedure's reply as an int, or 0 on failure.
        /// The reply is the kind of value CreateSetupMasterNew takes as its SetupGroupResult
        /// argument.
        /// </summary>
        public async Task<int> CreateSetupGroup(Setup setupMasterData)
        {
            int StatusCode = 0;
            string StrProcedure = "sExamination.pSetupGroupMasterAdd";
            try
            {
                // @rId is always 0 and @rIsObsolete is always 0 here, so every call adds a new
                // group that is not obsolete. CreatedUserId fills both the created-by and
                // updated-by parameters, and SetupGroupId is sent as the group type id.
                string result = await clConnObj.ExecuteSQLScalarAsync(StrProcedure, System.Data.CommandType.StoredProcedure,
                                                                             clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, 0),
                                                                             clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, setupMasterData.OrgId),
                                                                             clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int, setupMasterData.MainTypeId),
                                                                             clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, setupMasterData.SetupCode),
                                                                             clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, setupMasterData.SetupName),
                                                                             clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, 0),
                                                                             clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, setupMasterData.CreatedUserId.ToString()),
                                                                             clConnObj.GetSqlParam("@rUpdatedUserId", System.Data.SqlDbType.BigInt, setupMasterData.CreatedUserId.ToString()),
                                                                             clConnObj.GetSqlParam("@rSetupGroupTypeId", System.Data.SqlDbType.Int, setupMasterData.SetupGroupId),
                                                                             clConnObj.GetSqlParam("@rIsProviderHealthCheckup", System.Data.SqlDbType.Bit, setupMasterData.IsProviderHealthCheckup.ToString()));
                // A null reply becomes 0, and non-numeric or out-of-range text throws and is
                // caught below, giving 0 as well.
                StatusCode = Convert.ToInt32(result);
            }
            catch (Exception ex)
            {
                // Unlike the other methods, this one logs the exception's full ToString text as
                // the message rather than passing the exception object.
                Serilog.Log.Error(ex.ToString());
            }
            return StatusCode;
        }
        /// <summary>
        /// Writes a setup under the given group id through the group-level procedure, then adds
        /// department and criteria-group rows against the returned id in the same way as
        /// CreateSetupMaster. The group id comes from the SetupGroupResult argument, not from
        /// setupMasterData.SetupGroupId.
        /// </summary>
        public async Task<long> CreateSetupMasterNew(Setup setupMasterData, List<Setup> DepartmentSetuplist, List<Setup> CriteriaGroupSetupList, int SetupGroupResult)
        {
            long StatusCode = 0;
            string StrProcedure = "[sExamination].[pSetupGroupMasterAddNew]";
            try
            {
                // A null Title is replaced with an empty string before sending, while Remark is
                // passed as it stands. Dates use the fixed hyphenated year-month-day text, so the
                // time of day is dropped. MainTypeId is declared as NVarChar here, unlike the Int
                // used for it in the other methods.
                string result = await clConnObj.ExecuteSQLScalarAsync(StrProcedure, System.Data.CommandType.StoredProcedure,
                                                                             clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, setupMasterData.OrgId.ToString()),
                                                                             clConnObj.GetSqlParam("@rSetupCode", System.Data.SqlDbType.NVarChar, setupMasterData.SetupCode),
                                                                             clConnObj.GetSqlParam("@rSetupName", System.Data.SqlDbType.NVarChar, setupMasterData.SetupName),
                                                                             clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.NVarChar, setupMasterData.MainTypeId),
                                                                             clConnObj.GetSqlParam("@rUpdatedUserId", System.Data.SqlDbType.BigInt, setupMasterData.UpdatedUserId.ToString()),

                                                                             clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, setupMasterData.Title ?? ""),
                                                                             clConnObj.GetSqlParam("@rSubTypeId", System.Data.SqlDbType.Int, setupMasterData.SubTypeId.ToString()),
                                                                             clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.Date, setupMasterData.FromDate.ToString("yyyy-MM-dd")),
                                                                             clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.Date, setupMasterData.ToDate.ToString("yyyy-MM-dd")),
                                                                             clConnObj.GetSqlParam("@rAgeFrom", System.Data.SqlDbType.Int, setupMasterData.AgeFrom.ToString()),
                                                                             clConnObj.GetSqlParam("@rAgeTo", System.Data.SqlDbType.Int, setupMasterData.AgeTo.ToString()),
                                                                             clConnObj.GetSqlParam("@rGenderId", System.Data.SqlDbType.Int, setupMasterData.GenderId.ToString()),
                                                                             clConnObj.GetSqlParam("@rParticipantTypeId", System.Data.SqlDbType.Int, setupMasterData.ParticipantTypeID.ToString()),
                                                                             clConnObj.GetSqlParam("@rRoundNumber", System.Data.SqlDbType.Int, setupMasterData.RoundNumber.ToString()),
                                                                             clConnObj.GetSqlParam("@rRemark", System.Data.SqlDbType.NVarChar, setupMasterData.Remark),
                                                                             clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, setupMasterData.IsObsolete.ToString()),
                                                                             clConnObj.GetSqlParam("@rIsclosed", System.Data.SqlDbType.Bit, setupMasterData.Isclose.ToString()),
                                                                             clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, setupMasterData.CreatedUserId.ToString()),
                                                                             clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, setupMasterData.StoreLocationId.ToString()),
                                                                             clConnObj.GetSqlParam("@rGradeFrom", System.Data.SqlDbType.Int, setupMasterData.GradeFrom.ToString()),
                                                                             clConnObj.GetSqlParam("@rGradeTo", System.Data.SqlDbType.Int, setupMasterData.GradeTo.ToString()),
                                                                             clConnObj.GetSqlParam("@rProcessTypeId", System.Data.SqlDbType.Int, setupMasterData.ProcessTypeId.ToString()),
                                                                             clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.Int, SetupGroupResult.ToString()));
                // Convert.ToInt64 accepts ids beyond the int range, which the Int32 conversion in
                // CreateSetupMaster would reject with an exception.
                StatusCode = Convert.ToInt64(result);
                // As in the other setup writers, a reply of zero or less skips both child lists.
                if (StatusCode > 0)
                {
                    if (DepartmentSetuplist != null && DepartmentSetuplist.Count > 0)
                    {
                        // The child rows are tied to the id the procedure returned, so they always
                        // attach to the row this call just created.
                        await CreateSetupDepartmentList(DepartmentSetuplist, StatusCode);
                    }
                    if (CriteriaGroupSetupList != null && CriteriaGroupSetupList.Count > 0)
                    {
                        await CreateSetupCriteriaGroupList(CriteriaGroupSetupList, StatusCode);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure of the group-level insert leaves StatusCode at 0, and that is what the
                // caller receives.
                Serilog.Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Updates an existing setup identified by setupObject.Id, including its code and name,
        /// through the newer modify procedure. It then writes the department and criteria-group
        /// rows when the reply is positive.
        /// </summary>
        public async Task<long> UpdateSetupNew(Setup setupObject, List<Setup> DepartmentSetuplist, List<Setup> CriteriaGroupSetupList)
        {
            long ResultCode = 0;
            string StrProcedure = "sExamination.pSetupMasterModifyNew";
            try
            {
                // Unlike UpdateSetup, the dates here go through ConvertDateToStringNull directly,
                // with no check against DateTime.MinValue, and no publish flag, year or group id
                // is sent.
                string result = await clConnObj.ExecuteSQLScalarAsync(StrProcedure, System.Data.CommandType.StoredProcedure,
                                                                             clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, setupObject.Id.ToString()),
                                                                             clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, setupObject.Title),
                                                                             clConnObj.GetSqlParam("@rRemark", System.Data.SqlDbType.NVarChar, setupObject.Remark),
                                                                             clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, setupObject.IsObsolete.ToString()),
                                                                             clConnObj.GetSqlParam("@rUpdatedUserID", System.Data.SqlDbType.BigInt, setupObject.UpdatedUserId.ToString()),
                                                                             clConnObj.GetSqlParam("@rSubTypeId", System.Data.SqlDbType.Int, setupObject.SubTypeId),
                                                                             clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.Date, setupObject.FromDate.ConvertDateToStringNull()),
                                                                             clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.Date, setupObject.ToDate.ConvertDateToStringNull()),
                                                                             clConnObj.GetSqlParam("@rAgeFrom", System.Data.SqlDbType.Int, setupObject.AgeFrom),
                                                                             clConnObj.GetSqlParam("@rAgeTo", System.Data.SqlDbType.Int, setupObject.AgeTo),
                                                                             clConnObj.GetSqlParam("@rGenderId", System.Data.SqlDbType.Int, setupObject.GenderId),
                                                                             clConnObj.GetSqlParam("@rParticipantTypeID", System.Data.SqlDbType.Int, setupObject.ParticipantTypeID),
                                                                             clConnObj.GetSqlParam("@rRoundNumber", System.Data.SqlDbType.Int, setupObject.RoundNumber),
                                                                             clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, setupObject.OrgId),
                                                                             clConnObj.GetSqlParam("@rIsclosed", System.Data.SqlDbType.Bit, setupObject.Isclose.ToString()),
                                                                             clConnObj.GetSqlParam("@rGradeFrom", System.Data.SqlDbType.Int, setupObject.GradeFrom),
                                                                             clConnObj.GetSqlParam("@rGradeTo", System.Data.SqlDbType.Int, setupObject.GradeTo),
                                                                             clConnObj.GetSqlParam("@rProcessTypeId", System.Data.SqlDbType.Int, setupObject.ProcessTypeId.ToString()),
                                                                             clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, setupObject.StoreLocationId.ToString()),
                                                                             clConnObj.GetSqlParam("@rSetupCode", System.Data.SqlDbType.NVarChar, setupObject.SetupCode),
                                                                             clConnObj.GetSqlParam("@rSetupName", System.Data.SqlDbType.NVarChar, setupObject.SetupName),
                                                                             clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int, setupObject.MainTypeId));
                // The reply is read as a long, and a null reply becomes 0, which skips the child
                // writes.
                ResultCode = Convert.ToInt64(result);
                if (ResultCode > 0)
                {
                    if (DepartmentSetuplist != null && DepartmentSetuplist.Count > 0)
                    {
                        // Child rows receive the id the procedure returned, not setupObject.Id.
                        // The procedure must therefore reply with the setup's id for the rows to
                        // attach to the right setup.
                        await CreateSetupDepartmentList(DepartmentSetuplist, ResultCode);
                    }
                    if (CriteriaGroupSetupList != null && CriteriaGroupSetupList.Count > 0)
                    {
                        await CreateSetupCriteriaGroupList(CriteriaGroupSetupList, ResultCode);
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ResultCode;
        }
        /// <summary>
        /// Updates a setup master through the older modify procedure, with the same parameter set
        /// as CreateSetupMaster plus the row id and updater. It then writes the child lists against
        /// the returned code when that code is positive.
        /// </summary>
        public async Task<long> UpdateSetup(Setup setupMasterData, List<Setup> DepartmentSetuplist, List<Setup> CriteriaGroupSetupList)
        {
            long StatusCode = 0;
            string StrProcedure = "sExamination.pSetupMasterModify";
            try
            {
                // Id is sent as its ToString text in a BigInt parameter, while most other ids pass
                // as they stand; the date and flag handling matches CreateSetupMaster.
                string result = await clConnObj.ExecuteSQLScalarAsync(StrProcedure, System.Data.CommandType.StoredProcedure,
                                                                             clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, setupMasterData.Id.ToString()),
                                                                             clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, setupMasterData.OrgId),
                                                                             clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, setupMasterData.Title),
                                                                             clConnObj.GetSqlParam("@rSubTypeId", System.Data.SqlDbType.Int, setupMasterData.SubTypeId),
                                                                             clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.Date, setupMasterData.FromDate.ConvertDateToString()),
                                                                             clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.Date, setupMasterData.ToDate.ConvertDateToString()),
                                                                             clConnObj.GetSqlParam("@rAgeFrom", System.Data.SqlDbType.Int, setupMasterData.AgeFrom),
                                                                             clConnObj.GetSqlParam("@rAgeTo", System.Data.SqlDbType.Int, setupMasterData.AgeTo),
                                                                             clConnObj.GetSqlParam("@rGenderId", System.Data.SqlDbType.Int, setupMasterData.GenderId),
                                                                             clConnObj.GetSqlParam("@rParticipantTypeId", System.Data.SqlDbType.Int, setupMasterData.ParticipantTypeID),
                                                                             clConnObj.GetSqlParam("@rRoundNumber", System.Data.SqlDbType.Int, setupMasterData.RoundNumber),
                                                                             clConnObj.GetSqlParam("@rRemark", System.Data.SqlDbType.NVarChar, setupMasterData.Remark),
                                                                             clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, setupMasterData.IsObsolete.ToString()),
                                                                             clConnObj.GetSqlParam("@rIsPublish", System.Data.SqlDbType.Bit, setupMasterData.IsPublish.ToString()),
                                                                             clConnObj.GetSqlParam("@rIsclosed", System.Data.SqlDbType.Bit, setupMasterData.Isclose.ToString()),
                                                                             clConnObj.GetSqlParam("@rUpdatedUserID", System.Data.SqlDbType.BigInt, setupMasterData.UpdatedUserId.ToString()),
                                                                             clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, setupMasterData.StoreLocationId),
                                                                             clConnObj.GetSqlParam("@rGradeFrom", System.Data.SqlDbType.Int, setupMasterData.GradeFrom),
                                                                             clConnObj.GetSqlParam("@rGradeTo", System.Data.SqlDbType.Int, setupMasterData.GradeTo),
                                                                             clConnObj.GetSqlParam("@rProcessTypeId", System.Data.SqlDbType.Int, setupMasterData.ProcessTypeId.ToString()),
                                                                             clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.Int, setupMasterData.SetupGroupId),
                                                                             clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int, setupMasterData.MainTypeId),
                                                                             clConnObj.GetSqlParam("@Uid", System.Data.SqlDbType.Int, setupMasterData.Year),
                                                                             clConnObj.GetSqlParam("@rIsTargetGroupRestrictInHR", System.Data.SqlDbType.Bit, setupMasterData.IsTargetGroupRestrictInHR.ToString()));
                // The same Int32 limit as in CreateSetupMaster applies: a reply outside the int
                // range throws, is caught, and gives 0.
                StatusCode = Convert.ToInt32(result);
                if (StatusCode > 0)
                {
                    if (DepartmentSetuplist != null && DepartmentSetuplist.Count > 0)
                    {
                        // Departments are again written before criteria groups, and failures
                        // inside the child writers are logged there without reaching this method.
                        await CreateSetupDepartmentList(DepartmentSetuplist, StatusCode);
                    }
                    if (CriteriaGroupSetupList != null && CriteriaGroupSetupList.Count > 0)
                    {
                        await CreateSetupCriteriaGroupList(CriteriaGroupSetupList, StatusCode);
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Sends each department row to the department procedure under the given setup id, one call
        /// per row in list order. It returns the last row's reply, or 0 when the list is empty.
        /// </summary>
        public async Task<long> CreateSetupDepartmentList(List<Setup> DepartmentSetupList, long SetupId)
        {
            long StatusCode = 0;
            string _SetupAreaOrganizationMasterAdd = "[sExamination].[pSetupDepartmentAdd]";
            try
            {
                // Rows are sent one after another with each call awaited before the next. This
                // method opens no transaction, so rows written by earlier calls are not undone if
                // a later call throws, and the remaining rows are not sent.
                foreach (Setup Data in DepartmentSetupList)
                {
                    // SetupDepartmentId goes as @rId and Selected as "True" or "False". Every row
                    // carries the same SetupId passed in, not any id held on the row itself.
                    string result = await clConnObj.ExecuteSQLScalarAsync(_SetupAreaOrganizationMasterAdd, System.Data.CommandType.StoredProcedure,
                                                                                       clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, Data.SetupDepartmentId.ToString()),
                                                                                       clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.BigInt, SetupId.ToString()),
                                                                                       clConnObj.GetSqlParam("@rOrganizationDepartmentId", System.Data.SqlDbType.Int, Data.OrganizationDepartmentId.ToString()),
                                                                                       clConnObj.GetSqlParam("@rSelected", System.Data.SqlDbType.Bit, Data.Selected.ToString()));
                    // Each reply overwrites the previous one. For example, replies of 5, 0 and 7
                    // give a result of 7, so an earlier zero is lost unless the caller checks each
                    // row some other way.
                    StatusCode = Convert.ToInt64(result);
                }

            }
            catch (Exception ex)
            {
                // An exception stops the loop, and the method returns whatever value the last
                // completed row produced.
                Serilog.Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Links each criteria group in the list to the given setup id, one procedure call per row.
        /// It returns the last reply, or 0 for an empty list or a failure before the first reply.
        /// </summary>
        public async Task<long> CreateSetupCriteriaGroupList(List<Setup> CriteriaGroupSetupList, long SetupId)
        {
            long StatusCode = 0;
            string _SetupCriteriaGroupAdd = "[sExamination].[pSetupCriteriaGroupAdd]";
            try
            {
                foreach (Setup Data in CriteriaGroupSetupList)
                {
                    // Each row sends its own CriteriaGroupId and IsObsolete flag, with IsObsolete
                    // as "True" or "False", so the same call can add a link or mark one obsolete.
                    string result = await clConnObj.ExecuteSQLScalarAsync(_SetupCriteriaGroupAdd, System.Data.CommandType.StoredProcedure,
                                                                                       clConnObj.GetSqlParam("@rCriteriaGroupId", System.Data.SqlDbType.Int, Data.CriteriaGroupId.ToString()),
                                                                                       clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.BigInt, SetupId.ToString()),
                                                                                       clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, Data.IsObsolete.ToString()));
                    // As in the department writer, only the final row's reply survives, so the
                    // caller cannot tell which rows succeeded from the returned value alone.
                    StatusCode = Convert.ToInt64(result);
                }
            }
            catch (Exception ex)
            {
                // A failure leaves earlier links in place and skips the rows after the failing
                // one.
                Serilog.Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Returns the freeze rows for one setup. It returns null when the procedure gives no rows
        /// or when the call fails, so callers must check for null rather than for an empty list.
        /// </summary>
        public async Task<List<Setup>> GetPeriodicFreezeData(int SetupId)
        {
            List<Setup> PeriodicSetupFreezeDataList = new List<Setup>();
            string StrProcedure = "sExamination.pPeriodicFreezeGet";
            try
            {
                // The SetupEmployeeId column fills Setup.Id, so Id in these results identifies the
                // employee entry, not the setup itself.
                Dictionary<string, string> Columnmappings = new Dictionary<string, string>()
                {
                    { nameof(Setup.Id), "SetupEmployeeId" }
                };
                clConnObj.customMapper<Setup>(Columnmappings);
                PeriodicSetupFreezeDataList = (await clConnObj.ExecuteSQLAsync<Setup>(StrProcedure, System.Data.CommandType.StoredProcedure,
                                                                                  clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, Common.CheckNullInt(SetupId)))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // The empty and failed cases both end here with an empty list and become null, so the
            // two cannot be told apart by the caller.
            if (PeriodicSetupFreezeDataList.Count > 0)
            {
                return PeriodicSetupFreezeDataList;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Freezes a setup for an organization and returns the procedure's positive reply, or -1
        /// when the reply is zero or less, is not a whole number, or the call throws.
        /// </summary>
        public async Task<long> CreatePeriodicFreeze(int SetupId, int OrgId)
        {
            long Result = 0;
            string _PeriodicFreezeAdd = "[sExamination].[pPeriodicFreezeAdd]";
            try
            {
                string result = await clConnObj.ExecuteSQLScalarAsync(_PeriodicFreezeAdd, System.Data.CommandType.StoredProcedure,
                                                                                   clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.BigInt, SetupId.ToString()),
                                                                                   clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId));
                // The reply is converted to int, so a value outside the int range throws here and
                // ends up as -1.
                Result = Convert.ToInt32(result);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Folding 0, negative replies and exceptions into -1 gives the caller a single value
            // meaning the freeze did not succeed.
            if (Result > 0)
            {
                return Result;
            }
            else
            {
                return (-1);
            }
        }
        /// <summary>
        /// Reverses a freeze for a setup and returns the procedure's reply as a number, or 0 when
        /// the call or the conversion fails; no -1 sentinel is used here.
        /// </summary>
        public async Task<long> PeriodicUnFreeze(long SetupId)
        {
            long ReturnCode = 0;
            string _PeriodicUnFreeze = "[sExamination].[pPeriodicUnFreeze]";
            try
            {
                string result = await clConnObj.ExecuteSQLScalarAsync(_PeriodicUnFreeze, System.Data.CommandType.StoredProcedure,
                                                                                   clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.BigInt, SetupId.ToString()));
                // A null reply becomes 0, the same value a failure produces.
                ReturnCode = Convert.ToInt32(result);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }
        /// <summary>
        /// Returns the numeric range rows for a test and organization, filtered by the normal flag.
        /// It returns null when there are no rows or the call fails.
        /// </summary>
        public async Task<List<TestParameterDetail>> GetNumericSetupList(int TestId, int OrgId, bool IsNormal)
        {
            string StrProcedure = "sExamination.pTestSetupGet";
            List<TestParameterDetail> TestSetupList = new List<TestParameterDetail>();
            try
            {
                // Five result columns fill differently named properties, including Gender into
                // GenderName and GenderId into the property spelled GenederId. The keys must match
                // the property names exactly, which is why nameof is used for them.
                Dictionary<string, string> Columnmappings = new Dictionary<string, string>()
                {
                    { nameof(TestParameterDetail.GenderName), "Gender" },
                    {nameof(TestParameterDetail.Diagnosis), "DiagnosisRemark" },
                    {nameof(TestParameterDetail.Recommendation), "RecommendationRemark" },
                    {nameof(TestParameterDetail.GenederId), "GenderId" },
                    {nameof(TestParameterDetail.TestParameterDetailId), "TestparameterDetailId" }
                };
                clConnObj.customMapper<TestParameterDetail>(Columnmappings);
                TestSetupList = (await clConnObj.ExecuteSQLAsync<TestParameterDetail>(StrProcedure, System.Data.CommandType.StoredProcedure,
                                                                                  clConnObj.GetSqlParam("@rTestId", System.Data.SqlDbType.Int, Common.CheckNullInt(TestId)),
                                                                                  clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, Common.CheckNullInt(OrgId)),
                                                                                  clConnObj.GetSqlParam("@rIsNormal", System.Data.SqlDbType.Bit, IsNormal.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // No rows, or a logged failure, gives null rather than an empty list.
            if (TestSetupList.Count > 0)
            {
                return TestSetupList;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the list-type value setup rows for a test and organization, or null when there
        /// are none or the call fails.
        /// </summary>
        public async Task<List<TestParameter>> GetTestListSetupList(int TestId, int OrgId)
        {
            string StrProcedure = "sExamination.pTestListTypeSetupGet";
            List<TestParameter> TestListSetupList = new List<TestParameter>();
            try
            {
                // This mapping uses the literal text "TestParameter" as its key instead of nameof,
                // so renaming that property would not update the mapping along with it.
                Dictionary<string, string> Columnmappings = new Dictionary<string, string>()
                {
                    { "TestParameter", "Title" },
                };
                clConnObj.customMapper<TestParameter>(Columnmappings);
                TestListSetupList = (await clConnObj.ExecuteSQLAsync<TestParameter>(StrProcedure, System.Data.CommandType.StoredProcedure,
                                                                                  clConnObj.GetSqlParam("@rTestId", System.Data.SqlDbType.Int, Common.CheckNullInt(TestId)),
                                                                                  clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, Common.CheckNullInt(OrgId)))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            if (TestListSetupList.Count > 0)
            {
                return TestListSetupList;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Reads parameter order indexes for one test from the sOrderEntry schema, not
        /// sExamination. The TestParameter column fills Title, and the result is null when empty or
        /// on failure.
        /// </summary>
        public async Task<List<TestParameterDetail>> GetTestParameterOrderIndex(int TestId)
        {
            string StrProcedure = "[sOrderEntry].[pTestParemeterOrderIndexGet]";
            List<TestParameterDetail> TestSetupList = new List<TestParameterDetail>();
            try
            {
                Dictionary<string, string> Columnmappings = new Dictionary<string, string>()
                {
                    { nameof(TestParameterDetail.Title), "TestParameter" }
                };
                clConnObj.customMapper<TestParameterDetail>(Columnmappings);
                TestSetupList = (await clConnObj.ExecuteSQLAsync<TestParameterDetail>(StrProcedure, System.Data.CommandType.StoredProcedure,
                                                                                  clConnObj.GetSqlParam("@rTestId", System.Data.SqlDbType.Int, Common.CheckNullInt(TestId)))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            if (TestSetupList.Count > 0)
            {
                return TestSetupList;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Saves numeric range rows one call at a time. The result is true only when every row
        /// returns "1". Rows after one that did not return "1" are still sent.
        /// </summary>
        public async Task<bool> ModifyNumericSetupDetail(List<TestParameterDetail> TestParameterDetailDataList)
        {
            // Starting false means an empty list sends nothing and returns false.
            bool ReturnCode = false;
            // ReturnCode is reassigned on every row, so it alone would only reflect the last row;
            // RowFailed remembers any earlier failure. For example, replies of "1", "0" and "1"
            // leave ReturnCode true but RowFailed true, so the result is false.
            bool RowFailed = false;
            try
            {
                foreach (TestParameterDetail Data in TestParameterDetailDataList)
                {
                    // The scalar reply is passed through Common.CheckNullString and compared with
                    // the exact text "1", so a reply such as "2" or " 1" counts as a failure.
                    // Minimum and Maximum are sent as their decimal ToString text, which uses the
                    // current culture's decimal separator. OrgId is declared as NVarChar here.
                    if (Common.CheckNullString(await clConnObj.ExecuteSQLScalarAsync("[sOrderEntry].[pTestParameterDetailModify]", System.Data.CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, Data.TestparameterDetailId.ToString()),
                        clConnObj.GetSqlParam("@rTestParameterId", System.Data.SqlDbType.Int, Data.TestParameterId),
                        clConnObj.GetSqlParam("@rGenderId", System.Data.SqlDbType.Int, Data.GenderId),
                        clConnObj.GetSqlParam("@rAgeFrom", System.Data.SqlDbType.SmallInt, Data.AgeFrom),
                        clConnObj.GetSqlParam("@rAgeTo", System.Data.SqlDbType.SmallInt, Data.AgeTo),
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, Data.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rMinimum", System.Data.SqlDbType.Decimal, Data.Minimum.ToString()),
                        clConnObj.GetSqlParam("@rMaximum", System.Data.SqlDbType.Decimal, Data.Maximum.ToString()),
                        clConnObj.GetSqlParam("@rDisplayRange", System.Data.SqlDbType.NVarChar, Common.CheckNullString(Data.DisplayRange)),
                        clConnObj.GetSqlParam("@rDiagnosisRemark", System.Data.SqlDbType.NVarChar, Common.CheckNullString(Data.DiagnosisRemark)),
                        clConnObj.GetSqlParam("@rRecommendationRemark", System.Data.SqlDbType.NVarChar, Common.CheckNullString(Data.RecommendationRemark)),
                        clConnObj.GetSqlParam("@rIsNormal", System.Data.SqlDbType.Bit, Data.IsNormal.ToString()),
                        clConnObj.GetSqlParam("@rRemark", System.Data.SqlDbType.NVarChar, Common.CheckNullString(Data.Remark)),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.NVarChar, Data.OrgId)
                        )) == "1")
                    {
                        // A success only sets the current state; it cannot clear a failure already
                        // recorded in RowFailed.
                        ReturnCode = true;
                    }
                    else
                    {
                        ReturnCode = false;
                        RowFailed = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop, and the result is then decided by the two flags as
                // they stood before the failing row.
                Serilog.Log.Error(ex, ex.Message);
            }
            return ReturnCode && !RowFailed;
        }
        /// <summary>
        /// Saves list-value setup rows one call at a time. As with the numeric save, the result is
        /// true only when every row returns "1", and an empty list gives false.
        /// </summary>
        public async Task<bool> CreateListTestSetupDetail(List<TestParameter> TestParameterDataList)
        {
            // Starting false gives false for an empty list, as the summary states.
            bool ReturnCode = false;
            // Records any row whose reply was not "1", for the same reason as in
            // ModifyNumericSetupDetail.
            bool RowFailed = false;
            try
            {
                foreach (TestParameter Data in TestParameterDataList)
                {
                    // Every id is passed through Common.CheckNullInt and every remark through
                    // Common.CheckNullString before sending. A row's TestListSetupId is sent as
                    // @rId, so the same procedure handles rows that already carry an id.
                    if (Common.CheckNullString(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pTestListTypeSetupAdd]", System.Data.CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, Common.CheckNullInt(Data.TestListSetupId)),
                        clConnObj.GetSqlParam("@rTestParameterId", System.Data.SqlDbType.Int, Common.CheckNullInt(Data.TestParameterId)),
                        clConnObj.GetSqlParam("@rListValueId", System.Data.SqlDbType.Int, Common.CheckNullInt(Data.ListValueId)),
                        clConnObj.GetSqlParam("@rIsNormal", System.Data.SqlDbType.Bit, Data.IsNormal.ToString()),
                        clConnObj.GetSqlParam("@rDiagnosisRemark", System.Data.SqlDbType.NVarChar, Common.CheckNullString(Data.DiagnosisRemark)),
                        clConnObj.GetSqlParam("@rRecommendationRemark", System.Data.SqlDbType.NVarChar, Common.CheckNullString(Data.RecommendationRemark)),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, Common.CheckNullInt(Data.OrgId))
                        )) == "1")
                    {
                        ReturnCode = true;
                    }
                    else
                    {
                        ReturnCode = false;
                        // Once set, RowFailed stays true for the rest of the loop, so the final
                        // result is false even if every later row succeeds.
                        RowFailed = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return ReturnCode && !RowFailed;
        }
        /// <summary>
        /// Writes each parameter's order index, one call per row, and returns the last reply as an
        /// int, or 0 for an empty list or a failure before the first reply.
        /// </summary>
        public async Task<int> ModifyTestParameterOrderIndex(List<TestParameterDetail> TestParameterDetailDataList)
        {
            int ReturnCode = 0;
            try
            {
                foreach (TestParameterDetail Data in TestParameterDetailDataList)
                {
                    string result = await clConnObj.ExecuteSQLScalarAsync("[sOrderEntry].[pTestParameterOrderIndexModify]", System.Data.CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rOrderIndex", System.Data.SqlDbType.Int, Data.OrderIndex.ToString()),
                        clConnObj.GetSqlParam("@rTestParameterId", System.Data.SqlDbType.Int, Data.TestParameterId));
                    // int.Parse throws on a null or non-numeric reply. The catch below then stops
                    // the loop, leaves later rows unwritten, and returns the previous row's value.
                    ReturnCode = int.Parse(result);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }

        /// <summary>
        /// Returns the setup rows used for alert updates, filtered by organization, setup,
        /// location, employee code, target group, date range, a value range and the business,
        /// vertical, company group and company ids. It returns null when there are no rows or the
        /// call fails.
        /// </summary>
        public async Task<List<Setup>> GetEmployeeForAlertUpdate(Setup SetupData)
        {
            Dictionary<string, string> Columnmappings = new Dictionary<string, string>();
            List<Setup> PeriodicSetupAllList = new List<Setup>();
            string StrProcedure = "[sExamination].[pGetEmployeeForAlertUpdate]";
            try
            {
                // Registers four name pairs in the same key-value form as the other mappings in
                // this class. Some Setup fields such as RoundNumber and the field spelled Freqency
                // therefore carry values that do not match their names in these results.
                Columnmappings.Add("ParticipantCode", "SetupCode");
                Columnmappings.Add("ParticipantName", "SetupName");
                Columnmappings.Add("TotalRecord", "RoundNumber");
                Columnmappings.Add("rowid", "Freqency");
                clConnObj.customMapper<Setup>(Columnmappings);
                // AgeFrom and AgeTo are sent as @rFromValue and @rToValue, and DueInMonth as
                // @rDisplayRecord. In the date format, "/" is replaced by the current culture's
                // date separator, so the date text depends on the culture the process runs under,
                // unlike the hyphenated formats used elsewhere.
                IEnumerable<Setup> result = await clConnObj.ExecuteSQLAsync<Setup>(StrProcedure, System.Data.CommandType.StoredProcedure,
                                                                   clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SetupData.OrgId.ToString()),
                                                                   clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, SetupData.Id.ToString()),
                                                                   clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, SetupData.StoreLocationId.ToString()),
                                                                   clConnObj.GetSqlParam("@rEmployeeCode", System.Data.SqlDbType.NVarChar, SetupData.EmployeeCode),
                                                                   clConnObj.GetSqlParam("@rTargetGroupId", System.Data.SqlDbType.Int, SetupData.TargetGroupId.ToString()),
                                                                   clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.DateTime, SetupData.FromDate.ToString("yyyy/MM/dd")),
                                                                   clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.DateTime, SetupData.ToDate.ToString("yyyy/MM/dd")),
                                                                   clConnObj.GetSqlParam("@rFromValue", System.Data.SqlDbType.Int, SetupData.AgeFrom.ToString()),
                                                                   clConnObj.GetSqlParam("@rToValue", System.Data.SqlDbType.Int, SetupData.AgeTo.ToString()),
                                                                   clConnObj.GetSqlParam("@rDisplayRecord", System.Data.SqlDbType.Int, SetupData.DueInMonth.ToString()),
                                                                   clConnObj.GetSqlParam("@rBusinessid", System.Data.SqlDbType.Int, SetupData.Businessid.ToString()),
                                                                   clConnObj.GetSqlParam("@rVerticalid", System.Data.SqlDbType.Int, SetupData.Verticalid.ToString()),
                                                                   clConnObj.GetSqlParam("@rCompanyGroupid", System.Data.SqlDbType.Int, SetupData.CompanyGroupid.ToString()),
                                                                   clConnObj.GetSqlParam("@rCompanyid", System.Data.SqlDbType.Int, SetupData.Companyid.ToString())
                                                                   );
                // Rows are materialised here so the null check below can count them.
                PeriodicSetupAllList = result.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Empty and failed reads both give null.
            if (PeriodicSetupAllList.Count > 0)
            {
                return PeriodicSetupAllList;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Returns every result table the medical certificate procedure produces for one
        /// examination as a DataSet. Unlike the list readers, it logs a failure and then rethrows
        /// it.
        /// </summary>
        public async Task<DataSet> BindMedicalDatas(long examinationId, int orgId)
        {
            DataSet dsResult = new DataSet();
            try
            {
                // Only the examination id is sent to the procedure; orgId is not passed.
                dsResult = await clConnObj.getDataSetAsync("[sExamination].[pRptOPDMedicalCertificate_new]", System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rExaminationId", System.Data.SqlDbType.BigInt, examinationId.ToString()));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // A bare throw keeps the original stack trace while the error is still logged here
                // first.
                throw;
            }

            return dsResult;
        }
        /// <summary>
        /// Returns the disease-system tables for one examination as a DataSet, and rethrows any
        /// failure after logging it.
        /// </summary>
        public async Task<DataSet> GetDiseaseSystemDatas(long examinationId)
        {
            DataSet dsResult = new DataSet();
            try
            {
                dsResult = await clConnObj.getDataSetAsync("[sExamination].[pGetDiseaseSystemDatas]", System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rExaminationId", System.Data.SqlDbType.BigInt, examinationId.ToString()));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }

            return dsResult;
        }
        /// <summary>
        /// Returns the clinical test list for an organization as a DataSet. The int orgId is sent
        /// in a BigInt parameter, and failures are logged and rethrown.
        /// </summary>
        public async Task<DataSet> BindTestGrid(int orgId)
        {
            DataSet dsResult = new DataSet();
            try
            {
                dsResult = await clConnObj.getDataSetAsync("[sExamination].[pGetClinicalTestsImport]", System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.BigInt, orgId.ToString()));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }

            return dsResult;
        }
        /// <summary>
        /// Returns the parameters of one clinical test for an organization as a DataSet, with both
        /// ids sent as BigInt text. Failures are logged and rethrown.
        /// </summary>
        public async Task<DataSet> BindParametersAccordingTest(int tid, int orgid)
        {
            DataSet dsResult = new DataSet();
            try
            {
                dsResult = await clConnObj.getDataSetAsync("[sExamination].[pGetClinicalTestsParametersImport]", System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, tid.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.BigInt, orgid.ToString()));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }

            return dsResult;
        }
        /// <summary>
        /// Saves the parameters for one test from the text in pid, which is sent as NVarChar. No
        /// command type is passed to ExecuteNonQuerySQLAsync here.
        /// </summary>
        public async Task<DataSet> SaveParameters(int tid, string pid, int orgid)
        {
            DataSet ds = new DataSet();
            try
            {
                // A null pid makes pid.ToString() throw NullReferenceException before anything is
                // sent; it is logged and rethrown like any database error.
                await clConnObj.ExecuteNonQuerySQLAsync("[sExamination].[pSaveClinicalTestParametersById]", clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, tid.ToString()),
                    clConnObj.GetSqlParam("@rpid", System.Data.SqlDbType.NVarChar, pid.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.BigInt, orgid.ToString())
                    );
                // The returned DataSet is the new empty one created above; nothing from the
                // procedure is loaded into it, so callers learn of success only by the absence of
                // an exception.
                return ds;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Saves the tests named in the tid text for an organization. It runs synchronously,
        /// blocking the caller until the procedure finishes.
        /// </summary>
        public DataSet SaveTests(string tid, int orgid)
        {
            DataSet ds = new DataSet();
            try
            {
                // tid is sent as NVarChar as it stands. The procedure's outcome is not read, and
                // the method returns a new empty DataSet.
                clConnObj.ExecuteNonQuerySQL("[sExamination].[pSaveClinicalTests]", clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.NVarChar, tid),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.BigInt, orgid.ToString())
                    );
                return ds;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Logged and rethrown, so a failed save reaches the caller as an exception rather
                // than as a returned value.
                throw;
            }
        }
        /// <summary>
        /// Asks the check procedure about one test id for an organization and returns its scalar
        /// reply as an int. It runs synchronously and rethrows any failure after logging.
        /// </summary>
        public int CheckAboutTests(int id, int orgid)
        {
            try
            {
                // The scalar reply is converted to text and parsed, so a non-numeric reply throws
                // FormatException and a value outside the int range throws OverflowException; both
                // are logged and rethrown.
                return int.Parse(clConnObj.ExecuteSQLScalar("[sExamination].[pCheckAboutTestsImportById]", clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.BigInt, orgid.ToString())
                    ).ToString());
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.ToString());
                throw;
            }
        }

    }
}
