/*
 * Serves dropdown option lists to clients as POST actions on the partial CommonDllController.
 * Every action awaits one loader on the _commonFunctionObj field and shapes the rows into
 * CommonIDTitle id/title pairs. It then serializes the list with Newtonsoft JSON and passes the
 * text through Common.EncryptAPIData_unicode into CommonDataOut.Data. StatusCode 1 with "Success"
 * marks a delivered list, and 0 marks either an empty list or a caught exception. Exceptions never
 * escape an action: they are logged through Serilog and answered with a generic retry message and
 * no Data. The actions share no state besides that field and can be called in any order.
 */
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Web.Pages.Pages.Common;
using Asp.Versioning;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Threading.Tasks;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using Serilog;
using LordeFen.Portal.Portal.Entity;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;





namespace LordeFen.Web.Controllers
{
    public partial class CommonDllController : ControllerBase
    {
        #region common dropdown binding api

        /// <summary>
        /// Returns the status master list with integer ids; the loader already yields
        /// CommonIDTitle&lt;int, string&gt; rows, so no mapping step is needed.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadAllStatusDropDownLists()
        {
            List<CommonIDTitle<int, string>> stauts = new List<CommonIDTitle<int, string>>();
            try
            {


                // The empty list created above is replaced here; if this await throws, control
                // jumps to the catch and the list is never sent.
                stauts = await _commonFunctionObj.LoadDropDownStatusMaster();



                // Status is set to 1 without checking the count, so an empty status list still
                // reports "Success" with the encrypted form of "[]" as Data. Serialization and
                // encryption run inside the try, so a failure in either is also caught below.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(stauts)), StatusCode = 1, StatusMessage = "Success" };

            }
            catch (Exception EX)
            {
                // The exception is logged with its own message as the template and then swallowed;
                // the client sees only the generic reply built after the catch.
                Log.Error(EX, EX.Message);
            }

            // Reached only after an exception, because the success path returns inside the try;
            // Data is left unset here, so callers must check StatusCode before decrypting.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion

        #region test category dropdown binding api

        /// <summary>
        /// Same shape as the status action, with integer ids, but reads the test category list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadTestDropDownLists()
        {
            List<CommonIDTitle<int, string>> stauts = new List<CommonIDTitle<int, string>>();
            try
            {


                stauts = await _commonFunctionObj.LoadTestDropDownLists();



                // As with the status list, this reports status 1 even when the returned list is
                // empty.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(stauts)), StatusCode = 1, StatusMessage = "Success" };

            }
            catch (Exception EX)
            {
                Log.Error(EX, EX.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion


        #region target group dropdown binding api

        /// <summary>
        /// Builds the target group list with string ids and appends a catch-all choice after the
        /// loaded rows.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadTargetGroupDropDownLists()
        {
            try
            {
                List<CommonIDTitle<string, string>> targetGroup = new List<CommonIDTitle<string, string>>();


                // Each SelectListItem contributes only its Value and Text; Selected and its other
                // flags are dropped, and the loader's order is kept.
                foreach (SelectListItem TargetRow in await _commonFunctionObj.LoadDropDownsTargetGroupMaster())
                {
                    CommonIDTitle<string, string> targetGroupItem = new CommonIDTitle<string, string>();
                    targetGroupItem.Id = TargetRow.Value;
                    targetGroupItem.Title = TargetRow.Text;
                    targetGroup.Add(targetGroupItem);
                }
                // The "--All--" entry with Id "-1" is added after the loop, so it always comes
                // last: three loaded groups give four entries, with "--All--" at index 3.
                CommonIDTitle<string, string> target = new CommonIDTitle<string, string>() { Title = "--All--", Id = "-1" };
                targetGroup.Add(target);
                // Because the catch-all entry is always added, the count here is at least one, so
                // this path returns status 1 and "Success" even when the master list is empty.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(targetGroup)), StatusCode = targetGroup.Count > 0 ? 1 : 0, StatusMessage = targetGroup.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception EX)
            {
                Log.Error(EX, EX.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion

        #region designation group dropdown binding api

        /// <summary>
        /// Designation list with string ids; unlike the target group list, nothing is appended, so
        /// an empty source yields status 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDesignationDropDownLists()
        {
            try
            {
                List<CommonIDTitle<string, string>> designation = new List<CommonIDTitle<string, string>>();


                foreach (SelectListItem designationRow in await _commonFunctionObj.LoadDropDownsEmployeeDesignationMaster())
                {
                    CommonIDTitle<string, string> designationItem = new CommonIDTitle<string, string>();
                    designationItem.Id = designationRow.Value;
                    designationItem.Title = designationRow.Text;
                    designation.Add(designationItem);
                }
                // With no rows, Data still carries the encrypted form of "[]" while StatusCode is
                // 0 and the message is "No record found!!!". Status 0 alone therefore does not
                // tell an empty list from an error; the message or the presence of Data does.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(designation)), StatusCode = designation.Count > 0 ? 1 : 0, StatusMessage = designation.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception EX)
            {
                Log.Error(EX, EX.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion

        #region gender dropdown binding api

        /// <summary>
        /// Gender list, mapped row by row from SelectListItem values in the same way as
        /// designations.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadGenderDropDownLists()
        {
            try
            {
                List<CommonIDTitle<string, string>> genderList = new List<CommonIDTitle<string, string>>();


                foreach (SelectListItem designationRow in await _commonFunctionObj.LoadDropDownsGenderMaster())
                {
                    CommonIDTitle<string, string> genderItem = new CommonIDTitle<string, string>();
                    genderItem.Id = designationRow.Value;
                    genderItem.Title = designationRow.Text;
                    genderList.Add(genderItem);
                }
              
                // Status 1 needs at least one gender row; otherwise the reply is status 0 with "No
                // record found!!!".
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(genderList)), StatusCode = genderList.Count > 0 ? 1 : 0, StatusMessage = genderList.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception EX)
            {
                Log.Error(EX, EX.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion

        #region language preference dropdown binding api

        /// <summary>
        /// Language preference list; the mapping and the count check match the gender action.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadLanguagePreferenceDropDownLists()
        {
            try
            {
                List<CommonIDTitle<string, string>> genderList = new List<CommonIDTitle<string, string>>();


                // Only Value and Text are copied into each pair, in the order the loader returns
                // them.
                foreach (SelectListItem designationRow in await _commonFunctionObj.LoadDropDownsLanguagePreference())
                {
                    CommonIDTitle<string, string> genderItem = new CommonIDTitle<string, string>();
                    genderItem.Id = designationRow.Value;
                    genderItem.Title = designationRow.Text;
                    genderList.Add(genderItem);
                }

                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(genderList)), StatusCode = genderList.Count > 0 ? 1 : 0, StatusMessage = genderList.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception EX)
            {
                Log.Error(EX, EX.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion

        #region vendor dropdown binding api

        /// <summary>
        /// Vendor list, mapped with a LINQ projection instead of a loop; the result is the same
        /// Value-to-Id, Text-to-Title pairing.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDropDownsVendorMaster()
        {
            try
            {
                // ToList materializes the projection into a list, so the rows are enumerated once
                // and Count is available for the status check.
                var vendor = (await _commonFunctionObj.LoadDropDownsVendorMaster()).Select(e => new CommonIDTitle<string, string>
                {
                    Id = e.Value,
                    Title = e.Text
                }).ToList();
                // An empty vendor list returns status 0 with the encrypted form of "[]" as Data,
                // as in the designation action.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(vendor)), StatusCode = vendor.Count > 0 ? 1 : 0, StatusMessage = vendor.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception EX)
            {
                Log.Error(EX, EX.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion

        #region national dropdown binding api

        /// <summary>
        /// This action reads the nationality master through LoadDropDownsNationalityMaster; the
        /// local named vendor holds those nationality rows.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDropDownsNationalMaster()
        {
            try
            {
                var vendor = (await _commonFunctionObj.LoadDropDownsNationalityMaster()).Select(e => new CommonIDTitle<string, string>
                {
                    Id = e.Value,
                    Title = e.Text
                }).ToList();
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(vendor)), StatusCode = vendor.Count > 0 ? 1 : 0, StatusMessage = vendor.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception EX)
            {
                Log.Error(EX, EX.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion

        #region disease dropdown binding api

        /// <summary>
        /// Disease system list, projected to string id/title pairs like the vendor list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDropDownsDiseaseSystemMaster()
        {
            try
            {
                var vendor = (await _commonFunctionObj.LoadDropDownsDiseaseSystemMaster()).Select(e => new CommonIDTitle<string, string>
                {
                    Id = e.Value,
                    Title = e.Text
                }).ToList();
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(vendor)), StatusCode = vendor.Count > 0 ? 1 : 0, StatusMessage = vendor.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception EX)
            {
                Log.Error(EX, EX.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion

        #region job dropdown binding api

        /// <summary>
        /// Employee job title list; the projection, the count check and the error handling all
        /// match the vendor action.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDropDownsEmployeeJobTitleMaster()
        {
            try
            {
                var vendor = (await _commonFunctionObj.LoadDropDownsEmployeeJobTitleMaster()).Select(e => new CommonIDTitle<string, string>
                {
                    Id = e.Value,
                    Title = e.Text
                }).ToList();
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(vendor)), StatusCode = vendor.Count > 0 ? 1 : 0, StatusMessage = vendor.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception EX)
            {
                Log.Error(EX, EX.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion

        #region function dropdown binding api

        /// <summary>
        /// Function list from LoadDropDownsFunction, returned in the same encrypted id/title form.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadDropDownsFunction()
        {
            try
            {
                var vendor = (await _commonFunctionObj.LoadDropDownsFunction()).Select(e => new CommonIDTitle<string, string>
                {
                    Id = e.Value,
                    Title = e.Text
                }).ToList();
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(vendor)), StatusCode = vendor.Count > 0 ? 1 : 0, StatusMessage = vendor.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception EX)
            {
                Log.Error(EX, EX.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion

        #region visitPurpose dropdown binding api

        /// <summary>
        /// The visit purpose dropdown is filled from LoadDropDownsCauseMaster, so its ids and
        /// titles are cause master entries.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadVisitPurposeDropDownLists()
        {
            try
            {
                var vendor = (await _commonFunctionObj.LoadDropDownsCauseMaster()).Select(e => new CommonIDTitle<string, string>
                {
                    Id = e.Value,
                    Title = e.Text
                }).ToList();
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(vendor)), StatusCode = vendor.Count > 0 ? 1 : 0, StatusMessage = vendor.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception EX)
            {
                Log.Error(EX, EX.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion

        #region visit type dropdown binding api

        /// <summary>
        /// Visit type list; the explicit List type is the same one the var-based actions infer from
        /// ToList.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadVisitTypeDropDownLists()
        {
            try
            {
                List<CommonIDTitle<string, string>> vendor = (await _commonFunctionObj.LoadDropDownsVisitTypeMaster()).Select(e => new CommonIDTitle<string, string>
                {
                    Id = e.Value,
                    Title = e.Text
                }).ToList();
                // A count of 0 gives status 0 with "No record found!!!", and any count above zero
                // gives status 1.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(vendor)), StatusCode = vendor.Count > 0 ? 1 : 0, StatusMessage = vendor.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception EX)
            {
                Log.Error(EX, EX.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion

        #region shift Master dropdown binding api

        /// <summary>
        /// Shift master list, shaped and returned the same way as visit types.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadShiftDropDownLists()
        {
            try
            {
                List<CommonIDTitle<string, string>> vendor = (await _commonFunctionObj.LoadDropDownsShiftMaster()).Select(e => new CommonIDTitle<string, string>
                {
                    Id = e.Value,
                    Title = e.Text
                }).ToList();
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(vendor)), StatusCode = vendor.Count > 0 ? 1 : 0, StatusMessage = vendor.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception EX)
            {
                Log.Error(EX, EX.Message);
            }

            // As in the other actions, this reply comes only from the catch path and carries no
            // Data.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion
    }
}
