/*
 * Defines two enums, one marking a report as internal, external or none, and one for portrait or
 * landscape page orientation.
 */
using Microsoft.Reporting.WebForms;
using System.Web;
using System.Web.UI;

namespace LordeFen.Report.Pages

{
    public enum ReportType
    {
        Internal,
        External,
        None
    }
    public enum ReportOrientation
    {
        Portrait,
        Landscape
    }
}
