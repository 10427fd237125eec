/*
 * Reads and saves per-organisation LLM provider configurations through stored procedures in the
 * sLLM schema, scoping every call to the signed-in user's OrgId from SecuritySession. Each method
 * builds a fresh clConn through clConnObj and runs one procedure. On any exception it logs through
 * Serilog and returns an empty list, null or zero instead of throwing, so callers must treat those
 * values as possible failures. LLMConfigurationCount builds on LLMConfigurationGetByReferenceId to
 * report whether a usable API key exists, and AddOrUpdateLLMConfig turns the procedure's scalar
 * result into a numeric status code.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE.OcrBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using RestSharp;
using System.Data;
using Serilog;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class LLMConfigurationDB
    {
        /// <summary>
        /// Connection settings handed to every clConn that clConnObj creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IOptions<AppSettings> _appSettings;
        private readonly Microsoft.Extensions.Configuration.IConfiguration _configuration;


        public LLMConfigurationDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// A new clConn is built on each access, so no helper instance is shared between calls or
        /// methods.
        /// </summary>
        public clConn clConnObj => new clConn(_strConnectionString);

        public async Task<List<LLMConfig>> LLMConfigurationGetList()
        {

            String SpName = "[sLLM].[pLLMConfigurationGetList]";
            try
            {
                // The ?. and ?? cover a null result from the helper, so callers always get a list,
                // possibly empty, on success.
                return (await clConnObj.ExecuteSQLAsync<LLMConfig>(SpName, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId)))?.ToList() ?? new List<LLMConfig>();
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            // Reached only after an exception has been logged; the empty list looks the same as
            // "no configurations".
            return new List<LLMConfig>();
        }

        public async Task<LLMConfig?> LLMConfigurationGet(int ModelProviderId)
        {
            String SpName = "[sLLM].[pLLMConfigurationGet]";
            try
            {
                // FirstOrDefault yields null when the procedure returns no row for this provider
                // id and organisation.
                return (await clConnObj.ExecuteSQLAsync<LLMConfig>(SpName, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rModelProviderId", SqlDbType.Int, ModelProviderId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId))).FirstOrDefault();
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return null;
        }

        public async Task<List<SelectListItem>> LLMReferenceDropDownGet()
        {
            String SpName = "[sLLM].[pLLMReferenceDropDownGet]";
            try
            {
                // Rows are mapped straight onto SelectListItem, so the procedure's column names
                // must match that type's properties for the values to bind.
                return (await clConnObj.ExecuteSQLAsync<SelectListItem>(SpName, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString())))?.ToList() ?? new List<SelectListItem>();
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return new List<SelectListItem>();
        }

        public async Task<Int64> AddOrUpdateLLMConfig(LLMConfig readerConfig)
        {
            // Stays 0 if the procedure call or the conversion below throws.
            Int64 StatusCode = 0;
            const String strProcName = "[sLLM].[pLLMConfigurationAddUpdate]";
            try
            {
                // OrgId comes from the session, not from readerConfig, so a configuration is
                // always saved under the caller's own organisation.
                string strResult = await clConnObj.ExecuteSQLScalarAsync(strProcName, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@Id", SqlDbType.Int, readerConfig.Id.ToString()),
                    clConnObj.GetSqlParam("@OrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam("@ModelProvider", SqlDbType.NVarChar, readerConfig.ModelProvider),
                    clConnObj.GetSqlParam("@ModelName", SqlDbType.NVarChar, readerConfig.ModelName),
                    clConnObj.GetSqlParam("@APIKey", SqlDbType.VarChar, readerConfig.APIKey),
                    clConnObj.GetSqlParam("@IsObsolete", SqlDbType.Bit, readerConfig.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@LLMReferenceId", SqlDbType.Int, readerConfig.LLMReferenceId.ToString()));
                // Convert.ToInt64 turns a null result into 0 and throws FormatException on
                // non-numeric text, which the catch logs, leaving StatusCode at 0.
                StatusCode = Convert.ToInt64(strResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        public async Task<LLMConfig?> LLMConfigurationGetByReferenceId(int LLMReferenceId)
        {
            String SpName = "[sLLM].[pLLMConfigurationGetByReferenceId]";
            try
            {
                return (await clConnObj.ExecuteSQLAsync<LLMConfig>(SpName, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rLLMReferenceId", SqlDbType.Int, LLMReferenceId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()))).FirstOrDefault();
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return null;
        }

        /// <summary>
        /// Returns 1 only when a configuration exists for the reference id and its APIKey has
        /// non-whitespace text, otherwise 0; a row whose APIKey is "  " gives 0, so this is a
        /// yes/no flag, not a row count.
        /// </summary>
        public async Task<int> LLMConfigurationCount(int LLMReferenceId)
        {
            int result = 0;
            try
            {
                // This lookup already catches its own errors and returns null, which lands in the
                // 0 path below.
                LLMConfig? objResult = await LLMConfigurationGetByReferenceId(LLMReferenceId);
                if (objResult != null && !(String.IsNullOrWhiteSpace(objResult.APIKey)))
                {
                    return 1;
                }
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return result;

        }
    }
}
