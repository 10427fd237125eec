/*
 * Code-behind for a page that shows a report in local processing mode from data already held in
 * ReportSession. Page_Init first ends the page with a timeout alert if the session has no
 * organisation id. Otherwise it sets up an anti-forgery token from a cookie or a new GUID, and
 * hooks a PreLoad check that compares that token and the user name against view state on postback.
 * On the first request it binds the main data set and an optional second one to ReportViewer1. It
 * also handles subreport requests by mapping each subreport path to a stored-procedure fetch keyed
 * by the subreport's first parameter.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LordeFen.Report.Pages
{
    public partial class Pages_Common_Report_DefaultReportViewer : System.Web.UI.Page
    {

        public const int LastPageNumber = 0;
        /// <summary>
        /// Passed to RDLCSubReportProcessing in BindReport.
        /// </summary>
        public readonly string DefaultOrgId;
        /// <summary>
        /// Each access builds a new clConn, so the GetSqlParam and QuerySQL calls inside one Fetch
        /// method go to two separate instances.
        /// </summary>
        private clConn objC
        {
            get
            {
                return new clConn();
            }
        }
        /// <summary>
        /// The cookie name for the token, also used as the view state key that stores it.
        /// </summary>
        private const string AntiXsrfTokenKey = "__AntiXsrfToken";
        private const string AntiXsrfUserNameKey = "__AntiXsrfUserName";
        /// <summary>
        /// Set in Page_Init on every request and compared with the view state copy in
        /// master_Page_PreLoad on postback.
        /// </summary>
        private string _antiXsrfTokenValue;

        protected void Page_PreInit(object sender, EventArgs e)
        {
           

        }
        /// <summary>
        /// The order matters: the token and ViewStateUserKey must be set during Init, before view
        /// state is loaded, and the PreLoad handler must be attached before PreLoad fires.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            // On a missing organisation id the page returns early, so no token is set, no PreLoad
            // check is attached and no report is bound; the startup script shows the alert and
            // closes the window.
            if (SecuritySession.OrgId == null)
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "showalert", "alert('Session Timeout');window.close();", true);
                return;
            }
            var requestCookie = Request.Cookies[AntiXsrfTokenKey];
            Guid requestCookieGuidValue;
            // A cookie is reused only if its value parses as a GUID; a missing or malformed cookie
            // leads to a fresh token.
            if (requestCookie != null && Guid.TryParse(requestCookie.Value, out requestCookieGuidValue))
            {
                // Use the Anti-XSRF token from the cookie
                _antiXsrfTokenValue = requestCookie.Value;
                // ViewStateUserKey ties the page's view state to this token, so view state posted
                // with a different token fails validation.
                Page.ViewStateUserKey = _antiXsrfTokenValue;
            }
            else
            {
                // Generate a new Anti-XSRF token and save to the cookie
                _antiXsrfTokenValue = Guid.NewGuid().ToString("N");
                Page.ViewStateUserKey = _antiXsrfTokenValue;

                var responseCookie = new HttpCookie(AntiXsrfTokenKey)
                {
                    HttpOnly = true, /* attacker can not access to Cookie via client side script */
                    Value = _antiXsrfTokenValue
                };
                // The Secure flag is added only when forms authentication requires SSL and the
                // current request actually came over HTTPS.
                if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
                {
                    responseCookie.Secure = true /* browser should only send cookie through encrypted channel */;
                }
                Response.Cookies.Set(responseCookie);
            }
            Page.PreLoad += master_Page_PreLoad;
            // The report is bound only on the initial request, not on postbacks.
            if (!IsPostBack) {
                 if (ReportSession.ReportDetail !=null) {
                   BindReport();
                 }
            }

        }
        public void LocalReport_SubreportProcessing(object sender, Microsoft.Reporting.WebForms.SubreportProcessingEventArgs e)
        {
            string SubReportIdText = "";
          switch(e.ReportPath)
            {
                case "EmploymentDetail":
                    // Index 0 is read directly, so every subreport handled here must pass at least
                    // one parameter with at least one value.
                    SubReportIdText = e.Parameters[0].Values[0].ToString();
                    e.DataSources.Add(new Microsoft.Reporting.WebForms.ReportDataSource("Employment", FetchHealthCardEmployment(SubReportIdText)));
                    break;
                 // The three general health-card subreport paths share the same fetch and the same
                 // data source name, "HealthCardFull_General".
                 case "HealthCardFullGeneralSub":
                    SubReportIdText = e.Parameters[0].Values[0].ToString();
                    e.DataSources.Add(new Microsoft.Reporting.WebForms.ReportDataSource("HealthCardFull_General", FetchHealthCardGeneral(SubReportIdText)));
                    break;
                case "HealthCardFullGeneralSub_New2":
                    SubReportIdText = e.Parameters[0].Values[0].ToString();
                    e.DataSources.Add(new Microsoft.Reporting.WebForms.ReportDataSource("HealthCardFull_General", FetchHealthCardGeneral(SubReportIdText)));
                    break;
                case "HealthCardFullTestSub":
                    SubReportIdText = e.Parameters[0].Values[0].ToString();
                    e.DataSources.Add(new Microsoft.Reporting.WebForms.ReportDataSource("HealthCardFull_Test", FetchHealthCardFullTestSub(SubReportIdText)));

                    break;
                case "PulmanaryResult":
                    SubReportIdText = e.Parameters[0].Values[0].ToString();
                    e.DataSources.Add(new Microsoft.Reporting.WebForms.ReportDataSource("PulmonaryResult", FetchPulmonaryResult(SubReportIdText)));
                    break;
                case "AudiometryTest":
                    SubReportIdText = e.Parameters[0].Values[0].ToString();
                    e.DataSources.Add(new Microsoft.Reporting.WebForms.ReportDataSource("Audiometry", FetchAudiometry(SubReportIdText)));
                    break;
                case "HealthCardFullGeneralSub_Filter":
                    SubReportIdText = e.Parameters[0].Values[0].ToString();
                    e.DataSources.Add(new Microsoft.Reporting.WebForms.ReportDataSource("HealthCardFull_General", FetchHealthCardGeneral(SubReportIdText)));
                    break;
                // In the claim cases the parameter value is treated as a policy id.
                case "ClaimStatus":
                    string ClaimStatusText = e.Parameters[0].Values[0].ToString();
                    e.DataSources.Add(new Microsoft.Reporting.WebForms.ReportDataSource("ClaimStatus", FetchClaimStatus(ClaimStatusText)));
                        break;
                case "ClaimRelationship":
                    string ClaimRelationshipText = e.Parameters[0].Values[0].ToString();
                    e.DataSources.Add(new Microsoft.Reporting.WebForms.ReportDataSource("ClaimRelationship", FetchClaimRelationship(ClaimRelationshipText)));
                    break;
               case "ClaimCare":
                   string ClaimCareText = e.Parameters[0].Values[0].ToString();
                    e.DataSources.Add(new Microsoft.Reporting.WebForms.ReportDataSource("ClaimCare", FetchClaimCare(ClaimCareText)));
                    break;
                case "ClaimTopHospitals":
                    string ClaimTopHospitalsText = e.Parameters[0].Values[0].ToString();
                    e.DataSources.Add(new Microsoft.Reporting.WebForms.ReportDataSource("ClaimTopHospitals", FetchClaimTopHospitals(ClaimTopHospitalsText)));
                    break;
                case "ClaimTopAilments":
                    string ClaimTopAilmentsText = e.Parameters[0].Values[0].ToString();
                    e.DataSources.Add(new Microsoft.Reporting.WebForms.ReportDataSource("ClaimTopAilments", FetchClaimTopAilments(ClaimTopAilmentsText)));
                    break;
                case "ClaimTreatment":
                    string ClaimTreatmentText = e.Parameters[0].Values[0].ToString();
                    e.DataSources.Add(new Microsoft.Reporting.WebForms.ReportDataSource("ClaimTreatment", FetchClaimTreatment(ClaimTreatmentText)));
                    break;
                case "ClaimTopAilmentCare":
                    string ClaimTopAilmentCareText = e.Parameters[0].Values[0].ToString();
                    e.DataSources.Add(new Microsoft.Reporting.WebForms.ReportDataSource("ClaimTopAilmentCare", FetchClaimTopAilmentCare(ClaimTopAilmentCareText)));
                    break;
              case "ClaimTopAilmentRelationship":
                    string ClaimTopAilmentRelationshipText = e.Parameters[0].Values[0].ToString();
                    e.DataSources.Add(new Microsoft.Reporting.WebForms.ReportDataSource("ClaimTopAilmentRelationship", FetchClaimTopAilmentRelationship(ClaimTopAilmentRelationshipText)));
                    break;
                case "ApproversList":
                    // Here the parameter value is the permit number passed to the approver list
                    // procedure.
                    string permitnumber = e.Parameters[0].Values[0].ToString();
                    e.DataSources.Add(new Microsoft.Reporting.WebForms.ReportDataSource("ApproversList", FetchPermitNumber(permitnumber)));
                    break;

            }
        }

        /// <summary>
        /// On the first request this stores the token and user name in view state. On postback both
        /// must match the values from this request, or the page throws before any event handling.
        /// </summary>
        protected void master_Page_PreLoad(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Set Anti-XSRF token
                ViewState[AntiXsrfTokenKey] = Page.ViewStateUserKey;
                // A null user name is stored as an empty string, matching the way the postback
                // branch normalises it before comparing.
                ViewState[AntiXsrfUserNameKey] = Context.User.Identity.Name ?? String.Empty;
            }
            else
            {
                // Validate the Anti-XSRF token
                if ((string)ViewState[AntiXsrfTokenKey] != _antiXsrfTokenValue
                    || (string)ViewState[AntiXsrfUserNameKey] != (Context.User.Identity.Name ?? String.Empty))
                {
                    throw new InvalidOperationException("Validation of Anti-XSRF token failed.");
                }
            }
            
        }
        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);
        }

        #region private Methods
        /// <summary>
        /// Builds the report from ReportSession.ReportDetail: it points the viewer at the report
        /// file, adds the first table of the main data set under DataSetName, and optionally adds
        /// the first table of a second set. It then subscribes the subreport handler.
        /// </summary>
        private void BindReport()
        {

            if (ReportSession.ReportDetail != null)
            {
                Microsoft.Reporting.WebForms.LocalReport x=new Microsoft.Reporting.WebForms.LocalReport();

                ReportViewer1.ProcessingMode =Microsoft.Reporting.WebForms.ProcessingMode.Local;
                // The "~" is removed before mapping, so a location of "~/Reports/A.rdlc" is passed
                // to MapPath as "/Reports/A.rdlc".
                ReportViewer1.LocalReport.ReportPath = Server.MapPath(ReportSession.ReportDetail.ReportLocationPath.Replace("~",""));
                // Only the first table of the stored DataSet is used; any further tables are
                // ignored.
                Microsoft.Reporting.WebForms.ReportDataSource level1 = new Microsoft.Reporting.WebForms.ReportDataSource(ReportSession.ReportDetail.DataSetName, ReportSession.ReportDetail.DataSet.Tables[0]);

                RDLCSubReportProcessing objClassReport = new RDLCSubReportProcessing(DefaultOrgId);
                objClassReport.AddSubReportDataSource(level1, ReportViewer1);
                ReportViewer1.LocalReport.DataSources.Add(level1);
                ReportViewer1.ZoomMode = Microsoft.Reporting.WebForms.ZoomMode.PageWidth;
                  // The second data source is added only when both its name and its DataSet are
                  // present.
                  if (ReportSession.ReportDetail.DataSetName2 != null && ReportSession.ReportDetail.DataSet2 != null)
                {
                    Microsoft.Reporting.WebForms.ReportDataSource level2 = new Microsoft.Reporting.WebForms.ReportDataSource(ReportSession.ReportDetail.DataSetName2, ReportSession.ReportDetail.DataSet2.Tables[0]);
                    ReportViewer1.LocalReport.DataSources.Add(level2);
                }

                // Subreport data is loaded lazily through this handler while the report is
                // processed, not at bind time.
                ReportViewer1.LocalReport.SubreportProcessing += LocalReport_SubreportProcessing;
            }
        }

      
        /// <summary>
        /// Each Fetch method runs one stored procedure through objC with a single parameter and
        /// returns the first table of the result. They differ only in the procedure name, the
        /// parameter name and the SQL type.
        /// </summary>
        private DataTable FetchPermitNumber(string PermitNumber)
        {
            DataSet DataSet;
            string StrProcName = "[sPermit].[pApproverPermitListGet]";
            DataSet = objC.QuerySQL(StrProcName,
                new SqlParameter[] {
                                            objC.GetSqlParam("@PermitNumber",SqlDbType.NVarChar,PermitNumber),
                });
            return DataSet.Tables[0];
        }
        /// <summary>
        /// The policy id arrives as the subreport's parameter text and is sent as an Int parameter.
        /// </summary>
        private DataTable FetchClaimStatus(string PolicyId)
        {
            DataSet DataSet;
            string StrProcName = "[sSupport].[pRptClaimStatus]";
            DataSet = objC.QuerySQL(StrProcName,
                new SqlParameter[] {
                                            objC.GetSqlParam("@rPolicyId",SqlDbType.Int,PolicyId),
                });
            return DataSet.Tables[0];
        }
        /// <summary>
        /// Same pattern as FetchClaimStatus, with the claim relationship procedure.
        /// </summary>
        private DataTable FetchClaimRelationship(string PolicyId)
        {
            DataSet DataSet;
            string StrProcName = "[sSupport].[pRptClaimRelationShip]";
            DataSet = objC.QuerySQL(StrProcName,
                new SqlParameter[] {
                                            objC.GetSqlParam("@rPolicyId",SqlDbType.Int,PolicyId),
                });
            return DataSet.Tables[0];
        }
        /// <summary>
        /// Same pattern as FetchClaimStatus, with the claim care procedure.
        /// </summary>
        private DataTable FetchClaimCare(string PolicyId) {
            DataSet DataSet;
            string StrProcName = "sSupport.pRptClaimCare";
            DataSet = objC.QuerySQL(StrProcName,
                new SqlParameter[] {
                                            objC.GetSqlParam("@rPolicyId",SqlDbType.Int,PolicyId),
                });
            return DataSet.Tables[0];
        }
        /// <summary>
        /// Same pattern as FetchClaimStatus, with the top hospitals procedure.
        /// </summary>
        private DataTable FetchClaimTopHospitals(string PolicyId)
        {
            DataSet DataSet;
            string StrProcName = "sSupport.pRptClaimTopHospitals";
            DataSet = objC.QuerySQL(StrProcName,
                new SqlParameter[] {
                                            objC.GetSqlParam("@rPolicyId",SqlDbType.Int,PolicyId),
                });
            return DataSet.Tables[0];
        }
        /// <summary>
        /// Same pattern as FetchClaimStatus, with the top ailments procedure.
        /// </summary>
        private DataTable FetchClaimTopAilments(string PolicyId)
        {
            DataSet DataSet;
            string StrProcName = "sSupport.pRptClaimTopAilments";
            DataSet = objC.QuerySQL(StrProcName,
                new SqlParameter[] {
                                            objC.GetSqlParam("@rPolicyId",SqlDbType.Int,PolicyId),
                });
            return DataSet.Tables[0];
        }
        /// <summary>
        /// Same pattern as FetchClaimStatus, with the claim treatment procedure.
        /// </summary>
        private DataTable FetchClaimTreatment(string PolicyId)
        {
            DataSet DataSet;
            string StrProcName = "sSupport.pRptClaimTreatment";
            DataSet = objC.QuerySQL(StrProcName,
                new SqlParameter[] {
                                            objC.GetSqlParam("@rPolicyId",SqlDbType.Int,PolicyId)
                });
            return DataSet.Tables[0];
        }
        /// <summary>
        /// Returns top ailments grouped by care type, using the same policy-id parameter as the
        /// other claim fetches.
        /// </summary>
        private DataTable FetchClaimTopAilmentCare(string PolicyId)
        {
            DataSet DataSet;
            string StrProcName = "sSupport.pRptClaimTopAilmentCareTypeWise";
            DataSet = objC.QuerySQL(StrProcName,
                new SqlParameter[] {
                                            objC.GetSqlParam("@rPolicyId",SqlDbType.Int,PolicyId),
                });
            return DataSet.Tables[0];
        }
        /// <summary>
        /// Returns top ailments grouped by relationship, using the same policy-id parameter as the
        /// other claim fetches.
        /// </summary>
        private DataTable FetchClaimTopAilmentRelationship(string PolicyId)
        {
            DataSet DataSet;
            string StrProcName = "sSupport.pRptClaimTopAilmentRelationWise";
            DataSet = objC.QuerySQL(StrProcName,
                new SqlParameter[] {
                                            objC.GetSqlParam("@rPolicyId",SqlDbType.Int,PolicyId),
                });
            return DataSet.Tables[0];
        }
        private DataTable FetchHealthCardGeneral(string ExaminationIdText)
        {
            DataSet DataSet;
            string StrProcName = "sExamination.pRptGetHealthCardSubGeneralParameters";
            DataSet = objC.QuerySQL(StrProcName,
                new SqlParameter[] {
                                            objC.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationIdText)
                });
            return DataSet.Tables[0];

        }
        /// <summary>
        /// Feeds the "Employment" data source of the EmploymentDetail subreport.
        /// </summary>
        private DataTable FetchHealthCardEmployment(string ExaminationIdText)
        {
            DataSet DataSet;
            string StrProcName = "[sExamination].[pRptGetHealthCardEmploymentDetail]";
            DataSet = objC.QuerySQL(StrProcName,
                new SqlParameter[] {
                                            objC.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationIdText)
                });
            return DataSet.Tables[0];
        }
        /// <summary>
        /// Feeds the "HealthCardFull_Test" data source of the HealthCardFullTestSub subreport.
        /// </summary>
        private DataTable FetchHealthCardFullTestSub(string ExaminationIdText)
        {
            DataSet DataSet;
            string StrProcName = "sExamination.pRptGetHealthCardSubTestsParameters";
            DataSet = objC.QuerySQL(StrProcName,
                new SqlParameter[] {
                                            objC.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationIdText)
                });
            return DataSet.Tables[0];

        }

        /// <summary>
        /// Feeds the "PulmonaryResult" data source; the case label it serves is spelled
        /// "PulmanaryResult".
        /// </summary>
        private DataTable FetchPulmonaryResult(string ExaminationIdText)
        {
            DataSet DataSet;
            string StrProcName = "sExamination.pRptPulmonaryResult";
            DataSet = objC.QuerySQL(StrProcName,
                new SqlParameter[] {
                                            objC.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationIdText)
                });
            return DataSet.Tables[0];

        }

        /// <summary>
        /// Feeds the "Audiometry" data source of the AudiometryTest subreport.
        /// </summary>
        private DataTable FetchAudiometry(string ExaminationIdText)
        {
            DataSet DataSet;
            string StrProcName = "sExamination.pRptAudiometrytest";
            DataSet = objC.QuerySQL(StrProcName,
                new SqlParameter[] {
                                            objC.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationIdText)
                });
            return DataSet.Tables[0];

        }
        #endregion
    }
}
