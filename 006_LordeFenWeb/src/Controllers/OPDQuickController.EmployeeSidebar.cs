/*
 * Exposes five POST actions for the quick OPD screen, each one a thin wrapper around a call on the
 * _OPDQuickDB field. Four of them read the raw request body as JSON, deserialize it into a search
 * or filter object and pass that on; pGetSpo2AndPulseRangeMaster takes no input. Every successful
 * result is serialized with Newtonsoft, passed through CM.EncryptAPIData_unicode and returned in a
 * CommonDataOut, so callers must decrypt Data before parsing it. Any exception is logged through
 * Serilog and the action then falls through to a StatusCode 0 reply with a retry message and no
 * Data.
 */
#region Using directives

using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.ClinicalInformationBE;
using static LordeFen.Core.Business.ClinicalInformationBE.Examination;
using static LordeFen.Core.Business.ClinicalInformationBE.OPD;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Portal.Portal.Entity;

#endregion Using directives

namespace LordeFen.Web.Controllers
{
    #region Namespaces

    using CM = LordeFen.Core.Common.Common;
    using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

    #endregion Namespaces

    #region OPDQuickController

    public partial class OPDQuickController : ControllerBase
    {
        #region Action Methods

        /// <summary>
        /// GetSpo2AndPulseRangeMaster
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> pGetSpo2AndPulseRangeMaster()
        {
            // Whatever the data layer throws is caught below, so this action never fails the HTTP
            // request itself and always answers with a CommonDataOut.
            try
            {
                // The result is returned as a whole without checking its contents, so an empty
                // result still gives StatusCode 1.
                var lDataSet = await _OPDQuickDB.pGetSpo2AndPulseRangeMaster();
                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = CM.EncryptAPIData_unicode(JsonConvert.SerializeObject(lDataSet))
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // This reply is reached only after the catch block has logged an exception.
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// GetEmployeeProfileDetailsById
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeProfileDetailsById()
        {
            try
            {
                // The body is read in full as text rather than bound by the framework, because the
                // payload is deserialized by hand with Newtonsoft into EmployeeSearch.
                using var sr = new StreamReader(Request.Body);
                var lInputJson = await sr.ReadToEndAsync();
                var lSearch = JsonConvert.DeserializeObject<EmployeeSearch>(lInputJson);
                var lDataSet = await _OPDQuickDB.GetEmployeeProfileDetailsById(lSearch);
                return new CommonDataOut
                {
                    Data = CM.EncryptAPIData_unicode(JsonConvert.SerializeObject(lDataSet)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// BindOPDEmployeeListSidebar
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindOPDEmployeeListSidebar()
        {
            try
            {
                // Same manual body read as in the other actions, here deserialized into
                // OPDEmployeeSearchDetail.
                using var sr = new StreamReader(Request.Body);
                var lInputJson = await sr.ReadToEndAsync();
                var lSearch = JsonConvert.DeserializeObject<OPDEmployeeSearchDetail>(lInputJson.ToString());
                var lEmpplist = await _OPDQuickDB.BindOPDEmployeeListSidebar(lSearch);

                // The status depends on the row count. With zero rows, StatusCode is 0 and the
                // message is "No record found!!!", but the encrypted, serialized list is still
                // sent in Data. If lEmpplist or its Data is null, the Count access throws, and the
                // catch turns that into the generic retry reply.
                return new CommonDataOut
                {
                    Data = CM.EncryptAPIData_unicode(JsonConvert.SerializeObject(lEmpplist)),
                    StatusCode = lEmpplist.Data.Count > 0 ? 1 : 0,
                    StatusMessage = lEmpplist.Data.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// OPDGroupItemIssueDetailsGet
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> OPDGroupItemIssueDetailsGet()
        {
            try
            {
                // The body JSON is deserialized into a GroupItemIssue and passed unchanged to
                // OPDGroupItemIssueDetailsGet.
                using var sr = new StreamReader(Request.Body);
                var lInputJson = await sr.ReadToEndAsync();
                var lgroupItemGet = JsonConvert.DeserializeObject<GroupItemIssue>(lInputJson);
                var lDataSet = await _OPDQuickDB.OPDGroupItemIssueDetailsGet(lgroupItemGet);
                return new CommonDataOut
                {
                    Data = CM.EncryptAPIData_unicode(JsonConvert.SerializeObject(lDataSet)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// ListOPDLog
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ListOPDLog()
        {
            // The list starts empty so that it is already assigned before the try block runs.
            List<OPDDiffrence> pOPDDiffrence = [];
            try
            {
                using var sr = new StreamReader(Request.Body);
                var lInputJson = await sr.ReadToEndAsync();
                var llistOPDLog = JsonConvert.DeserializeObject<SearchListOPDLog>(lInputJson.ToString());
                // This call replaces the initial empty list with the log entries for the
                // SearchListOPDLog filter.
                pOPDDiffrence = await _OPDQuickDB.ListOPDLog(llistOPDLog);

                // The list is serialized and encrypted on the same path as the other actions, with
                // StatusCode 1 and "Success".
                var lCommonDataOut = new CommonDataOut
                {
                    Data = pOPDDiffrence.Count >= 0 ? CM.EncryptAPIData_unicode(JsonConvert.SerializeObject(pOPDDiffrence)) : null,
                    StatusCode = pOPDDiffrence.Count >= 0 ? 1 : 0,
                    StatusMessage = pOPDDiffrence.Count >= 0 ? "Success" : "No record found!!!"
                };
                return lCommonDataOut;
            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // This fallback message ends with a period, unlike the fallback messages of the other
            // actions.
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again."
            };
        }

        #endregion Action Methods
    }

    #endregion OPDQuickController
}
