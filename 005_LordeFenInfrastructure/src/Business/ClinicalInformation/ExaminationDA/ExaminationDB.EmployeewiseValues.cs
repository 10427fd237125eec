/*
 * Runs a family of employee-wise examination report stored procedures and also loads a list of
 * general template parameters. Each report method reads the same filter fields from an Examination
 * object, such as store location, round, organisation structure, demographics, age range, date
 * range and employee code, and sends them as SqlParameters through the shared clConnObj helper.
 * The report methods differ in five ways: which procedure they call, any extra id they send, how
 * they format dates, which dataset call they use, and whether they pass an extra numeric argument.
 * Every method catches its own exceptions, logs them through Serilog and returns an empty result
 * instead of throwing. No method depends on another, so they can be called in any order.
 */
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class ExaminationDB
    {

        //For get the employeewise Test Result
        public async Task<DataSet> GetEmployeewiseTestValue(Examination ExaminationObject)
        {
            // This starts as an empty DataSet with no tables. If anything inside the try throws,
            // this same empty instance is returned, so an empty set can mean either a failure or a
            // query that matched nothing.
            DataSet DataSetObject = new DataSet();
            // This is the test-result report procedure. It is the only one in this class run
            // through getLongDataSetAsync, which also receives the extra argument 300 that the
            // other report calls do not pass.
            string sqlstr = "sExamination.pRptEmployeewiseTestValue";
            // The try also covers building the parameter array. An exception from
            // Convert.ToDateTime on the date fields is therefore logged and becomes an empty
            // result rather than reaching the caller.
            try
            {
                // The from and to dates are converted first. A null or MinValue Fromdate or Todate
                // is sent as null. Any other value is sent as its date part only, in yyyy-MM-dd
                // form, so a time of 14:30 is dropped and only the day reaches the procedure.
                // @rTestId is declared BigInt while the other ids are Int, and every numeric id
                // travels as its ToString() text.
                DataSetObject = await clConnObj.getLongDataSetAsync(sqlstr, CommandType.StoredProcedure, 300, new SqlParameter[] {
               clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, ExaminationObject.StoreLocationId.ToString()),
               clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.Int, ExaminationObject.TypeId.ToString()),
               clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, ExaminationObject.SetupId.ToString()),
               clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, ExaminationObject.FunctionId.ToString()),
               clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, ExaminationObject.DepartmentGroupId.ToString()),
               clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, ExaminationObject.DepartmentId.ToString()),
               clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, ExaminationObject.GradeId.ToString()),
               clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, ExaminationObject.DesignationId.ToString()),
               clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, ExaminationObject.JobTitleId.ToString()),
               clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, ExaminationObject.EmployeeTypeId.ToString()),
               clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, ExaminationObject.CompanyId.ToString()),
               clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, ExaminationObject.ContractorId.ToString()),
               clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, ExaminationObject.GenderId.ToString()),
               clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, ExaminationObject.StatusId.ToString()),
               clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.Int, ExaminationObject.AgeFrom.ToString()),
               clConnObj.GetSqlParam("@rAgeTo", SqlDbType.Int, ExaminationObject.AgeTo.ToString()),
               clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime,(Convert.ToDateTime(ExaminationObject.Fromdate) == DateTime.MinValue ? null : Convert.ToDateTime(ExaminationObject.Fromdate).ToString("yyyy-MM-dd"))),
               clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime,(Convert.ToDateTime(ExaminationObject.Todate) == DateTime.MinValue ? null : Convert.ToDateTime(ExaminationObject.Todate).ToString("yyyy-MM-dd"))),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ExaminationObject.OrgId.ToString()),
               clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, ExaminationObject.EmployeeCode),
               clConnObj.GetSqlParam("@rTestId", SqlDbType.BigInt, ExaminationObject.TestId.ToString()),
                 clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, ExaminationObject.LocationId.ToString()),
                  clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, ExaminationObject.EmployeeTypeGroupId.ToString()),
                  clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, ExaminationObject.EmployeeSubTypeId.ToString()),
                  clConnObj.GetSqlParam("@rEmployeeGroupId", SqlDbType.Int, ExaminationObject.EmployeeGroupId.ToString()),
                  clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, ExaminationObject.SectorId.ToString()),
                  clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, ExaminationObject.VerticalId.ToString()),
                  clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, ExaminationObject.CompanyGroupId.ToString()),
                  clConnObj.GetSqlParam("@rMedicalAgencyId", SqlDbType.Int, ExaminationObject.MedicalAgencyId.ToString()),
            clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, ExaminationObject.TargetGroupId.ToString()),
        });

            }
            catch (Exception ex)
            {
                // Only the exception and its message are logged. Nothing is rethrown, so control
                // falls through to the return with whatever DataSetObject holds at that point.
                Serilog.Log.Error(ex, ex.Message);
            }
            // This returns the procedure's result sets, or the empty DataSet created at the start
            // when the call failed.
            return DataSetObject;
        }
        public async Task<DataSet> GetEmployeewiseAllTestValue(Examination ExaminationObject)
        {
            // This empty set is what the caller gets if the parameter building or the procedure
            // call throws.
            DataSet DataSetObject = new DataSet();
            // Unlike the test-result report, this name is written with bracketed schema and
            // procedure parts. Either form names a schema-qualified procedure.
            string sqlstr = "[sExamination].[pRptEmployeewiseAllTestValue]";
            // Any exception raised while building parameters or running the procedure is caught
            // below.
            try
            {
                // This calls getDataSetAsync without the 300 argument used by
                // GetEmployeewiseTestValue. Because the dates are passed as raw ToString() text,
                // an unset date is not converted to null here the way it is in the test-result and
                // general-template reports.
                DataSetObject = await clConnObj.getDataSetAsync(sqlstr, CommandType.StoredProcedure, new SqlParameter[] {
               clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, ExaminationObject.StoreLocationId.ToString()),
               clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.Int, ExaminationObject.TypeId.ToString()),
               clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, ExaminationObject.SetupId.ToString()),
               clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, ExaminationObject.FunctionId.ToString()),
               clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, ExaminationObject.DepartmentGroupId.ToString()),
               clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, ExaminationObject.DepartmentId.ToString()),
               clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, ExaminationObject.GradeId.ToString()),
               clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, ExaminationObject.DesignationId.ToString()),
               clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, ExaminationObject.JobTitleId.ToString()),
               clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, ExaminationObject.EmployeeTypeId.ToString()),
               clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, ExaminationObject.CompanyId.ToString()),
               clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, ExaminationObject.ContractorId.ToString()),
               clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, ExaminationObject.GenderId.ToString()),
               clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, ExaminationObject.StatusId.ToString()),
               clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.Int, ExaminationObject.AgeFrom.ToString()),
               clConnObj.GetSqlParam("@rAgeTo", SqlDbType.Int, ExaminationObject.AgeTo.ToString()),
               clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, ExaminationObject.Fromdate.ToString()),
               clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, ExaminationObject.Todate.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ExaminationObject.OrgId.ToString()),
               clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, ExaminationObject.EmployeeCode),
                 clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, ExaminationObject.LocationId.ToString()),
                  clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, ExaminationObject.EmployeeTypeGroupId.ToString()),
                  clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, ExaminationObject.EmployeeSubTypeId.ToString()),
                  clConnObj.GetSqlParam("@rEmployeeGroupId", SqlDbType.Int, ExaminationObject.EmployeeGroupId.ToString()),
                  clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, ExaminationObject.SectorId.ToString()),
                  clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, ExaminationObject.VerticalId.ToString()),
                  clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, ExaminationObject.CompanyGroupId.ToString()),
                  clConnObj.GetSqlParam("@rMedicalAgencyId", SqlDbType.Int, ExaminationObject.MedicalAgencyId.ToString()),
            clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, ExaminationObject.TargetGroupId.ToString()),
        });

            }
            catch (Exception ex)
            {
                // As in the other reports, the error is logged and swallowed, so callers never see
                // an exception from this method.
                Serilog.Log.Error(ex, ex.Message);
            }
            // This is either the procedure's result or the empty DataSet from the start of the
            // method.
            return DataSetObject;
        }

        //For get the employeewise General Template Value
        public async Task<DataSet> GetEmployeewiseGeneralTemplateValue(Examination ExaminationObject)
        {
            // This is the empty fallback returned when the try block fails.
            DataSet DataSetObject = new DataSet();
            // The general-template report runs pRptEmployeewiseClinicalValue; this procedure name
            // is what actually executes.
            string sqlstr = "[sExamination].[pRptEmployeewiseClinicalValue]";
            // The date conversions inside this try can throw, and any such failure ends in the
            // catch with an empty result.
            try
            {
                // The filter list and date handling match GetEmployeewiseTestValue: a null or
                // MinValue date is sent as null, and any other date as yyyy-MM-dd.
                // ExaminationObject.TestId is sent as @rGeneralTemplateId (BigInt) instead of
                // @rTestId, so callers place the template id in TestId for this report.
                DataSetObject = await clConnObj.getDataSetAsync(sqlstr, CommandType.StoredProcedure, new SqlParameter[] {
               clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, ExaminationObject.StoreLocationId.ToString()),
               clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.Int, ExaminationObject.TypeId.ToString()),
               clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, ExaminationObject.SetupId.ToString()),
               clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, ExaminationObject.FunctionId.ToString()),
               clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, ExaminationObject.DepartmentGroupId.ToString()),
               clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, ExaminationObject.DepartmentId.ToString()),
               clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, ExaminationObject.GradeId.ToString()),
               clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, ExaminationObject.DesignationId.ToString()),
               clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, ExaminationObject.JobTitleId.ToString()),
               clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, ExaminationObject.EmployeeTypeId.ToString()),
               clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, ExaminationObject.CompanyId.ToString()),
               clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, ExaminationObject.ContractorId.ToString()),
               clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, ExaminationObject.GenderId.ToString()),
               clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, ExaminationObject.StatusId.ToString()),
               clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.Int, ExaminationObject.AgeFrom.ToString()),
               clConnObj.GetSqlParam("@rAgeTo", SqlDbType.Int, ExaminationObject.AgeTo.ToString()),
               clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime,(Convert.ToDateTime(ExaminationObject.Fromdate) == DateTime.MinValue ? null : Convert.ToDateTime(ExaminationObject.Fromdate).ToString("yyyy-MM-dd"))),
               clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime,(Convert.ToDateTime(ExaminationObject.Todate) == DateTime.MinValue ? null : Convert.ToDateTime(ExaminationObject.Todate).ToString("yyyy-MM-dd"))),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ExaminationObject.OrgId.ToString()),
               clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, ExaminationObject.EmployeeCode),
               clConnObj.GetSqlParam("@rGeneralTemplateId", SqlDbType.BigInt, ExaminationObject.TestId.ToString()),
                 clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, ExaminationObject.LocationId.ToString()),
                  clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, ExaminationObject.EmployeeTypeGroupId.ToString()),
                  clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, ExaminationObject.EmployeeSubTypeId.ToString()),
                  clConnObj.GetSqlParam("@rEmployeeGroupId", SqlDbType.Int, ExaminationObject.EmployeeGroupId.ToString()),
                  clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, ExaminationObject.SectorId.ToString()),
                  clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, ExaminationObject.VerticalId.ToString()),
                  clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, ExaminationObject.CompanyGroupId.ToString()),
                  clConnObj.GetSqlParam("@rMedicalAgencyId", SqlDbType.Int, ExaminationObject.MedicalAgencyId.ToString()),
            clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, ExaminationObject.TargetGroupId.ToString()),
        });

            }
            catch (Exception ex)
            {
                // The failure is logged and swallowed, so the caller cannot tell an error from an
                // empty report by the return value alone.
                Serilog.Log.Error(ex, ex.Message);
            }
            // This returns the procedure's result sets or the initial empty DataSet.
            return DataSetObject;
        }
        /// <summary>
        /// The vital-value report sends the same parameter set as GetEmployeewiseAllTestValue,
        /// including raw ToString() dates and no test or template id, to
        /// pRptEmployeewiseVitalValue.
        /// </summary>
        public async Task<DataSet> GetEmployeewiseVitalValue(Examination ExaminationObject)
        {
            // This is the empty result handed back when the call below fails.
            DataSet DataSetObject = new DataSet();
            // This is the vital-value procedure in the sExamination schema.
            string sqlstr = "[sExamination].[pRptEmployeewiseVitalValue]";
            // Parameter building and execution both sit inside this try.
            try
            {
                // This is a plain getDataSetAsync call with no extra argument. Every id is
                // converted with ToString(), and EmployeeCode is passed through unconverted as
                // NVarChar.
                DataSetObject = await clConnObj.getDataSetAsync(sqlstr, CommandType.StoredProcedure, new SqlParameter[] {
               clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, ExaminationObject.StoreLocationId.ToString()),
               clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.Int, ExaminationObject.TypeId.ToString()),
               clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, ExaminationObject.SetupId.ToString()),
               clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, ExaminationObject.FunctionId.ToString()),
               clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, ExaminationObject.DepartmentGroupId.ToString()),
               clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, ExaminationObject.DepartmentId.ToString()),
               clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, ExaminationObject.GradeId.ToString()),
               clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, ExaminationObject.DesignationId.ToString()),
               clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, ExaminationObject.JobTitleId.ToString()),
               clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, ExaminationObject.EmployeeTypeId.ToString()),
               clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, ExaminationObject.CompanyId.ToString()),
               clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, ExaminationObject.ContractorId.ToString()),
               clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, ExaminationObject.GenderId.ToString()),
               clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, ExaminationObject.StatusId.ToString()),
               clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.Int, ExaminationObject.AgeFrom.ToString()),
               clConnObj.GetSqlParam("@rAgeTo", SqlDbType.Int, ExaminationObject.AgeTo.ToString()),
               clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, ExaminationObject.Fromdate.ToString()),
               clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, ExaminationObject.Todate.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ExaminationObject.OrgId.ToString()),
               clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, ExaminationObject.EmployeeCode),
                 clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, ExaminationObject.LocationId.ToString()),
                  clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, ExaminationObject.EmployeeTypeGroupId.ToString()),
                  clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, ExaminationObject.EmployeeSubTypeId.ToString()),
                  clConnObj.GetSqlParam("@rEmployeeGroupId", SqlDbType.Int, ExaminationObject.EmployeeGroupId.ToString()),
                  clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, ExaminationObject.SectorId.ToString()),
                  clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, ExaminationObject.VerticalId.ToString()),
                  clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, ExaminationObject.CompanyGroupId.ToString()),
                  clConnObj.GetSqlParam("@rMedicalAgencyId", SqlDbType.Int, ExaminationObject.MedicalAgencyId.ToString()),
            clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, ExaminationObject.TargetGroupId.ToString()),
        });

            }
            catch (Exception ex)
            {
                // The error is logged via Serilog and not rethrown.
                Serilog.Log.Error(ex, ex.Message);
            }
            // This is the vital-value result sets, or an empty DataSet on failure.
            return DataSetObject;
        }

        //For get the employeewise Personal Detail
        public async Task<DataSet> GetEmployeewisePesonalDetail(Examination ExaminationObject)
        {
            // This is the empty fallback result for a failed personal-detail query.
            DataSet DataSetObject = new DataSet();
            // This is the personal-detail procedure; the method name spells it "Pesonal", and
            // callers must use that spelling.
            string sqlstr = "[sExamination].[pRptEmployeewisePersonalDetail]";
            // Both the date conversion through Common.ConvertDateToString and the procedure call
            // happen inside this try.
            try
            {
                // This is the only report that reads FromDate and ToDate (capital D) rather than
                // Fromdate and Todate. It turns them into text with
                // LordeFen.Core.Common.Common.ConvertDateToString instead of ToString() or the
                // yyyy-MM-dd conversion. All other filters match the vital and all-test reports.
                DataSetObject = await clConnObj.getDataSetAsync(sqlstr, CommandType.StoredProcedure, new SqlParameter[] {
               clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, ExaminationObject.StoreLocationId.ToString()),
               clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.Int, ExaminationObject.TypeId.ToString()),
               clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, ExaminationObject.SetupId.ToString()),
               clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, ExaminationObject.FunctionId.ToString()),
               clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, ExaminationObject.DepartmentGroupId.ToString()),
               clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, ExaminationObject.DepartmentId.ToString()),
               clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, ExaminationObject.GradeId.ToString()),
               clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, ExaminationObject.DesignationId.ToString()),
               clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, ExaminationObject.JobTitleId.ToString()),
               clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, ExaminationObject.EmployeeTypeId.ToString()),
               clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, ExaminationObject.CompanyId.ToString()),
               clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, ExaminationObject.ContractorId.ToString()),
               clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, ExaminationObject.GenderId.ToString()),
               clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, ExaminationObject.StatusId.ToString()),
               clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.Int, ExaminationObject.AgeFrom.ToString()),
               clConnObj.GetSqlParam("@rAgeTo", SqlDbType.Int, ExaminationObject.AgeTo.ToString()),
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(ExaminationObject.FromDate)),
                clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(ExaminationObject.ToDate)),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ExaminationObject.OrgId.ToString()),
               clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, ExaminationObject.EmployeeCode),
                 clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, ExaminationObject.LocationId.ToString()),
                  clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, ExaminationObject.EmployeeTypeGroupId.ToString()),
                  clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, ExaminationObject.EmployeeSubTypeId.ToString()),
                  clConnObj.GetSqlParam("@rEmployeeGroupId", SqlDbType.Int, ExaminationObject.EmployeeGroupId.ToString()),
                  clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, ExaminationObject.SectorId.ToString()),
                  clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, ExaminationObject.VerticalId.ToString()),
                  clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, ExaminationObject.CompanyGroupId.ToString()),
                  clConnObj.GetSqlParam("@rMedicalAgencyId", SqlDbType.Int, ExaminationObject.MedicalAgencyId.ToString()),
            clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, ExaminationObject.TargetGroupId.ToString()),
        });

            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed; the method still returns normally.
                Serilog.Log.Error(ex, ex.Message);
            }
            // This returns the personal-detail result sets or the empty DataSet created at the
            // start.
            return DataSetObject;
        }

        public async Task<DataSet> GetEmployeewiseAudiometryDetail(Examination ExaminationObject)
        {
            // The caller receives this empty DataSet if the audiometry query throws.
            DataSet DataSetObject = new DataSet();
            // This procedure follows a different naming pattern from the pRpt report procedures in
            // the same schema, so search for it by this exact name.
            string sqlstr = "[sExamination].[pEmployeeWiseAudiometryTestValueGet]";
            // The try wraps both parameter construction and execution.
            try
            {
                // The parameter list is the vital-report set plus @rRoundGroupId inserted before
                // @rRoundId. A change to the shared filters has to be repeated here and in each
                // other report method, because every method builds its own array.
                DataSetObject = await clConnObj.getDataSetAsync(sqlstr, CommandType.StoredProcedure, new SqlParameter[] {
               clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, ExaminationObject.StoreLocationId.ToString()),
               clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.Int, ExaminationObject.TypeId.ToString()),
               clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, ExaminationObject.SetupGroupId.ToString()),
               clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, ExaminationObject.SetupId.ToString()),
               clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, ExaminationObject.FunctionId.ToString()),
               clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, ExaminationObject.DepartmentGroupId.ToString()),
               clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, ExaminationObject.DepartmentId.ToString()),
               clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, ExaminationObject.GradeId.ToString()),
               clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, ExaminationObject.DesignationId.ToString()),
               clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, ExaminationObject.JobTitleId.ToString()),
               clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, ExaminationObject.EmployeeTypeId.ToString()),
               clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, ExaminationObject.CompanyId.ToString()),
               clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, ExaminationObject.ContractorId.ToString()),
               clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, ExaminationObject.GenderId.ToString()),
               clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, ExaminationObject.StatusId.ToString()),
               clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.Int, ExaminationObject.AgeFrom.ToString()),
               clConnObj.GetSqlParam("@rAgeTo", SqlDbType.Int, ExaminationObject.AgeTo.ToString()),
               clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, ExaminationObject.Fromdate.ToString()),
               clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, ExaminationObject.Todate.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ExaminationObject.OrgId.ToString()),
               clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, ExaminationObject.EmployeeCode),
                 clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, ExaminationObject.LocationId.ToString()),
                  clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, ExaminationObject.EmployeeTypeGroupId.ToString()),
                  clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, ExaminationObject.EmployeeSubTypeId.ToString()),
                  clConnObj.GetSqlParam("@rEmployeeGroupId", SqlDbType.Int, ExaminationObject.EmployeeGroupId.ToString()),
                  clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, ExaminationObject.SectorId.ToString()),
                  clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, ExaminationObject.VerticalId.ToString()),
                  clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, ExaminationObject.CompanyGroupId.ToString()),
                  clConnObj.GetSqlParam("@rMedicalAgencyId", SqlDbType.Int, ExaminationObject.MedicalAgencyId.ToString()),
            clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, ExaminationObject.TargetGroupId.ToString()),
        });

            }
            catch (Exception ex)
            {
                // This logs the failure and continues to the return without rethrowing.
                Serilog.Log.Error(ex, ex.Message);
            }
            // This is the audiometry result sets, or an empty DataSet after an error.
            return DataSetObject;
        }

        /// <summary>
        /// This returns a typed list instead of a DataSet. It runs pStaticGeneralParameterGet in
        /// the sOrderEntry schema with no SQL parameters and reads each row as a
        /// GeneralTemplateParameter. It takes no Examination filter, so the result does not vary
        /// with report criteria.
        /// </summary>
        public async Task<List<GeneralTemplateParameter>> ExportToExcelGeneralTemplate()
        {

            GeneralTemplateParameter OrderObject = new GeneralTemplateParameter();
            // This starts as an empty list, so a failure yields zero items rather than null or an
            // exception.
            List<GeneralTemplateParameter> objList = new List<GeneralTemplateParameter>();
            // This procedure belongs to the sOrderEntry schema, unlike the sExamination report
            // procedures above.
            string sqlstr = "[sOrderEntry].[pStaticGeneralParameterGet]";

            // The mapper setup and the query both run inside this try, so a failure in either
            // leaves objList empty.
            try
            {
                // These attributes are the only input that configures this call, since the
                // procedure itself gets no parameters.
                Dictionary<string, string> attributes = new Dictionary<string, string>();
                // This is a single entry whose key is "parameter" and whose value is
                // "GeneralTemplate".
                attributes.Add("parameter", "GeneralTemplate");
                // customMapper is called for GeneralTemplateParameter with these attributes before
                // ExecuteSQLAsync runs. Keep this call ahead of the query when changing the
                // method.
                clConnObj.customMapper<GeneralTemplateParameter>(attributes);
                // The awaited sequence is copied into a List with ToList(); a result with no rows
                // gives an empty list.
                objList = (await clConnObj.ExecuteSQLAsync<GeneralTemplateParameter>(sqlstr, CommandType.StoredProcedure)).ToList();

            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, leaving objList as the empty list created
                // earlier.
                Serilog.Log.Error(ex, ex.Message);
            }
            // This returns the mapped parameters, or an empty list when the query or mapping
            // failed.
            return objList;
        }
    }
}
