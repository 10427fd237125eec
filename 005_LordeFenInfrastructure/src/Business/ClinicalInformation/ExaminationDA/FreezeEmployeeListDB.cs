/*
 * Data access for freezing employees against examination setups. It reads the candidate and
 * pending freeze lists, saves freeze decisions, and fills dropdowns: verticals by sector,
 * companies by vertical, and open rounds by store location. Every method builds its parameters
 * from an ExaminationEntities object, the SecuritySession user profile or a plain id. It runs a
 * stored procedure or parameterized SQL through clConn and shapes the rows into a CommonDataOut
 * carrying JSON in Data, or into a list for a dropdown. Exceptions raised inside each try block
 * are logged with Serilog rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    /// <summary>
    /// Holds only the injected connection and app-settings options, so its async methods keep no
    /// state between calls and can be called in any order.
    /// </summary>
    public class FreezeEmployeeListDB
    {
        /// <summary>
        /// Passed to every clConn and ExaminationDB this class builds.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;
        public FreezeEmployeeListDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingsProperties)
        {
            strConnectionString = _strConnectionString;
            appSettingsProperties = _appSettingsProperties;
        }

        /// <summary>
        /// Expression-bodied, so every access builds a new ExaminationDB from the same options
        /// instead of reusing one.
        /// </summary>
        public ExaminationDB examinationDB => new ExaminationDB(strConnectionString, appSettingsProperties);

        /// <summary>
        /// Expression-bodied as well: each use of clConnObj constructs a fresh clConn from the same
        /// connection options, and no instance is kept between statements.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);

        /// <summary>
        /// Runs pDepartmentFreezeEmployeeListGet with the filter and paging values copied from
        /// examinationEntities, maps the rows onto ExaminationEntities and returns them as a JSON
        /// array in Data with StatusCode 1. The result of the check on its last line decides
        /// whether the caller gets the object or null.
        /// </summary>
        public async Task<CommonDataOut> GetDepartmentFreezeEmployeeList(Core.Business.ClinicalInformationBE.ExaminationEntities examinationEntities)
        {
            var commonDataOutObj = new CommonDataOut();
            var ExaminationEntitiesListObj = new ExaminationEntitiesList();

            string _PeriodicFreezeEmployeeList = "[sExamination].[pDepartmentFreezeEmployeeListGet]";
            try
            {
                // Pairs each key name with an ExaminationEntities property such as ParticipantCode
                // or AppointmentDate, for customMapper to use when the procedure's rows are read
                // into entities.
                var _customDict = new Dictionary<string, string>
                {
                    {"EmployeeCode", "ParticipantCode"},
                    {"EmployeeName", "ParticipantName"},
                    {"DepartmentName","Department"},
                    {"StatusName", "Status" },
                    {"ExaminationDate", "ExaminationDateStr"},
                    { "PlannedExaminationDate", "AppointmentDate"},
                };
                // Registers the name mapping through customMapper before the query is run.
                clConnObj.customMapper<Core.Business.ClinicalInformationBE.ExaminationEntities>(_customDict);

                // Ids are sent as strings through ToString and typed by the SqlDbType beside them;
                // paging travels as PageNumber, FromValue, ToValue and DisplayRecord. An unset
                // FromDate or ToDate (DateTime.MinValue, the default of a DateTime) is sent as
                // null, otherwise as a yyyy-MM-dd string.
                var _examinationEntitiesCollection = await clConnObj.ExecuteSQLAsync<Core.Business.ClinicalInformationBE.ExaminationEntities>(
                      _PeriodicFreezeEmployeeList,
                       CommandType.StoredProcedure,
                       new SqlParameter[]
                       {
                            clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, examinationEntities.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, examinationEntities.SetupId.ToString()),
                            clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, examinationEntities.StatusId.ToString()),
                            clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, examinationEntities.LocationId.ToString()),
                            clConnObj.GetSqlParam("@rSectorId", System.Data.SqlDbType.Int, examinationEntities.SectorId.ToString()),
                            clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, examinationEntities.VerticalId.ToString()),
                            clConnObj.GetSqlParam("@rUserSourceId",  System.Data.SqlDbType.BigInt, examinationEntities.ParticipantSourceId.ToString()),
                            clConnObj.GetSqlParam("@rFromDate",  System.Data.SqlDbType.Date, examinationEntities.FromDate == DateTime.MinValue? null:examinationEntities.FromDate.ToString("yyyy-MM-dd")),
                            clConnObj.GetSqlParam("@rToDate",  System.Data.SqlDbType.Date, examinationEntities.ToDate == DateTime.MinValue? null:examinationEntities.ToDate.ToString("yyyy-MM-dd")),
                            clConnObj.GetSqlParam("@rEmployeeStoreLocationId", System.Data.SqlDbType.Int, examinationEntities.EmployeeStoreLocationId.ToString()),
                            clConnObj.GetSqlParam("@SetupGroupId", System.Data.SqlDbType.Int, examinationEntities.SetupGroupId.ToString()),
                            clConnObj.GetSqlParam("@PageNumber", System.Data.SqlDbType.Int, examinationEntities.PageNumber.ToString()),
                            clConnObj.GetSqlParam("@FromValue", System.Data.SqlDbType.BigInt, examinationEntities.FromValue.ToString()),
                            clConnObj.GetSqlParam("@ToValue", System.Data.SqlDbType.BigInt, examinationEntities.ToValue.ToString()),
                            clConnObj.GetSqlParam("@DisplayRecord", System.Data.SqlDbType.BigInt, examinationEntities.DisplayRecord.ToString()),
                       });

                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                // Newtonsoft turns the mapped entities into a JSON array string; a query with no
                // rows gives "[]".
                commonDataOutObj.Data = JsonConvert.SerializeObject(_examinationEntitiesCollection);
            }
            catch (Exception ex)
            {
                // Logged only; execution falls through to the return below.
                Log.Error(ex, ex.Message);
            }
            // Length>0 picks between the object and null; a successful query with no rows still
            // serializes to "[]", length 2, so the object is returned.
            return (commonDataOutObj.Data.Length>0) ? commonDataOutObj : null;
        }

        /// <summary>
        /// Reads pending freezes through getDataSetAsync instead of an entity mapper, so column
        /// names go straight from the result table into JSON. Unlike the list method above it sends
        /// no location or user-source filter, and it always returns the object, whose status stays
        /// unset if the call fails.
        /// </summary>
        public async Task<CommonDataOut> GetPendingFreezeList(Core.Business.ClinicalInformationBE.ExaminationEntities examinationEntities)
        {
            var commonDataOutObj = new CommonDataOut();
            var ExaminationEntitiesObj = new Core.Business.ClinicalInformationBE.ExaminationEntities();

            string _PeriodicFreezeEmployeeList = "[sExamination].[pGetPendingFreezeList]";
            
            try
            {
                var _employeeChartingDs = await clConnObj.getDataSetAsync(_PeriodicFreezeEmployeeList,
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                            clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, examinationEntities.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, examinationEntities.SetupId.ToString()),
                            clConnObj.GetSqlParam("@rSectorId", System.Data.SqlDbType.Int, examinationEntities.SectorId.ToString()),
                            clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, examinationEntities.VerticalId.ToString()),
                            clConnObj.GetSqlParam("@rFromDate",  System.Data.SqlDbType.Date, examinationEntities.FromDate == DateTime.MinValue? null:examinationEntities.FromDate.ToString("yyyy-MM-dd")),
                            clConnObj.GetSqlParam("@rToDate",  System.Data.SqlDbType.Date, examinationEntities.ToDate == DateTime.MinValue? null:examinationEntities.ToDate.ToString("yyyy-MM-dd")),
                            clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, examinationEntities.StatusId.ToString()),
                            clConnObj.GetSqlParam("@rEmployeeStoreLocationId", System.Data.SqlDbType.Int, examinationEntities.EmployeeStoreLocationId.ToString()),
                            clConnObj.GetSqlParam("@SetupGroupId", System.Data.SqlDbType.Int, examinationEntities.SetupGroupId.ToString()),
                            clConnObj.GetSqlParam("@PageNumber", System.Data.SqlDbType.Int, examinationEntities.PageNumber.ToString()),
                            clConnObj.GetSqlParam("@FromValue", System.Data.SqlDbType.BigInt, examinationEntities.FromValue.ToString()),
                            clConnObj.GetSqlParam("@ToValue", System.Data.SqlDbType.BigInt, examinationEntities.ToValue.ToString()),
                            clConnObj.GetSqlParam("@DisplayRecord", System.Data.SqlDbType.BigInt, examinationEntities.DisplayRecord.ToString())
                    });
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                // Only Tables[0] is converted; any further result sets from the procedure are
                // ignored.
                commonDataOutObj.Data =clConnObj.DataTableToJSONArray(_employeeChartingDs.Tables[0], false);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Saves a freeze decision for each entity in the list through
        /// pDepartmentFreezeEmployeeAdd, one call per entity, in list order.
        /// </summary>
        public async Task<CommonDataOut> CreateDepartmentFreezeEmployeeAdd(List<Core.Business.ClinicalInformationBE.ExaminationEntities> examinationSearchEntity)
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            Int64 _result = 0;
            string _PeriodicFreezeEmployeeAdd = "sExamination.pDepartmentFreezeEmployeeAdd";

            try
            {
                // The calls run one after another and this code opens no transaction, so when one
                // throws, the calls for earlier entities have already executed.
                foreach(Core.Business.ClinicalInformationBE.ExaminationEntities examinationEntities in examinationSearchEntity)
                {

                    // Org and user source come from SecuritySession, not the entity; the entity
                    // supplies setup, employee (its ParticipantSourceId), freeze flag and
                    // AppointmentDate as text through ToString. The scalar the procedure returns
                    // is converted to Int64.
                    _result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_PeriodicFreezeEmployeeAdd,
                                                CommandType.StoredProcedure,
                                                new SqlParameter[]
                                                {
                                                    clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, examinationEntities.SetupId.ToString()),
                                                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rUserSourceId",  System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserSourceId.ToString()),
                                                    clConnObj.GetSqlParam("@rEmployeeId",  System.Data.SqlDbType.BigInt, examinationEntities.ParticipantSourceId.ToString()),
                                                    clConnObj.GetSqlParam("@rIsFreez",  System.Data.SqlDbType.Bit, examinationEntities.IsFreez.ToString()),
                                                    clConnObj.GetSqlParam("@rPlannedDate",  System.Data.SqlDbType.NVarChar, examinationEntities.AppointmentDate.ToString()),                      
                                                    })) ;


                    // Overwritten on every pass, so after the loop Data holds only the last
                    // entity's result. An empty list skips the loop and returns a CommonDataOut
                    // with none of these set.
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    commonDataOutObj.Data = JsonConvert.SerializeObject(_result);
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Replacing the object discards the status and data of entities saved before the
                // failure.
                commonDataOutObj = new CommonDataOut();
            }
            return commonDataOutObj;
        }

        /// <summary>
        /// Lists non-obsolete verticals of one sector; the aliases Id as Value and Title as Text
        /// match SelectListItem's properties so rows map onto it. An empty list is returned on
        /// failure.
        /// </summary>
        public async Task<List<SelectListItem>> ddlSector_SelectedIndexChanged(int ddlSector)
        {
            var verticalMaster = new List<SelectListItem>();
            string _satellite = "select Id as Value,Title as Text from sHrm.tVerticalMaster where IsObsolete = @rIsObsolete and SectorId = @rSectorId";

            try
            {
                var verticalObj = await clConnObj.ExecuteSQLAsync<SelectListItem>(
                    _satellite, 
                    CommandType.Text, 
                    new SqlParameter[] 
                    {
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rSectorId", System.Data.SqlDbType.Int, ddlSector),
                    });
                
                // Copies the rows into the list returned to the caller.
                verticalMaster = verticalObj.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return verticalMaster;
        }

        /// <summary>
        /// Lists non-obsolete companies under one vertical by joining company to company group on
        /// CompanyGroupId and group to vertical on VerticalId; only the company's IsObsolete is
        /// tested. An empty list is returned on failure.
        /// </summary>
        public async Task<List<SelectListItem>> ddlVertical_SelectedIndexChanged(int ddlVerticalId)
        {
            var verticalMaster = new List<SelectListItem>();
            string _satellite = "select ECM.Id as Value,ECM.Title as Text from sHrm.tEmployeeCompanyMaster " +
                "ECM inner join sHrm.tCompanyGroupMaster CGM on ECM.CompanyGroupId=CGM.Id inner join sHrm.tVerticalMaster VM on CGM.VerticalId = VM.Id where ECM.IsObsolete = @rIsObsolete " +
                "and VM.Id = @rVerticalId";

            try
            {
                var verticalObj = await clConnObj.ExecuteSQLAsync<SelectListItem>(
                    _satellite,
                    CommandType.Text,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, ddlVerticalId),
                    });

                verticalMaster = verticalObj.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return verticalMaster;
        }

        /// <summary>
        /// Runs pGetFlagEmployeesBySetupGroupByCodeN for a setup and participant code and returns
        /// its scalar as an int.
        /// </summary>
        public async Task<int> GetFlage(Core.Business.ClinicalInformationBE.ExaminationEntities examinationSearchObject)
        {

            int Result = 0;
            try
            {
                string _getPreviousExamination = "[sExamination].[pGetFlagEmployeesBySetupGroupByCodeN]";
                string _getPreviousExaminationResult = await clConnObj.ExecuteSQLScalarAsync(
                        _getPreviousExamination, System.Data.CommandType.StoredProcedure,
                        new SqlParameter[]
                        {
                            clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, examinationSearchObject.SetupId.ToString()),
                            clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.VarChar, examinationSearchObject.ParticipantCode.ToString()),
                        });
                // Convert.ToInt32 turns a null string into 0; a non-numeric value throws and is
                // caught, so 0 is returned for both cases as well as for a real 0.
                Result = Convert.ToInt32(_getPreviousExaminationResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        /// <summary>
        /// Lists setups with SubTypeId 1 at one store location that are neither obsolete nor
        /// closed, highest RoundNumber first.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> RoundDropDownList(int StoreLocationId)
        {
            List<CommonIDTitle<int, string>> ddlRoundObj = new List<CommonIDTitle<int, string>>();
            try
            {
                // @rIsObsolete, bound to false, is used for both IsObsolete and IsClosed, so both
                // must be 0 for a row to appear.
                var query = @" select Id,Title from sExamination.tSetupMaster where IsObsolete = @rIsObsolete and IsClosed = @rIsObsolete AND SubTypeId=1 AND StoreLocationId=@rStoreLocationId order by RoundNumber desc";
                ddlRoundObj = (List<CommonIDTitle<int, string>>)await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(
                    query,
                    CommandType.Text,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, StoreLocationId.ToString()),
                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Unlike the other dropdown methods, a failure returns null rather than an empty
                // list, so callers must check for null.
                return null;
            }
            return ddlRoundObj;

        }

        public async Task<CommonDataOut> FreezeEmployeeOnRoundGroup(Core.Business.ClinicalInformationBE.ExaminationEntities examinationEntities)
        {
            var commonDataOutObj = new CommonDataOut();
            int _result = 0;
            string _PeriodicFreezeEmployeeList = "[sExamination].[pFreezeEmployeeOnRoundGroup]";
            try
            {
                // The scalar returned by the procedure is converted to int.
                _result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_PeriodicFreezeEmployeeList,
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                            clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, examinationEntities.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, examinationEntities.SetupId.ToString()),
                            clConnObj.GetSqlParam("@rSectorId", System.Data.SqlDbType.Int, examinationEntities.SectorId.ToString()),
                            clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, examinationEntities.VerticalId.ToString()),
                            clConnObj.GetSqlParam("@rFromDate",  System.Data.SqlDbType.Date, examinationEntities.FromDate == DateTime.MinValue? null:examinationEntities.FromDate.ToString("yyyy-MM-dd")),
                            clConnObj.GetSqlParam("@rToDate",  System.Data.SqlDbType.Date, examinationEntities.ToDate == DateTime.MinValue? null:examinationEntities.ToDate.ToString("yyyy-MM-dd")),
                            clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, examinationEntities.StatusId.ToString()),
                            clConnObj.GetSqlParam("@rEmployeeStoreLocationId", System.Data.SqlDbType.Int, examinationEntities.EmployeeStoreLocationId.ToString()),
                            clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.Int, examinationEntities.SetupGroupId.ToString()),
                            clConnObj.GetSqlParam("@rPageNumber", System.Data.SqlDbType.Int, examinationEntities.PageNumber.ToString()),
                            clConnObj.GetSqlParam("@rFromValue", System.Data.SqlDbType.BigInt, examinationEntities.FromValue.ToString()),
                            clConnObj.GetSqlParam("@rToValue", System.Data.SqlDbType.BigInt, examinationEntities.ToValue.ToString()),
                            clConnObj.GetSqlParam("@rDisplayRecord", System.Data.SqlDbType.BigInt, examinationEntities.DisplayRecord.ToString()),
                            clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    }));
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                // The JSON of the result is passed through Common.EncryptAPIData_unicode, so Data
                // holds that function's output rather than the plain JSON the other methods
                // return.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_result));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // After a failure the new object comes back with status and data never set.
            return commonDataOutObj;
        }
    }
}
