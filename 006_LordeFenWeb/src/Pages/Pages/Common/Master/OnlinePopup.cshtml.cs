/*
 * Backs a popup that shows and edits test-case descriptions for the screen the user currently has
 * open. Handlers take CurrentScreenId from SecuritySession.UserProfile and delegate to a newly
 * built OnlinePopupDB, which returns DataSets. Opening the popup gathers test cases, dependent
 * functionality and configuration and has OnlinePopupDB merge them into one string. Save and
 * delete return the first cell of their result, and the list handler returns a JSON array. Errors
 * are logged, and each POST handler falls back to an empty string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Common.Master
{
    public class OnlinePopupModel : PageModel
    {
        #region -- Variable --
        private readonly IOptions<ConnectionStrings> strConnectionString;
        #endregion

        #region -- Class Object --
        /// <summary>
        /// Both properties build a new instance on every access.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }
        public OnlinePopupDB _OnlinePopupDB { get { return new OnlinePopupDB(strConnectionString); } }
        #endregion

        #region -- Constructor --
        public OnlinePopupModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
        }
        #endregion
        public void OnGet()
        { }

        #region -- On Post --
        /// <summary>
        /// Loaded while the popup opens
        /// </summary>
        /// <returns></returns>
        public async Task<IActionResult> OnPostOnlinePopupMethod()
        {
            // Created before the try so that an error still yields an empty string rather than no
            // response.
            StringBuilder OutString = new StringBuilder();
            try
            {
                // The three queries run one after another. getStringBuilder receives them as test
                // cases, dependencies, configuration, which differs from the variable order ds1,
                // ds, ds2.
                int? ScreenId = SecuritySession.UserProfile.CurrentScreenId;
                DataSet ds1 = await _OnlinePopupDB.getTestCaseDescription(ScreenId);
                DataSet ds = await _OnlinePopupDB.getDependentFunctionlity(ScreenId);
                DataSet ds2 = await _OnlinePopupDB.getConfiguration(ScreenId, SecuritySession.UserProfile.OrgId);

                OutString = _OnlinePopupDB.getStringBuilder(ds1, ds, ds2);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(OutString.ToString());
        }

        /// <summary>
        /// After clicking save, it will insert and the latest data will be loaded
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="TestCaseDescription"></param>
        /// <returns></returns>
        public async Task<IActionResult> OnPostTestCaseSaveOrUpdate(string Id, string TestCaseDescription)
        {
            // Starting with an empty DataSet means a failed call leaves Tables.Count at 0, which
            // selects "" below.
            DataSet ds = new DataSet();
            try
            {
                int? ScreenId = SecuritySession.UserProfile.CurrentScreenId;
                // Convert.ToInt32 turns a null Id into 0. A non-numeric Id throws a
                // FormatException, which is caught.
                ds = await _OnlinePopupDB.getTestCaseSaveOrUpdate(ScreenId, Convert.ToInt32(Id), TestCaseDescription);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // The response is the first column of the first row as text.
            return new JsonResult(ds.Tables.Count > 0 ? ds.Tables[0].Rows[0][0].ToString() : "");
        }

        /// <summary>
        /// Loaded while page loading
        /// </summary>
        /// <returns></returns>
        public async Task<IActionResult> OnPostTestCaseList()
        {
            // As with save, the empty DataSet gives an empty-string response if the query fails.
            DataSet ds = new DataSet();
            try
            {
                int? ScreenId = SecuritySession.UserProfile.CurrentScreenId;
                ds = await _OnlinePopupDB.getTestCaseList(ScreenId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // On success the first table goes back as a JSON array.
            return new JsonResult(ds.Tables.Count > 0 ? clConnObj.DataTableToJSONArray(ds.Tables[0]) : "");
        }

        /// <summary>
        /// Used to delete the data
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public async Task<IActionResult> OnPostTestCaseDelete(string Id)
        {
            DataSet ds = new DataSet();
            try
            {
                // The delete is keyed only by the converted Id. The current screen id is not
                // passed.
                ds = await _OnlinePopupDB.getTestCaseDelete(Convert.ToInt32(Id));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Uses the same first-cell response as save.
            return new JsonResult(ds.Tables.Count > 0 ? ds.Tables[0].Rows[0][0].ToString() : "");
        }
        #endregion
    }
}
