/*
 * Reads and writes examination data by calling SQL Server stored procedures in the sExamination
 * schema through the clConn helper. Each public method runs exactly one procedure. It builds typed
 * SqlParameter objects with GetSqlParam, mostly from the text form of each argument, then turns
 * the returned scalar or rows into its result. Queries that fill entities first give customMapper
 * a dictionary of name pairs for the target type, then call ExecuteSQLAsync. No method rethrows: a
 * failure is logged through Serilog and the method returns a fallback such as 0, an empty string,
 * an empty list, null or a blank Examination, so callers must treat those values as a possible
 * failure.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Serilog;
using System.Data;

using Microsoft.Data.SqlClient;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class ExaminationDB
    {

        /// <summary>
        /// Connection-string options that are passed into every clConn built by clConnObj; the
        /// constructor only stores the wrapper and reads no value from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSetting;

        /// <summary>
        /// Only stores the two option wrappers and opens no connection, so a bad connection string
        /// shows up later, as a logged failure in whichever method first runs a query.
        /// </summary>
        public ExaminationDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSetting)
        {
            this.strConnectionString = _strConnectionString;
            this.appSetting = _appSetting;
        }

        /// <summary>
        /// Expression-bodied, so each read of clConnObj constructs a separate clConn from
        /// strConnectionString. A method that reads it once per GetSqlParam call and once for the
        /// execute call works with several instances, not a shared one.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);

        /// <summary>
        /// for next coming area
        /// </summary>
        public async Task<string> GetNextAreaScreen(int orgId, long examinationId, int areaId, string TypeName, string TypeValue)
        {
            string PagePath = string.Empty;
            try
            {
                // Convert.ToString returns an empty string for a null or DBNull scalar, so an
                // empty PagePath means either that the procedure returned nothing or that the call
                // failed, and callers cannot tell which.
                PagePath = Convert.ToString(await clConnObj.ExecuteSQLScalarAsync("sExamination.pNextAreaScreenGet", CommandType.StoredProcedure,
                                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                     clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, examinationId.ToString()),
                                      clConnObj.GetSqlParam("@rAreaId", SqlDbType.BigInt, areaId.ToString()),
                                      clConnObj.GetSqlParam("@rTypeName", SqlDbType.NVarChar, TypeName),
                                      clConnObj.GetSqlParam("@rTypeValue", SqlDbType.NVarChar, TypeValue)));
            }
            catch (Exception e)
            {
                // The exception is logged with its own message as the template text and then
                // swallowed, so PagePath keeps its string.Empty start value.
                Log.Error(e, e.Message);
            }
            return PagePath;
        }

        /// <summary>  
        /// To add participant area 
        /// </summary>  
        public async Task<long> CreateAreaPartcipant(ParticipantArea participantAreaData)
        {
            // Stays 0 whenever the call throws, so a zero return is the failure signal for this
            // insert.
            long StatusCode = 0;
            try
            {
                // The bool fields IsDone and Selected are sent to the Bit parameters as the text
                // "True" or "False". Id is passed through unchanged together with the other keys.
                var res = await clConnObj.ExecuteSQLScalarAsync("sExamination.pParticipantAreaAdd", CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, participantAreaData.OrgId.ToString()),
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, participantAreaData.Id.ToString()),
                clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, participantAreaData.ExaminationId.ToString()),
                clConnObj.GetSqlParam("@rAreaId", SqlDbType.Int, participantAreaData.AreaId.ToString()),
                clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, participantAreaData.SetupId.ToString()),
                clConnObj.GetSqlParam("@rIsDone", SqlDbType.Bit, participantAreaData.IsDone.ToString()),
                clConnObj.GetSqlParam("@rSelected", SqlDbType.Bit, participantAreaData.Selected.ToString())

                );
                // Convert.ToInt64 yields 0 for a null scalar but throws on DBNull or non-numeric
                // text. That throw lands in the catch, so StatusCode is 0 in each of these cases.
                StatusCode = Convert.ToInt64(res);

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return StatusCode;
        }


        /// <summary>
        /// Loads the participant areas of one examination for one criteria group, filtered by
        /// organisation, employee and main examination type.
        /// </summary>
        public async Task<List<ExaminationArea>> GetAreaPartcipantListCriteriaGroupwise(int orgId, long employeeId, long examinationId, int examinationMainTypeId, bool selectedOnly, int CriteriaGroupId)
        {
            List<ExaminationArea> AreaOrganizationList = new List<ExaminationArea>();
            try
            {
                // The single pair puts EmployeeAreaId against Id; customMapper receives it for
                // ExaminationArea before the query runs.
                var columnMapping = new Dictionary<string, string>() { { "EmployeeAreaId", "Id" } };
                clConnObj.customMapper<ExaminationArea>(columnMapping);
                AreaOrganizationList = (await clConnObj.ExecuteSQLAsync<ExaminationArea>("[sExamination].[pParticipantAreaForCriteriaGroupGet]", CommandType.StoredProcedure,
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                        clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, employeeId.ToString()),
                                        clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, examinationId.ToString()),
                                        clConnObj.GetSqlParam("@rExaminationMainTypeId", SqlDbType.Int, examinationMainTypeId.ToString()),
                                        clConnObj.GetSqlParam("@rCriteriaGroupId", SqlDbType.Int, CriteriaGroupId.ToString()))).ToList();
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            // Returns null instead of an empty list both when the procedure yields no rows and
            // when the call failed. Callers must null-check rather than test Count.
            if (AreaOrganizationList.Count <= 0)
            {
                return null;
            }
            else
            {
                return AreaOrganizationList;
            }

        }
        /// <summary>
        /// Follows the same pattern as the criteria-group variant, but reads its filters from an
        /// Examination, adds SetupId and returns ExaminationAreaEntity rows. IsAreaExposurewise is
        /// sent unchanged as NVarChar text.
        /// </summary>
        public async Task<List<ExaminationAreaEntity>> GetAreaPartcipantList(Examination examdata, bool selectedOnly, string IsAreaExposurewise)
        {
            List<ExaminationAreaEntity> AreaOrganizationList = new List<ExaminationAreaEntity>();
            try
            {
                var columnMapping = new Dictionary<string, string>() { { "EmployeeAreaId", "Id" } };
                // Registers the same EmployeeAreaId-to-Id pair, this time keyed to
                // ExaminationAreaEntity, before the query is executed.
                clConnObj.customMapper<ExaminationAreaEntity>(columnMapping);

                var result = await clConnObj.ExecuteSQLAsync<ExaminationAreaEntity>("sExamination.pParticipantAreaGet_NEW", CommandType.StoredProcedure,
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examdata.OrgId.ToString()),
                                        clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, examdata.EmployeeId.ToString()),
                                        clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, examdata.ExaminationId.ToString()),
                                        clConnObj.GetSqlParam("@rExaminationMainTypeId", SqlDbType.Int, examdata.MainTypeId.ToString()),
                                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, examdata.SetupId.ToString()),
                                        clConnObj.GetSqlParam("@rIsAreaExposurewise", SqlDbType.NVarChar, IsAreaExposurewise),
                                        clConnObj.GetSqlParam("@rCriteriaGroupId", SqlDbType.Int, examdata.CriteriaGroupId.ToString()));
                // ToList materialises the rows so that the Count test below works on a concrete
                // list.
                AreaOrganizationList = result.ToList();
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            // As in the criteria-group variant, zero rows and a caught failure both come back as
            // null.
            if (AreaOrganizationList.Count <= 0)
            {
                return null;
            }
            else
            {
                return AreaOrganizationList;
            }

        }
        /// <summary>
        /// To get next and previous out patient
        /// </summary>
        public async Task<Examination> GetExaminationNextPrevious(int orgId, long employeeId, long examinationId, string type)
        {

            // The blank Examination survives only when the call throws. When the procedure returns
            // no rows, FirstOrDefault replaces it with null. So callers get null for an empty
            // result and an empty object for an error.
            Examination ExaminationData = new Examination();
            try
            {
                // Three name pairs are registered for Examination: OrganizationDepartmentId to
                // DepartmentId, StoreLocationName to StoreLocation and LocationName to Location.
                var columnMapping = new Dictionary<string, string>()
                {
                 { "OrganizationDepartmentId", "DepartmentId" },
                { "StoreLocationName", "StoreLocation" },
                { "LocationName", "Location" }

                };
                clConnObj.customMapper<Examination>(columnMapping);
                // examinationId is sent as @rId and type goes unchanged to @rType. Only the first
                // returned row is kept, and any further rows are dropped.
                ExaminationData = (await clConnObj.ExecuteSQLAsync<Examination>("sExamination.pNextPreviousGet", CommandType.StoredProcedure,
                                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                     clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, employeeId.ToString()),
                                     clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, examinationId.ToString()),
                                     clConnObj.GetSqlParam("@rType", SqlDbType.NVarChar, type))).FirstOrDefault();
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }

            return ExaminationData;

        }


        /// <summary>
        /// To get next and previous opd
        /// </summary>
        public async Task<Examination> GetOPDExaminationNextPrevious(int orgId, long employeeId, long examinationId, string type, int SetupId, int ParticipantSourceTypeId)
        {

            // Same fallback rule as GetExaminationNextPrevious: a blank object on failure, and
            // null when no row comes back.
            Examination ExaminationData = new Examination();
            try
            {
                // Extends the earlier set of pairs with ParticipantCode to Code, so the
                // participant code fills Code on the result.
                var columnMapping = new Dictionary<string, string>()
                {
                 { "OrganizationDepartmentId", "DepartmentId" },
                { "StoreLocationName", "StoreLocation" },
                { "LocationName", "Location" } ,
                { "ParticipantCode", "Code" }

                };
                clConnObj.customMapper<Examination>(columnMapping);
                // Adds SetupId and ParticipantSourceTypeId to the employee-scoped filters, and
                // keeps only the first row returned.
                ExaminationData = (await clConnObj.ExecuteSQLAsync<Examination>("sExamination.pNextPreviousOPDGet", CommandType.StoredProcedure,
                                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                     clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, employeeId.ToString()),
                                     clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, examinationId.ToString()),
                                     clConnObj.GetSqlParam("@rType", SqlDbType.NVarChar, type),
                                     clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupId.ToString()),
                                     clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, ParticipantSourceTypeId.ToString()))).FirstOrDefault();
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }

            return ExaminationData;

        }


        /// <summary>
        /// To get next and previous opd wisw
        /// </summary>
        public async Task<Examination> GetOPDExaminationWiseNextPrevious(int orgId, long examinationId, string type, int SetupId, int StoreLocationId)
        {

            // Returns a blank object on failure and null on an empty result, matching the other
            // next/previous lookups.
            Examination ExaminationData = new Examination();
            try
            {
                var columnMapping = new Dictionary<string, string>()
                {
                 { "OrganizationDepartmentId", "DepartmentId" },
                { "StoreLocationName", "StoreLocation" },
                { "LocationName", "Location" } ,
                { "ParticipantCode", "Code" }

                };
                // Registers the same four pairs as the OPD lookup above, so both fill the same
                // Examination properties.
                clConnObj.customMapper<Examination>(columnMapping);
                // Unlike the other next/previous lookups, this one sends no employee id; it
                // narrows by SetupId and StoreLocationId instead.
                ExaminationData = (await clConnObj.ExecuteSQLAsync<Examination>("[sExamination].[pNextPreviousOPDEXaminationGet]", CommandType.StoredProcedure,
                                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                     clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, examinationId.ToString()),
                                     clConnObj.GetSqlParam("@rType", SqlDbType.NVarChar, type),
                                     clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupId.ToString()),
                                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()))).FirstOrDefault();
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }

            return ExaminationData;

        }

        /// <summary>  
        /// To save new exam request in database for OHC
        /// </summary>  
        public async Task<long> CreateExaminationRequest(Examination exminationdata)
        {
            // Returns 0 when the insert call throws or its scalar cannot be converted.
            long StatusCode = 0;
            try
            {
                // RequestedDate is formatted as year-month-day with hyphens, so only its date part
                // is sent. UserId goes as @rcreateduserid, UUserId as @rupdateduserid, and Reason
                // is sent as NVarChar without conversion.
                var res = await clConnObj.ExecuteSQLScalarAsync("sExamination.pExaminationRequestAdd", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, exminationdata.Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, exminationdata.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, exminationdata.ParticipantSourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, exminationdata.ParticipantSourceId.ToString()),
                     clConnObj.GetSqlParam("@rOrganizationDepartmentId", SqlDbType.Int, exminationdata.DepartmentId.ToString()),
                    clConnObj.GetSqlParam("@rmaintypeid", SqlDbType.Int, exminationdata.MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rstatusid", SqlDbType.Int, exminationdata.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rrequesteddate", SqlDbType.DateTime, exminationdata.RequestedDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rdoctoremployeeid", SqlDbType.BigInt, exminationdata.DoctorEmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rcreateduserid", SqlDbType.BigInt, exminationdata.UserId.ToString()),
                    clConnObj.GetSqlParam("@rupdateduserid", SqlDbType.BigInt, exminationdata.UUserId.ToString()),
                    clConnObj.GetSqlParam("@rstorelocationid", SqlDbType.Int, exminationdata.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rreason", SqlDbType.NVarChar, exminationdata.Reason),
                    clConnObj.GetSqlParam("@rSetupid", SqlDbType.Int, exminationdata.SetupId.ToString())
                    );
                // The scalar from the procedure becomes the return value; DBNull or non-numeric
                // text throws here and leaves 0.
                StatusCode = Convert.ToInt64(res);

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return StatusCode;
        }


        /// <summary>  
        /// To Get exam request Data in database for OHC
        /// </summary>  
        public async Task<List<Examination>> GetExeaminationRequestData(Examination ExaminationData)
        {
            // Starts empty and stays empty on failure, so this list method returns an empty list,
            // not null, unlike the participant-area methods.
            List<Examination> ResultData = new List<Examination>();
            try
            {
                // Six pairs are registered, among them Code to EmployeeCode, EmployeeName to
                // FirstName, and SubTypeId to MainTypeId. With these, the request rows fill the
                // same Examination properties used as filters.
                var columnMapping = new Dictionary<string, string>()
            {
                { "Code", "EmployeeCode" },
                { "EmployeeName", "FirstName" },
                { "ExaminationType", "MainTypeName" },
                { "OrganizationDepartmentId", "DepartmentId" },
                { "SubTypeId", "MainTypeId" },
                { "EmployeeDesignationId", "DesignationId" }
            };
                clConnObj.customMapper<Examination>(columnMapping);
                // Filters come from the Examination argument. ExaminationId is sent as
                // @rExaminationType and FirstName as @rEmployeeName. FromDate and ToDate pass
                // through Common.ConvertDateToString. StoreLocationId is handed to GetSqlParam
                // without ToString.
                var result = await clConnObj.ExecuteSQLAsync<Examination>("sExamination.pExaminationRequestGet", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, ExaminationData.Id.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ExaminationData.OrgId.ToString()),
                clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, ExaminationData.EmployeeCode),
                    clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.NVarChar, ExaminationData.FirstName),
                 clConnObj.GetSqlParam("@rExaminationType", SqlDbType.Int, ExaminationData.ExaminationId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, ExaminationData.DepartmentId.ToString()),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, ExaminationData.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, ExaminationData.DoctorEmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rfDate", SqlDbType.DateTime, Common.ConvertDateToString(ExaminationData.FromDate)),
                    clConnObj.GetSqlParam("@rtDate", SqlDbType.DateTime, Common.ConvertDateToString(ExaminationData.ToDate)),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, ExaminationData.StoreLocationId));

                // Replaces the empty start list only after the call succeeds, so a failure
                // part-way leaves the empty list.
                ResultData = result.ToList();

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ResultData;


        }

        /// <summary>  
        /// To Get dashboard exam request Data in database for OHC
        /// </summary>  
        public async Task<List<Examination>> DoctorDashBoard_HRRequestDataList(Examination ExaminationData)
        {
            // Returns an empty list on failure, the same as GetExeaminationRequestData.
            List<Examination> ResultData = new List<Examination>();
            try
            {
                // Uses the same six pairs as GetExeaminationRequestData, so both request lists
                // fill the same Examination properties.
                var columnMapping = new Dictionary<string, string>()
            {
                { "Code", "EmployeeCode" },
                { "EmployeeName", "FirstName" },
                { "ExaminationType", "MainTypeName" },
                { "OrganizationDepartmentId", "DepartmentId" },
                { "SubTypeId", "MainTypeId" },
                { "EmployeeDesignationId", "DesignationId" }
            };
                clConnObj.customMapper<Examination>(columnMapping);
                // Filters only by OrgId and DoctorEmployeeId; all other fields of the argument are
                // ignored.
                var result = await clConnObj.ExecuteSQLAsync<Examination>("sExamination.pHRExaminationRequestGet", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ExaminationData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, ExaminationData.DoctorEmployeeId.ToString()));
                ResultData = result.ToList();

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ResultData;


        }

        /// <summary>  
        /// To get HR request count in OHC
        /// </summary>  
        public async Task<int> GetHRRequestCount(Examination ExaminationData)
        {
            // Stays 0 on failure, so a zero count can mean either no requests or an error.
            int Count = 0;
            try
            {
                var result = await clConnObj.ExecuteSQLScalarAsync("sExamination.pHRExaminationRequestCount", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ExaminationData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, ExaminationData.DoctorEmployeeId.ToString()));
                // Convert.ToInt32 turns a null scalar into 0 and throws on DBNull, and the catch
                // then keeps Count at 0.
                Count = Convert.ToInt32(result);

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return Count;


        }

        /// <summary>
        /// To save new exam in database
        /// </summary>  
        public async Task<long> CreateExamination(Examination examinationData)
        {
            // Returns 0 unless the insert procedure returns a convertible scalar.
            long StatusCode = 0;
            try
            {
                // Parameters are collected in a list because two of them are chosen by whether a
                // nullable field has a value. The whole list is passed as an array at the end.
                List<SqlParameter> parmUser = new();
                parmUser.Add(clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examinationData.OrgId.ToString()));
                parmUser.Add(clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, examinationData.Id.ToString()));
                // A present ParentExaminationId is sent as the text of its number. An absent one
                // is sent as DBNull.Value.ToString(), which is an empty string, and GetSqlParam
                // turns that text into the BigInt parameter.
                if (examinationData.ParentExaminationId.HasValue)
                {
                    parmUser.Add(clConnObj.GetSqlParam("@rParentExaminationId", SqlDbType.BigInt, examinationData.ParentExaminationId.ToString()));
                }
                else
                {
                    parmUser.Add(clConnObj.GetSqlParam("@rParentExaminationId", SqlDbType.BigInt, DBNull.Value.ToString()));
                }
                parmUser.Add(clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, examinationData.ParticipantSourceTypeId.ToString()));
                parmUser.Add(clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, examinationData.ParticipantSourceId.ToString()));
                parmUser.Add(clConnObj.GetSqlParam("@rOrganizationDepartmentId", SqlDbType.BigInt, examinationData.DepartmentId.ToString()));
                parmUser.Add(clConnObj.GetSqlParam("@rSetupId", SqlDbType.BigInt, examinationData.SetupId.ToString()));
                parmUser.Add(clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, examinationData.MainTypeId.ToString()));

                // Convert.ToDateTime converts the stored value before formatting. In a .NET custom
                // format the "/" is replaced by the current culture's date separator, so the text
                // may use "-" or "." instead of "/". A value that cannot be converted throws, and
                // the method returns 0.
                parmUser.Add(clConnObj.GetSqlParam("@rExaminationDate", SqlDbType.Date, Convert.ToDateTime(examinationData.ExaminationDate).ToString("yyyy/MM/dd")));
                parmUser.Add(clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, examinationData.DoctorEmployeeId.ToString()));
                parmUser.Add(clConnObj.GetSqlParam("@rRoundNumber", SqlDbType.Int, examinationData.RoundNumber.ToString()));
                parmUser.Add(clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, examinationData.StatusId.ToString()));
                parmUser.Add(clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, examinationData.CreatedUserId.ToString()));
                parmUser.Add(clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, examinationData.UpdatedUserId.ToString()));
                parmUser.Add(clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, examinationData.StoreLocationId.ToString()));
                // ProcessId is sent as @rProcessTypeId; GetExamination maps the ProcessTypeId
                // column back to ProcessId, so the two methods agree on this field.
                parmUser.Add(clConnObj.GetSqlParam("@rProcessTypeId", SqlDbType.Int, examinationData.ProcessId.ToString()));
                parmUser.Add(clConnObj.GetSqlParam("@rCriteriaGroupId", SqlDbType.Int, examinationData.CriteriaGroupId.ToString()));
                // CauseId follows the same rule as ParentExaminationId: the number text when it
                // has a value, otherwise the text of DBNull.Value.
                if (examinationData.CauseId.HasValue)
                {
                    parmUser.Add(clConnObj.GetSqlParam("@rCauseId", SqlDbType.Int, examinationData.CauseId.ToString()));
                }
                else
                {
                    parmUser.Add(clConnObj.GetSqlParam("@rCauseId", SqlDbType.Int, DBNull.Value.ToString()));
                }
                parmUser.Add(clConnObj.GetSqlParam("@rEmployeeStatusId", SqlDbType.Int, examinationData.EmployeeStatusId.ToString()));
                parmUser.Add(clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, examinationData.TargetGroupId.ToString()));
                parmUser.Add(clConnObj.GetSqlParam("@rDoctorFlag", SqlDbType.Int, examinationData.DoctorFlag.ToString()));
                parmUser.Add(clConnObj.GetSqlParam("@rPastHistorySelf", SqlDbType.NVarChar, examinationData.PastHistorySelf));
                parmUser.Add(clConnObj.GetSqlParam("@rHistoryMother", SqlDbType.NVarChar, examinationData.HistoryMother));
                parmUser.Add(clConnObj.GetSqlParam("@rHistoryFather", SqlDbType.NVarChar, examinationData.HistoryFather));
                // MedicalAgencyId is passed as NVarChar without a ToString call, unlike the
                // numeric ids above.
                parmUser.Add(clConnObj.GetSqlParam("@rMedicalAgencyId", SqlDbType.NVarChar, examinationData.MedicalAgencyId));

                // ToArray passes the collected parameters in the order they were added. The
                // returned scalar becomes StatusCode, and any exception leaves it at 0.
                var examination = await clConnObj.ExecuteSQLScalarAsync("sExamination.pExaminationAdd", CommandType.StoredProcedure, parmUser.ToArray());
                StatusCode = Convert.ToInt64(examination);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return StatusCode;
        }

        /// <summary>  
        /// Function to update examination request
        /// </summary>  
        public async Task UpdateExaminationRequest(Examination ExaminationData)
        {
            // Sends Id as @rExaminationId and RequestId as @rExaminationRequestId. The scalar is
            // discarded and errors are only logged, so the task completes normally whether or not
            // the procedure succeeded.
            try
            {
                var result = await clConnObj.ExecuteSQLScalarAsync("sExamination.pExaminationRequestUpdate", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationData.Id.ToString()),
                     clConnObj.GetSqlParam("@rExaminationRequestId", SqlDbType.BigInt, ExaminationData.RequestId.ToString()));

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
        }

        /// <summary>
        /// Loads one examination by its id. Returns the first row, or null when no row matches or
        /// when the call fails, so a null here does not distinguish the two.
        /// </summary>
        public async Task<Examination> GetExamination(long examinationId)
        {
            Examination ExaminationData = null;
            try
            {
                // OrganizationDepartmentId fills DepartmentId and ProcessTypeId fills ProcessId,
                // mirroring the parameter names CreateExamination sends.
                var columnMapping = new Dictionary<string, string>()
                {
                 { "OrganizationDepartmentId", "DepartmentId" },
                 {"ProcessTypeId", "ProcessId"}

                };
                clConnObj.customMapper<Examination>(columnMapping);

                ExaminationData = (await clConnObj.ExecuteSQLAsync<Examination>("sExamination.pExaminationGet", CommandType.StoredProcedure,
                                     clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, examinationId.ToString()))).FirstOrDefault();

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }


            return ExaminationData;

        }


        /// <summary>
        /// Looks for an existing examination matching the participant source type and id, setup and
        /// organisation. It returns the first match, or null when nothing matches or the call
        /// fails.
        /// </summary>
        public async Task<Examination> CheckExamination(Examination data)
        {
            Examination ExaminationData = null;
            try
            {


                // No name pairs are registered before this query, unlike the other entity lookups.
                var examinationResult = await clConnObj.ExecuteSQLAsync<Examination>(
                    "[sExamination].[pExaminationCheck]",
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.BigInt, data.ParticipantSourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, data.ParticipantSourceId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, data.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, data.OrgId.ToString())
                );
                // Only the first matching row is used, so when several examinations match, only
                // the one the procedure returns first is seen.
                ExaminationData = examinationResult.FirstOrDefault();


            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ExaminationData;


        }
    }
}
