/*
 * Reads examination data for the quick OPD screen from SQL Server stored procedures. Both methods
 * get their connection through clConnObj, which builds a fresh clConn from the injected connection
 * strings on every read, so calls share no connection object. BindActivityDatas returns the raw
 * DataSet and swallows errors. GetDocuments picks one of three document procedures from the user's
 * upload setting, sends the caller's read and delete rights for the quick OPD task, and returns
 * the first result table as JSON.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class QuickOpdReportDB
    {
        /// <summary>
        /// Injected connection strings, kept only so that clConn instances can be built on demand.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public IOptions<AppSettings> Options { get; }
        public QuickOpdReportDB(IOptions<ConnectionStrings> _strConnectionString,IOptions<AppSettings> options)
        {
            strConnectionString = _strConnectionString;
            Options = options;
        }
        /// <summary>
        /// Returns a new clConn on every get, so in GetDocuments the query and each GetSqlParam
        /// call go through separate instances, all built from the same settings.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        public async Task<DataSet> BindActivityDatas()
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pGetActivities]", CommandType.StoredProcedure);
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so callers get the empty DataSet created
                // above and cannot tell an error from an empty result.
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Both permission flags come from the current security session rather than from the
        /// caller, and the organisation id comes from the session profile; a null code throws
        /// before any query runs.
        /// </summary>
        public async Task<string> GetDocuments(int etyp, int setup, string code)
        {
            // Question marks in the incoming code become backslashes before it goes to the
            // 300-character @code parameter, e.g. "A?B" becomes "A\B".
            code = code.Replace("?", "\\");

            //For Security Parameter
            bool rights = SecurityHelper.IsTaskPermissionAllowed(TaskId.Examination.OPDQuick, PermissionType.Read);
            bool deleteRights = SecurityHelper.IsTaskPermissionAllowed(TaskId.Examination.OPDQuick, PermissionType.Delete);

            DataSet ds;
            // The upload setting selects the procedure. No setting and "Local Drive" both use
            // prc_getDocuments_newopd, "Different Drive" uses prc_getDocumentsoutside_newopd, and
            // any other value falls to prc_getDocumentAzure_newopd. All four branches send the
            // same six parameters. Unlike in BindActivityDatas, query errors here are not caught
            // and reach the caller.
            if (ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration") == null)
                ds = await clConnObj.getDataSetAsync("prc_getDocuments_newopd", CommandType.StoredProcedure, new SqlParameter[]
                        {
                        clConnObj.GetSqlParam("@maintypeid", System.Data.SqlDbType.Int, 4, etyp.ToString()),
                        clConnObj.GetSqlParam("@setupid", System.Data.SqlDbType.Int, 4, setup.ToString()),
                        clConnObj.GetSqlParam("@code",System.Data.SqlDbType.VarChar,300,code),
                        clConnObj.GetSqlParam("@readpermission", System.Data.SqlDbType.Bit, 1, rights.ToString()),
                        clConnObj.GetSqlParam("@deletepermission", System.Data.SqlDbType.Bit, 1, deleteRights.ToString()),
                        clConnObj.GetSqlParam("@orgid",System.Data.SqlDbType.Int,4,SecuritySession.UserProfile.OrgId.ToString()),
                        });

            else if (ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString() == "Local Drive")
                ds = await clConnObj.getDataSetAsync("prc_getDocuments_newopd", CommandType.StoredProcedure, new SqlParameter[]
                    {
                            clConnObj.GetSqlParam("@maintypeid", System.Data.SqlDbType.Int, 4, etyp.ToString()),
                            clConnObj.GetSqlParam("@setupid", System.Data.SqlDbType.Int, 4, setup.ToString()),
                            clConnObj.GetSqlParam("@code",System.Data.SqlDbType.VarChar,300,code),
                            clConnObj.GetSqlParam("@readpermission", System.Data.SqlDbType.Bit, 1, rights.ToString()),
                            clConnObj.GetSqlParam("@deletepermission", System.Data.SqlDbType.Bit, 1, deleteRights.ToString()),
                            clConnObj.GetSqlParam("@orgid",System.Data.SqlDbType.Int,4,SecuritySession.UserProfile.OrgId.ToString())
                    });
            else if (ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString() == "Different Drive")
                ds = await clConnObj.getDataSetAsync("prc_getDocumentsoutside_newopd", CommandType.StoredProcedure, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@maintypeid", System.Data.SqlDbType.Int, 4, etyp.ToString()),
                        clConnObj.GetSqlParam("@setupid", System.Data.SqlDbType.Int, 4, setup.ToString()),
                        clConnObj.GetSqlParam("@code",System.Data.SqlDbType.VarChar,300,code),
                        clConnObj.GetSqlParam("@readpermission", System.Data.SqlDbType.Bit, 1, rights.ToString()),
                        clConnObj.GetSqlParam("@deletepermission", System.Data.SqlDbType.Bit, 1, deleteRights.ToString()),
                        clConnObj.GetSqlParam("@orgid",System.Data.SqlDbType.Int,4,SecuritySession.UserProfile.OrgId.ToString())
                    });
            else
                ds = await clConnObj.getDataSetAsync("prc_getDocumentAzure_newopd", CommandType.StoredProcedure, new SqlParameter[]
                    {
                clConnObj.GetSqlParam("@maintypeid", System.Data.SqlDbType.Int, 4, etyp.ToString()),
                clConnObj.GetSqlParam("@setupid", System.Data.SqlDbType.Int, 4, setup.ToString()),
                clConnObj.GetSqlParam("@code",System.Data.SqlDbType.VarChar,300,code),
                clConnObj.GetSqlParam("@readpermission", System.Data.SqlDbType.Bit, 1, rights.ToString()),
                clConnObj.GetSqlParam("@deletepermission", System.Data.SqlDbType.Bit, 1, deleteRights.ToString()),
                clConnObj.GetSqlParam("@orgid",System.Data.SqlDbType.Int,4,SecuritySession.UserProfile.OrgId.ToString())
                    });
            // Only the first result table is serialised, so the chosen procedure must return at
            // least one table or Tables[0] throws.
            return clConnObj.DataTableToJSONArray(ds.Tables[0], false);
        }
    }
}
