/*
 * Reads examination lookups, search results and export data by calling stored procedures in the
 * sExamination schema through clConnObj. Each method builds a SqlParameter array with
 * clConnObj.GetSqlParam, passing every value as text together with its SqlDbType. It then awaits
 * one of three calls: getDataSetAsync, getLongDataSetAsync (which also takes a third numeric
 * argument, either a literal or appSetting.Value.LongCommandTimeOut) or ExecuteSQLScalarAsync.
 * Exceptions raised while building parameters or running the call are caught, logged through
 * Serilog's static Log and not passed on, so the caller gets the starting value: an empty DataSet,
 * or 0 for ValidateTest. The methods share only clConnObj and appSetting, and none depends on
 * another having run first.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.ClinicalInformationBE;
using Serilog;
using LordeFen.Core.Common;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using System.Net.NetworkInformation;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class ExaminationDB
    {

        #region A4C
        /// <summary>
        /// Returns what pBindGeneralTemplateList gives for one organisation. OrgId is sent as its
        /// decimal text, for example 7 becomes "7", with SqlDbType.Int as the declared type.
        /// </summary>
        public async Task<DataSet> BindGeneralTemplateListDs(int OrgId)
        {
            // Starts as an empty DataSet so that a failed call still returns a non-null object;
            // callers see zero tables rather than null when the database call fails.
            DataSet ds = new DataSet();
            string strSql = "[sExamination].[pBindGeneralTemplateList]";
            try
            {
                // Only @rOrgId is bound; no location, type or user filter is passed to this
                // procedure.
                ds = await clConnObj.getDataSetAsync(strSql, CommandType.StoredProcedure,
                        new SqlParameter[]{
                                                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,OrgId.ToString())
                        }
                );
            }
            catch (Exception ex)
            {
                // The exception is logged with its own message and then swallowed, so execution
                // falls through to return the empty DataSet created above.
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Same shape as BindGeneralTemplateListDs, with only the procedure name changed to
        /// pBindGeneralTemplateRange; both take the same single OrgId filter.
        /// </summary>
        public async Task<DataSet> BindGeneralTemplateRangeDs(int OrgId)
        {
            // Empty fallback, returned unchanged if anything in the try block throws.
            DataSet ds = new DataSet();
            string strSql = "[sExamination].[pBindGeneralTemplateRange]";
            try
            {
                ds = await clConnObj.getDataSetAsync(strSql, CommandType.StoredProcedure,
                        new SqlParameter[]{
                                                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,OrgId.ToString())
                        }
                );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Although the method name speaks of examination parameters, the procedure it calls is
        /// pBindTestParameterDetailRange; as in the two methods above, OrgId is the only filter.
        /// </summary>
        public async Task<DataSet> GetExaminationParameterDetailRange(int OrgId)
        {
            DataSet ds = new DataSet();
            string strSql = "[sExamination].[pBindTestParameterDetailRange]";
            try
            {
                ds = await clConnObj.getDataSetAsync(strSql, CommandType.StoredProcedure,
                        new SqlParameter[]{
                                                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,OrgId.ToString())
                        }
                );
            }
            catch (Exception ex)
            {
                // Failure leaves ds as the empty DataSet created above.
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Calls pGetNatures with an empty parameter array, so no organisation, location or user
        /// value is sent and every caller passes the same inputs.
        /// </summary>
        public async Task<DataSet> GetNatures()
        {
            DataSet ds = new DataSet();
            string strSql = "[sExamination].[pGetNatures]";
            try
            {
                ds = await clConnObj.getDataSetAsync(strSql, CommandType.StoredProcedure,
                       new SqlParameter[] { }
                );
            }
            catch (Exception ex)
            {
                // Logged and swallowed; the caller receives an empty DataSet with no tables.
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Asks pValidateTestByName for a single scalar for ParameterName within OrgId and returns
        /// it as an int.
        /// </summary>
        public async Task<int> ValidateTest(string ParameterName, int OrgId)
        {
            // Stays 0 unless the scalar call and its conversion both succeed, so 0 is also what
            // the caller sees after a database error.
            int Flag = 0;
            string strSql = "[sExamination].[pValidateTestByName]";
            try
            {
                // Convert.ToInt32 turns a null scalar into 0, turns a numeric scalar of 1 into 1,
                // and throws on DBNull or non-numeric text; that throw is caught below and Flag
                // keeps its 0. @rParameterName is typed NVarChar, so ParameterName goes out as-is
                // without ToString.
                Flag = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(strSql, CommandType.StoredProcedure,
                        new SqlParameter[]{
                                                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,OrgId.ToString()),
                                                clConnObj.GetSqlParam("@rParameterName",SqlDbType.NVarChar,ParameterName)
                        }
                ));
            }
            catch (Exception ex)
            {
                // Any failure, including a conversion failure on the scalar, ends here and the
                // method returns 0.
                Log.Error(ex, ex.Message);
            }
            return Flag;
        }

        /// <summary>
        /// Despite the method name, the procedure called is pGetAudiometryRemarks; no parameters
        /// are sent.
        /// </summary>
        public async Task<DataSet> GetExaminationRemarks()
        {
            DataSet ds = new DataSet();
            string strSql = "[sExamination].[pGetAudiometryRemarks]";
            try
            {
                ds = await clConnObj.getDataSetAsync(strSql, CommandType.StoredProcedure,
                       new SqlParameter[] { }
                );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Calls pGetAudiometryResults with no parameters; GetPulmonaryResults below differs only
        /// in the procedure name.
        /// </summary>
        public async Task<DataSet> GetAudiometryResults()
        {
            DataSet ds = new DataSet();
            string strSql = "[sExamination].[pGetAudiometryResults]";
            try
            {
                ds = await clConnObj.getDataSetAsync(strSql, CommandType.StoredProcedure,
                       new SqlParameter[] { }
                );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Same pattern as GetAudiometryResults, calling pGetPulmonaryResults with an empty
        /// parameter array.
        /// </summary>
        public async Task<DataSet> GetPulmonaryResults()
        {
            DataSet ds = new DataSet();
            string strSql = "[sExamination].[pGetPulmonaryResults]";
            try
            {
                ds = await clConnObj.getDataSetAsync(strSql, CommandType.StoredProcedure,
                       new SqlParameter[] { }
                );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Reads pGetLastHabits for one employee id. empid is a long and is declared BigInt, so ids
        /// above the Int range of 2,147,483,647 are still passed through intact.
        /// </summary>
        public async Task<DataSet> getLastHabits(long empid)
        {
            DataSet ds = new DataSet();
            string strSql = "[sExamination].[pGetLastHabits]";
            try
            {
                // The only parameter is @rempid; unlike most methods here, no organisation id
                // accompanies it.
                ds = await clConnObj.getDataSetAsync(strSql, CommandType.StoredProcedure,
                    new SqlParameter[]{
                        clConnObj.GetSqlParam("@rempid",SqlDbType.BigInt,empid.ToString())
                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Loads dropdown data for one organisation, store location and location in a single call.
        /// MainTypeId defaults to 0 when a caller omits it, and that 0 is sent as the text "0" like
        /// any other value rather than being left out.
        /// </summary>
        public async Task<DataSet> GetAllDropDowns(int OrgId, int StoreLocationId, int LocationId, int MainTypeId = 0)
        {
            DataSet ds = new DataSet();

            string strSql = "[sExamination].[pGetAllDropDowns]";
            try
            {
                // Uses getLongDataSetAsync with the literal 240 as its third argument, not the
                // configured LongCommandTimeOut used by SearchAllExaminationDatasList and the
                // export methods, so changing that setting does not affect this call.
                ds = await clConnObj.getLongDataSetAsync(strSql, CommandType.StoredProcedure, 240,
                          new SqlParameter[]{
                                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,OrgId.ToString()),
                                 clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,StoreLocationId.ToString()),
                                 clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,LocationId.ToString()),
                                 clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int,MainTypeId.ToString())
                          });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        public async Task<DataSet> BindCompanyGroup(int VerticalId, int OrgId)
        {
            DataSet ds = new DataSet();

            string strSql = "[sExamination].[pGetBindCompanyGroupDropDowns]";
            try
            {
                // The trailing comma after the last GetSqlParam is allowed in a C# array
                // initializer and adds no extra element, so the array holds exactly two
                // parameters.
                ds = await clConnObj.getDataSetAsync(strSql, CommandType.StoredProcedure,
                          new SqlParameter[]{
                                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,OrgId.ToString()),
                                 clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int,VerticalId.ToString()),
                          });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Lists companies for CompanyGroupId within OrgId through pGetBindCompanyDropDowns,
        /// following the same two-parameter pattern as BindCompanyGroup with a different filter and
        /// procedure.
        /// </summary>
        public async Task<DataSet> BindCompany(int CompanyGroupId, int OrgId)
        {
            DataSet ds = new DataSet();

            string strSql = "[sExamination].[pGetBindCompanyDropDowns]";
            try
            {
                // As in BindCompanyGroup, @rOrgId comes first in the array even though OrgId is
                // the second argument.
                ds = await clConnObj.getDataSetAsync(strSql, CommandType.StoredProcedure,
                          new SqlParameter[]{
                                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,OrgId.ToString()),
                                 clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int,CompanyGroupId.ToString()),
                          });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Filters pGetBindDepartmentsDropDowns by DepartmentGroupId and OrgId. A 0 or unknown id
        /// is passed through unchanged; what it returns is left to the procedure.
        /// </summary>
        public async Task<DataSet> BindDepartments(int DepartmentGroupId, int OrgId)
        {
            DataSet ds = new DataSet();

            string strSql = "[sExamination].[pGetBindDepartmentsDropDowns]";
            try
            {
                ds = await clConnObj.getDataSetAsync(strSql, CommandType.StoredProcedure,
                          new SqlParameter[]{
                                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,OrgId.ToString()),
                                 clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int,DepartmentGroupId.ToString()),
                          });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Runs the paged examination search. Every filter on SearchExamination is bound on every
        /// call, 30 parameters in all, and none is skipped when it is 0 or empty. Integer ids
        /// become their decimal text, while EmpCode and EmpFirstName are passed without ToString,
        /// so a null value reaches GetSqlParam as null.
        /// </summary>
        public async Task<DataSet> SearchAllExaminationDatas(Examination SearchExamination)
        {
            DataSet ds = new DataSet();
            string strSql = "[sExamination].[pGetSearchAllExaminationDatas]";

            try
            {
                // Uses getDataSetAsync with no third argument, unlike the ALL and List variants.
                // Note the mapping: @rStoreLocationId takes LocationId and @rLocationId takes
                // LocationsId. FromDate and ToDate go out as NVarChar text from the parameterless
                // ToString, not the fixed yyyy/MM/dd format GetExaminationAllData uses.
                // @rTargetGroupId is sent here only, not by the two variants below.
                ds = await clConnObj.getDataSetAsync(strSql, CommandType.StoredProcedure,
                          new SqlParameter[]{

                                 clConnObj.GetSqlParam("@rPageIndex",SqlDbType.Int,SearchExamination.PageIndex.ToString()),
                                 clConnObj.GetSqlParam("@rMainTypeId",SqlDbType.Int,SearchExamination.MainTypeId.ToString()),
                                 clConnObj.GetSqlParam("@rRoundGroupId",SqlDbType.Int,SearchExamination.RoundGroupId.ToString()),
                                 clConnObj.GetSqlParam("@rRoundId",SqlDbType.Int,SearchExamination.RoundId.ToString()),
                                 clConnObj.GetSqlParam("@rSectorId",SqlDbType.Int,SearchExamination.SectorId.ToString()),
                                 clConnObj.GetSqlParam("@rVerticalId",SqlDbType.Int,SearchExamination.VerticalId.ToString()),
                                 clConnObj.GetSqlParam("@rCompanyGroupId",SqlDbType.Int,SearchExamination.CompanyGroupId.ToString()),
                                 clConnObj.GetSqlParam("@rCompanyId",SqlDbType.Int,SearchExamination.CompanyId.ToString()),
                                 clConnObj.GetSqlParam("@rDepartmentGroupId",SqlDbType.Int,SearchExamination.DepartmentGroupId.ToString()),
                                 clConnObj.GetSqlParam("@rDepartmentId",SqlDbType.Int,SearchExamination.DepartmentId.ToString()),
                                 clConnObj.GetSqlParam("@rDesignationId",SqlDbType.Int,SearchExamination.DesignationId.ToString()),
                                 clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SearchExamination.OrgId.ToString()),
                                 clConnObj.GetSqlParam("@rEmpCode",SqlDbType.NVarChar,SearchExamination.EmpCode),
                                 clConnObj.GetSqlParam("@rEmpFirstName",SqlDbType.NVarChar,SearchExamination.EmpFirstName),
                                 clConnObj.GetSqlParam("@rFromDate",SqlDbType.NVarChar,SearchExamination.FromDate.ToString()),
                                 clConnObj.GetSqlParam("@rToDate",SqlDbType.NVarChar,SearchExamination.ToDate.ToString()),
                                 clConnObj.GetSqlParam("@rFunctionId",SqlDbType.Int,SearchExamination.FunctionId.ToString()),
                                 clConnObj.GetSqlParam("@rGradeId",SqlDbType.Int,SearchExamination.GradeId.ToString()),
                                 clConnObj.GetSqlParam("@rGenderId",SqlDbType.Int,SearchExamination.GenderId.ToString()),
                                 clConnObj.GetSqlParam("@rMedicalId",SqlDbType.Int,SearchExamination.MedicalId.ToString()),
                                 clConnObj.GetSqlParam("@rStatusId",SqlDbType.Int,SearchExamination.StatusId.ToString()),
                                 clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,SearchExamination.LocationId.ToString()),
                                 clConnObj.GetSqlParam("@rEmpTypeGroupId",SqlDbType.Int,SearchExamination.EmpTypeGroupId.ToString()),
                                 clConnObj.GetSqlParam("@rEmpTypeId",SqlDbType.Int,SearchExamination.EmpTypeId.ToString()),
                                 clConnObj.GetSqlParam("@rEmpSubTypeId",SqlDbType.Int,SearchExamination.EmpSubTypeId.ToString()),
                                 clConnObj.GetSqlParam("@rLocationMainGroup",SqlDbType.Int,SearchExamination.LocationMaingroup.ToString()),
                                 clConnObj.GetSqlParam("@rLocationSubGroup",SqlDbType.Int,SearchExamination.LocationSubgroup.ToString()),
                                 clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,SearchExamination.LocationsId.ToString()),
                                 clConnObj.GetSqlParam("@rTargetGroupId",SqlDbType.Int,SearchExamination.TargetGroupId.ToString()),
                                 clConnObj.GetSqlParam("@rContractorId",SqlDbType.Int,SearchExamination.ContractorId.ToString())
                                 
                          });
            }
            catch (Exception ex)
            {
                // Reached also when SearchExamination itself is null, because the first property
                // read happens inside the try block; the caller then gets an empty DataSet.
                Log.Error(ex, ex.Message);
            }
            return ds;
        }


        public async Task<DataSet> SearchAllExaminationDatasALL(Examination SearchExaminationDataAll)
        {
            DataSet ds = new DataSet();
            string strSql = "[sExamination].[pGetSearchAllExaminationDatasAll]";

            try
            {
                // As in SearchAllExaminationDatas, LocationId feeds @rStoreLocationId and
                // LocationsId feeds @rLocationId. Each search method builds its own array, so a
                // filter added to one is not seen by the others unless it is added to each.
                ds = await clConnObj.getLongDataSetAsync(strSql, CommandType.StoredProcedure, 1500,
                          new SqlParameter[]{

                                 clConnObj.GetSqlParam("@rPageIndex",SqlDbType.Int,SearchExaminationDataAll.PageIndex.ToString()),
                                 clConnObj.GetSqlParam("@rMainTypeId",SqlDbType.Int,SearchExaminationDataAll.MainTypeId.ToString()),
                                 clConnObj.GetSqlParam("@rRoundGroupId",SqlDbType.Int,SearchExaminationDataAll.RoundGroupId.ToString()),
                                 clConnObj.GetSqlParam("@rRoundId",SqlDbType.Int,SearchExaminationDataAll.RoundId.ToString()),
                                 clConnObj.GetSqlParam("@rSectorId",SqlDbType.Int,SearchExaminationDataAll.SectorId.ToString()),
                                 clConnObj.GetSqlParam("@rVerticalId",SqlDbType.Int,SearchExaminationDataAll.VerticalId.ToString()),
                                 clConnObj.GetSqlParam("@rCompanyGroupId",SqlDbType.Int,SearchExaminationDataAll.CompanyGroupId.ToString()),
                                 clConnObj.GetSqlParam("@rCompanyId",SqlDbType.Int,SearchExaminationDataAll.CompanyId.ToString()),
                                 clConnObj.GetSqlParam("@rDepartmentGroupId",SqlDbType.Int,SearchExaminationDataAll.DepartmentGroupId.ToString()),
                                 clConnObj.GetSqlParam("@rDepartmentId",SqlDbType.Int,SearchExaminationDataAll.DepartmentId.ToString()),
                                 clConnObj.GetSqlParam("@rDesignationId",SqlDbType.Int,SearchExaminationDataAll.DesignationId.ToString()),
                                 clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SearchExaminationDataAll.OrgId.ToString()),
                                 clConnObj.GetSqlParam("@rEmpCode",SqlDbType.NVarChar,SearchExaminationDataAll.EmpCode),
                                 clConnObj.GetSqlParam("@rEmpFirstName",SqlDbType.NVarChar,SearchExaminationDataAll.EmpFirstName),
                                 clConnObj.GetSqlParam("@rFromDate",SqlDbType.NVarChar,SearchExaminationDataAll.FromDate.ToString()),
                                 clConnObj.GetSqlParam("@rToDate",SqlDbType.NVarChar,SearchExaminationDataAll.ToDate.ToString()),
                                 clConnObj.GetSqlParam("@rFunctionId",SqlDbType.Int,SearchExaminationDataAll.FunctionId.ToString()),
                                 clConnObj.GetSqlParam("@rGradeId",SqlDbType.Int,SearchExaminationDataAll.GradeId.ToString()),
                                 clConnObj.GetSqlParam("@rGenderId",SqlDbType.Int,SearchExaminationDataAll.GenderId.ToString()),
                                 clConnObj.GetSqlParam("@rMedicalId",SqlDbType.Int,SearchExaminationDataAll.MedicalId.ToString()),

                                 clConnObj.GetSqlParam("@rStatusId",SqlDbType.Int,SearchExaminationDataAll.StatusId.ToString()),
                                 clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,SearchExaminationDataAll.LocationId.ToString()),
                                 clConnObj.GetSqlParam("@rEmpTypeGroupId",SqlDbType.Int,SearchExaminationDataAll.EmpTypeGroupId.ToString()),
                                 clConnObj.GetSqlParam("@rEmpTypeId",SqlDbType.Int,SearchExaminationDataAll.EmpTypeId.ToString()),
                                 clConnObj.GetSqlParam("@rEmpSubTypeId",SqlDbType.Int,SearchExaminationDataAll.EmpSubTypeId.ToString()),
                                 clConnObj.GetSqlParam("@rLocationMainGroup",SqlDbType.Int,SearchExaminationDataAll.LocationMaingroup.ToString()),
                                 clConnObj.GetSqlParam("@rLocationSubGroup",SqlDbType.Int,SearchExaminationDataAll.LocationSubgroup.ToString()),
                                 clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,SearchExaminationDataAll.LocationsId.ToString()),
                                 clConnObj.GetSqlParam("@rContractorId",SqlDbType.Int,SearchExaminationDataAll.ContractorId.ToString())
                          });
            }
            catch (Exception ex)
            {
                // Any failure, including a timeout reported as an exception, is logged here and an
                // empty DataSet is returned.
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Third search variant: calls pGetSearchAllExaminationDatasList with the same 29
        /// parameters, in the same order, as SearchAllExaminationDatasALL.
        /// </summary>
        public async Task<DataSet> SearchAllExaminationDatasList(Examination SearchExaminationDataAll)
        {
            DataSet ds = new DataSet();
            string strSql = "[sExamination].[pGetSearchAllExaminationDatasList]";

            try
            {
                // The third argument is appSetting.Value.LongCommandTimeOut, the same configured
                // value the two export methods pass, rather than a literal. The property mapping
                // matches the other two searches, including LocationId to @rStoreLocationId and
                // LocationsId to @rLocationId.
                ds = await clConnObj.getLongDataSetAsync(strSql, CommandType.StoredProcedure, appSetting.Value.LongCommandTimeOut,
                          new SqlParameter[]{

                                 clConnObj.GetSqlParam("@rPageIndex",SqlDbType.Int,SearchExaminationDataAll.PageIndex.ToString()),
                                 clConnObj.GetSqlParam("@rMainTypeId",SqlDbType.Int,SearchExaminationDataAll.MainTypeId.ToString()),
                                 clConnObj.GetSqlParam("@rRoundGroupId",SqlDbType.Int,SearchExaminationDataAll.RoundGroupId.ToString()),
                                 clConnObj.GetSqlParam("@rRoundId",SqlDbType.Int,SearchExaminationDataAll.RoundId.ToString()),
                                 clConnObj.GetSqlParam("@rSectorId",SqlDbType.Int,SearchExaminationDataAll.SectorId.ToString()),
                                 clConnObj.GetSqlParam("@rVerticalId",SqlDbType.Int,SearchExaminationDataAll.VerticalId.ToString()),
                                 clConnObj.GetSqlParam("@rCompanyGroupId",SqlDbType.Int,SearchExaminationDataAll.CompanyGroupId.ToString()),
                                 clConnObj.GetSqlParam("@rCompanyId",SqlDbType.Int,SearchExaminationDataAll.CompanyId.ToString()),
                                 clConnObj.GetSqlParam("@rDepartmentGroupId",SqlDbType.Int,SearchExaminationDataAll.DepartmentGroupId.ToString()),
                                 clConnObj.GetSqlParam("@rDepartmentId",SqlDbType.Int,SearchExaminationDataAll.DepartmentId.ToString()),
                                 clConnObj.GetSqlParam("@rDesignationId",SqlDbType.Int,SearchExaminationDataAll.DesignationId.ToString()),
                                 clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SearchExaminationDataAll.OrgId.ToString()),
                                 clConnObj.GetSqlParam("@rEmpCode",SqlDbType.NVarChar,SearchExaminationDataAll.EmpCode),
                                 clConnObj.GetSqlParam("@rEmpFirstName",SqlDbType.NVarChar,SearchExaminationDataAll.EmpFirstName),
                                 clConnObj.GetSqlParam("@rFromDate",SqlDbType.NVarChar,SearchExaminationDataAll.FromDate.ToString()),
                                 clConnObj.GetSqlParam("@rToDate",SqlDbType.NVarChar,SearchExaminationDataAll.ToDate.ToString()),
                                 clConnObj.GetSqlParam("@rFunctionId",SqlDbType.Int,SearchExaminationDataAll.FunctionId.ToString()),
                                 clConnObj.GetSqlParam("@rGradeId",SqlDbType.Int,SearchExaminationDataAll.GradeId.ToString()),
                                 clConnObj.GetSqlParam("@rGenderId",SqlDbType.Int,SearchExaminationDataAll.GenderId.ToString()),
                                 clConnObj.GetSqlParam("@rMedicalId",SqlDbType.Int,SearchExaminationDataAll.MedicalId.ToString()),

                                 clConnObj.GetSqlParam("@rStatusId",SqlDbType.Int,SearchExaminationDataAll.StatusId.ToString()),
                                 clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,SearchExaminationDataAll.LocationId.ToString()),
                                 clConnObj.GetSqlParam("@rEmpTypeGroupId",SqlDbType.Int,SearchExaminationDataAll.EmpTypeGroupId.ToString()),
                                 clConnObj.GetSqlParam("@rEmpTypeId",SqlDbType.Int,SearchExaminationDataAll.EmpTypeId.ToString()),
                                 clConnObj.GetSqlParam("@rEmpSubTypeId",SqlDbType.Int,SearchExaminationDataAll.EmpSubTypeId.ToString()),
                                 clConnObj.GetSqlParam("@rLocationMainGroup",SqlDbType.Int,SearchExaminationDataAll.LocationMaingroup.ToString()),
                                 clConnObj.GetSqlParam("@rLocationSubGroup",SqlDbType.Int,SearchExaminationDataAll.LocationSubgroup.ToString()),
                                 clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,SearchExaminationDataAll.LocationsId.ToString()),
                                 clConnObj.GetSqlParam("@rContractorId",SqlDbType.Int,SearchExaminationDataAll.ContractorId.ToString())
                          });
            }
            catch (Exception ex)
            {
                // Logged and swallowed like the other methods; ds remains the empty DataSet
                // created at the top.
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Reads pGetMedicalDataList for one organisation. Unlike GetAllDropDowns, it uses
        /// getDataSetAsync with no third argument.
        /// </summary>
        public async Task<DataSet> GetMedicalDataList(int OrgId)
        {
            DataSet ds = new DataSet();

            string strSql = "[sExamination].[pGetMedicalDataList]";
            try
            {
                ds = await clConnObj.getDataSetAsync(strSql, CommandType.StoredProcedure,
                          new SqlParameter[]{
                                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,OrgId.ToString())
                          });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Builds the full examination export from pExportAllExaminations with 23 parameters. These
        /// cover organisation and location, setup, business hierarchy, employee types, a date
        /// range, code and location text, contractor, status, a column name, target group and user.
        /// </summary>
        public async Task<DataSet> GetExaminationAllData(Examination ExamData)
        {
            DataSet ds = new DataSet();
            string strSql = string.Empty;

            strSql = "[sExamination].[pExportAllExaminations]";
            try
            {
                // Here StoreLocationId and LocationId feed parameters of their own names, unlike
                // the searches, and the EmployeeType properties are used instead of the EmpType
                // ones. Dates are formatted as yyyy/MM/dd text and declared DateTime, so no time
                // of day is sent. StatusId is declared SmallInt rather than Int. EmployeeCode,
                // Location and ColumnName are converted with ToString, so a null reference in any
                // of them throws before the procedure runs.
                ds = await clConnObj.getLongDataSetAsync(strSql, CommandType.StoredProcedure, appSetting.Value.LongCommandTimeOut,
                          new SqlParameter[]{
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,ExamData.OrgId.ToString()),
                                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,ExamData.StoreLocationId.ToString()),
                                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,ExamData.LocationId.ToString()),
                                        clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int,ExamData.MainTypeId.ToString()),
                                        clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int,ExamData.SetupGroupId.ToString()),
                                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int,ExamData.SetupId.ToString()),
                                        clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int,ExamData.SectorId.ToString()),
                                        clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int,ExamData.VerticalId.ToString()),
                                        clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int,ExamData.CompanyGroupId.ToString()),
                                        clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int,ExamData.CompanyId.ToString()),
                                        clConnObj.GetSqlParam("@rEmployeeTypeGroupId",SqlDbType.Int,ExamData.EmployeeTypeGroupId.ToString()),
                                        clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int,ExamData.EmployeeTypeId.ToString()),
                                        clConnObj.GetSqlParam("@rEmployeeSubTypeId",SqlDbType.Int,ExamData.EmployeeSubTypeId.ToString()),
                                        clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime,ExamData.FromDate.ToString("yyyy/MM/dd")),
                                        clConnObj.GetSqlParam("@rTodate", SqlDbType.DateTime,ExamData.ToDate.ToString("yyyy/MM/dd")),
                                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,ExamData.EmployeeCode.ToString()),
                                        clConnObj.GetSqlParam("@rLocation", SqlDbType.NVarChar,ExamData.Location.ToString()),
                                        clConnObj.GetSqlParam("@rIsBusinessWise", SqlDbType.Bit,ExamData.IsBusinessWise.ToString()),
                                        clConnObj.GetSqlParam("@rContractorId",SqlDbType.Int,ExamData.ContractorId.ToString()),
                                        clConnObj.GetSqlParam("@rStatusId",SqlDbType.SmallInt,ExamData.StatusId.ToString()),
                                        clConnObj.GetSqlParam("@rColumnName",SqlDbType.NVarChar,ExamData.ColumnName.ToString()),
                                        clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int,ExamData.TargetGroupId.ToString()),
                                        clConnObj.GetSqlParam("@rUserId", SqlDbType.Int,ExamData.UserId.ToString())
                          });
            }
            catch (Exception ex)
            {
                // Any such throw, or a database failure, ends here and the export comes back as an
                // empty DataSet.
                Log.Error(ex, ex.Message);
            }
            return ds;
        }


        /// <summary>
        /// Exports examinations through pExportCalterioMissingExaminations. It takes the
        /// organisation, location, type, setup, sector, company and employee-type filters plus code
        /// and location text. No date range, status, contractor, target group or user id is sent,
        /// so the procedure sees every date.
        /// </summary>
        public async Task<DataSet> GetExaminationAllCalterioData(Examination ExamData)
        {
            // Same setup as GetExaminationAllData: an empty DataSet fallback and the configured
            // LongCommandTimeOut. The first thirteen filters go out in the same order with the
            // same property-to-parameter mapping.
            DataSet ds = new DataSet();
            string strSql = string.Empty;

            strSql = "[sExamination].[pExportCalterioMissingExaminations]";
            try
            {
                // The 15 parameters end with @rCode and @rLocation. EmployeeCode and Location are
                // converted with ToString as in GetExaminationAllData, so a null reference in
                // either ends in the catch below.
                ds = await clConnObj.getLongDataSetAsync(strSql, CommandType.StoredProcedure, appSetting.Value.LongCommandTimeOut,
                          new SqlParameter[]{
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,ExamData.OrgId.ToString()),
                                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,ExamData.StoreLocationId.ToString()),
                                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,ExamData.LocationId.ToString()),
                                        clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int,ExamData.MainTypeId.ToString()),
                                        clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int,ExamData.SetupGroupId.ToString()),
                                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int,ExamData.SetupId.ToString()),
                                        clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int,ExamData.SectorId.ToString()),
                                        clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int,ExamData.VerticalId.ToString()),
                                        clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int,ExamData.CompanyGroupId.ToString()),
                                        clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int,ExamData.CompanyId.ToString()),
                                        clConnObj.GetSqlParam("@rEmployeeTypeGroupId",SqlDbType.Int,ExamData.EmployeeTypeGroupId.ToString()),
                                        clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int,ExamData.EmployeeTypeId.ToString()),
                                        clConnObj.GetSqlParam("@rEmployeeSubTypeId",SqlDbType.Int,ExamData.EmployeeSubTypeId.ToString()),
                                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,ExamData.EmployeeCode.ToString()),
                                        clConnObj.GetSqlParam("@rLocation", SqlDbType.NVarChar,ExamData.Location.ToString())
                          });
            }
            catch (Exception ex)
            {
                // A failure of the export is logged here and the caller receives an empty DataSet
                // instead of an exception.
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        #endregion
    }
}
