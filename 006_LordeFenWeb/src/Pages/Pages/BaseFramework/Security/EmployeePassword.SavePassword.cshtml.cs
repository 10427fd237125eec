/*
 * Turns the rows posted from the employee password screen into EmployeePassword records, sets each
 * row's user name and password, hashes the password and saves the whole batch in one call. Each
 * row with a non-empty Id takes its user name from its TypeId: 1 uses the mobile number, 2 the
 * e-mail id, and anything else the posted UserName. A blank password gets a generated one. A typed
 * password must pass ValidatePassword when the strong-password setting is on. After a positive
 * save result, the department list is reloaded with the page's current filters and a message is
 * left in TempData.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public partial class EmployeePasswordModel : MasterPageModel
    {
        /// <summary>
        /// Not a page handler (Razor Pages can't answer a long, and would refuse the whole page);
        /// UpdatePassword saves the rows' passwords from the screen.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.RazorPages.NonHandler]
        public async Task<long> OnGetSavePassword(dynamic ObjectData)
        {
            long result = 0;
            // LoginType is declared outside the loop, so a row whose TypeId is not 1, 2 or 3 keeps
            // the previous row's LoginType. On the first row it stays empty, and the user name
            // then comes from UserName.
            string LoginType = "";
            bool IsFullUpdate = true;
            try
            {
                List<EmployeePassword> modelList = new List<EmployeePassword>();
                foreach (dynamic d in ObjectData.DataList)
                {
                    // Rows with an empty Id are skipped and add nothing to the batch.
                    if (d.Id != "")
                    {
                        if (d.TypeId == 1)
                        {
                            LoginType = "MobileNo";
                        }
                        else if (d.TypeId == 2)
                        {
                            LoginType = "EmailId";
                        }
                        else if (d.TypeId == 3)
                        {
                            LoginType = "Password";
                        }

                        EmployeePassword model = new EmployeePassword();
                        model.TypeId = d.TypeId;
                        model.Id = d.Id;
                        model.EmployeeId = d.EmployeeId;
                        model.Name = d.Name ?? "";
                        model.EmailId = d.EmailId ?? "";
                        model.MobileNo = d.MobileNo ?? "";
                        if (LoginType == "MobileNo")
                        {
                            model.UserName = d.MobileNo;
                        }
                        else if (LoginType == "EmailId")
                        {
                            model.UserName = d.EmailId;
                        }
                        else
                        {
                            model.UserName = d.UserName;
                        }

                        // An empty typed password means the row gets an 8-character generated
                        // password instead.
                        if (d.LoginPassword.Value == string.Empty)
                        {
                            model.Password = this.CreateRandomPassword(8);
                        }
                        else
                        {
                            if (Convert.ToBoolean(
                                    ConfigurationHelper.GetUserConfigurationValue(
                                        "Security.IsEnableStrongPassword")))
                            {
                                if (!await this.ValidatePassword(d.LoginPassword.Value))
                                {
                                    // One failing row stops the whole batch: -101 is returned and
                                    // no row is saved, including rows already built.
                                    return -101;
                                }
                            }

                            model.Password = d.LoginPassword.Value;
                        }

                        if (!string.IsNullOrEmpty(model.Password))
                        {
                            // The hash is computed with the app configuration and stored in
                            // LoginPassword, while the plain Password also stays on the model.
                            model.LoginPassword =
                                LordeFen.Core.Common.Common.EncryptToHashString(model.Password, this._configuration);
                        }

                        model.IsObsolete = false;
                        model.OrgId = SecuritySession.UserProfile.OrgId;
                        model.CreatedUserId = SecuritySession.UserProfile.UserId;
                        model.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                        model.IsFullUpdate = IsFullUpdate;

                        modelList.Add(model);
                    }
                }

                if (modelList != null && modelList.Count > 0)
                {

                    // All rows go to the store in one call, and a result above zero counts as
                    // success.
                    result = await this.EmployeePasswordDBObject.CreateEmployeePassword(modelList, true);

                    if (result > 0)
                    {
                        
                        this.TempData["Message"] = "Saved Successfully";
                        // Reloads the department list using the page's current department,
                        // checkbox, location and code filter values.
                        await this.OnGetLoadDepartment(this.DepartmentId, this.isCheckboxForUser, this.ddlLocation,
                            this.Code, this.Codelike);
                
                    }
                    else
                    {
                        this.TempData["ErrorMessage"] = "Error In Saving";
                    }
                    
                }
                else
                {
                    // Reached when no rows were posted or every posted row had an empty Id.
                    this.TempData["Error"] = "Atleast one record should be checked";
                }

            }
            catch (Exception e)
            {
                // Errors are only logged. The caller then gets 0, or the saved result if the
                // failure came after the save.
                Log.Error(e.ToString());
            }
            return result;
        }
    }
}
