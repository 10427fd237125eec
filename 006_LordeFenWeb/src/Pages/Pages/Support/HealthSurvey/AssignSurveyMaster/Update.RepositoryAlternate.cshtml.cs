/*
 * Loads one survey assignment for display when the page is requested with GET. OnGet stores the
 * connection string, builds the navigation links, reads the assignment id from the query string
 * and calls getAssignSurveyMaster, which runs a stored procedure and puts the rows in data. The
 * connection string has to be set before the load runs, because the load reads the shared static
 * field. UploadInformation only carries upload fields and is not used here.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core.Entities;
using LordeFen.Infrastructure.Repository;
using LordeFen.Web.Models;
using LordeFen.Web.Resources.Resourcefiles;
using System;
using System.Collections.Generic;
using System.Data;


using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Localization;
using LordeFen.Web.BaseLayout;
using LordeFen.Core.DataMigration.Interfaces.Repository;
using LordeFen.Infrastructure.DataMigration.Repository;


using LordeFen.Web.Models.Support.HealthSurveys;
using LordeFen.Core.Entities.Support.HealthSurveys;


namespace LordeFen.Web.Pages.Pages.Support.HealthSurvey.AssignSurveyMaster
{
    public class UpdateModel : BaseLayoutModel
    {
        public string ScreenName { get; set; }

        public string lblMessage { get; set; }
        public string lblError { get; set; }

        /// <summary>
        /// Being static, this is shared by every instance of the page, and each GET sets it again
        /// before the load.
        /// </summary>
        static string connectionString;

        //To get the Department
        public List<SelectListItem> lstDepartments { get; set; }

        public List<SelectListItem> lstParticipantSourceType { get; set; }

        public List<CassignSurveyMaster> data { get; set; }


        public int hdnAssignSurveyMasterId { get; set; }

        public int? hdnDepartment { get; set; }

        public int? hdnParticipantSourceTypeId { get; set; }

        public string hdnReferenceEmployeeId { get; set; }

        public string EmployeeCode { get; set; }

        public string EmployeeName { get; set; }


        public void OnGet()
        {
            connectionString = GetDecryptedConnectionString();
            Navigationlinks();

            ScreenName = "Update Survey";
            // Without a query string, only the screen name and links are set, and data stays null.
            if (Request.Query.Keys.Count > 0)
            {
                hdnNavId = Request.Query["hdnNavId"];

                // Navigation links are built again here because hdnNavId now holds the value from
                // the query.
                Navigationlinks();
                if (Request.Query.ContainsKey("hdnAssignSurveyMasterId"))
                {
                    // An empty id skips the load. The int.Parse call is outside any try, so a
                    // non-numeric id throws from OnGet.
                    if (Request.Query["hdnAssignSurveyMasterId"] != "")
                    {
                        hdnAssignSurveyMasterId = int.Parse(Request.Query["hdnAssignSurveyMasterId"]);
                      
                        getAssignSurveyMaster();

                    }
                }
            }
        }

        // To prepare the Details of Survey 
        public void getAssignSurveyMaster()
        {
            try
            {
                Navigationlinks();
                // The assignment is selected by its id and Companyid, with no survey master id or
                // search text, order type 1 and flag 2.
                data = GenericRepository.GetList<CassignSurveyMaster>(connectionString, CommandType.StoredProcedure, "SPAUI_Support_HealthSurvey_AssignMasterList",
          (nameof(CassignSurveyMaster.hdnAssignSurveyMasterId), System.Data.SqlDbType.Int, null, hdnAssignSurveyMasterId),
          (nameof(CassignSurveyMaster.Companyid), System.Data.SqlDbType.Int, null, Companyid),
          (nameof(CassignSurveyMaster.hdnSurveeMasterId), System.Data.SqlDbType.Int, null, null),
   (nameof(CassignSurveyMaster.hdnOrdertType), System.Data.SqlDbType.Int, null, 1),
          (nameof(CassignSurveyMaster.hdnSearchstr), System.Data.SqlDbType.VarChar, 10, null),
          (nameof(CassignSurveyMaster.hdnFlagId), System.Data.SqlDbType.Int, null, 2));


            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so data keeps whatever value it had
                // before, which is null on a fresh request.
                ExceptionLogging.SendErrorToText(ex);
            }
        }
    }

    public class UploadInformation
    {
        public String SurveyMasterID { get; set; }
        public string hdnFileUploadName { get; set; }
        public string hdnDepartmentPostedName { get; set; }
        public Boolean AssignAllChecked { get; set; }


    }
}
