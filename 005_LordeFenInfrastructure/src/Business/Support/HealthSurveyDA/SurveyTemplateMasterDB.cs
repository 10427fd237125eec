/*
 * Each public method builds its parameters and hands them to one of four private helpers, List,
 * DataSet, Scalar or Text. These run a stored procedure and log any exception with Serilog instead
 * of rethrowing it. Each helper has its own failure value: an empty list, a DataSet with no
 * tables, -101 or an empty string, so callers must test for these values rather than catch.
 * Organisation, store location and user are read from SecuritySession.UserProfile through three
 * properties that make a fresh SqlParameter on every read. Only the dropdown read and
 * GetSurveyParameterDetails call clConn without a helper.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthSurveyBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.HealthSurveyDA
{
    /// <summary>
    /// Survey templates, their questions, guidelines, set-up indicators, report set-ups and program
    /// mappings, read and written through the sSupport procedures of the template master screens.
    /// </summary>
    public class SurveyTemplateMasterDB
    {
        /// <summary>
        /// This is the only state the class keeps, and every clConn is built from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public SurveyTemplateMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Public, and builds a new clConn on every read, including once for each GetSqlParam call.
        /// </summary>
        public clConn clConnObj => new clConn(strConnectionString);

        /// <summary>
        /// These three properties make a new parameter from the current session values each time
        /// they are read. ADO.NET lets a SqlParameter belong to only one command's parameter
        /// collection at a time, so a fresh instance per call keeps two calls from sharing one.
        /// </summary>
        private SqlParameter OrgIdParam => clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId);
        private SqlParameter StoreLocationIdParam => clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId);
        private SqlParameter UserIdParam => clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId);

        public async Task<List<SelectListItem>> GetSurveyTemplateMasterDropdown()
        {
            // Id and Title are aliased to Value and Text to match SelectListItem, and only active
            // templates of the session organisation are taken, sorted by title.
            string strQuery = "select Id as Value,Title as Text from sSupport.tHealthSurveyMaster where IsObsolete=0 and OrgId=@rOrgId order by Title";
            List<SelectListItem> list = new List<SelectListItem>();
            try
            {
                list = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strQuery, CommandType.Text, OrgIdParam)).ToList();
            }
            catch (Exception ex)
            {
                // On failure the empty list made above is returned.
                Log.Error(ex, ex.Message);
            }
            return list;
        }

        public async Task<List<SurveyTemplateMaster>> GetSurveyTemplateMasterList(SurveyTemplateMaster surveyTemplateMaster)
        {
            // Id and Title come from the argument, while organisation and store location come from
            // the session.
            return await List<SurveyTemplateMaster>("[sSupport].[pSurveyTemplateMasterGet]",
                OrgIdParam,
                StoreLocationIdParam,
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, surveyTemplateMaster.Id),
                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, 100, surveyTemplateMaster.Title));
        }

        public async Task<SurveyTemplateMaster> GetSurveyTemplateMaster(int SurveyTemplateId)
        {
            // Reuses the list procedure with only Id set on the filter and takes the first row.
            // The result is null when no row comes back or when the read fails, since the helper
            // then yields an empty list.
            return (await GetSurveyTemplateMasterList(new SurveyTemplateMaster { Id = SurveyTemplateId })).FirstOrDefault();
        }

        public async Task<DataSet> GetReservedSurveyTemplate(int TemplateMasterId, short TypeId)
        {
            // TypeId is widened to int for the SmallInt parameter.
            return await DataSet("[sSupport].[pReservedSurveyTemplateGet]",
                clConnObj.GetSqlParam("@rTemplateMasterId", SqlDbType.Int, TemplateMasterId),
                clConnObj.GetSqlParam("@rTypeId", SqlDbType.SmallInt, (int)TypeId),
                OrgIdParam);
        }

        public async Task<string> GetTemplateMasterDropdown()
        {
            // IsObsolete goes as the text "False", and the procedure's scalar text is returned, or
            // "" on failure.
            return await Text("[sSupport].[pSurveyTemplateMasterDropdownGet]",
                OrgIdParam,
                StoreLocationIdParam,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()));
        }

        public async Task<List<string>> GetSurveyParameterMaster(int SurveyTemplateId)
        {
            // Strings mapped from the procedure's rows are returned, or an empty list when the
            // call fails.
            return await List<string>("[sSupport].[pSurveyParameterMasterGet]",
                OrgIdParam,
                clConnObj.GetSqlParam("@rSurveyTemplateId", SqlDbType.Int, SurveyTemplateId),
                StoreLocationIdParam);
        }

        public async Task<Tuple<SurveyParameterMaster, string>> GetSurveyParameterDetails(SurveyParameterMaster surveyParameterMaster)
        {
            string tbodyhtml = "";
            SurveyParameterMaster parameterMaster = new SurveyParameterMaster();
            try
            {
                // This method calls clConn without a helper and reads two result tables: the first
                // holds the parameter fields and the second the table body markup.
                DataSet ds = await clConnObj.getDataSetAsync("[sSupport].[pSurveyParameterDetailsGet]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rParameterMasterId", SqlDbType.Int, surveyParameterMaster.Id),
                    clConnObj.GetSqlParam("@rSurveyTemplateId", SqlDbType.Int, surveyParameterMaster.HealthSurveyId),
                    OrgIdParam,
                    StoreLocationIdParam);
                if (ds != null && ds.Tables.Count > 0)
                {
                    // Every row is copied onto the same object, so with several rows the last one
                    // wins, and with none the default SurveyParameterMaster is returned. For
                    // example, rows with Id 4 and then 7 leave Id 7.
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        // Convert.ToInt32 throws on a DBNull column. The catch below then returns
                        // the object filled only up to that field, along with an empty markup
                        // string.
                        parameterMaster.Id = Convert.ToInt32(row["Id"]);
                        parameterMaster.Code = Convert.ToString(row["Code"]);
                        parameterMaster.Title = Convert.ToString(row["Title"]);
                        parameterMaster.HealthSurveyId = Convert.ToInt32(row["HealthSurveyId"]);
                        parameterMaster.HealthSurveyAnsTypeId = Convert.ToInt32(row["HealthSurveyAnsTypeId"]);
                        parameterMaster.OrderIndex = Convert.ToInt16(row["OrderIndex"]);
                        parameterMaster.IsMandatory = Convert.ToBoolean(row["IsMandatory"]);
                        parameterMaster.IsObsolete = Convert.ToBoolean(row["IsObsolete"]);
                    }
                    // The markup comes from the Result column of the second table's first row, and
                    // stays "" when that table is missing or empty.
                    if (ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0)
                    {
                        tbodyhtml = Convert.ToString(ds.Tables[1].Rows[0]["Result"]);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new Tuple<SurveyParameterMaster, string>(parameterMaster, tbodyhtml);
        }

        public async Task<string> GetSurveyParameterMasterList(int SurveyTemplateId)
        {
            // Returns the Text helper's string for the template's questions, or "" on failure.
            return await Text("[sSupport].[pSurveyParameterMasterListGet]",
                clConnObj.GetSqlParam("@rSurveyTemplateId", SqlDbType.Int, SurveyTemplateId),
                OrgIdParam);
        }

        public async Task<string> GetHealthSetupIndicatorList(int SurveyTemplateId)
        {
            // Follows the same Text pattern for the template's set-up indicators.
            return await Text("[sSupport].[pHealthSetupIndicatorListGet]",
                clConnObj.GetSqlParam("@rSurveyTemplateId", SqlDbType.Int, SurveyTemplateId),
                OrgIdParam);
        }

        public async Task<DataSet> GetDescriptionAndGuidelines(int SurveyTemplateId)
        {
            // An empty DataSet comes back on failure, as with every DataSet-helper read.
            return await DataSet("[sSupport].[pHealthSurveyDescriptionAndGuidelinesGet]",
                clConnObj.GetSqlParam("@rSurveyTemplateId", SqlDbType.Int, SurveyTemplateId),
                OrgIdParam);
        }

        public async Task<string> GetHealthSurveyPreview(int SurveyTemplateId)
        {
            // Returns the preview string from the Text helper, or "" on failure.
            return await Text("[sSupport].[pHealthSurveyPreviewGet]",
                clConnObj.GetSqlParam("@rSurveyTemplateId", SqlDbType.Int, SurveyTemplateId),
                OrgIdParam);
        }

        public async Task<DataSet> EmployerViewReport(long Id)
        {
            // The long Id is sent as BigInt.
            return await DataSet("[sSupport].[pEmployerViewReportGet]",
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, Id),
                OrgIdParam);
        }

        public async Task<int> SaveOrUpdateSurveyTemplateMaster(SurveyTemplateMaster surveyTemplateMaster)
        {
            // CreatedUserId comes from the model while the organisation is the session's, and
            // TemplateType is cast to int for the SmallInt parameter. Null text fields go as
            // DBNull.
            return await Scalar("[sSupport].[pSurveyTemplateMasterSaveOrUpdate]",
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, surveyTemplateMaster.Id),
                clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, (object)surveyTemplateMaster.Code ?? DBNull.Value),
                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, (object)surveyTemplateMaster.Title ?? DBNull.Value),
                clConnObj.GetSqlParam("@rTemplateType", SqlDbType.SmallInt, (int)surveyTemplateMaster.TemplateType),
                clConnObj.GetSqlParam("@rTimeoutminutes", SqlDbType.Int, surveyTemplateMaster.Timeoutminutes),
                clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, (object)surveyTemplateMaster.Remark ?? DBNull.Value),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, surveyTemplateMaster.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, surveyTemplateMaster.CreatedUserId),
                OrgIdParam);
        }

        public async Task<int> SaveOrUpdateSurveyParameters(SurveyParameterDetailsXml surveyParameterDetailsXml)
        {
            // Master rows and detail rows go as two XML strings in one call, together with the
            // session organisation, store location and user.
            return await Scalar("[sSupport].[pSurveyParameterDetailsSaveOrUpdate]",
                OrgIdParam,
                StoreLocationIdParam,
                UserIdParam,
                clConnObj.GetSqlParam("@rstrParameterMasterXML", SqlDbType.NVarChar, (object)surveyParameterDetailsXml.StrXmlParameterMaster ?? DBNull.Value),
                clConnObj.GetSqlParam("@rstrParameterDetailsXML", SqlDbType.NVarChar, (object)surveyParameterDetailsXml.StrXmlParameterDetail ?? DBNull.Value));
        }

        public async Task<int> UpdateOrderIndex(SurveyParameterDetailsXml surveyParameterDetailsXml)
        {
            // Only the master XML is sent here, alongside the survey id.
            return await Scalar("[sSupport].[pSurveyParameterOrderIndexUpdate]",
                clConnObj.GetSqlParam("@rHealthSurveyId", SqlDbType.Int, surveyParameterDetailsXml.HealthSurveyId),
                clConnObj.GetSqlParam("@rStrXmlParameterMaster", SqlDbType.NVarChar, (object)surveyParameterDetailsXml.StrXmlParameterMaster ?? DBNull.Value),
                OrgIdParam,
                UserIdParam);
        }

        public async Task<int> UpdateShortName(SurveyParameterDetailsXml surveyParameterDetailsXml)
        {
            // A null ShortName is sent as DBNull.
            return await Scalar("[sSupport].[pSurveyParameterShortNameUpdate]",
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, surveyParameterDetailsXml.Id),
                clConnObj.GetSqlParam("@rShortName", SqlDbType.NVarChar, (object)surveyParameterDetailsXml.ShortName ?? DBNull.Value),
                OrgIdParam,
                UserIdParam);
        }

        public async Task<int> SaveOrUpdateHealthSurveySetupIndicator(string strXmlSetupIndicator)
        {
            // The whole indicator batch goes as one XML string, with null sent as DBNull.
            return await Scalar("[sSupport].[pHealthSurveySetupIndicatorSaveOrUpdate]",
                clConnObj.GetSqlParam("@rStrXmlSetupIndicator", SqlDbType.NVarChar, (object)strXmlSetupIndicator ?? DBNull.Value),
                OrgIdParam,
                UserIdParam);
        }

        public async Task<int> SaveOrUpdateHealthSurveyDescriptionAndGuidelines(int HealthSurveyId, string Description, string strXmlGuidelines)
        {
            // The description and the guideline XML are saved in one call against the survey id.
            return await Scalar("[sSupport].[pHealthSurveyDescriptionAndGuidelinesSaveOrUpdate]",
                clConnObj.GetSqlParam("@rHealthSurveyId", SqlDbType.Int, HealthSurveyId),
                clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, (object)Description ?? DBNull.Value),
                clConnObj.GetSqlParam("@rStrXmlGuidelines", SqlDbType.NVarChar, (object)strXmlGuidelines ?? DBNull.Value),
                OrgIdParam,
                UserIdParam);
        }

        public async Task<int> SaveOrUpdateProgramMapping(string strXmlProgramMapping)
        {
            // The program mapping batch is one XML string, and the result follows the Scalar
            // rules.
            return await Scalar("[sSupport].[pHealthSurveyProgramMappingSaveOrUpdate]",
                clConnObj.GetSqlParam("@rStrXmlProgramMapping", SqlDbType.NVarChar, (object)strXmlProgramMapping ?? DBNull.Value),
                OrgIdParam,
                UserIdParam);
        }

        public async Task<string> GetProgramMappingList(int SurveyTemplateId)
        {
            // Returns the mapping list string from the Text helper, or "" on failure.
            return await Text("[sSupport].[pHealthSurveyProgramMappingListGet]",
                clConnObj.GetSqlParam("@rSurveyTemplateId", SqlDbType.Int, SurveyTemplateId),
                OrgIdParam);
        }

        public async Task<DataSet> GetHealthSurveyTemplateMasterCopy(int FromSurveyTemplateId, int ToSurveyTemplateId, string strParameterMasterIdList, string strReportSetupIdList)
        {
            // The creating user is read from the session and sent as @rCreatedUserId, since
            // UserIdParam carries the name @rUserId. The two id lists go as the text given, and
            // null sends DBNull.
            return await DataSet("[sSupport].[pSurveyTemplateMasterCopy]",
                OrgIdParam,
                StoreLocationIdParam,
                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId),
                clConnObj.GetSqlParam("@rFromSurveyTemplateId", SqlDbType.Int, FromSurveyTemplateId),
                clConnObj.GetSqlParam("@rToSurveyTemplateId", SqlDbType.Int, ToSurveyTemplateId),
                clConnObj.GetSqlParam("@rstrParameterMasterIdList", SqlDbType.NVarChar, (object)strParameterMasterIdList ?? DBNull.Value),
                clConnObj.GetSqlParam("@rstrReportSetupIdList", SqlDbType.NVarChar, (object)strReportSetupIdList ?? DBNull.Value));
        }

        public async Task<int> DeleteSurveyTemplateMaster(int TemplateMasterId)
        {
            // The delete methods return the procedure's scalar. A thrown call gives -101 and a
            // null scalar gives 0, so the two outcomes can be told apart.
            return await Scalar("[sSupport].[pSurveyTemplateMasterDelete]",
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, TemplateMasterId),
                OrgIdParam,
                UserIdParam);
        }

        public async Task<int> DeleteSurveyParameterMaster(int SurveyTemplateId, int ParameterMasterId, short HealthSurveyAnsTypeId)
        {
            // The answer type is widened to int for the SmallInt parameter.
            return await Scalar("[sSupport].[pSurveyParameterMasterDelete]",
                clConnObj.GetSqlParam("@rSurveyTemplateId", SqlDbType.Int, SurveyTemplateId),
                clConnObj.GetSqlParam("@rParameterMasterId", SqlDbType.Int, ParameterMasterId),
                clConnObj.GetSqlParam("@rHealthSurveyAnsTypeId", SqlDbType.SmallInt, (int)HealthSurveyAnsTypeId),
                OrgIdParam,
                UserIdParam);
        }

        public async Task<int> DeleteSurveyParameterDetails(int ParameterDetailsId)
        {
            // Deletes one detail row by its own id, scoped to the session organisation.
            return await Scalar("[sSupport].[pSurveyParameterDetailsDelete]",
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, ParameterDetailsId),
                OrgIdParam,
                UserIdParam);
        }

        public async Task<int> DeleteSurveyDescriptionAndGuidelines(int SurveyTemplateId)
        {
            // Removes the description and guidelines of one template in a single call.
            return await Scalar("[sSupport].[pHealthSurveyDescriptionAndGuidelinesDelete]",
                clConnObj.GetSqlParam("@rSurveyTemplateId", SqlDbType.Int, SurveyTemplateId),
                OrgIdParam,
                UserIdParam);
        }

        public async Task<int> DeleteSurveyGuidelines(int SurveyTemplateId, int GuidelineId)
        {
            // Removes a single guideline of the template, identified by both ids.
            return await Scalar("[sSupport].[pHealthSurveyGuidelinesDelete]",
                clConnObj.GetSqlParam("@rSurveyTemplateId", SqlDbType.Int, SurveyTemplateId),
                clConnObj.GetSqlParam("@rGuidelineId", SqlDbType.Int, GuidelineId),
                OrgIdParam,
                UserIdParam);
        }

        /// <summary>
        /// One procedure for the report set-up sections; Mode picks the work: 0 save, 1 title check,
        /// 2 delete, 3 paged list, 4 one set-up, 5 the template's set-up list.
        /// </summary>
        public async Task<DataTable> ReportSetupAllOperation(ParticipateQuestionSection model)
        {
            // Every field is sent on every call whatever the Mode. Null text fields go as DBNull
            // and IsAscendingOrder as its ToString text.
            DataSet ds = await DataSet("[sSupport].[pHealthSurveyReportSetupAllOperation]",
                clConnObj.GetSqlParam("@rMode", SqlDbType.Int, model.Mode),
                clConnObj.GetSqlParam("@rReportSetupId", SqlDbType.BigInt, model.ReportSetupID),
                clConnObj.GetSqlParam("@rTemplateId", SqlDbType.Int, model.TemplateId),
                clConnObj.GetSqlParam("@rSectionTitle", SqlDbType.NVarChar, (object)model.SectionTitle ?? DBNull.Value),
                clConnObj.GetSqlParam("@rSectionDescription", SqlDbType.NVarChar, (object)model.SectionDescription ?? DBNull.Value),
                clConnObj.GetSqlParam("@rEmployerDescription", SqlDbType.NVarChar, (object)model.EmployerDescription ?? DBNull.Value),
                clConnObj.GetSqlParam("@rReadAboutIt", SqlDbType.NVarChar, (object)model.ReadAboutIt ?? DBNull.Value),
                clConnObj.GetSqlParam("@rProbability", SqlDbType.NVarChar, (object)model.Probability ?? DBNull.Value),
                clConnObj.GetSqlParam("@rWhattoEat", SqlDbType.NVarChar, (object)model.WhattoEat ?? DBNull.Value),
                clConnObj.GetSqlParam("@rParameterMasterIdList", SqlDbType.NVarChar, (object)model.strParameterMasterIdList ?? DBNull.Value),
                clConnObj.GetSqlParam("@rSortColumnName", SqlDbType.NVarChar, (object)model.SortColumnName ?? DBNull.Value),
                clConnObj.GetSqlParam("@rIsAscendingOrder", SqlDbType.Bit, model.IsAscendingOrder.ToString()),
                clConnObj.GetSqlParam("@rPageSize", SqlDbType.Int, model.PageSize),
                clConnObj.GetSqlParam("@rPageNumber", SqlDbType.Int, model.PageNumber),
                clConnObj.GetSqlParam("@rGlobalSearch", SqlDbType.NVarChar, (object)model.GlobalSearch ?? DBNull.Value),
                OrgIdParam,
                UserIdParam);
            // Only the first table is returned. When the call fails the helper's DataSet has no
            // tables, so an empty DataTable comes back instead of an exception.
            return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }

        public async Task<List<string>> BindQuestionList(int SurveyTemplateId, string ReportSetupIDs)
        {
            // ReportSetupIDs is a single text value holding the set-up ids.
            return await List<string>("[sSupport].[pHealthSurveyQuestionListGet]",
                clConnObj.GetSqlParam("@rSurveyTemplateId", SqlDbType.Int, SurveyTemplateId),
                clConnObj.GetSqlParam("@rReportSetupIds", SqlDbType.NVarChar, (object)ReportSetupIDs ?? DBNull.Value),
                OrgIdParam);
        }

        public async Task<DataTable> ValidatedCopiedReportSetupDetails(int SurveyTemplateId, string ReportSetupIDs)
        {
            DataSet ds = await DataSet("[sSupport].[pValidatedCopiedReportSetupDetailsGet]",
                clConnObj.GetSqlParam("@rSurveyTemplateId", SqlDbType.Int, SurveyTemplateId),
                clConnObj.GetSqlParam("@rReportSetupIds", SqlDbType.NVarChar, (object)ReportSetupIDs ?? DBNull.Value),
                OrgIdParam);
            // Falls back to an empty table on failure, the same way ReportSetupAllOperation does.
            return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }

        /// <summary>
        /// Runs the procedure and materialises the rows. On any exception it logs the error and
        /// returns an empty list.
        /// </summary>
        private async Task<List<T>> List<T>(string procedure, params SqlParameter[] parameters)
        {
            List<T> list = new List<T>();
            try
            {
                list = (await clConnObj.ExecuteSQLAsync<T>(procedure, CommandType.StoredProcedure, parameters)).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return list;
        }

        /// <summary>
        /// The table-less DataSet returned on failure is why the callers above check Tables.Count.
        /// </summary>
        private async Task<DataSet> DataSet(string procedure, params SqlParameter[] parameters)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync(procedure, CommandType.StoredProcedure, parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// The procedure's scalar result, or -101 when the call throws.
        /// </summary>
        private async Task<int> Scalar(string procedure, params SqlParameter[] parameters)
        {
            try
            {
                // Convert.ToInt32 maps a null scalar to 0 and throws FormatException on
                // non-numeric text, which is caught like a database error. For example, "5" gives
                // 5, null gives 0 and "abc" gives -101.
                return Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(procedure, CommandType.StoredProcedure, parameters));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return -101;
            }
        }

        /// <summary>
        /// The markup or JSON text the procedure returns as its scalar, or "" when the call throws.
        /// </summary>
        private async Task<string> Text(string procedure, params SqlParameter[] parameters)
        {
            try
            {
                // The scalar string is returned as it comes, with no conversion.
                return await clConnObj.ExecuteSQLScalarAsync(procedure, CommandType.StoredProcedure, parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return "";
            }
        }
    }
}
