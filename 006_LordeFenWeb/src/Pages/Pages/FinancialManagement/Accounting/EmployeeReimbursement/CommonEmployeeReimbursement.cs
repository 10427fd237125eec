/*
 * Shared lookups for the employee reimbursement pages: an employee search by code, the dependent
 * list for a dropdown, and the reimbursement type rows. Each call builds its own data-access
 * object from the connection options given to the constructor. Each query is scoped by
 * organisation and, for the employee lookups, location ids read from SecuritySession.UserProfile,
 * so a user profile must be set before any method runs. The employee and dependent lookups log
 * exceptions and return an empty result, while the type lookup lets exceptions reach the caller.
 */
using LordeFen.SessionHelper;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Mvc.Rendering;
using static LordeFen.SessionHelper.SecuritySession;
using LordeFen.Core;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Infrastructure.Business.FinancialManagement.AccountingDA;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using Serilog;
using Microsoft.AspNetCore.Mvc;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.Accounting.EmployeeReimbursement
{
    public class CommonEmployeeReimbursement
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CommonEmployeeReimbursement(IOptions<ConnectionStrings> strConnectionString)
        {
            this.strConnectionString = strConnectionString;
        }

        #region Properties

        /// <summary>
        /// Builds a new ReimbursementDB on every read, so no data-access object is kept between
        /// calls.
        /// </summary>
        private ReimbursementDB _ReimbursementDBObj
        {
            get
            {
                return new(strConnectionString);
            }
        }

        #endregion

        /// <summary>
        /// Returns, as JSON, the first employee matching the code within the user's organisation
        /// and location, which serializes as null when nothing matches. Any exception is logged and
        /// an empty string is returned instead.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode)
        {
            try
            {
                List<EmployeeSearch>? employeeSearches = new List<EmployeeSearch>();
                List<EmployeeSearch> employeeSearchesList = new List<EmployeeSearch>();
                EmployeeSearch employeeSearchesObj = new EmployeeSearch();
                EmployeeSearchDB EmployeeSearchDBObj = new EmployeeSearchDB(strConnectionString);
                employeeSearchesObj.EmployeeCode = EmployeeCode;
                employeeSearchesObj.OrgId = SecuritySession.UserProfile.OrgId;
                employeeSearchesObj.EmployeeLocationId = SecuritySession.UserProfile.LocationId;
                employeeSearches = await EmployeeSearchDBObj.GetEmployeeDetails(employeeSearchesObj);
                employeeSearchesList = employeeSearches;
                return new JsonResult(employeeSearchesList.FirstOrDefault());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Builds dropdown items, with the family member's Name as text and the family row's Id as
        /// value, for the employee with the given code. A null or empty code yields an empty list.
        /// If an exception occurs, for example a configuration value that Convert.ToBoolean cannot
        /// parse, it is logged and the items added so far are returned.
        /// </summary>
        public async Task<List<SelectListItem>> GetDependent(string Code, int Id)
        {
            List<SelectListItem> listItem = new List<SelectListItem>();
            try
            {
                if (!string.IsNullOrEmpty(Code))
                {
                    EmployeeDetailsDB EmployeeDetailsDBObj = new EmployeeDetailsDB(strConnectionString);
                    List<EmployeeFamilyDetails>? data;
                    List<EmployeeFamilyDetails> familyList = await EmployeeDetailsDBObj.GetEmployeeFamilyNameRelation(SecuritySession.UserProfile.OrgId, 8, 0, Code.Trim(), SecuritySession.UserProfile.LocationId);
                    data = familyList;

                    foreach (var item in data)
                    {
                        SelectListItem listItemObj = new();
                        {
                            // A row is kept when it has a positive EmployeeId, when
                            // sHrm.IsShowDependent is true, or when Id is positive. For example, a
                            // row with EmployeeId 0 is dropped when the setting is false and Id is
                            // 0, but the same row is kept when Id is 5.
                            if (item.EmployeeId > 0 || Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sHrm.IsShowDependent")) || ((!string.IsNullOrEmpty(Id.ToString()) && long.Parse(Id.ToString()) > 0) && Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sHrm.IsShowDependent")) == false))
                            {
                                listItemObj.Text = item.Name;
                                listItemObj.Value = item.Id.ToString();
                                listItem.Add(listItemObj);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return listItem;
        }

        /// <summary>
        /// Loads the reimbursement type rows for the given reimbursement id; both branches pass
        /// that id, which is 0 in the else branch. Int16.Parse throws OverflowException if the
        /// organisation id is outside the Int16 range, and exceptions are not caught here.
        /// </summary>
        public async Task<List<ReimbursementTypeMaster>?> AvailableReimbursementTypeDataBind(int ReimbursementIdHiddenField)
        {
            if (ReimbursementIdHiddenField != 0)
            {
                List<ReimbursementTypeMaster>? data;
                List<ReimbursementTypeMaster> result = await _ReimbursementDBObj.GetReimbursementTypeList(ReimbursementIdHiddenField, Int16.Parse(SecuritySession.UserProfile.OrgId.ToString()));
                data = result;
                return data;
            }
            else
            {
                List<ReimbursementTypeMaster>? data;
                List<ReimbursementTypeMaster> result = await _ReimbursementDBObj.GetReimbursementTypeList(0, Int16.Parse(SecuritySession.UserProfile.OrgId.ToString()));
                data = result;
                return data;
            }
        }
    }
}
