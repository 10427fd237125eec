/*
 * Serves five authenticated POST actions that read fitness and unfit-action data through
 * ExaminationFitnessHistoryDB and return it, serialized and passed through
 * Common.EncryptAPIData_unicode, in a CommonDataOut. Two actions take no body and return lists of
 * id and title pairs. The other three deserialize the body into a history object and return the
 * DataSet the data layer produces. Connection settings are the injected ones, not chosen per
 * organisation from a header, and each action builds a new data object over them. The status is 1
 * when results exist and 0 with "No record found!!!" otherwise, while an exception gives 0 with
 * "Please try again".
 */
#region NameSpaces
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Serilog;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Asp.Versioning;

#endregion

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [Microsoft.AspNetCore.Authorization.Authorize(AuthenticationSchemes = "Bearer")]
    [LordeFen.Portal.Portal.Entity.DecryptAPIRequest(2, 5, 4)]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ExaminationHistoryFitnessController : Controller
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public ExaminationHistoryFitnessController(IOptions<ConnectionStrings> _strConnectionString,
            IConfiguration _Configuration, IOptions<AppSettings> options)
        {
            // Only the injected connection settings are kept; unlike the other examination
            // controllers here, nothing reads the OrgId header.
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// A fresh ExaminationFitnessHistoryDB on each read of the property, over the injected
        /// connection settings.
        /// </summary>
        ExaminationFitnessHistoryDB fitnessHistoryDB => new ExaminationFitnessHistoryDB(strConnectionString);
        #region GetFitUnfitList
        /// <summary>
        /// Get fit unfit list
        /// </summary>
        /// <returns></returns>
        [HttpPost]

        public async Task<CommonDataOut> GetFitUnfitList()
        {
            try
            {
                // No request body is read; the list depends only on the data layer.
                List<LordeFen.Core.Business.FrontOfficeBE.CommonIDTitle<int, string>> resultSet = await fitnessHistoryDB.GetFitUnfitList();
                List<LordeFen.Core.Business.FrontOfficeBE.CommonIDTitle<int, string>> _fitnessHistoryOutput = resultSet;
                // Data is filled even for an empty list: with 0 entries the serialized "[]" goes
                // out with status 0 and "No record found!!!", and with 3 entries the status is 1
                // with "Success". A null list fails at Count and ends in the catch.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_fitnessHistoryOutput)),
                    StatusCode = _fitnessHistoryOutput.Count > 0 ? 1 : 0,
                    StatusMessage = _fitnessHistoryOutput.Count > 0 ? "Success" :
                       "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion
        #region GetUnfitActionList

        /// <summary>
        /// Get unfit action list
        /// </summary>
        /// <returns></returns>
        [HttpPost]

        public async Task<CommonDataOut> GetUnfitActionList()
        {
            try
            {
                // Same handling as GetFitUnfitList over the unfit action list, with the status
                // decided by the entry count.
                List<LordeFen.Core.Business.FrontOfficeBE.CommonIDTitle<int, string>> resultSet = await fitnessHistoryDB.GetUnfitActionList();
                List<LordeFen.Core.Business.FrontOfficeBE.CommonIDTitle<int, string>> _fitnessHistoryOutput = resultSet;
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_fitnessHistoryOutput)),
                    StatusCode = _fitnessHistoryOutput.Count > 0 ? 1 : 0,
                    StatusMessage = _fitnessHistoryOutput.Count > 0 ? "Success" :
                       "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion
        #region GetFitnessLogList
        /// <summary>
        /// Get fitness log list
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetFitnessLogList()
        {
            ExaminationFitnessHistory examinationFitnessHistory = new ExaminationFitnessHistory();
            List<ExaminationFitnessHistory> lstExaminationFitnessHistory = new List<ExaminationFitnessHistory>();
            DataSet resultSet = new DataSet();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    // The whole body becomes the ExaminationFitnessHistory filter passed to
                    // GetFitnessLog; an empty body yields null, which is passed on as is.
                    examinationFitnessHistory = JsonConvert.DeserializeObject<ExaminationFitnessHistory>(content);
                }
                resultSet = await fitnessHistoryDB.GetFitnessLog(examinationFitnessHistory);

                // Success only needs a non-null DataSet with at least one table, so a single table
                // with no rows still reports status 1. A null DataSet serializes to "null" and
                // reports status 0 with "No record found!!!".
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resultSet)),
                    StatusCode = resultSet != null && resultSet.Tables.Count > 0 ? 1 : 0,
                    StatusMessage = resultSet != null && resultSet.Tables.Count > 0 ?
                    "Success" :
                       "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // Deserialization and data-layer errors are logged here, and the caller gets
                // status 0 with "Please try again".
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

        #region GetFitnessLogListByExaminationId
        /// <summary>
        /// Get fitness log listBy examinationId
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetFitnessLogListByExaminationId()
        {
            ExaminationFitnessHistory examinationFitnessHistory = new ExaminationFitnessHistory();
            List<ExaminationFitnessHistory> lstExaminationFitnessHistory = new List<ExaminationFitnessHistory>();
            DataSet resultSet = new DataSet();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    // Same body type as GetFitnessLogList, handed to
                    // GetFitnessLogListByExaminationId instead.
                    examinationFitnessHistory = JsonConvert.DeserializeObject<ExaminationFitnessHistory>(content);
                }
                resultSet = await fitnessHistoryDB.GetFitnessLogListByExaminationId(examinationFitnessHistory);

                // The status test matches GetFitnessLogList: any returned table, even an empty
                // one, counts as success.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resultSet)),
                    StatusCode = resultSet != null && resultSet.Tables.Count > 0 ? 1 : 0,
                    StatusMessage = resultSet != null && resultSet.Tables.Count > 0 ?
                    "Success" :
                       "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion

        #region GetOPDFitnessHistoryLogList
        /// <summary>
        /// Get OPD fitness history log list
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetOPDFitnessHistoryLogList()
        {
            OPDFitnessHistory examinationFitnessHistory = new OPDFitnessHistory();
            List<OPDFitnessHistory> lstExaminationFitnessHistory = new List<OPDFitnessHistory>();
            DataSet resultSet = new DataSet();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    // Here the body is read as an OPDFitnessHistory rather than an
                    // ExaminationFitnessHistory and sent to GetOPDFitnessHistoryLog.
                    examinationFitnessHistory = JsonConvert.DeserializeObject<OPDFitnessHistory>(content);
                }
                resultSet = await fitnessHistoryDB.GetOPDFitnessHistoryLog(examinationFitnessHistory);

                // Status rules are the same as in the other DataSet actions: a null DataSet or one
                // with no tables gives status 0 with "No record found!!!".
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resultSet)),
                    StatusCode = resultSet != null && resultSet.Tables.Count > 0 ? 1 : 0,
                    StatusMessage = resultSet != null && resultSet.Tables.Count > 0 ?
                    "Success" :
                       "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // Logged failures end in the shared status 0 response below.
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion
    }
}
