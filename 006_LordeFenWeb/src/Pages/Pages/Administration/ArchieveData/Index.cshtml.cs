/*
 * Backs a screen that moves examination records into an archive, or brings them back, for a chosen
 * type, round and date range. The lookup handlers and the two data handlers read a JSON body and
 * pull named fields out of it. They pass these as typed parameters to a stored procedure, through
 * a clConn built from the configured connection string, and return the result as JSON. The round
 * lookup and both data handlers read the signed-in user's profile from SecuritySession. Archive
 * and restore also write an audit entry when the session has an id.
 */
using LordeFen.Core.Business.ActivityBE;
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Administration.ArchieveData
{
    public class IndexModel : MasterPageModel
    {
        public readonly string ScreenName;
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSetting;
        public readonly IHttpContextAccessor _ContextAccessor;
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IOptions<AppSettings> _appSetting, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The connection string comes from configuration through getconnectionstring, not from
            // the injected options, and the title lookup on the next line uses it, so this
            // assignment must come first.
            strConnectionString = getconnectionstring(configuration);
            // The title is resolved once per page instance from the ArchiveData screen id, the
            // same id that tags the audit entries below.
            ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.ArchiveData, strConnectionString);
            _ContextAccessor = httpContextAccessor;
            appSetting = _appSetting;
        }
        public void OnGet()
        {

        }
        /// <summary>
        /// A new clConn is built on every read, so each call within a handler uses its own
        /// instance.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Returns the signed-in user's org id as a string, or "0" when the session holds no
        /// profile.
        /// </summary>
        public JsonResult OnPostGetSession()
        {
            if (SecuritySession.UserProfile != null)
            {
                return new JsonResult(SecuritySession.UserProfile.OrgId.ToString());
            }
            else
            {
                return new JsonResult("0");
            }
        }
        public async Task<JsonResult> OnPostBindMainType([FromBody] object str)
        {
            // The body arrives as an untyped object, so its text is parsed again as JSON and read
            // dynamically. A missing Type field or a non-numeric value throws instead of falling
            // back to a default; for example {"Type":"2"} yields 2.
            dynamic xmlDocument = JObject.Parse(str.ToString());
            int _type = int.Parse(xmlDocument.Type.Value);

            // Only the first result table is used, and DataTableToJSON turns it into JSON text.
            DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pGetExaminationMainType]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rType", System.Data.SqlDbType.Int, _type.ToString()));
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));

        }
        public async Task<JsonResult> OnPostBindRounds([FromBody] object str)
        {
            dynamic xmlDocument = JObject.Parse(str.ToString());
            int _type = int.Parse(xmlDocument.Type.Value);

            // Besides the type, rounds are narrowed to the user's store location and org, both
            // taken from the session profile.
            DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pGetExaminationRounds]", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rType", System.Data.SqlDbType.Int, _type.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));

        }

        /// <summary>
        /// Archives examination data for the given type, round and date range. All five fields must
        /// be present, and Type, MainType and Round must parse as integers.
        /// </summary>
        public async Task<JsonResult> OnPostArchieveExaminationDatas([FromBody] object str)
        {
            try
            {
                dynamic xmlDocument = JObject.Parse(str.ToString());
                int _type =int.Parse(xmlDocument.Type.Value);
                int _mainType = int.Parse(xmlDocument.MainType.Value);
                int _setupId = int.Parse(xmlDocument.Round.Value);
                // The dates are passed on unparsed in VarChar(200) parameters, so their format is
                // whatever the procedure accepts.
                string _fromDate = xmlDocument.FromDate.Value;
                string _toDate = xmlDocument.ToDate.Value;

                // Runs with LongCommandTimeOut from app settings instead of the default command
                // timeout. The procedure's scalar result string is returned to the client
                // unchanged.
                string rResult = await clConnObj.ExecuteLongSQLScalarAsync("[sTool].[pArchieveExaminationDatas]", CommandType.StoredProcedure,
                    appSetting.Value.LongCommandTimeOut,
                    clConnObj.GetSqlParam("@rType", System.Data.SqlDbType.Int, _type.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.VarChar, 200, _fromDate),
                    clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.VarChar, 200, _toDate),
                    clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, _setupId.ToString()));

                // The audit entry is written only after the procedure returns, and only when the
                // session id is non-empty. A failing audit call also ends up in the catch below.
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, 
                        SecuritySession.UserProfile.SessionId.ToString(), Convert.ToInt32(ClinicalInformationScreenId.Examination.ArchiveData), 
                        "Archieve Data", 0, "", 3, 2023, false, false);
                }

                return new JsonResult(rResult);
               
            }
            catch (Exception ex)
            {
                // Logs the exception and rethrows it unchanged, so the client sees a failed
                // request rather than a JSON result.
                Log.Error(ex, ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Follows the archive handler step for step, with the same fields, parsing, timeout and
        /// error handling. It calls the restore procedure instead and records the audit entry as
        /// "Restore Data".
        /// </summary>
        public async Task<JsonResult> OnPostRestoreExaminationDatas([FromBody] object str)
        {
            try
            {
                dynamic xmlDocument = JObject.Parse(str.ToString());
                int _type = int.Parse(xmlDocument.Type.Value);
                int _mainType = int.Parse(xmlDocument.MainType.Value);
                int _setupId = int.Parse(xmlDocument.Round.Value);
                string _fromDate = xmlDocument.FromDate.Value;
                string _toDate = xmlDocument.ToDate.Value;

                string rResult = await clConnObj.ExecuteLongSQLScalarAsync("[sTool].[pRestoreExaminationDatas]", CommandType.StoredProcedure,
                    appSetting.Value.LongCommandTimeOut,
                    clConnObj.GetSqlParam("@rType", System.Data.SqlDbType.Int, _type.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.VarChar, 200, _fromDate),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.VarChar, 200, _toDate),
                    clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, _setupId.ToString()));

                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId.ToString(), Convert.ToInt32(ClinicalInformationScreenId.Examination.ArchiveData),
                        "Restore Data", 0, "", 3, 2023, false, false);
                }

                return new JsonResult(rResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
        }
    }
}
