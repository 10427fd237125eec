/*
 * Saves a grade master record through the employee data layer and turns the numeric result into a
 * small dictionary for the calling pages. Before saving, a single leading character from a fixed
 * set is removed from Code and Title. After a successful save it writes an audit entry when a
 * session id exists, and removes the organisation's cached grade drop-down data. The entity's Id
 * selects the wording: above zero is an update, zero is a create. Callers read "Id" ("1" success,
 * "2" failure) and show "TempData" as the message.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LazyCache;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.GradeMaster
{

    public class GradeMasterCommon
    {
        /// <summary>
        /// Set by SaveGradeDetails and never reset there, so each save needs a fresh instance; the
        /// pages' properties create one per access.
        /// </summary>
        public bool isContainsCode = false;
        public bool isContainsTitle = false;


        private readonly IOptions<ConnectionStrings> strConnectionString;


        /// <summary>
        /// Each access creates a new EmployeeDetailsDB from the stored connection strings.
        /// </summary>
        private EmployeeDetailsDB DAObj
        {
            get { return new EmployeeDetailsDB(strConnectionString); }
        }


        /// <summary>
        /// Only stores the options; no connection is opened here.
        /// </summary>
        public GradeMasterCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            try
            {
                strConnectionString = _strConnectionString;

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        public async Task<Dictionary<string, string>> SaveGradeDetails(LordeFen.Core.Business.Hrm.EmployeeBE.GradeMaster gradeMasterEntity)
        {
            // Used only to remove the grade drop-down cache entry after a successful save.
            IAppCache cache = new CachingService();
            // Stays 0 when the entity is null or the data call throws, and that sends the flow to
            // the final error branch.
            int Result = 0;
            try
            {
                if (gradeMasterEntity != null)
                {
                    // Values starting with one of these characters lose that first character
                    // before they are stored.
                    string[] specialChars = { "=", "+", "-", "@", "%", "|" };

                    for (int i = 0; i < specialChars.Length; i++)
                    {
                        // The Length > 1 test leaves a one-character value such as "=" as it is. A
                        // null value fails the lifted comparison and is skipped.
                        if (gradeMasterEntity.Code?.Length > 1 && gradeMasterEntity.Code.StartsWith(specialChars[i], StringComparison.Ordinal))
                        {
                            isContainsCode = true;
                        }
                        if (gradeMasterEntity.Title?.Length > 1 && gradeMasterEntity.Title.StartsWith(specialChars[i], StringComparison.Ordinal))
                        {
                            isContainsTitle = true;
                        }
                    }

                    if (isContainsCode)
                    {
                        string Lcode = gradeMasterEntity.Code;
                        // Only the first character is removed, so "=+A" is stored as "+A".
                        Lcode = Lcode.Remove(0, 1);
                        gradeMasterEntity.Code = Lcode;
                    }

                    if (isContainsTitle)
                    {
                        string LTitle = gradeMasterEntity.Title;
                        LTitle = LTitle.Remove(0, 1);
                        gradeMasterEntity.Title = LTitle;
                    }

                    // The data layer's result is mapped below: 1 means saved, -102 means duplicate
                    // code, -103 means duplicate name, and any other value is an error.
                    Result = await DAObj.CreateGradeMaster(gradeMasterEntity);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // The branch depends on the entity's Id at this point: above zero is reported as an
            // update, and zero as a create.
            if (Result == 1 && gradeMasterEntity.Id > 0)
            {
                // The audit entry is written only when the session carries a session id; the save
                // result does not depend on it.
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId, (int)Core.Framework.BaseFrameworkBE.HRScreenId.EmployeeManagement.GradeMaster,
                        "Update", gradeMasterEntity.Id, "Id-" + gradeMasterEntity.Id.ToString() + " Code-" + gradeMasterEntity.Code
                        + " Title-" + gradeMasterEntity.Title, Core.Framework.BaseFrameworkBE.UnitType.Hr,
                        (int)Core.Framework.BaseFrameworkBE.HrmSubUnitType.EmployeeManagement, false, false, null);
                }
                // The key combines the organisation id with "_LoadDropDownsGradeMaster", so org 5
                // clears "5_LoadDropDownsGradeMaster".
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadDropDownsGradeMaster");
                return new Dictionary<string, string>() { { "Id", "1" }, { "TempData", "Updated Successfully" } };
            }
            else if (Result == 1 && gradeMasterEntity.Id == 0)
            {
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId, (int)Core.Framework.BaseFrameworkBE.HRScreenId.EmployeeManagement.GradeMaster,
                        "Create", gradeMasterEntity.Id, "" + " Code-" + gradeMasterEntity.Code + " Title-" + gradeMasterEntity.Title,
                        Core.Framework.BaseFrameworkBE.UnitType.Hr, (int)Core.Framework.BaseFrameworkBE.HrmSubUnitType.EmployeeManagement,
                        false, false, null);
                }
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadDropDownsGradeMaster");
                return new Dictionary<string, string>() { { "Id", "1" }, { "TempData", "Created Successfully" } };
            }
            else if (Result == -102)
            {
                // Duplicates return "2" with a specific message so the page can show it as an
                // error.
                return new Dictionary<string, string>() { { "Id", "2" }, { "TempData", "Code Already Exists" } };
            }

            else if (Result == -103)
            {
                return new Dictionary<string, string>() { { "Id", "2" }, { "TempData", "Name Already Exists" } };
            }

            else
            {
                // All other results, including 0, are reported as failures worded by whether a
                // create or an update was attempted.
                if (gradeMasterEntity.Id == 0)
                {
                    return new Dictionary<string, string>() { { "Id", "2" }, { "TempData", "Error in Creating Data" } };
                }
                else
                {
                    return new Dictionary<string, string>() { { "Id", "2" }, { "TempData", "Error in Updating Data" } };
                }
            }
        }
    }
}
