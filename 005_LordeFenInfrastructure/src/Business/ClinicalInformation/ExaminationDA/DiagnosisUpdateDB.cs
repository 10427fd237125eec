/*
 * Runs stored procedures in the sExamination schema to update diagnosis flags and detail rows and
 * to fetch diagnosis lists, generated diagnoses and missing health-index parameters. Every public
 * method gets a new clConn through the clConnObj property, turns fields of the incoming object
 * into SqlParameters whose values are passed as strings, and awaits either a DataSet or a mapped
 * list. The only state shared between calls is the injected connection-string options. All methods
 * except ExaminationCounselingGetById catch any exception, log it through Serilog and return an
 * empty DataSet or list instead of throwing.
 */
using System.Data;
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class DiagnosisUpdateDB
    {
        /// <summary>
        /// Connection settings injected once and handed to every clConn this class creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public DiagnosisUpdateDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read of this property builds a new clConn, so every GetSqlParam call and every
        /// query call in a method runs on its own instance.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Sends the examination id with the new-diabetic and new-hypertension flags as Int
        /// parameters and returns whatever DataSet the procedure produces.
        /// </summary>
        public async Task<DataSet> UpdateDiagnosis(CriteriaGroup criteriaGroup)
        {
            // Starts as an empty DataSet so the method still returns a non-null value when the
            // procedure call throws.
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pUpdateDiagnosis]", CommandType.StoredProcedure,
                    new SqlParameter[] { clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, criteriaGroup.ExaminationId.ToString()),
                        clConnObj.GetSqlParam("@IsNewDiabatic", SqlDbType.Int, criteriaGroup.IsNewDiabatic.ToString()),
                         clConnObj.GetSqlParam("@IsNewHyperTension", SqlDbType.Int, criteriaGroup.IsNewHyperTension.ToString()),
                         
                    });
            }

            catch (Exception ex)
            {
                // Logging replaces rethrowing, so a caller sees a DataSet with no tables rather
                // than an exception.
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Updates one test request detail row, identified only by the BigInt id taken from the
        /// criteria group.
        /// </summary>
        public async Task<DataSet> TestRequestDetailUpdate(CriteriaGroup criteriaGroup)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pTestRequestDetailUpdateById]", CommandType.StoredProcedure,
                    new SqlParameter[] { clConnObj.GetSqlParam("@rTestRequestDetail", SqlDbType.BigInt, criteriaGroup.TestRequestDetailId.ToString()) });
            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }
        public async Task<DataSet> GeneralTemplateDetailUpdate(CriteriaGroup criteriaGroup)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pGeneralTemplateDetailUpdateById]", CommandType.StoredProcedure,
                    new SqlParameter[] { clConnObj.GetSqlParam("@rGeneralTemplateDetailId", SqlDbType.BigInt, criteriaGroup.TestRequestDetailId.ToString()) });
            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Returns one page of examinations for the diagnosis-update screen, filtered by
        /// organisation, department, setup, participant, status, location, date range, company and
        /// target group.
        /// </summary>
        public async Task<List<Examination>> GetDiagnosisUpdateList(Examination examinationSearchObject)
        {
            List<Examination> ExaminationListObject = new List<Examination>();
            // Procedure name is kept in a local and passed to ExecuteSQLAsync as the command text.
            string colAiasname = "sExamination.pDiagnosisUpdateGet";
            try
            {

                // Each entry pairs one column or property name with another for customMapper, for
                // example TotalRecord with TotalCount and IsNewDiabetic with NewDiabatic, so the
                // procedure's columns can bind to Examination members whose names differ.
                Dictionary<string, string> properties = new Dictionary<string, string>
                {
                    { "DiagnosisId", "Id" },
                    { "OrganizationDepartmentId", "DepartmentId" },
                    { "DiagnosisRemark", "Diagnosis" }, { "RecommendationEnglish", "Recommendation" },
                    { "ExaminationId", "ParentExaminationId" },
                    { "StatusName", "Status" },
                    { "rowid", "CauseId" },
                    { "IsNewDiabetic", "NewDiabatic" },
                    { "IsNewHyperTension", "NewHyperTension" },
                    { "TotalRecord", "TotalCount" }
                };
                // The mapping is registered before the query runs, so it is in place when the rows
                // are materialised.
                clConnObj.customMapper<Examination>(properties);
                // Paging defaults: when fromvalue is an empty string @rFromValue becomes "1", and
                // when tovalue is empty @rToValue becomes the Test value that is also sent as
                // @rDisplayRecord; with both empty and Test = 50 the procedure gets rows 1 to 50.
                // @rUserId comes from the current security session rather than the search object,
                // and an empty or null PublishVal is sent as a null parameter.
                IEnumerable<Examination> rowsaffected = await clConnObj.ExecuteSQLAsync<Examination>
                   (colAiasname, CommandType.StoredProcedure, new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,examinationSearchObject.OrgId.ToString()  ),
                        clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, examinationSearchObject.DepartmentId.ToString()),
                       clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int, examinationSearchObject.SetupId.ToString()  ),
                        clConnObj.GetSqlParam("@rSetupGroupId",SqlDbType.Int, examinationSearchObject.SetupGroupId.ToString()  ),
                       clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, examinationSearchObject.ParticipantCode ),
                        clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examinationSearchObject. ParticipantName),
                       clConnObj.GetSqlParam("@rDesignationId", SqlDbType.BigInt, examinationSearchObject.DesignationId.ToString()  ),
                        clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, examinationSearchObject.StatusId.ToString() ),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()   ),
                        clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, Common.ConvertDateToString(examinationSearchObject.Fromdate) ),
                        clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, Common.ConvertDateToString(examinationSearchObject.Todate) ),
                        clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()  ),
                       clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, examinationSearchObject.TargetGroupId.ToString()),
                         clConnObj.GetSqlParam("@rDisplayRecord", SqlDbType.Int, examinationSearchObject.Test.ToString()),
                         clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, examinationSearchObject.CompanyId.ToString()),
                       clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, examinationSearchObject.DepartmentGroupId.ToString()  ),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, examinationSearchObject.LocationId.ToString()  ),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()  ),
                       clConnObj.GetSqlParam("@rFromValue", SqlDbType.Int,  examinationSearchObject.fromvalue!=string.Empty?examinationSearchObject.fromvalue:"1" ),
                          clConnObj.GetSqlParam("@rToValue", SqlDbType.Int,examinationSearchObject.tovalue!=string.Empty? examinationSearchObject.tovalue:examinationSearchObject.Test.ToString()  ),
                          clConnObj.GetSqlParam("@rPublishId", SqlDbType.VarChar, string.IsNullOrEmpty(examinationSearchObject.PublishVal) ? null : examinationSearchObject.PublishVal)

                   });
                // Materialises the rows into a list so the caller gets a concrete collection.
                ExaminationListObject = rowsaffected.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Empty when the query failed or matched nothing; the two cases are not told apart
            // here.
            return ExaminationListObject;
        }
        /// <summary>
        /// Calls the generate-all diagnosis procedure with the filter fields, the export flag and
        /// the FromValue and ToValue range.
        /// </summary>
        public async Task<DataSet> GetDiagnosis(ExaminationDiagnosis examinationDiagnosis)
        {
            DataSet ds = new DataSet();
            try
            {
                // Unlike GetDiagnosisUpdateList, the from and to dates are sent as NVarChar using
                // each value's own ToString rather than through Common.ConvertDateToString.
                ds = await clConnObj.getDataSetAsync("[sExamination].[pDiagnosisGenerateAll]", CommandType.StoredProcedure,
                    new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examinationDiagnosis.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, examinationDiagnosis.DepartmentId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId",SqlDbType.Int, examinationDiagnosis.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, examinationDiagnosis.Code ),
                        clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examinationDiagnosis.Name),
                       clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, examinationDiagnosis.DesignationId.ToString()),
                       clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, examinationDiagnosis.StatusId.ToString()),
                       clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, examinationDiagnosis.LocationId.ToString()),
                       clConnObj.GetSqlParam("@rFromDate",SqlDbType.NVarChar, examinationDiagnosis.FromDate.ToString() ),
                        clConnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar, examinationDiagnosis.ToDate.ToString() ),
                        clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examinationDiagnosis.EmployeeStoreLocationId.ToString() ),
                        clConnObj.GetSqlParam("@rIsExport", SqlDbType.Bit, examinationDiagnosis.IsExport.ToString()),
                         clConnObj.GetSqlParam("@rFromValue", SqlDbType.Int, examinationDiagnosis.FromValue.ToString() ),
                          clConnObj.GetSqlParam("@rToValue",SqlDbType.Int, examinationDiagnosis.ToValue.ToString()  ),
                         clConnObj.GetSqlParam("@rTargetGroupId",SqlDbType.Int, examinationDiagnosis.TargetGroupMasterSelectedValue.ToString() ),
                         clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, examinationDiagnosis.CompanyDropDownSelectedValue.ToString())
                    });
            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Lists health-index parameters that are missing for the given round, status, date range
        /// and store location.
        /// </summary>
        public async Task<DataSet> GetMissingParameterList(ExaminationDiagnosis examinationDiagnosis)
        {
            DataSet ds = new DataSet();
            try
            {
                // RoundNumber is what fills @rSetupId. An empty FromDate or ToDate becomes a null
                // parameter; otherwise the text is parsed with Convert.ToDateTime, so a value such
                // as "2x" throws a FormatException that is caught and logged below, and the method
                // returns an empty DataSet.
                ds = await clConnObj.getDataSetAsync("sExamination.PHelathIndexMissingParameter", CommandType.StoredProcedure,
                    new SqlParameter[] { clConnObj.GetSqlParam("@rSetupId", SqlDbType.BigInt, examinationDiagnosis.RoundNumber .ToString()),
                         clConnObj.GetSqlParam("@rstatusid",SqlDbType.Int, examinationDiagnosis.Status),
                         clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, examinationDiagnosis.FromDate != "" ? Common.ConvertDateToString(Convert.ToDateTime(examinationDiagnosis.FromDate)) : null),
                        clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, examinationDiagnosis.ToDate != "" ? Common.ConvertDateToString(Convert.ToDateTime(examinationDiagnosis.ToDate)) : null),
                        clConnObj.GetSqlParam("@rStorelocation", SqlDbType.Int, examinationDiagnosis.StoreLocationId.ToString())
                    });
            }

            catch (Exception ex)
            {
                // Parse and database failures both end here and produce the same empty result.
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Loads all diagnosis results for one examination for a popup. With no try/catch here, any
        /// exception from the connection layer reaches the caller.
        /// </summary>
        public async Task<DataSet> ExaminationCounselingGetById(long ExaminationId)
        {
            // The two text box id parameters are always sent as empty strings, so only the
            // examination id varies between calls.
            return await clConnObj.getDataSetAsync("[sExamination].[pDiagnosisAllResultGetPopup]"
                   , CommandType.StoredProcedure, new SqlParameter[] {
                       clConnObj.GetSqlParam("@rExaminationId  ", SqlDbType.Int,ExaminationId.ToString() ),
                       clConnObj.GetSqlParam("@rDiagnosisTextBoxId", SqlDbType.VarChar,"" ),
                       clConnObj.GetSqlParam("@rRecommendationTextBoxId", SqlDbType.VarChar,"" )
                });
        }
    }
}
