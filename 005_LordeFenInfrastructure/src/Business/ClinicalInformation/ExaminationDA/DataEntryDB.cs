/*
 * Loads data-entry templates through two stored procedures. One filters by examination type,
 * template code, template name and organisation, and the other fetches by id. Each method starts
 * from an empty list and replaces it with the mapped rows only when the call succeeds. On any
 * exception the method logs through Serilog and returns that empty list, so callers never receive
 * null. The private clConnObj builds a new clConn from the injected connection-string options on
 * every access.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class DataEntryDB
    {
        readonly IOptions<ConnectionStrings> strConnectionString;
        public DataEntryDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Filter values come from the passed template rather than the session. The organisation is
        /// taken from dataEntryTemplate.OrgId, so the caller decides which organisation is
        /// searched.
        /// </summary>
        public async Task<List<DataEntryTemplate>> GetDataEntryTemplateList(DataEntryTemplate dataEntryTemplate)
        {
            // Pre-filled so that a failed call still yields an empty list instead of null.
            List<DataEntryTemplate> DataEntryTemplateList = new List<DataEntryTemplate>();
            string SQLQuery = "[sExamination].[pDataEntryTemplateListGet]";
            try
            {
                // A null TemplateCode or TemplateName is sent as an empty string, so those
                // parameters always carry a value. How empty filters match is decided inside the
                // procedure.
                IEnumerable<DataEntryTemplate> storelist = await clConnObj.ExecuteSQLAsync<DataEntryTemplate>(SQLQuery,
                                                                         CommandType.StoredProcedure, new SqlParameter[]
                                            {
                                                   clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.Int, dataEntryTemplate.ExaminationTypeId),
                                                   clConnObj.GetSqlParam("@rTemplateCode", SqlDbType.NVarChar,dataEntryTemplate.TemplateCode??string.Empty),
                                                   clConnObj.GetSqlParam("@rTemplateName", SqlDbType.NVarChar,dataEntryTemplate.TemplateName??string.Empty),
                                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,dataEntryTemplate.OrgId)
                                            });
                DataEntryTemplateList = storelist.ToList();


            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
            return DataEntryTemplateList;

        }
        /// <summary>
        /// Takes a single id but returns a list of whatever rows the procedure yields. The list is
        /// empty when no rows match or when the call fails.
        /// </summary>
        public async Task<List<DataEntryTemplate>> GetDataEntryTemplateListById(int id)
        {
            List<DataEntryTemplate> dataEntryTemplateListById = new List<DataEntryTemplate>();
            string SQLQuery = "[sExamination].[pDataEntryTemplateGetById]";
            try
            {
                // The int id is sent as BigInt, so every int value fits the parameter.
                dataEntryTemplateListById = (await clConnObj.ExecuteSQLAsync<DataEntryTemplate>(SQLQuery,
                                                                         CommandType.StoredProcedure, new SqlParameter[]
                                            {
                                                   clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, id)
                                            })).ToList();

            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
            return dataEntryTemplateListById;

        }
    }
}
