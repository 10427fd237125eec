/*
 * Runs a family of health-index dashboard queries against SQL Server stored procedures in the
 * sExamination schema, and wraps each result in a list object that carries a status code and
 * message. Each list method follows the same path. It sends the filter fields of its input object
 * as named parameters through a clConn built from the injected connection strings, and
 * materialises the rows with ToList. It then reports StatusCode 1 with rows, 3 with none, or -1
 * after logging an exception through Serilog. The breakdowns cover sector, vertical, location,
 * employee, grade, function and age group, with top and bottom employee lists for several of them,
 * plus two drop-down loaders and a location health-type query. The service itself holds only the
 * injected options; every call builds its own clConn through the clConnObj property.
 */
using Microsoft.Data.SqlClient;
using System.Data;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using Serilog;
using System.Collections.Generic;
using System;
using System.Dynamic;
using LordeFen.Portal.Portal.Entity;
using System.Linq;
using System.Threading.Tasks;
using static QRCoder.PayloadGenerator;

namespace LordeFen.Portal.Portal.Service
{
    /// <summary>
    /// Stateless apart from the connection options, so one instance can serve concurrent requests
    /// as far as this class is concerned. Every public method is async and returns a wrapper object
    /// rather than throwing for errors raised inside its try block.
    /// </summary>
    public class HealthIndexDashboardService
    {
        /// <summary>
        /// Injected connection-string options, kept only so that each read of clConnObj can hand
        /// them to a new clConn.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Receives the options from dependency injection and stores them unchanged; no connection
        /// is opened here.
        /// </summary>
        public HealthIndexDashboardService(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Expression-bodied property, so every read constructs a new clConn from the stored
        /// options. A method that reads it a dozen times in one call, once per GetSqlParam plus
        /// once for the execute call, works with a dozen separate instances. Any per-instance state
        /// inside clConn does not carry from one read to the next.
        /// </summary>
        clConn clConnObj => new clConn(strConnectionString);

        /// <summary>
        /// Sector breakdown of the health index. It sends eleven filter values to
        /// pMobHealthAnalysisHierarchySectorGet and returns the rows in
        /// SectorList.HealthIndexSectorOut. Failures raised inside the try, including a null input
        /// object whose first property read throws, come back as StatusCode -1 instead of an
        /// exception, so callers must read StatusCode.
        /// </summary>
        public async Task<SectorList> GetSectorwiseHealthIndexList (HealthIndexSectorIn HealthIndexSectorInObj)
        {
            // The result wrapper is created before the try so that the catch block can record the
            // failure status on the same object it returns.
            SectorList RoundListObj = new SectorList();
            // The empty list is replaced by the query result. It exists so the variable is
            // definitely assigned for the Count check after the try, which is reached only when
            // the query succeeded.
            List<HealthIndexSectorOut> HealthIndexSectorListObj = new List<HealthIndexSectorOut>();
            // Schema-qualified procedure name. It is paired with CommandType.StoredProcedure
            // below, so it runs as a procedure call, not as SQL text.
            string SQLStr = "[sExamination].[pMobHealthAnalysisHierarchySectorGet]";
            try
            {
                // Each GetSqlParam call pairs a parameter name and SqlDbType with the value's
                // string form; even values declared Int or BigInt are converted with ToString
                // first. If a reference-typed filter property is null, its ToString throws here
                // inside the try and the method ends with status -1. ToList materialises the rows
                // so Count can be read afterwards.
                HealthIndexSectorListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexSectorOut>(SQLStr, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexSectorInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexSectorInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexSectorInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexSectorInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexSectorInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexSectorInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexSectorInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexSectorInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexSectorInObj.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rEmployeeTypeGroupid", SqlDbType.Int, HealthIndexSectorInObj.EmployeeTypeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.Int, HealthIndexSectorInObj.IsCurrent.ToString())
                    )).ToList();

                // Status 1 is written before the emptiness check, so a successful query with zero
                // rows passes through 1 and is then overwritten with 3.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                // The list is attached even when empty, so a status-3 response still has an empty
                // HealthIndexSectorOut rather than null.
                RoundListObj.HealthIndexSectorOut = HealthIndexSectorListObj;
            }
            catch (Exception ex)
            {
                // Serilog's static logger records the full exception with its message as the log
                // text. The caller sees only the generic message set next, never the exception
                // details.
                Log.Error(ex, ex.Message);
                // -1 marks any exception, whether thrown by parameter building, the connection,
                // the procedure or the mapping of rows into HealthIndexSectorOut.
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                // Returning here skips the row-count check, so a failed call keeps status -1 and
                // never reports 3.
                return RoundListObj;
            }
            // Count cannot be negative, so this is the zero-row case. Example: the filters match
            // nothing and the procedure returns no rows, so the status changes from 1 to 3 and the
            // message to No Record Found, while the empty list stays attached.
            if(HealthIndexSectorListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            // Reached only with one or more rows; the wrapper still holds status 1, Success and
            // the full row list.
            return RoundListObj;
        }

        /// <summary>
        /// Vertical breakdown with the same flow and status scheme as the sector query. It calls
        /// pMobHealthAnalysisHierarchyVerticalwiseGet and returns
        /// VerticalList.HealthIndexVerticalOut.
        /// </summary>
        public async Task<VerticalList> GetVerticalwiseHealthIndexList(HealthIndexVerticalIn HealthIndexVerticalInObj)
        {
            VerticalList RoundListObj = new VerticalList();
            // Holds HealthIndexVerticalOut rows whatever its name suggests; it is the list whose
            // Count decides between status 1 and 3.
            List<HealthIndexVerticalOut> HealthIndexSectorListObj = new List<HealthIndexVerticalOut>();
            // Only the procedure name and row type separate this method from
            // GetSectorwiseHealthIndexList; the parameter list is identical.
            string SQLStr = "[sExamination].[pMobHealthAnalysisHierarchyVerticalwiseGet]";
            try
            {
                // Eleven parameters, matching the sector query exactly, with @rEmployeeTypeGroupid
                // and @rIsCurrent declared Int. A property that ToString cannot reach, because its
                // owner or the property itself is a null reference, ends the call with -1.
                HealthIndexSectorListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexVerticalOut>(SQLStr, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexVerticalInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexVerticalInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexVerticalInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexVerticalInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexVerticalInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexVerticalInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexVerticalInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexVerticalInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexVerticalInObj.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupid", SqlDbType.Int, HealthIndexVerticalInObj.EmployeeTypeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.Int, HealthIndexVerticalInObj.IsCurrent.ToString())
                    )).ToList();

                // Provisional success; the zero-row test after the try can still demote it to 3.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                // Attached on every successful call, so consumers can iterate
                // HealthIndexVerticalOut without a null check once StatusCode is 1 or 3.
                RoundListObj.HealthIndexVerticalOut = HealthIndexSectorListObj;
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed; nothing is rethrown to the caller.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // Zero rows from the vertical procedure give status 3 with an empty list. Example: one
            // row gives status 1 and a one-element HealthIndexVerticalOut.
            if (HealthIndexSectorListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }
        /// <summary>
        /// Location breakdown from pMobHealthAnalysisHierarchyLocationwiseGet. Unlike the sector
        /// and vertical queries it also sends the input's Flag, for twelve parameters in all.
        /// </summary>
        public async Task<LocationList> GetLocationwiseHealthIndexList(HealthIndexLocationIn HealthIndexLocationInObj)
        {
            LocationList RoundListObj = new LocationList();
            // Receives HealthIndexLocationOut rows; its Count after a successful query selects
            // status 1 or 3.
            List<HealthIndexLocationOut> HealthIndexSectorListObj = new List<HealthIndexLocationOut>();
            string SQLStr = "[sExamination].[pMobHealthAnalysisHierarchyLocationwiseGet]";
            try
            {
                // @rFlag goes in declared as Int between the store-location and employee-type
                // parameters. @rEmployeeTypeGroupid and @rIsCurrent are declared Int as well.
                HealthIndexSectorListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexLocationOut>(SQLStr, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexLocationInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexLocationInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexLocationInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexLocationInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexLocationInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexLocationInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexLocationInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexLocationInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexLocationInObj.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, HealthIndexLocationInObj.Flag.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupid", SqlDbType.Int, HealthIndexLocationInObj.EmployeeTypeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.Int, HealthIndexLocationInObj.IsCurrent.ToString())
                    )).ToList();

                // Set only after ToList has finished, so a failure while reading rows never leaves
                // status 1 behind.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                // The row list is stored on the wrapper before the empty test, so status 3 arrives
                // with an empty, non-null HealthIndexLocationOut.
                RoundListObj.HealthIndexLocationOut = HealthIndexSectorListObj;
            }
            catch (Exception ex)
            {
                // Logged with the exception object so the stack trace reaches the Serilog sinks.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // With zero location rows the Success status set in the try is replaced by 3 and No
            // Record Found.
            if (HealthIndexSectorListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        /// <summary>
        /// Employee-level rows from pMobHealthAnalysisHierarchyEmployeewiseGet.
        /// GetGradeEmployeewiseHealthIndexList and GetFunctionEmployeewiseHealthIndexList call the
        /// same procedure with different parameter lists and row types.
        /// </summary>
        public async Task<EmployeeList> GetEmployeewiseHealthIndexList(HealthIndexEmployeeIn HealthIndexEmployeeInObj)
        {
            EmployeeList RoundListObj = new EmployeeList();
            // Holds HealthIndexEmployeeOut rows, the row type also used by the Top and Bottom
            // employee methods.
            List<HealthIndexEmployeeOut> HealthIndexSectorListObj = new List<HealthIndexEmployeeOut>();
            string SQLStr = "[sExamination].[pMobHealthAnalysisHierarchyEmployeewiseGet]";
            try
            {
                // A one-entry dictionary pairing the key tid with Id is handed to customMapper for
                // HealthIndexEmployeeOut before the query runs. The Top and Bottom employee
                // methods use the same row type but skip this step.
                Dictionary<string, string> mappings = new Dictionary<string, string> { { "tid", "Id" } };
                // customMapper runs on the clConn produced by this read of clConnObj, which is a
                // different instance from the one that executes the query in the next statement.
                clConnObj.customMapper<HealthIndexEmployeeOut>(mappings);
                // Twelve parameters: the nine shared filters plus @rEmployeeTypeGroupid, @rFlag
                // and @rIsCurrent, all three declared Int, in that order after the store-location
                // id.
                HealthIndexSectorListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexEmployeeOut>(SQLStr, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexEmployeeInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexEmployeeInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexEmployeeInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexEmployeeInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexEmployeeInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexEmployeeInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexEmployeeInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexEmployeeInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexEmployeeInObj.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupid", SqlDbType.Int, HealthIndexEmployeeInObj.EmployeeTypeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, HealthIndexEmployeeInObj.Flag.ToString()),
                    clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.Int, HealthIndexEmployeeInObj.IsCurrent.ToString())
                    )).ToList();

                // Success is recorded only once the rows are fully read into the list.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.HealthIndexEmployeeOut = HealthIndexSectorListObj;
            }
            catch (Exception ex)
            {
                // Failures in customMapper land here too, because it runs inside the same try as
                // the query.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // An empty employee result turns status 1 into 3. Example: a store-location filter
            // that matches no employee gives StatusCode 3 and an empty HealthIndexEmployeeOut.
            if (HealthIndexSectorListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        /// <summary>
        /// Fetches the rows of pMobSectorTopHealthEmployeeGet into the EmployeeList wrapper, using
        /// the HealthIndexEmployeeOut row type shared with the hierarchy employee query.
        /// </summary>
        public async Task<EmployeeList> TopEmployeewiseHealthIndex(HealthIndexEmployeeIn HealthIndexEmployeeInObj)
        {
            EmployeeList RoundListObj = new EmployeeList();
            List<HealthIndexEmployeeOut> HealthIndexSectorListObj = new List<HealthIndexEmployeeOut>();
            // Has its own procedure, not the hierarchy employee procedure, so any ordering or row
            // limit comes from the database side.
            string SQLStr = "[sExamination].[pMobSectorTopHealthEmployeeGet]";
            try
            {
                // Only the nine shared filters go out. Flag, EmployeeTypeGroupId and IsCurrent,
                // which the same input type carries for GetEmployeewiseHealthIndexList, are not
                // sent here, and no customMapper call precedes the query.
                HealthIndexSectorListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexEmployeeOut>(SQLStr, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexEmployeeInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexEmployeeInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexEmployeeInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexEmployeeInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexEmployeeInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexEmployeeInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexEmployeeInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexEmployeeInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexEmployeeInObj.StoreLocationId.ToString())
                    )).ToList();

                // Provisional status; the row count decides whether it stays.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.HealthIndexEmployeeOut = HealthIndexSectorListObj;
            }
            catch (Exception ex)
            {
                // Any exception ends the call here with status -1, and the row list on the wrapper
                // is left unset.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // No rows from the top-employee procedure gives status 3 with an empty but present
            // list.
            if (HealthIndexSectorListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }
        /// <summary>
        /// Counterpart of TopEmployeewiseHealthIndex against pMobSectorBottomHealthEmployeeGet,
        /// with the same nine parameters, input and output types, and status handling.
        /// </summary>
        public async Task<EmployeeList> BottomEmployeewiseHealthIndex(HealthIndexEmployeeIn HealthIndexEmployeeInObj)
        {
            EmployeeList RoundListObj = new EmployeeList();
            List<HealthIndexEmployeeOut> HealthIndexSectorListObj = new List<HealthIndexEmployeeOut>();
            string SQLStr = "[sExamination].[pMobSectorBottomHealthEmployeeGet]";
            try
            {
                // Same parameter list as the top query, so a caller can pass one input object to
                // both and compare the two result lists.
                HealthIndexSectorListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexEmployeeOut>(SQLStr, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexEmployeeInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexEmployeeInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexEmployeeInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexEmployeeInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexEmployeeInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexEmployeeInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexEmployeeInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexEmployeeInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexEmployeeInObj.StoreLocationId.ToString())
                    )).ToList();

                // Reached only after the bottom-employee rows have been materialised.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.HealthIndexEmployeeOut = HealthIndexSectorListObj;
            }
            catch (Exception ex)
            {
                // Connection, procedure and mapping errors are all reduced to the generic failure
                // message below.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // Example: three rows keep status 1 and a three-element list, while zero rows switch
            // to status 3.
            if (HealthIndexSectorListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }
        /// <summary>
        /// Grade breakdown from pMobHealthIndexGradeWiseGet. It sends the nine shared filters and
        /// no Flag, EmployeeTypeGroupId or IsCurrent parameters.
        /// </summary>
        public async Task<GradeList> GetGradewiseHealthIndexList(HealthIndexGradeIn HealthIndexGradeInObj)
        {
            GradeList RoundListObj = new GradeList();
            // Holds HealthIndexGradeOut rows; the result replaces this empty list.
            List<HealthIndexGradeOut> HealthIndexGradeListObj = new List<HealthIndexGradeOut>();
            string SQLStr = "[sExamination].[pMobHealthIndexGradeWiseGet]";
            try
            {
                // OrgId goes as Int and SetupGroupId as BigInt; the seven remaining filters are
                // all declared VarChar and sent as strings.
                HealthIndexGradeListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexGradeOut>(SQLStr, CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexGradeInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexGradeInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexGradeInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexGradeInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexGradeInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexGradeInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexGradeInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexGradeInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexGradeInObj.StoreLocationId.ToString())
                    )).ToList();

                // Success is assumed here and revised below if the grade list came back empty.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                // The grade rows are exposed as GradeList.HealthIndexGradeOut, present on both
                // status 1 and 3.
                RoundListObj.HealthIndexGradeOut = HealthIndexGradeListObj;
            }
            catch (Exception ex)
            {
                // Errors are logged, not rethrown; the caller has to inspect StatusCode to see -1.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // Example: zero grade rows gives StatusCode 3 and No Record Found; any positive count
            // leaves 1.
            if (HealthIndexGradeListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        /// <summary>
        /// Grade-by-sector rows from pMobHealthIndexGradeSectorWiseGet, with the same
        /// nine-parameter list as the grade query.
        /// </summary>
        public async Task<GradeSectorList> GetGradeSectorwiseHealthIndexList(HealthIndexGradeSectorIn HealthIndexGradeSectorInObj)
        {
            GradeSectorList RoundListObj = new GradeSectorList();
            // HealthIndexGradeSectorOut rows end up here; the initial empty list only satisfies
            // definite assignment.
            List<HealthIndexGradeSectorOut> HealthIndexGradeSectorListObj = new List<HealthIndexGradeSectorOut>();
            string SQLStr = "[sExamination].[pMobHealthIndexGradeSectorWiseGet]";
            try
            {
                // No Flag, employee-type or current-period parameter is sent for this breakdown.
                HealthIndexGradeSectorListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexGradeSectorOut>(SQLStr, CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexGradeSectorInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexGradeSectorInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexGradeSectorInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexGradeSectorInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexGradeSectorInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexGradeSectorInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexGradeSectorInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexGradeSectorInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexGradeSectorInObj.StoreLocationId.ToString())
                    )).ToList();

                // Status 1 before the emptiness test; only the Count check can change it on this
                // path.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                // Attached before the emptiness test, so the wrapper never has a null list after a
                // successful query.
                RoundListObj.HealthIndexGradeSectorOut = HealthIndexGradeSectorListObj;
            }
            catch (Exception ex)
            {
                // The log entry keeps the full exception; the response keeps only the generic
                // text.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // Zero grade-sector rows means status 3; the list remains attached and empty.
            if (HealthIndexGradeSectorListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        /// <summary>
        /// Grade-by-vertical rows from pMobHealthIndexGradeVerticalWiseGet, built the same way as
        /// the grade-sector query.
        /// </summary>
        public async Task<GradeVerticalList> GetGradeVerticalwiseHealthIndexList(HealthIndexGradeVerticalIn HealthIndexGradeVerticalInObj)
        {
            GradeVerticalList RoundListObj = new GradeVerticalList();
            List<HealthIndexGradeVerticalOut> HealthIndexGradeVerticalListObj = new List<HealthIndexGradeVerticalOut>();
            // Only this procedure name and the row type separate this method from the grade-sector
            // one.
            string SQLStr = "[sExamination].[pMobHealthIndexGradeVerticalWiseGet]";
            try
            {
                // Nine parameters, with the seven hierarchy and location filters declared VarChar.
                HealthIndexGradeVerticalListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexGradeVerticalOut>(SQLStr, CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexGradeVerticalInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexGradeVerticalInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexGradeVerticalInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexGradeVerticalInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexGradeVerticalInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexGradeVerticalInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexGradeVerticalInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexGradeVerticalInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexGradeVerticalInObj.StoreLocationId.ToString())
                    )).ToList();

                // Set after the rows are in memory, so a failure while reading never reports
                // success.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.HealthIndexGradeVerticalOut = HealthIndexGradeVerticalListObj;
            }
            catch (Exception ex)
            {
                // Any exception, including a null reference-typed filter reaching ToString, is
                // logged here and returned as -1.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // Example: an empty result for the chosen vertical moves StatusCode from 1 to 3.
            if (HealthIndexGradeVerticalListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        public async Task<GradeLocationList> GetGradeLocationwiseHealthIndexList(HealthIndexGradeLocationIn HealthIndexGradeLocationInObj)
        {
            GradeLocationList RoundListObj = new GradeLocationList();
            // Receives HealthIndexGradeLocationOut rows.
            List<HealthIndexGradeLocationOut> HealthIndexSectorListObj = new List<HealthIndexGradeLocationOut>();
            string SQLStr = "[sExamination].[pMobHealthIndexGradeLocationWiseGet]";
            try
            {
                // @rFlag is declared VarChar here, whereas the location and function-location
                // queries declare it Int; Flag.ToString() supplies the text either way.
                HealthIndexSectorListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexGradeLocationOut>(SQLStr, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexGradeLocationInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexGradeLocationInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexGradeLocationInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexGradeLocationInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexGradeLocationInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexGradeLocationInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexGradeLocationInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexGradeLocationInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexGradeLocationInObj.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rFlag", SqlDbType.VarChar, HealthIndexGradeLocationInObj.Flag.ToString())
                    )).ToList();

                // Success stands only when the Count check below finds at least one row.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                // The row list is exposed on GradeLocationList even when it is empty.
                RoundListObj.HealthIndexGradeLocationOut = HealthIndexSectorListObj;
            }
            catch (Exception ex)
            {
                // The catch returns straight away, so the zero-row test is skipped after a
                // failure.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // With no grade-location rows the response carries 3 and No Record Found.
            if (HealthIndexSectorListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        /// <summary>
        /// Grade-level employee rows from the same pMobHealthAnalysisHierarchyEmployeewiseGet
        /// procedure that GetEmployeewiseHealthIndexList uses, read into
        /// HealthIndexGradeEmployeeOut.
        /// </summary>
        public async Task<GradeEmployeeList> GetGradeEmployeewiseHealthIndexList(HealthIndexGradeEmployeeIn HealthIndexGradeEmployeeInObj)
        {
            GradeEmployeeList RoundListObj = new GradeEmployeeList();
            List<HealthIndexGradeEmployeeOut> HealthIndexSectorListObj = new List<HealthIndexGradeEmployeeOut>();
            // Same procedure as the hierarchy employee query; only the parameter list and row type
            // differ.
            string SQLStr = "[sExamination].[pMobHealthAnalysisHierarchyEmployeewiseGet]";
            try
            {
                // The tid-to-Id dictionary is registered for HealthIndexGradeEmployeeOut this
                // time, again on its own clConn instance before the query.
                Dictionary<string, string> mappings = new Dictionary<string, string> { { "tid", "Id" } };
                clConnObj.customMapper<HealthIndexGradeEmployeeOut>(mappings);
                // Ten parameters: the nine shared filters and @rFlag declared VarChar.
                // @rEmployeeTypeGroupid and @rIsCurrent are not sent, unlike in the other two
                // callers of this procedure.
                HealthIndexSectorListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexGradeEmployeeOut>(SQLStr, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexGradeEmployeeInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexGradeEmployeeInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexGradeEmployeeInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexGradeEmployeeInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexGradeEmployeeInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexGradeEmployeeInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexGradeEmployeeInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexGradeEmployeeInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexGradeEmployeeInObj.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rFlag", SqlDbType.VarChar, HealthIndexGradeEmployeeInObj.Flag.ToString())
                    )).ToList();

                // Provisional success for the grade-employee list.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.HealthIndexGradeEmployeeOut = HealthIndexSectorListObj;
            }
            catch (Exception ex)
            {
                // Failures in customMapper or the query both end here with status -1.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // Zero rows gives status 3. Example: a grade id that matches no employee returns an
            // empty HealthIndexGradeEmployeeOut with No Record Found.
            if (HealthIndexSectorListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        /// <summary>
        /// Fetches pMobTopHealthIndexGradeEmployeeWiseGet rows into GradeEmployeeList, sharing the
        /// row type with the grade-employee query.
        /// </summary>
        public async Task<GradeEmployeeList> TopGradeEmployeewiseHealthIndex(HealthIndexGradeEmployeeIn HealthIndexGradeEmployeeInObj)
        {
            GradeEmployeeList RoundListObj = new GradeEmployeeList();
            List<HealthIndexGradeEmployeeOut> HealthIndexSectorListObj = new List<HealthIndexGradeEmployeeOut>();
            string SQLStr = "[sExamination].[pMobTopHealthIndexGradeEmployeeWiseGet]";
            try
            {
                // Nine filters only; the input's Flag is not sent and no customMapper call is made
                // for this row type.
                HealthIndexSectorListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexGradeEmployeeOut>(SQLStr, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexGradeEmployeeInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexGradeEmployeeInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexGradeEmployeeInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexGradeEmployeeInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexGradeEmployeeInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexGradeEmployeeInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexGradeEmployeeInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexGradeEmployeeInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexGradeEmployeeInObj.StoreLocationId.ToString())
                    )).ToList();

                // Success is written once the top grade-employee rows have been read.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.HealthIndexGradeEmployeeOut = HealthIndexSectorListObj;
            }
            catch (Exception ex)
            {
                // Logged and converted to -1 with the generic message.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // An empty top list gives status 3.
            if (HealthIndexSectorListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }
        /// <summary>
        /// Counterpart of TopGradeEmployeewiseHealthIndex against
        /// pMobBottomHealthIndexGradeEmployeeWiseGet, with identical parameters and handling.
        /// </summary>
        public async Task<GradeEmployeeList> BottomGradeEmployeewiseHealthIndex(HealthIndexGradeEmployeeIn HealthIndexGradeEmployeeInObj)
        {
            GradeEmployeeList RoundListObj = new GradeEmployeeList();
            List<HealthIndexGradeEmployeeOut> HealthIndexSectorListObj = new List<HealthIndexGradeEmployeeOut>();
            string SQLStr = "[sExamination].[pMobBottomHealthIndexGradeEmployeeWiseGet]";
            try
            {
                // Same nine filters as the top query, so the two lists can be requested with one
                // input object.
                HealthIndexSectorListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexGradeEmployeeOut>(SQLStr, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexGradeEmployeeInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexGradeEmployeeInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexGradeEmployeeInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexGradeEmployeeInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexGradeEmployeeInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexGradeEmployeeInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexGradeEmployeeInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexGradeEmployeeInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexGradeEmployeeInObj.StoreLocationId.ToString())
                    )).ToList();

                // Reached only when the bottom query and ToList both completed.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.HealthIndexGradeEmployeeOut = HealthIndexSectorListObj;
            }
            catch (Exception ex)
            {
                // Errors stop here; the wrapper is returned with -1 and no rows attached.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // Example: the bottom procedure returns nothing for the chosen filters, so the status
            // becomes 3.
            if (HealthIndexSectorListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }
        /// <summary>
        /// Function breakdown from pMobHealthIndexFunctionGet, with eleven parameters.
        /// </summary>
        public async Task<FunctionList> GetFunctionwiseHealthIndexList(HealthIndexFunctionIn HealthIndexFunctionInObj)
        {
            FunctionList RoundListObj = new FunctionList();
            List<HealthIndexFunctionOut> HealthIndexFunctionListObj = new List<HealthIndexFunctionOut>();
            // One of five function procedures in this class, alongside the sector, vertical,
            // location and location-type variants.
            string SQLStr = "[sExamination].[pMobHealthIndexFunctionGet]";
            try
            {
                // @rEmployeeTypeGroupid and @rIsCurrent are declared VarChar here, not Int as in
                // the sector, vertical, location and hierarchy employee queries.
                HealthIndexFunctionListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexFunctionOut>(SQLStr, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexFunctionInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexFunctionInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexFunctionInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexFunctionInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexFunctionInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexFunctionInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexFunctionInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexFunctionInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexFunctionInObj.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupid", SqlDbType.VarChar, HealthIndexFunctionInObj.EmployeeTypeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.VarChar, HealthIndexFunctionInObj.IsCurrent.ToString())
                    )).ToList();

                // Status 1 until the Count check proves the list empty.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                // The function rows are attached to FunctionList whether or not any came back.
                RoundListObj.HealthIndexFunctionOut = HealthIndexFunctionListObj;
            }
            catch (Exception ex)
            {
                // The exception goes to Serilog and the caller receives only status -1.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // Zero function rows replaces Success with No Record Found and status 3.
            if (HealthIndexFunctionListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        /// <summary>
        /// Function-by-sector rows from pMobHealthIndexFunctionSectorGet, with the same eleven
        /// parameters and VarChar types as the function query.
        /// </summary>
        public async Task<HealthIndexFunctionSectorList> GetFunctionSectorwiseHealthIndexList(HealthIndexFunctionSectorIn HealthIndexFunctionSectorInObj)
        {
            HealthIndexFunctionSectorList RoundListObj = new HealthIndexFunctionSectorList();
            List<HealthIndexFunctionSectorOut> HealthIndexFunctionListObj = new List<HealthIndexFunctionSectorOut>();
            // Differs from the plain function query only in procedure and row type.
            string SQLStr = "[sExamination].[pMobHealthIndexFunctionSectorGet]";
            try
            {
                // OrgId and SetupGroupId keep their Int and BigInt declarations; the other nine go
                // as VarChar.
                HealthIndexFunctionListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexFunctionSectorOut>(SQLStr, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexFunctionSectorInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexFunctionSectorInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexFunctionSectorInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexFunctionSectorInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexFunctionSectorInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexFunctionSectorInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexFunctionSectorInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexFunctionSectorInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexFunctionSectorInObj.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupid", SqlDbType.VarChar, HealthIndexFunctionSectorInObj.EmployeeTypeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.VarChar, HealthIndexFunctionSectorInObj.IsCurrent.ToString())
                    )).ToList();

                // Success is recorded only after the full result has been read.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.HealthIndexFunctionSectorOut = HealthIndexFunctionListObj;
            }
            catch (Exception ex)
            {
                // Logging precedes the status change, so the log entry exists even if setting the
                // status were to fail.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // Example: zero HealthIndexFunctionSectorOut rows gives status 3; five rows give
            // status 1.
            if (HealthIndexFunctionListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        /// <summary>
        /// Function-by-vertical rows from pMobHealthIndexFunctionVerticalGet, built like the
        /// function-sector query.
        /// </summary>
        public async Task<HealthIndexFunctionVerticalList> GetFunctionVerticalwiseHealthIndexList(HealthIndexFunctionVerticalIn HealthIndexFunctionVerticalInObj)
        {
            HealthIndexFunctionVerticalList RoundListObj = new HealthIndexFunctionVerticalList();
            List<HealthIndexFunctionVerticalOut> HealthIndexFunctionListObj = new List<HealthIndexFunctionVerticalOut>();
            string SQLStr = "[sExamination].[pMobHealthIndexFunctionVerticalGet]";
            try
            {
                // Eleven parameters; no Flag is passed for the vertical breakdown.
                HealthIndexFunctionListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexFunctionVerticalOut>(SQLStr, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexFunctionVerticalInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexFunctionVerticalInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexFunctionVerticalInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexFunctionVerticalInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexFunctionVerticalInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexFunctionVerticalInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexFunctionVerticalInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexFunctionVerticalInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexFunctionVerticalInObj.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupid", SqlDbType.VarChar, HealthIndexFunctionVerticalInObj.EmployeeTypeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.VarChar, HealthIndexFunctionVerticalInObj.IsCurrent.ToString())
                    )).ToList();

                // Provisional success for the vertical function rows.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.HealthIndexFunctionVerticalOut = HealthIndexFunctionListObj;
            }
            catch (Exception ex)
            {
                // Caught exceptions are logged and turned into status -1.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // Empty vertical results report 3 with an empty list attached.
            if (HealthIndexFunctionListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        public async Task<HealthIndexFunctionLocationList> GetFunctionLocationwiseHealthIndexList(HealthIndexFunctionLocationIn HealthIndexFunctionLocationInObj)
        {
            HealthIndexFunctionLocationList RoundListObj = new HealthIndexFunctionLocationList();
            // Holds HealthIndexFunctionLocationOut rows, the type
            // GetFunctionLocationTypewiseHealthIndexList also returns.
            List<HealthIndexFunctionLocationOut> HealthIndexFunctionListObj = new List<HealthIndexFunctionLocationOut>();
            string SQLStr = "[sExamination].[pMobHealthIndexFunctionLocationGet]";
            try
            {
                // @rFlag sits between the store-location and employee-type parameters, as in the
                // location query, but here the employee-type and current-period values are
                // declared VarChar.
                HealthIndexFunctionListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexFunctionLocationOut>(SQLStr, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexFunctionLocationInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexFunctionLocationInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexFunctionLocationInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexFunctionLocationInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexFunctionLocationInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexFunctionLocationInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexFunctionLocationInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexFunctionLocationInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexFunctionLocationInObj.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, HealthIndexFunctionLocationInObj.Flag.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupid", SqlDbType.VarChar, HealthIndexFunctionLocationInObj.EmployeeTypeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.VarChar, HealthIndexFunctionLocationInObj.IsCurrent.ToString())
                    )).ToList();

                // Success is set only after the location rows have been fully read.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.HealthIndexFunctionLocationOut = HealthIndexFunctionListObj;
            }
            catch (Exception ex)
            {
                // The catch covers parameter building too, so a null reference-typed filter
                // surfaces as -1.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // No function-location rows yields status 3.
            if (HealthIndexFunctionListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        /// <summary>
        /// Location-type variant: the same input, output and twelve parameters as
        /// GetFunctionLocationwiseHealthIndexList, sent to
        /// pMobHealthIndexFunctionLocationTypeWiseGet instead.
        /// </summary>
        public async Task<HealthIndexFunctionLocationList> GetFunctionLocationTypewiseHealthIndexList(HealthIndexFunctionLocationIn HealthIndexFunctionLocationInObj)
        {
            HealthIndexFunctionLocationList RoundListObj = new HealthIndexFunctionLocationList();
            List<HealthIndexFunctionLocationOut> HealthIndexFunctionListObj = new List<HealthIndexFunctionLocationOut>();
            // The procedure name is the only thing separating this method from the
            // function-location query.
            string SQLStr = "[sExamination].[pMobHealthIndexFunctionLocationTypeWiseGet]";
            try
            {
                // The Flag, employee-type and current-period values line up with the
                // function-location call, so one input object drives both.
                HealthIndexFunctionListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexFunctionLocationOut>(SQLStr, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexFunctionLocationInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexFunctionLocationInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexFunctionLocationInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexFunctionLocationInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexFunctionLocationInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexFunctionLocationInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexFunctionLocationInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexFunctionLocationInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexFunctionLocationInObj.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, HealthIndexFunctionLocationInObj.Flag.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupid", SqlDbType.VarChar, HealthIndexFunctionLocationInObj.EmployeeTypeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.VarChar, HealthIndexFunctionLocationInObj.IsCurrent.ToString())
                    )).ToList();

                // Provisional success for the location-type rows.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.HealthIndexFunctionLocationOut = HealthIndexFunctionListObj;
            }
            catch (Exception ex)
            {
                // Errors are logged and returned as -1 with the generic message.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // Example: an empty location-type result changes status 1 to 3 and leaves an empty
            // HealthIndexFunctionLocationOut.
            if (HealthIndexFunctionListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        /// <summary>
        /// Function-level employee rows from the shared pMobHealthAnalysisHierarchyEmployeewiseGet
        /// procedure, read into HealthIndexFunctionEmployeeOut.
        /// </summary>
        public async Task<HealthIndexFunctionEmployeeList> GetFunctionEmployeewiseHealthIndexList(HealthIndexFunctionEmployeeIn HealthIndexFunctionEmployeeInObj)
        {
            HealthIndexFunctionEmployeeList RoundListObj = new HealthIndexFunctionEmployeeList();
            List<HealthIndexFunctionEmployeeOut> HealthIndexFunctionListObj = new List<HealthIndexFunctionEmployeeOut>();
            // Third caller of the hierarchy employee procedure, this time with all three extra
            // parameters sent.
            string SQLStr = "[sExamination].[pMobHealthAnalysisHierarchyEmployeewiseGet]";
            try
            {
                // The tid-to-Id dictionary is registered for HealthIndexFunctionEmployeeOut before
                // the query, as in the other hierarchy employee methods.
                Dictionary<string, string> mappings = new Dictionary<string, string> { { "tid", "Id" } };
                 // Runs on a clConn instance of its own, built by this read of clConnObj.
                 clConnObj.customMapper<HealthIndexFunctionEmployeeOut>(mappings);
                // Twelve parameters, with @rFlag declared Int and placed before @rFunctionId;
                // @rEmployeeTypeGroupid and @rIsCurrent are declared VarChar.
                HealthIndexFunctionListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexFunctionEmployeeOut>(SQLStr, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexFunctionEmployeeInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexFunctionEmployeeInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexFunctionEmployeeInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexFunctionEmployeeInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexFunctionEmployeeInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexFunctionEmployeeInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexFunctionEmployeeInObj.GradeId.ToString()),
                     clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, HealthIndexFunctionEmployeeInObj.Flag.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexFunctionEmployeeInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexFunctionEmployeeInObj.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupid", SqlDbType.VarChar, HealthIndexFunctionEmployeeInObj.EmployeeTypeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.VarChar, HealthIndexFunctionEmployeeInObj.IsCurrent.ToString())
                    )).ToList();

                // Success is written once the function-employee rows are in the list.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.HealthIndexFunctionEmployeeOut = HealthIndexFunctionListObj;
            }
            catch (Exception ex)
            {
                // customMapper and query failures both end here as -1.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // Zero rows gives status 3 with an empty HealthIndexFunctionEmployeeOut.
            if (HealthIndexFunctionListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        /// <summary>
        /// Fetches pMobTopHealthIndexFunctionEmployeeGet rows into HealthIndexFunctionEmployeeList.
        /// </summary>
        public async Task<HealthIndexFunctionEmployeeList> TopFunctionEmployeewiseHealthIndex(HealthIndexFunctionEmployeeIn HealthIndexFunctionEmployeeInObj)
        {
            HealthIndexFunctionEmployeeList RoundListObj = new HealthIndexFunctionEmployeeList();
            List<HealthIndexFunctionEmployeeOut> HealthIndexFunctionListObj = new List<HealthIndexFunctionEmployeeOut>();
            string SQLStr = "[sExamination].[pMobTopHealthIndexFunctionEmployeeGet]";
            try
            {
                // Nine filters only; Flag, EmployeeTypeGroupId and IsCurrent on the input are not
                // sent and no mapping step runs first.
                HealthIndexFunctionListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexFunctionEmployeeOut>(SQLStr, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexFunctionEmployeeInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexFunctionEmployeeInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexFunctionEmployeeInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexFunctionEmployeeInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexFunctionEmployeeInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexFunctionEmployeeInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexFunctionEmployeeInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexFunctionEmployeeInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexFunctionEmployeeInObj.StoreLocationId.ToString())
                    )).ToList();

                // Provisional success for the top function-employee rows.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.HealthIndexFunctionEmployeeOut = HealthIndexFunctionListObj;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and the wrapper is returned with -1.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // An empty top list gives 3.
            if (HealthIndexFunctionListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }
        /// <summary>
        /// Counterpart of TopFunctionEmployeewiseHealthIndex against
        /// pMobBottomHealthIndexFunctionEmployeeGet, with the same nine parameters.
        /// </summary>
        public async Task<HealthIndexFunctionEmployeeList> BottomFunctionEmployeewiseHealthIndex(HealthIndexFunctionEmployeeIn HealthIndexFunctionEmployeeInObj)
        {
            HealthIndexFunctionEmployeeList RoundListObj = new HealthIndexFunctionEmployeeList();
            List<HealthIndexFunctionEmployeeOut> HealthIndexFunctionListObj = new List<HealthIndexFunctionEmployeeOut>();
            string SQLStr = "[sExamination].[pMobBottomHealthIndexFunctionEmployeeGet]";
            try
            {
                // Identical parameter list to the top query.
                HealthIndexFunctionListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexFunctionEmployeeOut>(SQLStr, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexFunctionEmployeeInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexFunctionEmployeeInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexFunctionEmployeeInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexFunctionEmployeeInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexFunctionEmployeeInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexFunctionEmployeeInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexFunctionEmployeeInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexFunctionEmployeeInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexFunctionEmployeeInObj.StoreLocationId.ToString())
                    )).ToList();

                // Reached only when the bottom query succeeded.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.HealthIndexFunctionEmployeeOut = HealthIndexFunctionListObj;
            }
            catch (Exception ex)
            {
                // Logged and converted to status -1.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // Example: no bottom rows means status 3 and No Record Found.
            if (HealthIndexFunctionListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }
        /// <summary>
        /// Age-group breakdown from pMobHealthIndexAgeWiseGet. It sends eleven parameters but no
        /// age-group id; the age-group drill-downs below add one.
        /// </summary>
        public async Task<AgeGroupList> GetAgeGroupwiseHealthIndexList(HealthIndexAgeGroupIn HealthIndexAgeGroupInObj)
        {
            AgeGroupList RoundListObj = new AgeGroupList();
            List<HealthIndexAgeGroupOut> HealthIndexAgeGroupListObj = new List<HealthIndexAgeGroupOut>();
            // Entry point of the age-group family; the sector, vertical, location and employee
            // variants narrow by AgeGroupId.
            string SQLStr = "[sExamination].[pMobHealthIndexAgeWiseGet]";
            try
            {
                // @rEmployeeTypeGroupid and @rIsCurrent are declared VarChar, as in the function
                // queries.
                HealthIndexAgeGroupListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexAgeGroupOut>(SQLStr, CommandType.StoredProcedure,
                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexAgeGroupInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexAgeGroupInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexAgeGroupInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexAgeGroupInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexAgeGroupInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexAgeGroupInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexAgeGroupInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexAgeGroupInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexAgeGroupInObj.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupid", SqlDbType.VarChar, HealthIndexAgeGroupInObj.EmployeeTypeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.VarChar, HealthIndexAgeGroupInObj.IsCurrent.ToString())
                    )).ToList();

                // Status 1 until the Count check proves otherwise.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.HealthIndexAgeGroupOut = HealthIndexAgeGroupListObj;
            }
            catch (Exception ex)
            {
                // Errors are logged, and status -1 goes back to the caller.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // Zero age-group rows gives status 3.
            if (HealthIndexAgeGroupListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        public async Task<AgeGroupSectorList> GetAgeGroupSectorwiseHealthIndexList(HealthIndexAgeGroupSectorIn HealthIndexAgeGroupSectorInObj)
        {
            AgeGroupSectorList RoundListObj = new AgeGroupSectorList();
            List<HealthIndexAgeGroupSectorOut> HealthIndexAgeGroupSectorListObj = new List<HealthIndexAgeGroupSectorOut>();
            // The first of the age-group drill-downs that filter on a single age group.
            string SQLStr = "[sExamination].[pMobHealthIndexAgeSectorWiseGet]";
            try
            {
                // AgeGroupId goes through ToString like the other values; the remaining filters
                // follow in the same order as the plain age-group query.
                HealthIndexAgeGroupSectorListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexAgeGroupSectorOut>(SQLStr, CommandType.StoredProcedure,
                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexAgeGroupSectorInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexAgeGroupSectorInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rAgeGroupId", SqlDbType.Int, HealthIndexAgeGroupSectorInObj.AgeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexAgeGroupSectorInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexAgeGroupSectorInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexAgeGroupSectorInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexAgeGroupSectorInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexAgeGroupSectorInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexAgeGroupSectorInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexAgeGroupSectorInObj.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupid", SqlDbType.VarChar, HealthIndexAgeGroupSectorInObj.EmployeeTypeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.VarChar, HealthIndexAgeGroupSectorInObj.IsCurrent.ToString())

                    )).ToList();

                // Success is written after the sector rows for the chosen age group have been
                // read.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.HealthIndexAgeGroupSectorOut = HealthIndexAgeGroupSectorListObj;
            }
            catch (Exception ex)
            {
                // Logged and returned as -1.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // Example: an age group with no employees in the selected sectors returns status 3 and
            // an empty list.
            if (HealthIndexAgeGroupSectorListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        /// <summary>
        /// Age-group-by-vertical rows from pMobHealthIndexAgeVerticalWiseGet, with the same twelve
        /// parameters as the age-group-sector query.
        /// </summary>
        public async Task<AgeGroupVerticalList> GetAgeGroupVerticalwiseHealthIndexList(HealthIndexAgeGroupVerticalIn HealthIndexAgeGroupVerticalInObj)
        {
            AgeGroupVerticalList RoundListObj = new AgeGroupVerticalList();
            List<HealthIndexAgeGroupVerticalOut> HealthIndexAgeGroupVerticalListObj = new List<HealthIndexAgeGroupVerticalOut>();
            string SQLStr = "[sExamination].[pMobHealthIndexAgeVerticalWiseGet]";
            try
            {
                // The parameter list mirrors the age-group-sector call; only the procedure and row
                // type change.
                HealthIndexAgeGroupVerticalListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexAgeGroupVerticalOut>(SQLStr, CommandType.StoredProcedure,
                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexAgeGroupVerticalInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexAgeGroupVerticalInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rAgeGroupId", SqlDbType.Int, HealthIndexAgeGroupVerticalInObj.AgeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexAgeGroupVerticalInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexAgeGroupVerticalInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexAgeGroupVerticalInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexAgeGroupVerticalInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexAgeGroupVerticalInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexAgeGroupVerticalInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexAgeGroupVerticalInObj.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupid", SqlDbType.VarChar, HealthIndexAgeGroupVerticalInObj.EmployeeTypeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.VarChar, HealthIndexAgeGroupVerticalInObj.IsCurrent.ToString())

                    )).ToList();

                // Provisional success for the vertical rows.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.HealthIndexAgeGroupVerticalOut = HealthIndexAgeGroupVerticalListObj;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and end the call with -1.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // No rows for this age group and vertical filter gives status 3.
            if (HealthIndexAgeGroupVerticalListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        public async Task<AgeGroupLocationList> GetAgeGroupLocationwiseHealthIndexList(HealthIndexAgeGroupLocationIn HealthIndexAgeGroupLocationInObj)
        {
            AgeGroupLocationList RoundListObj = new AgeGroupLocationList();
            List<HealthIndexAgeGroupLocationOut> HealthIndexAgeGroupLocationListObj = new List<HealthIndexAgeGroupLocationOut>();
            string SQLStr = "[sExamination].[pMobHealthIndexAgeLocationWiseGet]";
            try
            {
                // Here @rFlag comes between the function and store-location parameters rather than
                // after the store location.
                HealthIndexAgeGroupLocationListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexAgeGroupLocationOut>(SQLStr, CommandType.StoredProcedure,
                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexAgeGroupLocationInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexAgeGroupLocationInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rAgeGroupId", SqlDbType.Int, HealthIndexAgeGroupLocationInObj.AgeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexAgeGroupLocationInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexAgeGroupLocationInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexAgeGroupLocationInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexAgeGroupLocationInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexAgeGroupLocationInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexAgeGroupLocationInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, HealthIndexAgeGroupLocationInObj.Flag.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexAgeGroupLocationInObj.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupid", SqlDbType.VarChar, HealthIndexAgeGroupLocationInObj.EmployeeTypeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.VarChar, HealthIndexAgeGroupLocationInObj.IsCurrent.ToString())

                    )).ToList();

                // Success is set only once the location rows have been materialised.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.HealthIndexAgeGroupLocationOut = HealthIndexAgeGroupLocationListObj;
            }
            catch (Exception ex)
            {
                // Logged and converted to status -1.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // An empty age-group location result reports 3.
            if (HealthIndexAgeGroupLocationListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        /// <summary>
        /// Age-group employee rows from pMobHealthIndexAgeEmployeeWiseGet. This is a separate
        /// procedure from the hierarchy employee one, with the same thirteen parameters as the
        /// age-group location query.
        /// </summary>
        public async Task<AgeGroupEmployeeList> GetAgeGroupEmployeewiseHealthIndexList(HealthIndexAgeGroupEmployeeIn HealthIndexAgeGroupEmployeeInObj)
        {
            AgeGroupEmployeeList RoundListObj = new AgeGroupEmployeeList();
            List<HealthIndexAgeGroupEmployeeOut> HealthIndexAgeGroupEmployeeListObj = new List<HealthIndexAgeGroupEmployeeOut>();
            // Not the shared hierarchy employee procedure, though the tid-to-Id mapping step is
            // still applied.
            string SQLStr = "[sExamination].[pMobHealthIndexAgeEmployeeWiseGet]";
            try
            {
                // The tid-to-Id dictionary is registered for HealthIndexAgeGroupEmployeeOut before
                // the query runs.
                Dictionary<string, string> mappings = new Dictionary<string, string> { { "tid", "Id" } };
                // Called on its own clConn instance, built by this read of clConnObj.
                clConnObj.customMapper<HealthIndexAgeGroupEmployeeOut>(mappings);
                // Thirteen parameters, with @rAgeGroupId and @rFlag declared Int and employee-type
                // and current-period values declared VarChar.
                HealthIndexAgeGroupEmployeeListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexAgeGroupEmployeeOut>(SQLStr, CommandType.StoredProcedure,
                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexAgeGroupEmployeeInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexAgeGroupEmployeeInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rAgeGroupId", SqlDbType.Int, HealthIndexAgeGroupEmployeeInObj.AgeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexAgeGroupEmployeeInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexAgeGroupEmployeeInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexAgeGroupEmployeeInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexAgeGroupEmployeeInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexAgeGroupEmployeeInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexAgeGroupEmployeeInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, HealthIndexAgeGroupEmployeeInObj.Flag.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexAgeGroupEmployeeInObj.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupid", SqlDbType.VarChar, HealthIndexAgeGroupEmployeeInObj.EmployeeTypeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.VarChar, HealthIndexAgeGroupEmployeeInObj.IsCurrent.ToString())

                    )).ToList();

                // Provisional success for the age-group employee rows.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.HealthIndexAgeGroupEmployeeOut = HealthIndexAgeGroupEmployeeListObj;
            }
            catch (Exception ex)
            {
                // Mapping or query failures end here with status -1.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // Example: zero rows gives status 3; twelve rows give status 1 with twelve entries.
            if (HealthIndexAgeGroupEmployeeListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        /// <summary>
        /// Fetches pMobTopHealthIndexAgeEmployeeWiseGet rows into AgeGroupEmployeeList.
        /// </summary>
        public async Task<AgeGroupEmployeeList> TopAgeGroupEmployeewiseHealthIndex(HealthIndexAgeGroupEmployeeIn HealthIndexAgeGroupEmployeeInObj)
        {
            AgeGroupEmployeeList RoundListObj = new AgeGroupEmployeeList();
            List<HealthIndexAgeGroupEmployeeOut> HealthIndexAgeGroupEmployeeListObj = new List<HealthIndexAgeGroupEmployeeOut>();
            string SQLStr = "[sExamination].[pMobTopHealthIndexAgeEmployeeWiseGet]";
            try
            {
                // Ten parameters: the nine shared filters plus @rAgeGroupId. Flag, employee type
                // and current period are not sent, and no mapping step precedes the query.
                HealthIndexAgeGroupEmployeeListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexAgeGroupEmployeeOut>(SQLStr, CommandType.StoredProcedure,
                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexAgeGroupEmployeeInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexAgeGroupEmployeeInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rAgeGroupId", SqlDbType.Int, HealthIndexAgeGroupEmployeeInObj.AgeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexAgeGroupEmployeeInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexAgeGroupEmployeeInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexAgeGroupEmployeeInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexAgeGroupEmployeeInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexAgeGroupEmployeeInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexAgeGroupEmployeeInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexAgeGroupEmployeeInObj.StoreLocationId.ToString())
                    )).ToList();

                // Success is written after the top age-group rows are read.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.HealthIndexAgeGroupEmployeeOut = HealthIndexAgeGroupEmployeeListObj;
            }
            catch (Exception ex)
            {
                // Logged and returned as -1.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // An empty top age-group list reports 3.
            if (HealthIndexAgeGroupEmployeeListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }
        /// <summary>
        /// Counterpart of TopAgeGroupEmployeewiseHealthIndex against
        /// pMobBottomHealthIndexAgeEmployeeWiseGet, with the same ten parameters.
        /// </summary>
        public async Task<AgeGroupEmployeeList> BottomAgeGroupEmployeewiseHealthIndex(HealthIndexAgeGroupEmployeeIn HealthIndexAgeGroupEmployeeInObj)
        {
            AgeGroupEmployeeList RoundListObj = new AgeGroupEmployeeList();
            List<HealthIndexAgeGroupEmployeeOut> HealthIndexAgeGroupEmployeeListObj = new List<HealthIndexAgeGroupEmployeeOut>();
            string SQLStr = "[sExamination].[pMobBottomHealthIndexAgeEmployeeWiseGet]";
            try
            {
                // The parameter list matches the top age-group call item for item.
                HealthIndexAgeGroupEmployeeListObj = (await clConnObj.ExecuteSQLAsync<HealthIndexAgeGroupEmployeeOut>(SQLStr, CommandType.StoredProcedure,
                          clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexAgeGroupEmployeeInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexAgeGroupEmployeeInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rAgeGroupId", SqlDbType.Int, HealthIndexAgeGroupEmployeeInObj.AgeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexAgeGroupEmployeeInObj.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexAgeGroupEmployeeInObj.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexAgeGroupEmployeeInObj.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexAgeGroupEmployeeInObj.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexAgeGroupEmployeeInObj.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexAgeGroupEmployeeInObj.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexAgeGroupEmployeeInObj.StoreLocationId.ToString())
                    )).ToList();

                // Reached only when the bottom age-group query and ToList both completed.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.HealthIndexAgeGroupEmployeeOut = HealthIndexAgeGroupEmployeeListObj;
            }
            catch (Exception ex)
            {
                // Logged and converted to status -1.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }
            // No bottom rows gives 3 and No Record Found.
            if (HealthIndexAgeGroupEmployeeListObj.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }
        /// <summary>
        /// Loads pMobGetDropDownData for an organisation into a raw DataSet. Unlike the other
        /// methods it has no status code: on failure the exception is logged and an empty DataSet
        /// is returned, so an error and a result with no tables look the same to the caller.
        /// </summary>
        public async Task<DataSet> GetDropDownData(int OrgId)
        {
            // Created before the try so that the empty instance is what gets returned if
            // getDataSetAsync throws.
            DataSet ds = new DataSet();
            string SQLStr = "[sExamination].[pMobGetDropDownData]";
            try
            {
                // Only the organisation id is sent, declared Int and passed as its string form.
                ds = await clConnObj.getDataSetAsync(SQLStr, CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed; the method continues to return the
                // DataSet it already had.
                Log.Error(ex, ex.Message);
            }
            // Holds either the procedure's tables or the empty DataSet created at the start.
            return ds;
        }

        /// <summary>
        /// Loads two drop-down lists, round groups and employee type groups, from one call to
        /// pMobGetDropDownDataList. It copies each into plain lists on DropDownList and reports
        /// status 1, -1 or 3 like the other list methods.
        /// </summary>
        public async Task<DropDownList> GetDropDownDataList(LoadRoundGroupDropDownIn LoadRoundGroupDropDownObj)
        {
            DropDownList objList = new DropDownList();
            LoadRoundGroupDropDownOut RoundGroupObj = new LoadRoundGroupDropDownOut();
            List<LoadRoundGroupDropDownOut> RoundGroupList = new List<LoadRoundGroupDropDownOut>();
            LoadEmployeeTypeGroupDropDownOut EmployeeTypeObj = new LoadEmployeeTypeGroupDropDownOut();
            List<LoadEmployeeTypeGroupDropDownOut> EmployeeTypeList = new List<LoadEmployeeTypeGroupDropDownOut>();

            // One procedure call supplies both lists.
            string SQLStr = "[sExamination].[pMobGetDropDownDataList]";
            try
            {
                // Describes how the multi-result call should be materialised: each MapItem names a
                // row type, the string ToList and the member name under which the result is
                // exposed.
                List<MapItem> mapcoll = new List<MapItem>();
                // Object1 is later read as the round-group rows, so this entry and the first loop
                // belong together.
                mapcoll.Add(new MapItem(typeof(LoadRoundGroupDropDownOut), "ToList", "Object1"));
                // Object2 is later read as the employee-type rows and feeds the second loop.
                mapcoll.Add(new MapItem(typeof(LoadEmployeeTypeGroupDropDownOut), "ToList", "Object2"));

                // Only @rOrgId is sent. The awaited result exposes Object1 and Object2 as named by
                // the map items above.
                var output = await clConnObj.ExecuteQueryMultipleAsync(SQLStr, System.Data.CommandType.StoredProcedure, mapcoll,
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LoadRoundGroupDropDownObj.OrgId.ToString()));

                // If Object1 is null, the foreach below throws and the method ends with status -1.
                var LoadRoundFirstObj = output.Object1;
                var LoadEmpTypeSecondObj = output.Object2;

                // Copies only Id and RoundGroupName into a new LoadRoundGroupDropDownOut for each
                // row, so any other members of the returned rows stay at their defaults in the
                // response.
                foreach (var item in LoadRoundFirstObj)
                {
                    RoundGroupList.Add(new LoadRoundGroupDropDownOut
                    {
                        Id = item.Id,
                        RoundGroupName = item.RoundGroupName
                    });
                }

                // Copies only Id and EmployeeTypeGroupName from each employee-type row; the same
                // null rule as for Object1 applies to Object2.
                foreach (var itemSec in LoadEmpTypeSecondObj)
                {
                    EmployeeTypeList.Add(new LoadEmployeeTypeGroupDropDownOut
                    {
                        Id = itemSec.Id,
                        EmployeeTypeGroupName = itemSec.EmployeeTypeGroupName
                    });
                }

                // Status 1 is set once both lists are built; the check after the try can still
                // change it.
                objList.StatusCode = 1;
                objList.StatusMessage = "Success";
                // Both lists are assigned inside the try, so the emptiness test below never sees a
                // null list.
                objList.LoadRoundGroupDropDownOut = RoundGroupList;
                objList.LoadEmployeeTypeGroupDropDownOut = EmployeeTypeList;

            }
            catch (Exception ex)
            {
                // A failure in either result set or either loop ends here, and neither list is
                // attached.
                Log.Error(ex, ex.Message);
                objList.StatusCode = -1;
                objList.StatusMessage = "Request failure, please contact to system administrator.";
                return objList;
            }
            // Status 3 needs both lists to be empty. Example: two round groups and no employee
            // types keep status 1; zero of each gives 3.
            if (objList.LoadRoundGroupDropDownOut.ToList().Count <= 0 && objList.LoadEmployeeTypeGroupDropDownOut.ToList().Count <= 0)
            {
                objList.StatusCode = 3;
                objList.StatusMessage = "No Record Found";
                return objList;
            }
            // At least one of the two lists has entries at this point.
            return objList;
        }

        /// <summary>
        /// Location rows by health type from pMobHealthAnalysisLocationHealthTypeWise. It uses the
        /// HealthIndexLocationIn input of the location query but sends thirteen parameters,
        /// including a state filter the location query does not send.
        /// </summary>
        public async Task<HealthIndexLocationHealthWiseList> GetHealthIndexLocationHelathTypeWise(HealthIndexLocationIn HealthIndexLocationHealthInObj)
        {
            HealthIndexLocationHealthWiseList HealthIndexLocationHealthWiseListObj = new HealthIndexLocationHealthWiseList();
            // Receives HelathIndexLocationHealthWiseOut rows, exposed below as
            // HelathIndexLocationHealthTypeWiseOut.
            List<HelathIndexLocationHealthWiseOut> HelathIndexLocationHealthWiseOutObj = new List<HelathIndexLocationHealthWiseOut>();
            string SQLStr = "[sExamination].[pMobHealthAnalysisLocationHealthTypeWise]";
            try
            {
                // The seven hierarchy filters and the new @rStateId are passed as they are, with
                // no ToString call, so a null value is not dereferenced here and reaches
                // GetSqlParam unchanged. OrgId, SetupGroupId, Flag, EmployeeTypeGroupId and
                // IsCurrent still go through ToString.
                HelathIndexLocationHealthWiseOutObj = (await clConnObj.ExecuteSQLAsync<HelathIndexLocationHealthWiseOut>(SQLStr, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexLocationHealthInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexLocationHealthInObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexLocationHealthInObj.SectorId),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexLocationHealthInObj.VerticalId),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexLocationHealthInObj.CompanyGroupId),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexLocationHealthInObj.CompanyId),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexLocationHealthInObj.GradeId),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexLocationHealthInObj.FunctionId),
                    clConnObj.GetSqlParam("@rStateId", SqlDbType.VarChar, HealthIndexLocationHealthInObj.StateId),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexLocationHealthInObj.StoreLocationId),
                    clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, HealthIndexLocationHealthInObj.Flag.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupid", SqlDbType.VarChar, HealthIndexLocationHealthInObj.EmployeeTypeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.VarChar, HealthIndexLocationHealthInObj.IsCurrent.ToString())
                    )).ToList();

                // Success is written once the health-type rows are materialised.
                HealthIndexLocationHealthWiseListObj.StatusCode = 1;
                HealthIndexLocationHealthWiseListObj.StatusMessage = "Success";
                // The list is stored under HelathIndexLocationHealthTypeWiseOut whether empty or
                // not.
                HealthIndexLocationHealthWiseListObj.HelathIndexLocationHealthTypeWiseOut = HelathIndexLocationHealthWiseOutObj;
            }
            catch (Exception ex)
            {
                // Logged and converted to status -1 with the generic message.
                Log.Error(ex, ex.Message);
                HealthIndexLocationHealthWiseListObj.StatusCode = -1;
                HealthIndexLocationHealthWiseListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return HealthIndexLocationHealthWiseListObj;
            }
            // Example: no health-type rows for the chosen state and location filters changes
            // status 1 to 3 and the message to No Record Found.
            if (HelathIndexLocationHealthWiseOutObj.Count <= 0)
            {
                HealthIndexLocationHealthWiseListObj.StatusCode = 3;
                HealthIndexLocationHealthWiseListObj.StatusMessage = "No Record Found";
                return HealthIndexLocationHealthWiseListObj;
            }
            // One or more rows came back, and the response keeps status 1.
            return HealthIndexLocationHealthWiseListObj;
        }
    }
}
