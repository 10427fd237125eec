/*
 * Lists outpatient (OPD) records for cancellation and cancels a chosen record from an admin page.
 * GET and the search POST both run one query path: null search fields become empty strings,
 * missing dates become today, and the dated values are written back to the page. A stored
 * procedure returns the list as one string that the page holds for display. A separate JSON POST
 * handler reads an examination id and a reason, runs the cancel procedure and writes an audit
 * entry. Each of these returns "Success" or "Error" as JSON.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Convert = System.Convert;

namespace LordeFen.Web.Pages.Pages.Administration.OPDCancel
{
    /// <summary>
    /// Data access for this screen, holding only the injected connection options.
    /// </summary>
    public class CommonOPDCancelMaster
    {
        readonly IOptions<ConnectionStrings> strConnectionString;

        public CommonOPDCancelMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        public clConn clConn
        {
            get
            {
                // Every read of this property builds a new clConn, so one method touches several
                // instances.
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Returns the procedure's scalar result, or an empty string on any failure, since errors
        /// are logged and swallowed here. ToString is called on every argument, so a null one
        /// throws inside the try and also yields "". Results are filtered by the current user's
        /// store location from the session.
        /// </summary>
        public async Task<string> GetOPDRecordsForCancel(string oPDNumber, string code, string name, string fromDate,string toDate)
        {
            string opdRecords = "";
            try
            {
                opdRecords = await clConn.ExecuteSQLScalarAsync("sExamination.pGetOPDRecords", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConn.GetSqlParam("@rCode", SqlDbType.VarChar, 200, code.ToString()),
                    clConn.GetSqlParam("@rOPDNo", SqlDbType.VarChar, 400, oPDNumber.ToString()),
                    clConn.GetSqlParam("@rName", SqlDbType.VarChar,200, name.ToString()),
                    clConn.GetSqlParam("@rFromDate", SqlDbType.VarChar, 200, fromDate.ToString()),
                    clConn.GetSqlParam("@rToDate", SqlDbType.VarChar, 200,toDate.ToString()),clConn.GetSqlParam("@rStoreLocatioId", SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString()),
               });
                
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return opdRecords;
        }

        /// <summary>
        /// Errors are logged here and passed on to the caller, so a failed cancel does not
        /// complete normally.
        /// </summary>
        public async Task CancelOPD(long examinationId, string Reason)
        {
            try
            {
                
                // The reason is sent as NVarChar, so non-ASCII text is passed through unchanged.
                clConn.ExecuteNonQuerySQL("sExamination.pCancelOPD", new SqlParameter[] { 
                    this.clConn.GetSqlParam("@rExaminationId", SqlDbType.BigInt, examinationId.ToString()),
                    this.clConn.GetSqlParam("@rReason", SqlDbType.NVarChar,Reason),
                });

                // The audit entry takes the organisation, user and session from SecuritySession
                // and files the action under the OPD screen id as "Cancel".
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.ClinicalInformationScreenId.Examination.OPD, "Cancel", 0, "" , 3, 2023, false, false, null);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }

    }

    /// <summary>
    /// Razor page model for the cancel screen; the search fields are bound from the posted form.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }

        [BindProperty]
        public string? SearchOPDNo { get; set; }

        [BindProperty]
        public string? SearchCode { get; set; }

        [BindProperty]
        public string? SearchFirstName { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public string? SearchFromDate { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public string? SearchToDate { get; set; }

        public string? OPDCancelList { get; set; }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Options read from configuration replace the injected ones for this page's own
            // queries; the injected options go only to the base class.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.Examination.OPD, strConnectionString);
        }

        /// <summary>
        /// A fresh CommonOPDCancelMaster is built on each read, using the configuration-derived
        /// options.
        /// </summary>
        public CommonOPDCancelMaster CommonOPDCancel
        {
            get
            {
                return new CommonOPDCancelMaster(strConnectionString);
            }
        }

        /// <summary>
        /// On a first visit nothing is bound, so the list shows only today's records.
        /// </summary>
        public async Task OnGet()
        {
            try
            {               
                await GetOPDRecords();
            }
            catch (Exception ex)
            {
               
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        private async Task GetOPDRecords()
        {
            // Null filters become "", which the procedure receives as empty strings rather than
            // database NULL.
            string oPDNumber = SearchOPDNo == null ? "" : SearchOPDNo.ToString();
            string code = SearchCode == null ? "" : SearchCode.ToString();
            string name = SearchFirstName == null  ? "" : SearchFirstName.ToString();
            // A missing date becomes today in dd/MM/yyyy, so with both dates empty the range
            // covers just the current day.
            string searchFromDate = SearchFromDate == null ? DateTime.Now.Date.ToString("dd/MM/yyyy") : SearchFromDate.ToString();
            string searchToDate = SearchToDate == null ? DateTime.Now.Date.ToString("dd/MM/yyyy") : SearchToDate.ToString();

            // Written back so the form redisplays the dates actually used in the query.
            SearchFromDate = searchFromDate;
            SearchToDate = searchToDate;

            OPDCancelList = await CommonOPDCancel.GetOPDRecordsForCancel(oPDNumber, code, name, searchFromDate, searchToDate);
        }

        /// <summary>
        /// Search submit: the bound filters are re-read and the same query runs again.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                await GetOPDRecords();
            }
            catch (Exception ex)
            {
           
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Expects a JSON body with ExaminationId and Reason, both read dynamically, so no shape is
        /// checked before use.
        /// </summary>
        public async Task<IActionResult> OnPostCancelThisOPD([FromBody]object formData) 
        {            
            try
            {
               
                // The bound body is turned back into text and reparsed with Newtonsoft to get a
                // dynamic object.
                dynamic data = JsonConvert.DeserializeObject(formData.ToString());
                string Reason = Convert.ToString(data.Reason);               
                // A non-numeric ExaminationId makes Convert.ToInt64 throw, which falls to the
                // catch below.
                await CommonOPDCancel.CancelOPD(Convert.ToInt64(data.ExaminationId), Reason);

                // Returned only when CancelOPD completes without throwing.
                return new JsonResult("Success");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached when reading the body, converting its fields or the cancel itself throws.
            return new JsonResult("Error");
        }

    }
}
