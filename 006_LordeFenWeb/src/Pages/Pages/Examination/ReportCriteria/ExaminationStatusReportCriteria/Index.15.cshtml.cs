using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Application.Services.ExaminationServices;
using LordeFen.Application.Services.Organisations;
using LordeFen.Application.Services.Site;
using LordeFen.Application.Services.SystemAdmin;
using LordeFen.Application.Services.SystemSecurity;
using LordeFen.Web.IModel.Service.DepartmentService;
using LordeFen.Web.IModel.Service.SiteService;
using LordeFen.Web.IModel.Service.VendorService;
using LordeFen.Web.Pages.Filter.StackedFilter;
using LordeFen.Web.Pages.Filter.StackedFilter.Item;
using System.Data.Common;


namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExaminationStatusReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Private and nested, so these report numbers are visible only inside this page model.
        /// </summary>
        private static class ExaminationStatusReportCriteria
        {
            /// <summary>
            /// Explicit values keep each report's number fixed even if members are reordered or new
            /// ones are inserted.
            /// </summary>
            public enum Report
            {
                ExaminationList = 10047, //Examination List Report
                ExaminationStatus = 10048, //Examination Status Report
                NotStartedExamination = 10049 //Not Started Examination Report
            }
        }
    }
}
