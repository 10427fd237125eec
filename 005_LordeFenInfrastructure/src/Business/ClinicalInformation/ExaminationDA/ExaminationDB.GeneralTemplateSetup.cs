/*
 * Stores and reads general examination templates, their parameters, and each parameter's numeric
 * ranges and list options. It also handles periodic setups, parameter comparison results and one
 * appointment update, all by calling named stored procedures through the shared clConnObj field.
 * Writes build SqlParameter values from an entity's fields, each handed over as a string with an
 * explicit SqlDbType, and turn the single scalar that comes back into a number. Reads may first
 * register name pairs with customMapper on that same field, then run ExecuteSQLAsync and copy the
 * rows into a list. Every method catches any exception, logs it with Serilog and falls back to its
 * starting value: 0 for writes, and an empty list or null for reads, depending on the method. The
 * range and list-option writes tie every child row to a GeneralTemplateParameterId argument rather
 * than to a field of the row, so that id must be known before they are called.
 */
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data;
using static LordeFen.Core.Business.ClinicalInformationBE.GeneralTemplateParameter;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class ExaminationDB
    {
        #region General Template Master
        /// <summary>
        /// Saves one template master row through pGeneralTemplateMasterAdd and returns the
        /// procedure's scalar as a long. If anything throws, the error is logged and 0 comes back,
        /// so a caller cannot tell a 0 result from a failure. This includes a scalar that
        /// Convert.ToInt64 cannot convert.
        /// </summary>
        public async Task<long> CreateGeneralTemplateMaster(GeneralTemplateMaster GeneralTemplateMasterData)
        {
            long StatusCode = 0;
            string _GeneralExaminationTemplateSetupAdd = "[sExamination].[pGeneralTemplateMasterAdd]";
            try
            {


                // Numbers and booleans are turned into strings before being sent with their
                // SqlDbType. For example, IsObsolete becomes "True" or "False" for the Bit
                // parameter. Code and Title are passed as they are.
                var sqlparams = new SqlParameter[] {
                   clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,GeneralTemplateMasterData.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rId",System.Data.SqlDbType.Int,GeneralTemplateMasterData.Id.ToString()),
                   clConnObj.GetSqlParam("@rGeneralTemplateGroupId",System.Data.SqlDbType.Int,GeneralTemplateMasterData.GeneralTemplateGroupId.ToString()),
                   clConnObj.GetSqlParam("@rCode",System.Data.SqlDbType.NVarChar,GeneralTemplateMasterData.Code),
                   clConnObj.GetSqlParam("@rTitle",System.Data.SqlDbType.NVarChar,GeneralTemplateMasterData.Title),
                   clConnObj.GetSqlParam("@rIsObsolete",System.Data.SqlDbType.Bit,GeneralTemplateMasterData.IsObsolete.ToString()),
                   clConnObj.GetSqlParam("@rCreatedUserId",System.Data.SqlDbType.BigInt,GeneralTemplateMasterData.CreatedUserId.ToString()),
                   clConnObj.GetSqlParam("@rOrderIndex",System.Data.SqlDbType.Int,GeneralTemplateMasterData.OrderIndex.ToString()),
                  };

                var result = await clConnObj.ExecuteSQLScalarAsync(_GeneralExaminationTemplateSetupAdd, CommandType.StoredProcedure, sqlparams);

                // Convert.ToInt64 turns a null scalar into 0. A DBNull or non-numeric value
                // throws, lands in the catch and also leaves 0.
                StatusCode = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Searches template masters by id, group, code, title and organization, forwarding
        /// IsWildCardSearch as a Bit flag whose effect is up to the procedure. Unlike the range and
        /// list-option readers below, this returns null rather than an empty list when no row comes
        /// back, so callers must check for null.
        /// </summary>
        public async Task<List<GeneralTemplateMaster>> GetGeneralTemplateMasterSetup(GeneralTemplateMaster GeneralTemplateMasterData, bool IsWildCardSearch)
        {
            var GeneralTemplateMasterSetupList = new List<GeneralTemplateMaster>();
            string _Menu = "sExamination.pGeneralTemplateMasterListGet";
            try
            {
                // These pairs are registered for GeneralTemplateMaster before the query runs, so
                // they are in place when its rows are materialized.
                Dictionary<string, string> customMapTableDic = new Dictionary<string, string>()
                {
                    { "GeneralTemplateCode","Code"},
                    { "GeneralTemplateName","Title"},
                };

                clConnObj.customMapper<GeneralTemplateMaster>(customMapTableDic);

                var result = await clConnObj.ExecuteSQLAsync<GeneralTemplateMaster>(_Menu, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, GeneralTemplateMasterData.Id.ToString()),
                    clConnObj.GetSqlParam("@rGeneralTemplateGroupId", System.Data.SqlDbType.Int, GeneralTemplateMasterData.GeneralTemplateGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, GeneralTemplateMasterData.Code),
                    clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, GeneralTemplateMasterData.Title),
                    clConnObj.GetSqlParam("@rIsWildCardSearch", System.Data.SqlDbType.Bit, IsWildCardSearch.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, GeneralTemplateMasterData.OrgId.ToString()));
                // The list is only replaced after the query and ToList succeed. A failure
                // therefore leaves the empty list created above.
                GeneralTemplateMasterSetupList = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Count <= 0 covers both an empty result set and a failed query, and both become null.
            if (GeneralTemplateMasterSetupList.Count <= 0)
            {
                return null;
            }
            return GeneralTemplateMasterSetupList;
        }


        #endregion
        #region General Template Parameter

        /// <summary>
        /// Saves one template parameter through pGeneralTemplateParameterAdd, following the same
        /// pattern as CreateGeneralTemplateMaster. The fields sent are its template id, value type,
        /// numeric format, title, unit, order and obsolete flag. The scalar is returned as a long,
        /// and 0 is returned on any exception.
        /// </summary>
        public async Task<long> CreateGeneralTemplateParameter(GeneralTemplateParameter GeneralTemplateParameterData)
        {
            long StatusCode = 0;
            string _GeneralExaminationTemplateSetupAdd = "[sExamination].[pGeneralTemplateParameterAdd]";
            try
            {


                var sqlparams = new SqlParameter[] {
                   clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,GeneralTemplateParameterData.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rId",System.Data.SqlDbType.Int,GeneralTemplateParameterData.Id.ToString()),
                   clConnObj.GetSqlParam("@rGeneralTemplateId",System.Data.SqlDbType.Int,GeneralTemplateParameterData.GeneralTemplateId.ToString()),
                   clConnObj.GetSqlParam("@rParameterValueTypeId",System.Data.SqlDbType.Int,GeneralTemplateParameterData.ParameterValueTypeId.ToString()),
                   clConnObj.GetSqlParam("@rNumericFormate",System.Data.SqlDbType.NVarChar,GeneralTemplateParameterData.NumericFormate),
                   clConnObj.GetSqlParam("@rTitle",System.Data.SqlDbType.NVarChar,GeneralTemplateParameterData.Title),
                   clConnObj.GetSqlParam("@rUOM",System.Data.SqlDbType.NVarChar,GeneralTemplateParameterData.UOM),
                   clConnObj.GetSqlParam("@rIsObsolete",System.Data.SqlDbType.Bit,GeneralTemplateParameterData.IsObsolete.ToString()),
                   clConnObj.GetSqlParam("@rOrderIndex",System.Data.SqlDbType.Int,GeneralTemplateParameterData.OrderIndex.ToString()),
                   clConnObj.GetSqlParam("@rCreatedUserId",System.Data.SqlDbType.BigInt,GeneralTemplateParameterData.CreatedUserId.ToString()),
                  };

                var result = await clConnObj.ExecuteSQLScalarAsync(_GeneralExaminationTemplateSetupAdd, CommandType.StoredProcedure, sqlparams);

                // As in the master write, a null scalar gives 0, and an unconvertible one is
                // caught and also leaves 0.
                StatusCode = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Searches the parameters of a template, filtered by id, template id, title, organization
        /// and value type. It uses the same wildcard flag as the master search and likewise returns
        /// null when nothing is found or the query fails. The integer fields are always sent, so
        /// their default values reach the procedure as well.
        /// </summary>
        public async Task<List<GeneralTemplateParameter>> GetGeneralTemplateParameterSetup(GeneralTemplateParameter GeneralTemplateParameterData, bool IsWildCardSearch)
        {
            var GeneralTemplateParameterSetupList = new List<GeneralTemplateParameter>();
            string _Menu = "sExamination.pGeneralTemplateParameterListGet";
            try
            {

                // Only one name pair is registered for GeneralTemplateParameter, paired with
                // Title.
                Dictionary<string, string> customMapTableDic = new Dictionary<string, string>()
                {
                    { "GeneralTemplateName","Title"},
                };

                clConnObj.customMapper<GeneralTemplateParameter>(customMapTableDic);


                var result = await clConnObj.ExecuteSQLAsync<GeneralTemplateParameter>(_Menu, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, GeneralTemplateParameterData.Id.ToString()),
                    clConnObj.GetSqlParam("@rGeneralTemplateId", System.Data.SqlDbType.Int, GeneralTemplateParameterData.GeneralTemplateId.ToString()),
                    clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, GeneralTemplateParameterData.Title),
                    clConnObj.GetSqlParam("@rIsWildCardSearch", System.Data.SqlDbType.Bit, IsWildCardSearch.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, GeneralTemplateParameterData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rParameterValueTypeId", System.Data.SqlDbType.Int, GeneralTemplateParameterData.ParameterValueTypeId.ToString()));

                GeneralTemplateParameterSetupList = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            if (GeneralTemplateParameterSetupList.Count <= 0)
            {
                return null;
            }
            return GeneralTemplateParameterSetupList;
        }
        /// <summary>
        /// Sends each range row to pGeneralTemplateParameterRangeAdd one call at a time, awaiting
        /// each call before starting the next. Every row is attached to the
        /// GeneralTemplateParameterId argument. The row's own Id, gender, age bounds, minimum,
        /// maximum, remarks and flags come from the row. An empty list makes no call and returns 0.
        /// </summary>
        public async Task<long> CreateGeneralTemplateParameterRangeAdd(List<GeneralTemplateParameterRange> GeneralTemplateParameterRangeList, int GeneralTemplateParameterId)
        {
            long StatusCode = 0;
            string _GeneralExaminationTemplateSetupAdd = "[sExamination].[pGeneralTemplateParameterRangeAdd]";
            try
            {
                // If the second of three calls throws, the first row has already been sent. The
                // loop stops there, and the method returns the first call's value.
                foreach (var rangeListObj in GeneralTemplateParameterRangeList)
                {
                    // AgeFrom and AgeTo are typed SmallInt, and Minimum and Maximum are typed
                    // Decimal. The row's Diagnosis and Recommendation fill @rDiagnosisRemark and
                    // @rRecommendationRemark.
                    var sqlparams = new SqlParameter[] {
                        clConnObj.GetSqlParam("@rId",System.Data.SqlDbType.Int,rangeListObj.Id.ToString()),
                        clConnObj.GetSqlParam("@rGeneralTemplateParameterId",System.Data.SqlDbType.Int,GeneralTemplateParameterId.ToString()),
                        clConnObj.GetSqlParam("@rGenderId",System.Data.SqlDbType.Int,rangeListObj.GenderId.ToString()),
                        clConnObj.GetSqlParam("@rAgeFrom",System.Data.SqlDbType.SmallInt,rangeListObj.AgeFrom.ToString()),
                        clConnObj.GetSqlParam("@rAgeTo",System.Data.SqlDbType.SmallInt,rangeListObj.AgeTo.ToString()),
                        clConnObj.GetSqlParam("@rMinimum",System.Data.SqlDbType.Decimal,rangeListObj.Minimum.ToString()),
                        clConnObj.GetSqlParam("@rMaximum",System.Data.SqlDbType.Decimal,rangeListObj.Maximum.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,rangeListObj.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rRemark",System.Data.SqlDbType.NVarChar,rangeListObj.Remark),
                        clConnObj.GetSqlParam("@rDiagnosisRemark",System.Data.SqlDbType.NVarChar,rangeListObj.Diagnosis),
                        clConnObj.GetSqlParam("@rRecommendationRemark",System.Data.SqlDbType.NVarChar,rangeListObj.Recommendation),
                        clConnObj.GetSqlParam("@rIsNormal",System.Data.SqlDbType.Bit,rangeListObj.IsNormal.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete",System.Data.SqlDbType.Bit,rangeListObj.IsObsolete.ToString()),

                      };

                    var result = await clConnObj.ExecuteSQLScalarAsync(_GeneralExaminationTemplateSetupAdd, CommandType.StoredProcedure, sqlparams);

                    // This is overwritten on every pass, so only the last call's scalar is
                    // returned. For example, three rows returning 5, 6 and 7 give 7.
                    StatusCode = Convert.ToInt64(result);
                }
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Reads the ranges for one parameter of one template in an organization, mapping rows to
        /// GeneralTemplateParameterRange with no name pairs registered.
        /// </summary>
        public async Task<List<GeneralTemplateParameterRange>> GetGeneralTemplateParameterRangeListGet(int GeneralTemplateId, int GeneraltemplateParameterId, int OrgId)
        {
            var GeneralTemplateParameterSetupList = new List<GeneralTemplateParameterRange>();
            string _Menu = "sExamination.pGeneralTemplateParameterRangeListGet";
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<GeneralTemplateParameterRange>(_Menu, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rGeneralTemplateId", System.Data.SqlDbType.Int, GeneralTemplateId.ToString()),
                   clConnObj.GetSqlParam("@rGeneralTemplateParameterId", System.Data.SqlDbType.Int, GeneraltemplateParameterId.ToString()),
                   clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString()));
                GeneralTemplateParameterSetupList = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // Returns an empty list, never null, both when there are no ranges and when the query
            // fails.
            return GeneralTemplateParameterSetupList;
        }
        /// <summary>
        /// Uses the same one-call-per-row loop as the range write, but calls
        /// pGeneralTemplateParameterListAdd. Each option carries its title, diagnosis and
        /// recommendation text, IsNormal and IsObsolete flags, and is tied to the
        /// GeneralTemplateParameterId argument. The result is the last call's scalar, or 0 for an
        /// empty list. A failure stops the loop after the rows already sent.
        /// </summary>
        public async Task<long> CreateGeneralTemplateParameterListTypeListAdd(List<GeneralTemplateParameterList> GeneralTemplateParameterListTypeList, int GeneralTemplateParameterId)
        {
            long StatusCode = 0;
            string _GeneralExaminationTemplateSetupAdd = "[sExamination].[pGeneralTemplateParameterListAdd]";
            try
            {
                // Rows are processed in list order, so any ordering the caller builds is the order
                // in which the procedure receives them.
                foreach (var ListTypeListObj in GeneralTemplateParameterListTypeList)
                {
                    var sqlparams = new SqlParameter[] {
                        clConnObj.GetSqlParam("@rGeneralTemplateParameterId",System.Data.SqlDbType.Int,GeneralTemplateParameterId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,ListTypeListObj.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rDiagnosisRemark",System.Data.SqlDbType.NVarChar,ListTypeListObj.Diagnosis),
                        clConnObj.GetSqlParam("@rRecommendationRemark",System.Data.SqlDbType.NVarChar,ListTypeListObj.Recommendation),
                        clConnObj.GetSqlParam("@rIsNormal",System.Data.SqlDbType.Bit,ListTypeListObj.IsNormal.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete",System.Data.SqlDbType.Bit,ListTypeListObj.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rTitle",System.Data.SqlDbType.NVarChar,ListTypeListObj.Title),
                        clConnObj.GetSqlParam("@rId",System.Data.SqlDbType.Int,ListTypeListObj.Id.ToString()),

                      };

                    var result = await clConnObj.ExecuteSQLScalarAsync(_GeneralExaminationTemplateSetupAdd, CommandType.StoredProcedure, sqlparams);

                    StatusCode = Convert.ToInt64(result);
                }
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Reads the list options of one template parameter in an organization with no name pairs
        /// registered. Like the range reader, it returns an empty list rather than null, whether
        /// nothing matches or the query fails.
        /// </summary>
        public async Task<List<GeneralTemplateParameterList>> GetGeneralTemplateParameterListTypeListGet(int GeneralTemplateId, int GeneraltemplateParameterId, int OrgId)
        {
            var GeneralTemplateParameterSetupList = new List<GeneralTemplateParameterList>();
            string _Menu = "sExamination.pGeneralTemplateParameterListTypeListGet";
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<GeneralTemplateParameterList>(_Menu, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rGeneralTemplateParameterId", System.Data.SqlDbType.Int, GeneraltemplateParameterId.ToString()),
                    clConnObj.GetSqlParam("@rGeneralTemplateId", System.Data.SqlDbType.Int, GeneralTemplateId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString()));
                GeneralTemplateParameterSetupList = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return GeneralTemplateParameterSetupList;
        }
        #endregion
        #region Periodic
        public async Task<List<Examination>> PeriodicSetupGet(int StoreLocationId)
        {
            string _ExaminationSetupGet = "sExamination.pPeriodicSetupGet";
            List<Examination> ExaminationList = new List<Examination>();
            try
            {
                Dictionary<string, string> customMapTableDic = new Dictionary<string, string>()
                {
                    { "Title","Setup"},
                };

                // The Examination type is read with different pairs by different methods in this
                // class, such as Title with Setup here and Title with ParameterName below. For
                // that reason, each reader registers its own pairs immediately before its own
                // query.
                clConnObj.customMapper<Examination>(customMapTableDic);
                var result = await clConnObj.ExecuteSQLAsync<Examination>(_ExaminationSetupGet, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, StoreLocationId.ToString()));

                ExaminationList = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ExaminationList;
        }
        /// <summary>
        /// Reads the comparable parameters of an organization into Examination objects, pairing
        /// Title with ParameterName. It returns an empty list, not null, when nothing is found or
        /// the call fails.
        /// </summary>
        public async Task<List<Examination>> ParameterMasterGet(int OrgId)
        {


            string _ExaminationParameterListGet = "sExamination.pCompareParameterMasterGet";
            List<Examination> ExaminationList = new List<Examination>();
            try
            {
                Dictionary<string, string> customMapTableDic = new Dictionary<string, string>()
                {
                    { "Title","ParameterName"},
                };
                clConnObj.customMapper<Examination>(customMapTableDic);
                var result = await clConnObj.ExecuteSQLAsync<Examination>(_ExaminationParameterListGet, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString()));

                ExaminationList = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ExaminationList;
        }
        /// <summary>
        /// Reads the parameters used for alerts in an organization. It registers the same Title and
        /// ParameterName pair as ParameterMasterGet, plus Code with ParameterCode. Failures yield
        /// an empty list.
        /// </summary>
        public async Task<List<Examination>> ParameterAlertGet(int OrgId)
        {
            string _ExaminationParameterListGet = "[sExamination].[pCompareParameterForAlertGet]";

            List<Examination> ExaminationList = new List<Examination>();
            try
            {
                Dictionary<string, string> customMapTableDic = new Dictionary<string, string>()
                {
                    { "Title","ParameterName"},
                    { "Code","ParameterCode"},
                };
                clConnObj.customMapper<Examination>(customMapTableDic);
                var result = await clConnObj.ExecuteSQLAsync<Examination>(_ExaminationParameterListGet, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString()));

                ExaminationList = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ExaminationList;
        }


        /// <summary>
        /// Records one comparison for a user. The parameter's id and name come from examinationObj,
        /// the two setup ids come from the arguments, and the two setup names come from
        /// examinationObj.Setup and Setup2.
        /// </summary>
        public async Task<int> CompareParameterResultAdd(long UserId, Examination examinationObj, int SetupId1, int SetupId2)
        {
            int Result = 0;
            var ExaminationList = new List<Examination>();
            string _ExaminationParameterListGet = "[sExamination].[pCompareParameterResultAdd]";
            try
            {
                var result = await clConnObj.ExecuteSQLScalarAsync(_ExaminationParameterListGet, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, UserId.ToString()),
                    clConnObj.GetSqlParam("@rParameterId", System.Data.SqlDbType.Int, examinationObj.ParameterId.ToString()),
                    clConnObj.GetSqlParam("@rParameterName", System.Data.SqlDbType.NVarChar, examinationObj.ParameterName),
                    clConnObj.GetSqlParam("@rSetupId1", System.Data.SqlDbType.Int, SetupId1.ToString()),
                    clConnObj.GetSqlParam("@rSetupId2", System.Data.SqlDbType.Int, SetupId2.ToString()),
                    clConnObj.GetSqlParam("@rSetupName1", System.Data.SqlDbType.NVarChar, examinationObj.Setup),
                    clConnObj.GetSqlParam("@rSetupName2", System.Data.SqlDbType.NVarChar, examinationObj.Setup2),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, examinationObj.OrgId.ToString()));


                // Convert.ToInt32 throws OverflowException for a value outside the int range. Like
                // any other failure, the catch then leaves Result at 0.
                Result = Convert.ToInt32(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        public async Task<List<Examination>> GetCompareParameterResult(long UserId)
        {
            List<Examination> ExaminationListObject = new List<Examination>();
            string _Compare = "[sExamination].[pCompareParameterResultGet]";
            try
            {
                Dictionary<string, string> customMapTableDic = new Dictionary<string, string>()
                {
                    { "SetupName1","Setup"},
                    { "SetupName2","Setup2"},
                    { "Percentage","Status"},
                };


                clConnObj.customMapper<Examination>(customMapTableDic);
                var result = await clConnObj.ExecuteSQLAsync<Examination>(_Compare, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, UserId.ToString())
                );
                ExaminationListObject = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // An empty result and a failed query both return null here, so callers must handle
            // null rather than an empty list.
            if (ExaminationListObject.Count <= 0)
            {
                return null;
            }
            return ExaminationListObject;
        }
        /// <summary>
        /// Breaks a comparison down by department for one parameter and two setups in an
        /// organization. It registers the same pairs as GetCompareParameterResult, plus
        /// DepartmentName with Department.
        /// </summary>
        public async Task<List<Examination>> GetCompareParameterResultDepartmentWise(int ParameterId, int SetupId1, int SetupId2, string Setup1, string Setup2, int OrgId)
        {
            List<Examination> ExaminationListObject = new List<Examination>();
            string _Compare = "[sExamination].[pCompareParameterResultDepartmentwise]";
            try
            {
                Dictionary<string, string> customMapTableDic = new Dictionary<string, string>()
                {
                    { "DepartmentName","Department"},
                    { "SetupName1","Setup"},
                    { "SetupName2","Setup2"},
                    { "Percentage","Status"},
                };
                clConnObj.customMapper<Examination>(customMapTableDic);
                // Calling ToString on a null Setup1 or Setup2 throws before the procedure runs.
                // The catch logs it, and the method returns null, just as when no rows are found.
                var result = await clConnObj.ExecuteSQLAsync<Examination>(_Compare, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rParameterId", System.Data.SqlDbType.Int, ParameterId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId1", System.Data.SqlDbType.Int, SetupId1.ToString()),
                    clConnObj.GetSqlParam("@rSetupId2", System.Data.SqlDbType.Int, SetupId2.ToString()),
                    clConnObj.GetSqlParam("@rSetupName1", System.Data.SqlDbType.NVarChar, Setup1.ToString()),
                    clConnObj.GetSqlParam("@rSetupName2", System.Data.SqlDbType.NVarChar, Setup2.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString()));
                ExaminationListObject = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            if (ExaminationListObject.Count <= 0)
            {
                return null;
            }
            return ExaminationListObject;
        }
        /// <summary>
        /// Calls pTempCompareParameterRemove for one user id and returns its scalar as an int. A
        /// null scalar gives 0, and any exception is logged and also gives 0.
        /// </summary>
        public async Task<int> TempCompareParameterRemove(long UserId)
        {

            int StatusCode = 0;
            string _TreatmentPlanExamination = "[sExamination].[pTempCompareParameterRemove]";
            try
            {


                var result = await clConnObj.ExecuteSQLScalarAsync(_TreatmentPlanExamination, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.NVarChar, UserId.ToString())
                  );

                StatusCode = Convert.ToInt32(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        #endregion

        public async Task<int> UpdateAppointmentRegistration(long AppointmentId, long ReferSourceId)
        {
            int Result = 0;
            string _TreatmentReferList = "sAppointment.pUpdateAppointmentRegistration";
            try
            {
                var sqlparams = new SqlParameter[] {
                    clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, AppointmentId.ToString()),
                    clConnObj.GetSqlParam("@rReferSourceId", System.Data.SqlDbType.BigInt, ReferSourceId.ToString()),
                  };

                var result = await clConnObj.ExecuteSQLScalarAsync(_TreatmentReferList, CommandType.StoredProcedure, sqlparams);
                // The scalar becomes an int. A value too large for int, a DBNull or any other
                // exception is logged and leaves 0.
                Result = Convert.ToInt32(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
    }
}
