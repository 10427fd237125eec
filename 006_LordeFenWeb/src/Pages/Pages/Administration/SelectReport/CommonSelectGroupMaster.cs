/*
 * Serves a report-group administration page: non-obsolete groups become dropdown items, the
 * reports of a chosen group are read for the signed-in organisation, and the chosen reports are
 * saved back as XML. Each database call goes through clConn, built from the injected connection
 * strings. Failures never propagate: they are logged and a fallback value is returned instead.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Administration.SelectReport
{
    public class CommonSelectGroupMaster
    {
        private IOptions<ConnectionStrings> _strConnectionString { get; set; }
        public CommonSelectGroupMaster(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }
        public clConn clConnObj
        {
            get
            {
                // A new clConn is built on every read of this property, so a method that touches
                // clConnObj twice works with two separate instances.
                return new clConn(this._strConnectionString);
            }
        }
        public async Task<List<SelectListItem>> GetReportGroupList()
        {
            List<SelectListItem> items = new List<SelectListItem>();
            try
            {
                // The aliases Value and Text match SelectListItem's property names; the group id
                // is cast to text because Value is a string.
                string SQLQuery = @"SELECT CAST(rReportGroup as VARCHAR) as Value, rReportTitle as Text
                                    FROM Administration.lkpRepReportGroup WHERE rIsObsolete=@rIsObsolete
                                    ORDER BY rReportTitle";
                // The bit parameter is given the string from false.ToString(), so only groups
                // whose rIsObsolete is 0 are listed.
                var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(SQLQuery,
                                     CommandType.Text,
                                     new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()) });

                items = result.ToList();
            }
            catch (Exception ex)
            {
                // On any failure the error is logged and the still-empty list is returned, so the
                // dropdown renders with no options.
                Log.Error(ex, ex.Message);
            }
            return items;
        }
        public async Task<List<IndexModel.Report>> GetSeletedGroupReportList(int reportGroupId)
        {
            try
            {
                // A reportGroupId of 0 skips the query and falls through to return null, as does
                // an exception, so callers get null rather than an empty list.
                if (reportGroupId != 0)
                {
                    // Results are scoped to the current session's organisation through
                    // SecuritySession.UserProfile.OrgId, so the same group can yield different
                    // rows per organisation.
                    var result = await clConnObj.ExecuteSQLAsync<IndexModel.Report>("sCommon.pReportOrgGet",
                                     CommandType.StoredProcedure,
                                     new SqlParameter[] { clConnObj.GetSqlParam("@rReportGroup", SqlDbType.Int, reportGroupId.ToString()),
                                                          clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())});

                    var items = result.ToList();

                    return items;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return null;
        }
        /// <summary>
        /// Saves the selected reports of a report group for the user's organisation.
        /// </summary>
        /// <param name="reportGroupId"></param>
        /// <param name="reportDetailsXml"></param>
        public async Task<int> SaveSelectedReportGroupList(int reportGroupId, string reportDetailsXml)
        {
            try
            {
                // The procedure receives the group, the session's organisation and the XML
                // describing the selected reports, and its scalar result is returned as an int.
                var result= await clConnObj.ExecuteSQLScalarAsync("sCommon.pReportOrgAdd",
                                     CommandType.StoredProcedure,
                                     new SqlParameter[] { clConnObj.GetSqlParam("@rReportGroup", SqlDbType.Int, reportGroupId.ToString()),
                                                          clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                                                          clConnObj.GetSqlParam("@rXmldoc", SqlDbType.NVarChar, reportDetailsXml) });
                // Convert.ToInt32 turns a null scalar into 0, so 0 means either that or a logged
                // exception.
                return Convert.ToInt32(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return 0;
        }
    }
}
