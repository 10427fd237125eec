/*
 * Data-access methods of the partial ExaminationDB class run stored procedures through the shared
 * clConnObj field. They cover periodic examination setup lists, XML imports, dashboards, OPD
 * searches, drop-down lookups and habit records. Each method builds typed parameters from its
 * arguments, from Setup, CriteriaGroup or Examination objects, or from the current SecuritySession
 * profile, and passes every value as a string. It then reads back a scalar, a typed list, a data
 * reader or a DataSet. Every method wraps the call in a try/catch that logs through Serilog and
 * falls back to 0, an empty string, false, an empty DataSet, null or nothing, so callers cannot
 * tell a failure from an empty result.
 */
using Microsoft.Data.SqlClient;
using System.Collections.Generic;
using System.Data;
using System;
using LordeFen.Core.Common;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.SessionHelper;
using System.Threading.Tasks;
using LordeFen.Core;
using Serilog;
using System.Linq;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System.Transactions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class ExaminationDB
    {
        /// <summary>
        /// Runs pSetupEmployeeTempGet for the setup, duplicate flag, department and criteria group
        /// held in SetupData, then filters the rows in memory by SetupData.DueInMonth. Null comes
        /// back when there are no rows and also when the call fails. The filtered result is a list
        /// even when the filter keeps nothing, so callers may get null or an empty list.
        /// </summary>
        public async Task<List<Setup>> GetPrepareTemporaryList(Setup SetupData)
        {
            List<Setup> PrepareTemporaryList = new List<Setup>();
            Setup PrepareTemporary = new Setup();
            string SPName = "[sExamination].[pSetupEmployeeTempGet]";

            // Copied before the query so the lambdas below compare each row against the caller's
            // requested month value.
            int DueInMonth = SetupData.DueInMonth;

            try
            {
                // Name pairs registered through customMapper before the query so that the
                // TargetGroup and FrequencyMonths names line up with the TargetGroupName and
                // Freqency members of Setup.
                var MapCollection = new Dictionary<string, string>
            {
                { "TargetGroup", "TargetGroupName" },
                { "FrequencyMonths", "Freqency" }
            };

                clConnObj.customMapper<Setup>(MapCollection);
                // OrganizationDepartmentId fills @rDepartmentId. Each value, including the
                // IsDuplicate flag sent as Bit, goes to GetSqlParam as a string together with its
                // SqlDbType.
                var data = await clConnObj.ExecuteSQLAsync<Setup>(SPName, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupData.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rIsDuplicate", SqlDbType.Bit, SetupData.IsDuplicate.ToString()),
                        clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, SetupData.OrganizationDepartmentId.ToString()),
                        clConnObj.GetSqlParam("@rCriteriaGroupId", SqlDbType.Int, SetupData.CriteriaGroupId.ToString()));
                // ToList runs inside the try, so an error raised while the rows are enumerated is
                // also caught and logged, and it leaves the list empty.
                PrepareTemporaryList = data.ToList();
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }

            // An empty list here covers both a procedure that returned no rows and a caught
            // exception, so the null returned below means either.
            if (PrepareTemporaryList.Count <= 0)
            {
                return null;
            }
            else
            {
                // A DueInMonth of zero or below skips filtering and returns every row the
                // procedure gave.
                if (DueInMonth > 0)
                {
                    // 13 acts as an open-ended bucket: rows whose absolute DueInMonth is 13 or
                    // more pass, so values such as 13, 18 or -24 are all kept.
                    if (DueInMonth == 13)
                    {
                        return PrepareTemporaryList.Where(user => (Math.Abs(user.DueInMonth) >= DueInMonth)).ToList();

                    }
                    else
                    {
                        // Any other positive value needs an exact match on the absolute value. A
                        // filter of 3 keeps rows with 3 and -3 and drops rows with 2 or 4.
                        return PrepareTemporaryList.Where(user => (Math.Abs(user.DueInMonth) == DueInMonth)).ToList();
                    }
                }
                else
                {
                    return PrepareTemporaryList;
                }
            }
        }

        /// <summary>
        /// Runs pSetupEmployeeTempDelete for one employee within one criteria group and returns the
        /// procedure's scalar as an int return code.
        /// </summary>
        public async Task<int> DeletePrepareTemporaryList(Setup SetupData)
        {
            int ReturnCode = 0;
            string SPName = "[sExamination].[pSetupEmployeeTempDelete]";
            try
            {
                var Result = await clConnObj.ExecuteSQLScalarAsync(SPName, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rCriteriaGroupId", SqlDbType.Int, SetupData.CriteriaGroupId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, SetupData.EmployeeId.ToString()));

                // Convert.ToInt32 gives 0 for a null scalar, while a DBNull or non-numeric scalar
                // throws inside the try. Either way the code stays 0, which also stands for a
                // failed call.
                ReturnCode = Convert.ToInt32(Result);
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return ReturnCode;
        }

        /// <summary>
        /// Runs pSetupEmployeeAdd for a setup and organisation, reading only SetupId and OrgId from
        /// SetupData. The scalar becomes the return code, and 0 stays in place when the call or the
        /// conversion fails.
        /// </summary>
        public async Task<int> CreateSetupEmployeeList(Setup SetupData)
        {

            int ReturnCode = 0;
            string SPName = "[sExamination].[pSetupEmployeeAdd]";
            try
            {
                var Result = await clConnObj.ExecuteSQLScalarAsync(SPName, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupData.SetupId.ToString())
                        , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupData.OrgId.ToString())
                    );


                ReturnCode = Convert.ToInt32(Result);

            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return ReturnCode;
        }

        public async Task<Int16> RemoveTempSetupEmployee(CriteriaGroup CriteriaGroupData)
        {
            Int16 StatusCode = 0;
            string SPName = "sExamination.pSetupEmployeeTempRemove";
            try
            {
                var Result = await clConnObj.ExecuteSQLScalarAsync(SPName, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, CriteriaGroupData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, CriteriaGroupData.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rCriteriaGroupId", SqlDbType.Int, CriteriaGroupData.Id.ToString()),
                    clConnObj.GetSqlParam("@rFrequencyMonths", SqlDbType.SmallInt, CriteriaGroupData.FrequencyMonths.ToString())
                );

                // Convert.ToInt16 throws for a scalar outside -32768 to 32767 or for DBNull, and
                // the catch then leaves the status at 0.
                StatusCode = Convert.ToInt16(Result);
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return StatusCode;
        }

        /// <summary>
        /// Runs pSetupEmployeeTempListUpdate with no parameters and discards any scalar. The caller
        /// gets no result, and a failure shows up only in the log.
        /// </summary>
        public async Task UpdateTemporaryData()
        {
            string SPName = "sExamination.pSetupEmployeeTempListUpdate";
            try
            {
                await clConnObj.ExecuteSQLScalarAsync(SPName, CommandType.StoredProcedure);
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
        }

        /// <summary>
        /// Returns the target group name for one employee as the procedure's scalar.
        /// </summary>
        public async Task<string> GetEmployeeTargetGroup(long EmployeeId)
        {
            string TargetGroupName = "";
            string SpName = "sExamination.pSetupEmployeeTargetGroupGet";
            try
            {
                // Convert.ToString turns a null or DBNull scalar into an empty string, so an
                // employee with no name returned and a failed call both give an empty string.
                TargetGroupName = Convert.ToString(await clConnObj.ExecuteSQLScalarAsync(SpName, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeeId.ToString()))
                );
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return TargetGroupName;
        }

        /// <summary>
        /// Sends the XML document as NVarChar together with org and setup and returns the
        /// procedure's scalar as text. It takes the same org, setup and XML values as
        /// ImportPeriodicList.
        /// </summary>
        public async Task<string> ValidateImportEmployeePeriodic(int orgId, string XmlString, int SetupId)
        {
            string Duplicate = "";
            string SPName = string.Empty;
            SPName = "[sExamination].[pValidateImportPeriodicEmployee]";

            try
            {
                // An empty string comes back when the scalar is null or DBNull and when the call
                // throws, so callers cannot separate "nothing to report" from failure by this
                // value.
                Duplicate = Convert.ToString(await clConnObj.ExecuteSQLScalarAsync(SPName, CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                     clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupId.ToString()),
                     clConnObj.GetSqlParam("@rXmlDoc", SqlDbType.NVarChar, XmlString)));
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return Duplicate;
        }

        /// <summary>
        /// Imports the XML list for a setup and store location and records the creating user. The
        /// user id is read from SecuritySession rather than passed in, so a session profile has to
        /// be in place when this runs. Nothing is returned, so the caller cannot see whether the
        /// import happened.
        /// </summary>
        public async Task ImportPeriodicList(int orgId, int StoreLocationId, string XmlString, int SetupId)
        {
            string SPName = string.Empty;
            SPName = "[sExamination].[pImportPeriodicList]";

            try
            {
                await clConnObj.ExecuteSQLScalarAsync(SPName, CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                     clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupId.ToString()),
                     clConnObj.GetSqlParam("@rXmlDoc", SqlDbType.NVarChar, XmlString),
                     clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, 200, SecuritySession.UserProfile.UserId.ToString())
                     );
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }

        }
        public async Task<DataSet> BindAnalytics(int roundid, int LocationID, int SetupGroupID, int SubTypeId)
        {
            DataSet ds = new DataSet();
            string SPName = string.Empty;

            SPName = "[sExamination].[pPeriodicDashboardAnalyticsGet]";
            try
            {
                ds = await clConnObj.getDataSetAsync(SPName, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, roundid.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationID.ToString()),
                clConnObj.GetSqlParam("@rSetupGroupID", SqlDbType.Int, SetupGroupID.ToString()),
                clConnObj.GetSqlParam("@rSubTypeId", SqlDbType.Int, SubTypeId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                );
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return ds;
        }
        public async Task<DataSet> BindPeriodicGridDashboard(PeriodicDashboard periodicDashboard)
        {
            DataSet ds = new DataSet();
            string SPName = string.Empty;

            SPName = "[sExamination].[pPeriodicDashboardGridGet]";
            try
            {
                ds = await clConnObj.getDataSetAsync(SPName, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, periodicDashboard.StatusId.ToString()),
                clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, periodicDashboard.RoundId.ToString()),
                 clConnObj.GetSqlParam("@rType", SqlDbType.Int, periodicDashboard.Typ.ToString()),
                 clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, periodicDashboard.LocationId.ToString()),
                 clConnObj.GetSqlParam("@rPageIndex", SqlDbType.Int, periodicDashboard.PageIndex.ToString()),
                 clConnObj.GetSqlParam("@rSubTypeId", SqlDbType.Int, periodicDashboard.SubTypeId.ToString()),
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                  clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, periodicDashboard.SetupGroupId.ToString()),
                clConnObj.GetSqlParam("@SortColumnName", SqlDbType.NVarChar, periodicDashboard.SortColumnName),
                clConnObj.GetSqlParam("@IsAscendingOrder", SqlDbType.Bit, periodicDashboard.IsAscendingOrder == true ? "1" : "0"),
                clConnObj.GetSqlParam("@PageNumber", SqlDbType.Int, periodicDashboard.PageNumber.ToString()),
                clConnObj.GetSqlParam("@PageSize", SqlDbType.Int, periodicDashboard.PageSize.ToString()),
                clConnObj.GetSqlParam("@GlobalSearch", SqlDbType.NVarChar, periodicDashboard.GlobalSearch),
                  clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rSessionLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
                );
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return ds;
        }
        /// <summary>
        /// Returns every table pPeriodicDropDownGet produces for an org and store location. An
        /// empty DataSet stands for a failed call.
        /// </summary>
        public async Task<DataSet> FillDropDownList(int OrgID, int StoreLocationId)
        {
            DataSet ds = new DataSet();
            string SPName = string.Empty;
            SPName = "[sExamination].[pPeriodicDropDownGet]";
            try
            {
                ds = await clConnObj.getDataSetAsync(SPName, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgID.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString())
                );

            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return ds;
        }

        /// <summary>
        /// This overload lists rounds by org, store location and subgroup through
        /// pPeriodicRoundDropDownGet. The two-argument BindRound below calls a different procedure
        /// and takes its org from the session.
        /// </summary>
        public async Task<DataSet> BindRound(int OrgID, int StoreLocationId, int SubGroup)
        {
            DataSet ds = new DataSet();
            string SPName = string.Empty;
            SPName = "[sExamination].[pPeriodicRoundDropDownGet]";

            try
            {
                ds = await clConnObj.getDataSetAsync(SPName, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgID.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rSubgroupId", SqlDbType.Int, SubGroup.ToString())
                );

            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return ds;
        }


        /// <summary>
        /// Calls a procedure in the sCommon schema rather than sExamination, sending only the org
        /// id.
        /// </summary>
        public async Task<DataSet> BindOPDSearchDropDowns(int orgid)
        {
            DataSet ds = new DataSet();
            string SPName = string.Empty;
            SPName = "[sCommon].[pLoadDropDownListForOPD]";

            try
            {
                ds = await clConnObj.getDataSetAsync(SPName, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString())
                );

            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return ds;
        }
        /// <summary>
        /// Runs the OPD list search with filters taken from examdata plus the page index pi. String
        /// filters such as ParticipantCode and ParticipantName go in as NVarChar exactly as given,
        /// with no trimming here.
        /// </summary>
        public async Task<DataSet> GetOPDSearchList(Examination examdata, string fdate, string tdate, int pi)
        {
            DataSet ds = new DataSet();
            string SPName = string.Empty;
            SPName = "[sExamination].[pOPDListSearchGet]";
            try
            {
                ds = await clConnObj.getDataSetAsync(SPName, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examdata.OrgId.ToString()),
                clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, examdata.DepartmentId.ToString()),
                clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, examdata.ParticipantCode),
                clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examdata.ParticipantName),
                clConnObj.GetSqlParam("@rDesignationId", SqlDbType.BigInt, examdata.DesignationId.ToString()),
                clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, examdata.MainTypeId.ToString()),
                clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, examdata.ParticipantSourceTypeId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, examdata.LocationId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examdata.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, examdata.ParticipantSourceId.ToString()),
                clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examdata.EmployeeStoreLocationId.ToString()),
                clConnObj.GetSqlParam("@PageIndex", SqlDbType.Int, pi.ToString())
                );
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return ds;
        }
        public async Task<DataSet> GetOPDSearchHistoryList(Examination examdata, string fdate, string tdate, int pi)
        {
            DataSet ds = new DataSet();
            string SPName = string.Empty;
            SPName = "[sExamination].[pOPDHistoryListSearchGet]";

            try
            {
                ds = await clConnObj.getDataSetAsync(SPName, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examdata.OrgId.ToString()),
                clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, examdata.DepartmentId.ToString()),
                clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, examdata.MainTypeId.ToString()),
                clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, examdata.SetupId.ToString()),
                clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, examdata.ParticipantCode),
                clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examdata.ParticipantName),
                clConnObj.GetSqlParam("@rDesignationId", SqlDbType.BigInt, examdata.DesignationId.ToString()),
                clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, examdata.StatusId.ToString()),
                clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, examdata.ParticipantSourceTypeId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examdata.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rFromdate", SqlDbType.NVarChar, fdate),
                clConnObj.GetSqlParam("@rTodate", SqlDbType.NVarChar, tdate),
                clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examdata.EmployeeStoreLocationId.ToString()),
                 clConnObj.GetSqlParam("@PageIndex", SqlDbType.Int, pi.ToString()),
                 clConnObj.GetSqlParam("@UserId", SqlDbType.BigInt, examdata.UserId.ToString()),
                clConnObj.GetSqlParam("@OPDNo", SqlDbType.NVarChar, examdata.ExaminationNumber)
                );
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return ds;
        }

        /// <summary>
        /// Parameterless lookup of examination types. The empty DataSet marks a failed call.
        /// </summary>
        public async Task<DataSet> BindExaminationType()
        {
            DataSet ds = new DataSet();
            string SPName = string.Empty;

            SPName = "[sExamination].[pGetExaminationTypeDropDown]";
            try
            {
                ds = await clConnObj.getDataSetAsync(SPName, CommandType.StoredProcedure);

            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return ds;
        }

        public async Task<DataSet> BindRound(int extype, int Result)
        {
            DataSet ds = new DataSet();
            string SPName = string.Empty;
            SPName = "[sExamination].[pGetRoundDropDown]";

            try
            {
                ds = await clConnObj.getDataSetAsync(SPName, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rExaminationType", SqlDbType.Int, extype.ToString()),
                clConnObj.GetSqlParam("@rStorelocationId", SqlDbType.Int, Result.ToString()),

                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                );

            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return ds;
        }
        /// <summary>
        /// Departments are filtered only by examination type. No org or session value is sent.
        /// </summary>
        public async Task<DataSet> BindDepartment(int extype)
        {
            DataSet ds = new DataSet();
            string SPName = string.Empty;
            SPName = "[sExamination].[pGetDepartmentDropDown]";

            try
            {
                ds = await clConnObj.getDataSetAsync(SPName, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rExaminationType", SqlDbType.Int, extype.ToString())

                );

            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return ds;
        }
        /// <summary>
        /// Parameterless status lookup. The empty DataSet marks a failed call.
        /// </summary>
        public async Task<DataSet> BindStatus()
        {
            DataSet ds = new DataSet();
            string SPName = string.Empty;

            SPName = "sExamination.[pGetStatusDropDown]";
            try
            {
                ds = await clConnObj.getDataSetAsync(SPName, CommandType.StoredProcedure);

            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return ds;
        }

        /// <summary>
        /// Reads the first column of the first row of the first table. The Tables and Rows checks
        /// keep an empty result from throwing an index error, and the empty string comes back for
        /// no row, a DBNull value or a failed call.
        /// </summary>
        public async Task<string> getCriteriaGroupName(int CriteriaGroupId)
        {
            string Name = "";
            string SPName = string.Empty;
            SPName = "[sExamination].[pGetCriteriaGroupName]";
            try
            {
                DataSet ds = await clConnObj.getDataSetAsync(SPName, CommandType.StoredProcedure,
clConnObj.GetSqlParam("@rCriteriaGroupId", SqlDbType.Int, CriteriaGroupId.ToString()));
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    Name = Convert.ToString(ds.Tables[0].Rows[0][0]);
                }
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return Name;
        }
        /// <summary>
        /// Follows the same pattern as getCriteriaGroupName for a target group id. The else branch
        /// only reassigns the empty string that Name already holds.
        /// </summary>
        public async Task<string> getTargetGroupName(int TargetGroupId)
        {
            string Name = "";
            string SPName = string.Empty;
            SPName = "[sExamination].[pGetTargetGroupName]";
            try
            {
                DataSet ds = await clConnObj.getDataSetAsync(SPName, CommandType.StoredProcedure,
            clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, TargetGroupId.ToString()));

                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    Name = Convert.ToString(ds.Tables[0].Rows[0][0]);
                }
                else { Name = ""; }


            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return Name;
        }
        /// <summary>
        /// Convert.ToBoolean turns a null scalar into false and a non-zero number into true. A
        /// DBNull scalar throws and is caught, so false covers "no detail", a null result and
        /// failure alike.
        /// </summary>
        public async Task<bool> CheckExaminationDetail(long EmployeeId, int SetupId)
        {
            var result = false;
            string SPName = string.Empty;

            SPName = "[sExamination].[pCheckExaminationDetailById]";
            try
            {
                result = Convert.ToBoolean(await clConnObj.ExecuteSQLScalarAsync(SPName, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeeId.ToString()),
                     clConnObj.GetSqlParam("@rSetupId", SqlDbType.BigInt, SetupId.ToString()
                )));

            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return result;
        }

        public async Task<DataSet> GetExamiantionDetails(Examination ExamData)
        {
            DataSet ds = new DataSet();
            string SPName = string.Empty;

            SPName = "[sExamination].[pGetExaminationDetailsById]";
            try
            {
                ds = await clConnObj.getDataSetAsync(SPName, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, ExamData.ParticipantSourceId.ToString()),
                clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, ExamData.SetupId.ToString())
                  
                );

            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return ds;
        }

        /// <summary>
        /// One-parameter lookup of an employee's details. The empty DataSet stands for a failed
        /// call.
        /// </summary>
        public async Task<DataSet> GetEmployeeDatasById(long EmployeeId)
        {
            DataSet ds = new DataSet();
            string SPName = string.Empty;

            SPName = "[sExamination].[pGetEmployeeDetailsById]";
            try
            {
                ds = await clConnObj.getDataSetAsync(SPName, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeeId.ToString())

                );

            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return ds;
        }

        /// <summary>
        /// Streams the area rows for ExamData.OrgId through a data reader and builds one
        /// ParticipantArea per row. Null comes back when no row was read, either because there were
        /// none or because the call failed before the first row.
        /// </summary>
        public async Task<List<ParticipantArea>> GetAllPrarticipantAreaList(Examination ExamData)
        {
            List<ParticipantArea> AreaList = new List<ParticipantArea>();
            ParticipantArea Area = null;
            string SPName = string.Empty;
            SPName = "[sExamination].[pSetupAreaGroupAllEmployeeExaminationListGet_NEW]";
            try
            {
                // The reader is disposed when the try block ends, including when a parse throws.
                using IDataReader reader = await clConnObj.getIDataReaderAsync(SPName, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ExamData.OrgId.ToString()));
                while (reader.Read())
                {
                    Area = new ParticipantArea();
                    // The ids are parsed from their string form. A DBNull column becomes an empty
                    // string and makes Parse throw FormatException, which ends the loop. The areas
                    // added before that row stay in the list and are returned.
                    Area.Id = (long.Parse(reader["EmployeeAreaId"].ToString()));
                    Area.AreaId = (int.Parse(reader["AreaId"].ToString()));
                    Area.AreaName = (Convert.ToString(reader["AreaName"]));
                    Area.PagePath = (Convert.ToString(reader["PagePath"]));
                    Area.ImagePath = (Convert.ToString(reader["ImagePath"]));
                    Area.AreaGroupid = (int.Parse(reader["AreaGroupId"].ToString()));
                    // ExamData.Id decides the flag for every row alike: an Id of 0 gives
                    // IsEnableDisable false on all areas, and any other Id gives true on all.
                    if (ExamData.Id == 0)
                    {
                        Area.IsEnableDisable = false;
                    }
                    else
                    {
                        Area.IsEnableDisable = true;
                    }
                    AreaList.Add(Area);
                }
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            // Any non-empty list is returned as is, including one cut short by an exception
            // partway through the rows.
            if (AreaList.Count <= 0)
            {
                return null;
            }
            else
            {
                return AreaList;
            }
        }
        public async Task SaveHabits(long ExaminationId, long EmpId, string str, int OrgId, int SourceTypeId)
        {
            string SPName = "sExamination.pSaveHabitHygineDetailsN";
            try
            {
                await clConnObj.ExecuteSQLScalarAsync(SPName, CommandType.StoredProcedure,
                                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                           clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()),
                           clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, EmpId.ToString()),
                           clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, SourceTypeId.ToString()), 
                            clConnObj.GetSqlParam("@rXml", SqlDbType.NVarChar, str.ToString()));
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
        }

        /// <summary>
        /// Keys on the same examination id and participant source id that SaveHabits sends, without
        /// org or source type. As with SaveHabits, a failure shows up only in the log.
        /// </summary>
        public async Task DeleteHabits(long ExaminationId, long EmpId)
        {
            string SPName = "sExamination.pDeleteHabitHygineDetailsN";

            try
            {
                await clConnObj.ExecuteSQLScalarAsync(SPName, CommandType.StoredProcedure,
                           clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()),
                           clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, EmpId.ToString()));
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
        }
    }
}
