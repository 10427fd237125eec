/*
 * Runs MRO searches and examination lookups against SQL Server stored procedures through clConn
 * and turns the results into lists or a DataSet. Three methods stream rows through an IDataReader,
 * mapping columns by name into MROSearch or Examination objects one row at a time. The paged
 * method instead returns a DataSet and uses the long command timeout from AppSettings.
 * Organisation and user ids come from the arguments here rather than from the session. Failures
 * are logged and give an empty list, a null list or an empty DataSet depending on the method, so
 * callers must handle each shape.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using Serilog;
using System.Data;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.MRODA
{
    public class MROSearchDB
    {

        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Supplies LongCommandTimeOut for the paged DataSet query.
        /// </summary>
        private readonly IOptions<AppSettings> _AppSetting;
        /// <summary>
        /// Used by both GetMROSearch and GetVisits, so changing it changes the procedure that each
        /// of them calls.
        /// </summary>
        private const string _GetMROSearch = "sMro.pMroSearchGet";

        public MROSearchDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _AppSetting)
        {
            strConnectionString = _strConnectionString;
            this._AppSetting = _AppSetting;
        }

        /// <summary>
        /// Each read creates a new clConn from the options, so parameter building and execution use
        /// separate instances and nothing is cached.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                clConn clConnObj = new clConn(strConnectionString);
                return clConnObj;
            }
        }

        /// <summary>
        /// Calls the search procedure with the argument's filters, each converted with ToString,
        /// and maps every returned row to an MROSearch by column name.
        /// </summary>
        public async Task<List<MROSearch>> GetMROSearch(MROSearch MROSearchData)
        {
            List<MROSearch> MROSearchDataList = new List<MROSearch>();
            try
            {
                using IDataReader dr = await clConnObj.getIDataReaderAsync(_GetMROSearch, System.Data.CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[]
                {
                     clConnObj.GetSqlParam("@rServiceChargeTypeId", System.Data.SqlDbType.Int, MROSearchData.ServiceChargeTypeId.ToString()),
                     clConnObj.GetSqlParam("@rPatientId", System.Data.SqlDbType.Int, MROSearchData.PatientId.ToString()),
                     clConnObj.GetSqlParam("@rICDMId", System.Data.SqlDbType.Int, MROSearchData.ICDMId.ToString()),
                      clConnObj.GetSqlParam("@rGenderId", System.Data.SqlDbType.Int, MROSearchData.GenderId.ToString()),
                       clConnObj.GetSqlParam("@rReasonId", System.Data.SqlDbType.Int, MROSearchData.ReasonId.ToString()),
                        clConnObj.GetSqlParam("@rDoctorEmployeeId", System.Data.SqlDbType.Int, MROSearchData.DoctorEmployeeId.ToString()),
                         clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, MROSearchData.DepartmentId.ToString()),
                          clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.DateTime, MROSearchData.FromDate.ToString()),
                          clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.DateTime, MROSearchData.ToDate.ToString()),

                });

                MROSearch _DataObj = null;
                while (dr.Read())
                {
                    // A new object is created per row, so list entries never share state.
                    _DataObj = new MROSearch();
                    // Numeric and date columns are read as objects, turned into text and parsed
                    // back using the current culture for both directions; a NULL RegistrationId,
                    // PatientId or AdmissionDate fails the parse, and the catch then returns an
                    // empty list.
                    _DataObj.RegistrationId = Convert.ToInt32(dr.GetValue(dr.GetOrdinal("RegistrationId")).ToString());
                    _DataObj.PatientId = Convert.ToInt32(dr.GetValue(dr.GetOrdinal("PatientId")).ToString());
                    _DataObj.PatientNumber = dr.GetValue(dr.GetOrdinal("PatientNumber")).ToString();
                    _DataObj.PatientName = dr.GetValue(dr.GetOrdinal("PatientName")).ToString();
                    _DataObj.Gender = dr.GetValue(dr.GetOrdinal("Gender")).ToString();
                    _DataObj.AdmissionDate = DateTime.Parse(dr.GetValue(dr.GetOrdinal("AdmissionDate")).ToString());

                    // A NULL DischargeDate becomes DateTime.MinValue, a sentinel callers compare
                    // against because the field is set even when no date exists.
                    if (!(dr.IsDBNull(dr.GetOrdinal("DischargeDate"))))
                    {
                        _DataObj.DischargeDate = DateTime.Parse(dr.GetValue(dr.GetOrdinal("DischargeDate")).ToString());
                    }
                    else { _DataObj.DischargeDate = DateTime.MinValue; }

                    // The same NULL test is repeated for the text copy: a present date keeps the
                    // reader value's own ToString text, a missing one becomes string.Empty.
                    if (!(dr.IsDBNull(dr.GetOrdinal("DischargeDate"))))
                    {
                        _DataObj.DischargeDateSt = dr.GetValue(dr.GetOrdinal("DischargeDate")).ToString();
                    }
                    else { _DataObj.DischargeDateSt = string.Empty; }

                    MROSearchDataList.Add(_DataObj);
                }

            }
            catch (Exception ex)
            {
                // Rows read before the failure are dropped, so a failed read returns an empty list.
                Log.Error(ex, ex.Message);
                MROSearchDataList.Clear();

            }

            return MROSearchDataList;
        }

        /// <summary>
        /// Binds organisation, participant source, source type and examination id from the
        /// arguments and maps each returned row to an Examination.
        /// </summary>
        public async Task<List<Examination>> GetVisits(int OrgId, long ParticipantSourceId, int ParticipantSourceTypeId, long ExaminationId)
        {

            List<Examination> ExaminationDataList = new List<Examination>();
            try
            {

                Examination ExaminationData = null;
                using IDataReader dr = await clConnObj.getIDataReaderAsync(_GetMROSearch, System.Data.CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rParticipantSourceId",System.Data.SqlDbType.BigInt,ParticipantSourceId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,OrgId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceTypeId",System.Data.SqlDbType.Int,ParticipantSourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rExaminationId",System.Data.SqlDbType.BigInt,ExaminationId.ToString())

                });

                while (dr.Read())
                {
                    ExaminationData = new Examination();
                    // long.Parse and int.Parse need a real value, so a NULL in Id,
                    // ParticipantSourceTypeId, ParticipantSourceId, MainTypeId,
                    // OrganizationDepartmentId or SetupId throws and the method returns an empty
                    // list; the text columns fall back to "" through ?? instead.
                    ExaminationData.Id = long.Parse(dr["Id"]?.ToString());
                    ExaminationData.ParticipantSourceTypeId = int.Parse(dr["ParticipantSourceTypeId"]?.ToString());
                    ExaminationData.ParticipantSourceId = long.Parse(dr["ParticipantSourceId"]?.ToString());
                    ExaminationData.ParticipantCode = dr["Code"]?.ToString() ?? "";
                    ExaminationData.ParticipantName = dr["EmployeeName"]?.ToString() ?? "";
                    ExaminationData.MainTypeId = int.Parse(dr["MainTypeId"]?.ToString());
                    ExaminationData.StoreLocation = dr["StoreLocationName"]?.ToString() ?? "";
                    ExaminationData.DepartmentId = int.Parse(dr["OrganizationDepartmentId"]?.ToString());
                    ExaminationData.Department = dr["OrganizationDepartment"]?.ToString() ?? "";
                    ExaminationData.Setup = dr["Setup"]?.ToString() ?? "";
                    ExaminationData.SetupId = int.Parse(dr["SetupId"]?.ToString());
                    // RoundNumber is the one nullable integer: DBNull maps to null instead of
                    // being parsed, so visits without a round are still returned.
                    ExaminationData.RoundNumber = dr["RoundNumber"] != DBNull.Value ? int.Parse(dr["RoundNumber"]?.ToString()) : null;
                    // Convert.ToDateTime parses the column's text in the current culture; a NULL
                    // ExaminationDate cannot be parsed and the read fails through the catch.
                    ExaminationData.ExaminationDate = Convert.ToDateTime(dr["ExaminationDate"]?.ToString());
                    ExaminationData.SourceType = dr["ExaminationType"]?.ToString() ?? "";
                    ExaminationData.Diagnosis = dr["DiagnosisRemark"]?.ToString() ?? "";
                    ExaminationData.Recommendation = dr["RecommendationEnglish"]?.ToString() ?? "";

                    ExaminationDataList.Add(ExaminationData);


                }

            }
            catch (Exception ex)
            {
                // Rows read before the failure are dropped, so a failed read returns an empty list.
                Log.Error(ex, ex.Message);
                ExaminationDataList.Clear();
            }

            return ExaminationDataList;
        }

        /// <summary>
        /// Searches examinations with the argument's filters and returns the mapped list, or null
        /// when nothing matched or the read failed. The nullable Fromdate and Todate take the
        /// DBNull branch when they have no value instead of their own ToString. Callers must test
        /// for null, not only for an empty list.
        /// </summary>
        public async Task<List<Examination>> GetEmployeeExaminationList(Examination examinationSearchObject)
        {
            List<Examination> ExaminationListObject = new List<Examination>();
            string query = "[sMro].[pEmployeeExaminationListGet]";
            try
            {
                Examination examinationListObj = null;
                using IDataReader dr = await clConnObj.getIDataReaderAsync(query, System.Data.CommandType.StoredProcedure, new Microsoft.Data.SqlClient.SqlParameter[]
                {                    
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.BigInt, examinationSearchObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, examinationSearchObject.DepartmentId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.Int, examinationSearchObject.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeCompanyId", System.Data.SqlDbType.Int, examinationSearchObject.EmployeeCompanyId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, examinationSearchObject.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rDoctorEmployeeId", System.Data.SqlDbType.BigInt, examinationSearchObject.DoctorEmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceId", System.Data.SqlDbType.BigInt, examinationSearchObject.ParticipantSourceId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceTypeId", System.Data.SqlDbType.BigInt, examinationSearchObject.ParticipantSourceTypeId.ToString()),                    
                    examinationSearchObject.Fromdate.HasValue?  clConnObj.GetSqlParam("@rFromdate", System.Data.SqlDbType.Date, examinationSearchObject.Fromdate.ToString()):clConnObj.GetSqlParam("@rFromdate", System.Data.SqlDbType.Date, DBNull.Value.ToString()),
                    examinationSearchObject.Todate.HasValue ? clConnObj.GetSqlParam("@rTodate", System.Data.SqlDbType.Date, examinationSearchObject.Todate.ToString()) :clConnObj.GetSqlParam("@rTodate", System.Data.SqlDbType.Date, DBNull.Value.ToString() ),

                    clConnObj.GetSqlParam("@rParticipantCode", System.Data.SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
                    clConnObj.GetSqlParam("@rName", System.Data.SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
                    clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int, examinationSearchObject.MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rSourceTypeId", System.Data.SqlDbType.Int, examinationSearchObject.sourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, examinationSearchObject.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, examinationSearchObject.StatusId.ToString()),                   
                });

                // Every integer and date column is parsed from the reader's text, so a NULL in any
                // of them throws partway through and abandons all rows read so far.
                while (dr.Read())
                {
                    examinationListObj = new Examination();
                    examinationListObj.Id = long.Parse(dr["ExaminationId"]?.ToString());
                    examinationListObj.sourceTypeId = long.Parse(dr["SourceId"]?.ToString());
                    examinationListObj.ParticipantSourceTypeId = int.Parse(dr["ParticipantSourceTypeId"]?.ToString());
                    examinationListObj.ParticipantSourceId = long.Parse(dr["ParticipantSourceId"]?.ToString());
                    examinationListObj.ParticipantCode = dr["Code"]?.ToString() ?? "";
                    examinationListObj.ParticipantName = dr["EmployeeName"]?.ToString();
                    examinationListObj.MainTypeId = int.Parse(dr["MainTypeId"]?.ToString());
                    examinationListObj.DateOfBirth = Convert.ToDateTime(dr["DateOfBirth"]?.ToString());
                    examinationListObj.Age = int.Parse(dr["Age"]?.ToString());
                    examinationListObj.GenderId = int.Parse(dr["GenderId"]?.ToString());
                    examinationListObj.DesignationId = int.Parse(dr["DesignationId"]?.ToString());
                    examinationListObj.StoreLocation = dr["StoreLocationName"]?.ToString();
                    examinationListObj.DepartmentId = int.Parse(dr["OrganizationDepartmentId"]?.ToString());
                    examinationListObj.Department = dr["OrganizationDepartment"]?.ToString();
                    examinationListObj.SetupId = int.Parse(dr["SetupId"]?.ToString());
                    examinationListObj.Setup = dr["Setup"]?.ToString() ?? "";
                    examinationListObj.Department = dr["DepartmentName"]?.ToString();
                    examinationListObj.CompanyName = dr["CompanyName"]?.ToString();
                    examinationListObj.SetupGroup = dr["SetupGroupName"]?.ToString();
                    examinationListObj.ExaminationDate = Convert.ToDateTime(dr["ExaminationDate"]?.ToString());
                    examinationListObj.SourceType = dr["ExaminationType"]?.ToString();                   
                    examinationListObj.DoctorName = dr["DoctorName"]?.ToString();
                    examinationListObj.Status = dr["StatusName"]?.ToString();

                    ExaminationListObject.Add(examinationListObj);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Clearing makes the Count test below fail, so a failure yields null rather than
                // the rows read before it.
                ExaminationListObject.Clear();
            }
            // Null covers both zero rows and failure; a non-empty list means every row mapped
            // completely.
            return ExaminationListObject?.Count > 0 ? ExaminationListObject : null;
        }
        /// <summary>
        /// Returns one page of the examination search as a raw DataSet, sending PageIndex together
        /// with the search filters plus user, target group and UID number.
        /// </summary>
        public async Task<DataSet> GetEmployeeExaminationListDS(Examination examinationSearchObject, int PageIndex)
        {
            DataSet DsObj = new DataSet();
            string query = "[sMro].[pEmployeeExaminationListGetDS]";
            try
            {

                // getLongDataSetAsync receives LongCommandTimeOut, read from AppSettings at call
                // time through IOptions.Value. The dates here are the non-nullable FromDate and
                // ToDate: DateTime.MinValue means unset and takes the DBNull branch, while any
                // other value is formatted by Common.ConvertDateToStringNull.
                DsObj = await clConnObj.getLongDataSetAsync(query, System.Data.CommandType.StoredProcedure, _AppSetting.Value.LongCommandTimeOut, new Microsoft.Data.SqlClient.SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rPageIndex", System.Data.SqlDbType.Int, PageIndex.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, examinationSearchObject.DepartmentId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.Int, examinationSearchObject.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeCompanyId", System.Data.SqlDbType.Int, examinationSearchObject.EmployeeCompanyId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, examinationSearchObject.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rDoctorEmployeeId", System.Data.SqlDbType.BigInt, examinationSearchObject.DoctorEmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceId", System.Data.SqlDbType.BigInt, examinationSearchObject.ParticipantSourceId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceTypeId", System.Data.SqlDbType.BigInt, examinationSearchObject.ParticipantSourceTypeId.ToString()),

                     clConnObj.GetSqlParam("@rParticipantCode", System.Data.SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
                    clConnObj.GetSqlParam("@rName", System.Data.SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
                    clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int, examinationSearchObject.MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rSourceTypeId", System.Data.SqlDbType.Int, examinationSearchObject.sourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, examinationSearchObject.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, examinationSearchObject.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.Int, examinationSearchObject.UserId.ToString()),
                     clConnObj.GetSqlParam("@rTargetGroupId" , System.Data.SqlDbType.Int , examinationSearchObject.TargetGroupId.ToString()) ,
                     clConnObj.GetSqlParam("@rUIDNumber", System.Data.SqlDbType.NVarChar , examinationSearchObject.UIDNumber),

                     clConnObj.GetSqlParam("@rFromdate", System.Data.SqlDbType.DateTime , examinationSearchObject.FromDate == DateTime.MinValue ? System.DBNull.Value.ToString():Common.ConvertDateToStringNull(examinationSearchObject.FromDate)) ,
                     clConnObj.GetSqlParam("@rTodate", System.Data.SqlDbType.DateTime , examinationSearchObject.ToDate == DateTime.MinValue ? System.DBNull.Value.ToString():Common.ConvertDateToStringNull(examinationSearchObject.ToDate)) ,

                });


            }
            catch (Exception ex)
            {
                // Only logged; the empty DataSet created first is returned, so callers get no
                // tables instead of an exception.
                Log.Error(ex, ex.Message);
            }

            return DsObj;
        }
    }
}
