namespace LordeFen.Report.Pages
{
    public partial class Pages_Common_Report_DefaultReportViewer
    {
        protected global::System.Web.UI.WebControls.HiddenField InvisibleLabel;

        protected global::Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Button hiddenTargetControlForModalPopup;
    }
}
