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
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.HealthSurveyDA
{
    /// <summary>
    /// Survey templates, their questions, guidelines, set-up indicators, report set-ups and program
    /// mappings, read and written through the sSupport procedures of the template master screens.
    /// </summary>
    public class SurveyTemplateMasterDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public SurveyTemplateMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        public clConn clConnObj => new clConn(strConnectionString);

        private SqlParameter OrgIdParam => clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId);
        private SqlParameter UserIdParam => clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId);

        public async Task<List<SelectListItem>> GetSurveyTemplateMasterDropdown()
        {
            return await List<SelectListItem>("[sSupport].[pSurveyTemplateMasterDropdownGet]", OrgIdParam);
        }

        public async Task<List<SurveyTemplateMaster>> GetSurveyTemplateMasterList(SurveyTemplateMaster surveyTemplateMaster)
        {
            return await List<SurveyTemplateMaster>("[sSupport].[pSurveyTemplateMasterListGet]",
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, surveyTemplateMaster.Id),
                OrgIdParam);
        }

        public async Task<SurveyTemplateMaster> GetSurveyTemplateMaster(int SurveyTemplateId)
        {
            return (await GetSurveyTemplateMasterList(new SurveyTemplateMaster { Id = SurveyTemplateId })).FirstOrDefault();
        }

        public async Task<DataSet> GetReservedSurveyTemplate(int TemplateMasterId, short TypeId)
        {
            return await DataSet("[sSupport].[pReservedSurveyTemplateGet]",
                clConnObj.GetSqlParam("@rTemplateMasterId", SqlDbType.Int, TemplateMasterId),
                clConnObj.GetSqlParam("@rTypeId", SqlDbType.SmallInt, (int)TypeId),
                OrgIdParam);
        }

        public async Task<string> GetTemplateMasterDropdown()
        {
            return await Text("[sSupport].[pTemplateMasterDropdownGet]", OrgIdParam);
        }

        public async Task<List<string>> GetSurveyParameterMaster(int SurveyTemplateId)
        {
            return await Texts("[sSupport].[pSurveyParameterMasterGet]",
                clConnObj.GetSqlParam("@rSurveyTemplateId", SqlDbType.Int, SurveyTemplateId),
                OrgIdParam);
        }

        public async Task<Tuple<SurveyParameterMaster, string>> GetSurveyParameterDetails(SurveyParameterMaster surveyParameterMaster)
        {
            SurveyParameterMaster master = (await List<SurveyParameterMaster>("[sSupport].[pSurveyParameterMasterByIdGet]",
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, surveyParameterMaster.Id),
                OrgIdParam)).FirstOrDefault();
            string details = await Text("[sSupport].[pSurveyParameterDetailsGet]",
                clConnObj.GetSqlParam("@rHealthSurveyParameterMasterId", SqlDbType.Int, surveyParameterMaster.Id),
                OrgIdParam);
            return new Tuple<SurveyParameterMaster, string>(master, details);
        }

        public async Task<string> GetSurveyParameterMasterList(int SurveyTemplateId)
        {
            return await Text("[sSupport].[pSurveyParameterMasterListGet]",
                clConnObj.GetSqlParam("@rSurveyTemplateId", SqlDbType.Int, SurveyTemplateId),
                OrgIdParam);
        }

        public async Task<string> GetHealthSetupIndicatorList(int SurveyTemplateId)
        {
            return await Text("[sSupport].[pHealthSetupIndicatorListGet]",
                clConnObj.GetSqlParam("@rSurveyTemplateId", SqlDbType.Int, SurveyTemplateId),
                OrgIdParam);
        }

        public async Task<DataSet> GetDescriptionAndGuidelines(int SurveyTemplateId)
        {
            return await DataSet("[sSupport].[pHealthSurveyDescriptionAndGuidelinesGet]",
                clConnObj.GetSqlParam("@rSurveyTemplateId", SqlDbType.Int, SurveyTemplateId),
                OrgIdParam);
        }

        public async Task<string> GetHealthSurveyPreview(int SurveyTemplateId)
        {
            return await Text("[sSupport].[pHealthSurveyPreviewGet]",
                clConnObj.GetSqlParam("@rSurveyTemplateId", SqlDbType.Int, SurveyTemplateId),
                OrgIdParam);
        }

        public async Task<DataSet> EmployerViewReport(long Id)
        {
            return await DataSet("[sSupport].[pEmployerViewReportGet]",
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, Id),
                OrgIdParam);
        }

        public async Task<int> SaveOrUpdateSurveyTemplateMaster(SurveyTemplateMaster surveyTemplateMaster)
        {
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
            return await Scalar("[sSupport].[pSurveyParametersSaveOrUpdate]",
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, surveyParameterDetailsXml.Id),
                clConnObj.GetSqlParam("@rHealthSurveyId", SqlDbType.Int, surveyParameterDetailsXml.HealthSurveyId),
                clConnObj.GetSqlParam("@rAssignSurveyId", SqlDbType.Int, surveyParameterDetailsXml.AssignSurveyID),
                clConnObj.GetSqlParam("@rStrXmlParameterMaster", SqlDbType.NVarChar, (object)surveyParameterDetailsXml.StrXmlParameterMaster ?? DBNull.Value),
                clConnObj.GetSqlParam("@rStrXmlParameterDetail", SqlDbType.NVarChar, (object)surveyParameterDetailsXml.StrXmlParameterDetail ?? DBNull.Value),
                OrgIdParam,
                UserIdParam);
        }

        public async Task<int> UpdateOrderIndex(SurveyParameterDetailsXml surveyParameterDetailsXml)
        {
            return await Scalar("[sSupport].[pSurveyParameterOrderIndexUpdate]",
                clConnObj.GetSqlParam("@rHealthSurveyId", SqlDbType.Int, surveyParameterDetailsXml.HealthSurveyId),
                clConnObj.GetSqlParam("@rStrXmlParameterMaster", SqlDbType.NVarChar, (object)surveyParameterDetailsXml.StrXmlParameterMaster ?? DBNull.Value),
                OrgIdParam,
                UserIdParam);
        }

        public async Task<int> UpdateShortName(SurveyParameterDetailsXml surveyParameterDetailsXml)
        {
            return await Scalar("[sSupport].[pSurveyParameterShortNameUpdate]",
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, surveyParameterDetailsXml.Id),
                clConnObj.GetSqlParam("@rShortName", SqlDbType.NVarChar, (object)surveyParameterDetailsXml.ShortName ?? DBNull.Value),
                OrgIdParam,
                UserIdParam);
        }

        public async Task<int> SaveOrUpdateHealthSurveySetupIndicator(string strXmlSetupIndicator)
        {
            return await Scalar("[sSupport].[pHealthSurveySetupIndicatorSaveOrUpdate]",
                clConnObj.GetSqlParam("@rStrXmlSetupIndicator", SqlDbType.NVarChar, (object)strXmlSetupIndicator ?? DBNull.Value),
                OrgIdParam,
                UserIdParam);
        }

        public async Task<int> SaveOrUpdateHealthSurveyDescriptionAndGuidelines(int HealthSurveyId, string Description, string strXmlGuidelines)
        {
            return await Scalar("[sSupport].[pHealthSurveyDescriptionAndGuidelinesSaveOrUpdate]",
                clConnObj.GetSqlParam("@rHealthSurveyId", SqlDbType.Int, HealthSurveyId),
                clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, (object)Description ?? DBNull.Value),
                clConnObj.GetSqlParam("@rStrXmlGuidelines", SqlDbType.NVarChar, (object)strXmlGuidelines ?? DBNull.Value),
                OrgIdParam,
                UserIdParam);
        }

        public async Task<int> SaveOrUpdateProgramMapping(string strXmlProgramMapping)
        {
            return await Scalar("[sSupport].[pHealthSurveyProgramMappingSaveOrUpdate]",
                clConnObj.GetSqlParam("@rStrXmlProgramMapping", SqlDbType.NVarChar, (object)strXmlProgramMapping ?? DBNull.Value),
                OrgIdParam,
                UserIdParam);
        }

        public async Task<string> GetProgramMappingList(int SurveyTemplateId)
        {
            return await Text("[sSupport].[pHealthSurveyProgramMappingListGet]",
                clConnObj.GetSqlParam("@rSurveyTemplateId", SqlDbType.Int, SurveyTemplateId),
                OrgIdParam);
        }

        public async Task<DataSet> GetHealthSurveyTemplateMasterCopy(int FromSurveyTemplateId, int ToSurveyTemplateId, string strParameterMasterIdList, string strReportSetupIdList)
        {
            return await DataSet("[sSupport].[pHealthSurveyTemplateMasterCopy]",
                clConnObj.GetSqlParam("@rFromSurveyTemplateId", SqlDbType.Int, FromSurveyTemplateId),
                clConnObj.GetSqlParam("@rToSurveyTemplateId", SqlDbType.Int, ToSurveyTemplateId),
                clConnObj.GetSqlParam("@rParameterMasterIdList", SqlDbType.NVarChar, (object)strParameterMasterIdList ?? DBNull.Value),
                clConnObj.GetSqlParam("@rReportSetupIdList", SqlDbType.NVarChar, (object)strReportSetupIdList ?? DBNull.Value),
                OrgIdParam,
                UserIdParam);
        }

        public async Task<int> DeleteSurveyTemplateMaster(int TemplateMasterId)
        {
            return await Scalar("[sSupport].[pSurveyTemplateMasterDelete]",
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, TemplateMasterId),
                OrgIdParam,
                UserIdParam);
        }

        public async Task<int> DeleteSurveyParameterMaster(int SurveyTemplateId, int ParameterMasterId, short HealthSurveyAnsTypeId)
        {
            return await Scalar("[sSupport].[pSurveyParameterMasterDelete]",
                clConnObj.GetSqlParam("@rSurveyTemplateId", SqlDbType.Int, SurveyTemplateId),
                clConnObj.GetSqlParam("@rParameterMasterId", SqlDbType.Int, ParameterMasterId),
                clConnObj.GetSqlParam("@rHealthSurveyAnsTypeId", SqlDbType.SmallInt, (int)HealthSurveyAnsTypeId),
                OrgIdParam,
                UserIdParam);
        }

        public async Task<int> DeleteSurveyParameterDetails(int ParameterDetailsId)
        {
            return await Scalar("[sSupport].[pSurveyParameterDetailsDelete]",
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, ParameterDetailsId),
                OrgIdParam,
                UserIdParam);
        }

        public async Task<int> DeleteSurveyDescriptionAndGuidelines(int SurveyTemplateId)
        {
            return await Scalar("[sSupport].[pHealthSurveyDescriptionAndGuidelinesDelete]",
                clConnObj.GetSqlParam("@rSurveyTemplateId", SqlDbType.Int, SurveyTemplateId),
                OrgIdParam,
                UserIdParam);
        }

        public async Task<int> DeleteSurveyGuidelines(int SurveyTemplateId, int GuidelineId)
        {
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
            return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }

        public async Task<List<string>> BindQuestionList(int SurveyTemplateId, string ReportSetupIDs)
        {
            return await Texts("[sSupport].[pHealthSurveyQuestionListGet]",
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
            return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }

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

        private async Task<int> Scalar(string procedure, params SqlParameter[] parameters)
        {
            int result = 0;
            try
            {
                int.TryParse(await clConnObj.ExecuteSQLScalarAsync(procedure, CommandType.StoredProcedure, parameters), out result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return result;
        }

        private async Task<string> Text(string procedure, params SqlParameter[] parameters)
        {
            List<string> texts = await Texts(procedure, parameters);
            return texts.Count > 0 ? texts[0] : "";
        }

        /// <summary>
        /// One text per result set: the rows of its first column joined, as a long JSON text comes
        /// back split over several rows.
        /// </summary>
        private async Task<List<string>> Texts(string procedure, params SqlParameter[] parameters)
        {
            DataSet ds = await DataSet(procedure, parameters);
            return JoinResultTexts(ds);
        }

        private static List<string> JoinResultTexts(DataSet ds)
        {
            List<string> texts = new List<string>();
            foreach (DataTable table in ds.Tables)
            {
                StringBuilder text = new StringBuilder();
                if (table.Columns.Count > 0)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        text.Append(Convert.ToString(row[0]));
                    }
                }
                texts.Add(text.ToString());
            }
            return texts;
        }
    }
}
