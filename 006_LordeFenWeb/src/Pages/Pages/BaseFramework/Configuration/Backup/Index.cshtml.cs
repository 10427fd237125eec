/*
 * Lets a user view and change the stored backup settings and start a full SQL Server backup from a
 * Razor page. IndexModel handles GET and the two POST handlers, and it delegates database work to
 * CommonBackupMaster. CommonBackupMaster reads and writes the single backup-settings row with id 1
 * through stored procedures. It builds the BACKUP statement, which the pCreateBackup procedure
 * then runs. Edit rights are read once, in the page constructor, and both POST handlers check them
 * before doing any work.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using Serilog;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Configuration.Backup
{
    public class CommonBackupMaster
    {
        IOptions<ConnectionStrings> strConnectionString;
        public CommonBackupMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Returns a new clConn on each access, so every query in this class opens its own
        /// connection helper from the stored connection strings.
        /// </summary>
        public clConn clConn
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Returns the scalar VersionNumber as a string, or throws after logging if the query
        /// fails.
        /// </summary>
        public async Task<string> GetLicenceVersion()
        {
            string strLicence = string.Empty;
            try
            {
                string _sql = "select VersionNumber from sSystem.tDatabaseInfo";
                string Result = await clConn.ExecuteSQLScalarAsync(_sql, CommandType.Text);
                strLicence = Result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return strLicence;
        }
        /// <summary>
        /// Reads the settings row with id 1 and returns its first mapped row, or null when the
        /// procedure returns no rows.
        /// </summary>
        public async Task<IndexModel.BackupEntity> GetBackupDetails()
        {
            try
            {
                var Result = await clConn.ExecuteSQLAsync<IndexModel.BackupEntity>("sConfig.pBackupDetailGet",
                    CommandType.StoredProcedure,
                    clConn.GetSqlParam("@rId", SqlDbType.BigInt, "1"));
                return Result.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Saves the settings and then makes sure the backup folder exists, so a later backup has a
        /// target directory. Returns 1 when the save, the folder step and the audit entry all
        /// complete. Returns -1 when any of them throws, and the caller reads that as a failed
        /// update.
        /// </summary>
        public async Task<int> UpdateBackupDetails(IndexModel.BackupEntity backup)
        {
            try
            {
                clConn.ExecuteNonQuerySQL("sConfig.pBackupDetailAdd",
                    clConn.GetSqlParam("@rId", SqlDbType.BigInt, backup.Id.ToString()),
                    clConn.GetSqlParam("@rDatabaseId", SqlDbType.TinyInt, backup.DatabaseId.ToString()),
                    clConn.GetSqlParam("@rDatabaseName", SqlDbType.NVarChar, backup.DatabaseName.ToString()),
                    clConn.GetSqlParam("@rBackupPath", SqlDbType.NVarChar, backup.BackupPath.ToString()),
                    clConn.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                DirectoryInfo dir = new DirectoryInfo(backup.BackupPath);
                if (!dir.Exists)
                {
                    dir.Create();
                }
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                    SecuritySession.UserProfile.SessionId, BaseframeworkScreenId.Configuration.Backup, AuditType.Update, 0, "",
                    PermissionType.Update, (int)TaskId.ConfigurationBackup);
                return 1;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return -1;
        }
        /// <summary>
        /// When the settings row is missing, reading its fields throws, and the catch returns an
        /// empty BackupResult whose Result is 0. The page reports that as a backup error.
        /// </summary>
        public async Task<IndexModel.BackupResult> GetDatabaseBackup()
        {
            IndexModel.BackupResult backupResult = new IndexModel.BackupResult();
            try
            {
                string DatabaseName = string.Empty;
                string BackupPath = string.Empty;
                var Result = await clConn.ExecuteSQLAsync<IndexModel.BackupEntity>("sConfig.pBackupDetailGet",
                    CommandType.StoredProcedure,
                    clConn.GetSqlParam("@rId", SqlDbType.BigInt, "1"));
                IndexModel.BackupEntity backup = Result.FirstOrDefault();
                DatabaseName = backup.DatabaseName;
                BackupPath = backup.BackupPath;
                // Creates the folder if it does not exist, so the backup has somewhere to write
                // its file.
                DirectoryInfo dir = new DirectoryInfo(BackupPath);
                if (!dir.Exists)
                {
                    dir.Create();
                }
                // A null database name becomes empty, so the Replace calls below have a string to
                // work on.
                string safeName = DatabaseName ?? string.Empty;
                // Single quotes are doubled so the path stays inside the quoted T-SQL literal; for
                // example, the folder O'Brien becomes O''Brien. The file name is the database
                // name, an underscore, two-digit day, two-digit month and four-digit year, another
                // underscore, then hour, minute and second; a time of 9:07:03 gives the suffix
                // 090703.
                string Backuppth = "'" + BackupPath.Replace("'", "''") + "\\" + safeName.Replace("'", "''") + "_" + DateTime.Now.Day.ToString("00") + DateTime.Now.Month.ToString("00") + DateTime.Now.Year.ToString() + "_" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + ".bak'";

                // A closing bracket in the name is doubled so it stays inside the [ ] identifier;
                // for example, a]b becomes [a]]b].
                string _sql = "BACKUP Database [" + safeName.Replace("]", "]]") + "] TO DISK = " + Backuppth;
                // The procedure's first result row carries the outcome code and text, which
                // OnPostDatabaseBackup checks for the value 1.
                var Res = await clConn.ExecuteSQLAsync<IndexModel.BackupResult>("sConfig.pCreateBackup",
                    CommandType.StoredProcedure,
                    clConn.GetSqlParam("@rSql", SqlDbType.NVarChar, _sql.ToString()));
                return Res.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return backupResult;
            }
        }
    }
    public class IndexModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public string LicenseVersion { get; set; }
        [BindProperty]
        public string DatabaseName { get; set; }
        [BindProperty]
        public string BackupPath { get; set; }

        IOptions<ConnectionStrings> strConnectionStrings;
        /// <summary>
        /// The base class receives the injected options. The backup helper instead uses the strings
        /// returned by getconnectionstring from configuration.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionStrings, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionStrings)
        {
            strConnectionStrings = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Configuration.Backup, strConnectionStrings);
            // Permission is fixed when the page is constructed, and each handler checks AllowEdit
            // before changing anything.
            GetPermission();
        }
        public CommonBackupMaster CommonBackup
        {
            get { return new CommonBackupMaster(strConnectionStrings); }
        }
        private void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Configuration.Backup, PermissionType.Update);


        }
        /// <summary>
        /// If the settings row is missing, reading its fields throws, and the catch shows the load
        /// error instead.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                LicenseVersion = await CommonBackup.GetLicenceVersion();
                BackupEntity backup = await CommonBackup.GetBackupDetails();
                DatabaseName = backup.DatabaseName;
                BackupPath = backup.BackupPath;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in Loading Data";
            }
        }
        public async Task<IActionResult> OnPostUpdateBackupDetails()
        {
            // Without update permission the page is shown again with an error and nothing is
            // saved.
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "Permission denied";
                return Page();
            }
            // If the bound fields fail validation, the page is returned with no message and
            // nothing is saved.
            if (ModelState.IsValid)
            {
                try
                {
                    BackupEntity obj = new BackupEntity();
                    // Id and DatabaseId are fixed at 1, which matches the single row that
                    // GetBackupDetails reads.
                    obj.Id = 1;
                    obj.DatabaseId = 1;
                    obj.DatabaseName = this.DatabaseName;
                    obj.BackupPath = this.BackupPath;
                    int iResult = await CommonBackup.UpdateBackupDetails(obj);
                    // UpdateBackupDetails signals failure by returning -1 rather than throwing, so
                    // the result code is checked here.
                    if (iResult == 1)
                    {
                        TempData["Message"] = "Updated Successfully";
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error in Updating";
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                    TempData["ErrorMessage"] = "Error in Updating";
                }
                return Page();
            }
            return Page();
        }
        /// <summary>
        /// Requires the same update permission as editing the settings. The backup uses the saved
        /// settings, not the values posted with the form.
        /// </summary>
        public async Task<IActionResult> OnPostDatabaseBackup()
        {
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "Permission denied";
                return Page();
            }
            try
            {
                BackupResult Result = await CommonBackup.GetDatabaseBackup();
                // Only a Result of 1 counts as success. The empty result returned after a caught
                // error has 0 and is reported as a failure.
                if (Result.Result == 1)
                {
                    TempData["Message"] = "Backup saved Successfully";
                }
                else
                {
                    TempData["ErrorMessage"] = "Error in Backup";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in Backup";
            }
            return Page();
        }
        /// <summary>
        /// Mirrors one backup-settings row; the same shape is sent back when saving.
        /// </summary>
        public class BackupEntity
        {
            public int Id { get; set; }
            public int DatabaseId { get; set; }
            public string DatabaseName { get; set; }
            public string BackupPath { get; set; }
        }
        /// <summary>
        /// Holds the outcome row from the backup procedure: the numeric code tested for 1 and a
        /// message text.
        /// </summary>
        public class BackupResult
        {
            public int Result { get; set; }
            public string ResultText { get; set; }
        }
    }

}
