/*
 * Exposes HTTP POST actions on ExaminationController for well-employee temporary lists, temporary
 * diagnosis remarks, result and value master lists, Ishihara chart setup and results, and doctor
 * dashboard alerts. Most actions read the raw request body as JSON, take named values out of a
 * string-keyed dictionary or bind the whole body to an entity, and pass them to
 * ExaminationDbClient. Every action wraps the data client's result the same way: it serializes the
 * result with Newtonsoft, runs the text through Common.EncryptAPIData_unicode into Data, and sets
 * StatusCode 1 with "Success" or 0 with "No record found!!!". Any exception is logged with Serilog
 * and turned into a StatusCode 0 "Please try again" response that has no Data.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using Microsoft.AspNetCore.Authorization;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using Newtonsoft.Json;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    public partial class ExaminationController : ControllerBase
    {
        /// <summary>
        /// Method for get well employee list
        /// </summary>
        /// <returns>CommonDataOut object with status and message</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetWellEmployee()
        {
            // Everything from reading the body to building the response sits inside the try, so
            // bad input of any kind ends in the generic failure response rather than an unhandled
            // error.
            try
            {
                List<Examination> lstEmployee = new List<Examination>();
                string content;

                // Disposing the StreamReader also disposes Request.Body, so the body is read once
                // here and cannot be read again later in this request.
                using (StreamReader sr = new(Request.Body))
                {
                    content = await sr.ReadToEndAsync();
                }

                // An empty body makes DeserializeObject return null, and the first indexer below
                // then throws NullReferenceException; a missing key throws KeyNotFoundException.
                // Both are caught and end in the "Please try again" response.
                var obdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(content);

                // Newtonsoft boxes JSON integers as long, and Convert.ToInt32 narrows them,
                // throwing OverflowException outside Int32 range. A JSON null becomes 0. A quoted
                // "12" is parsed, a non-numeric string throws FormatException, and a nested object
                // throws InvalidCastException. A fraction is rounded half to even: 2.6 gives 3 and
                // 2.5 gives 2.
                int OrgId = Convert.ToInt32(obdata["OrgId"]);
                int ReportId = Convert.ToInt32(obdata["ReportId"]);
                int SetupId = Convert.ToInt32(obdata["SetupId"]);
                // Calling ToString on a JSON null throws, so UserId must be present and non-null;
                // a numeric UserId such as 42 becomes the text "42".
                string UserId = obdata["UserId"].ToString();
                int StoreLocationId = Convert.ToInt32(obdata["StoreLocationId"]);
                int EmployeeStoreLocationId = Convert.ToInt32(obdata["EmployeeStoreLocationId"]);

                // The six values go to the data client in this fixed order, so the order of the
                // JSON keys in the request does not matter.
                lstEmployee = await ExaminationDbClient.GetWellEmployee(OrgId, ReportId, SetupId, UserId, StoreLocationId, EmployeeStoreLocationId);

                // For a non-empty list the response is StatusCode 1 and "Success". For an empty
                // list it is StatusCode 0 and "No record found!!!", and Data still carries the
                // serialized empty array "[]" after EncryptAPIData_unicode.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstEmployee)),
                    StatusCode = lstEmployee.Count > 0 ? 1 : 0,
                    StatusMessage = lstEmployee.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                // Serilog logs the exception with its message as the template, and control then
                // falls through to the failure response below.
                Log.Error(ex, ex.Message);
            }
            // The failure response leaves Data unset and uses the same StatusCode 0 as an empty
            // result, so callers can tell a failure from "no rows" only by StatusMessage.
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        /// <summary>
        /// Method for CreateTempExamination
        /// </summary>
        /// <returns> Status object with status and message </returns>
        [HttpPost]
        public async Task<CommonDataOut> CreateTempWellEmployee()
        {
            try
            {
                // This holds the numeric result of the data client; only a value above zero counts
                // as success.
                long status = 0;
                string content;

                using (StreamReader sr = new(Request.Body))
                {
                    content = await sr.ReadToEndAsync();
                }
                var obdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(content);

                // Only MainTypeId, SetupId, ParameterTypeId, OrgId, StoreLocationId and LocationId
                // are set on the entity; every other Examination property keeps its default.
                Examination examinationDetail = new Examination();

                examinationDetail.MainTypeId = Convert.ToInt32(obdata["MainTypeId"]);
                examinationDetail.SetupId = Convert.ToInt32(obdata["SetupId"]);
                // DiagnosisRemark and UserId are not stored on the entity and travel as separate
                // arguments. A JSON null in either key makes ToString throw, which ends in the
                // failure response.
                string DiagnosisRemark = obdata["DiagnosisRemark"].ToString();
                examinationDetail.ParameterTypeId = Convert.ToInt32(obdata["ParameterTypeId"]);
                examinationDetail.OrgId = Convert.ToInt32(obdata["OrgId"]);
                examinationDetail.StoreLocationId = Convert.ToInt32(obdata["StoreLocationId"]);
                examinationDetail.LocationId = Convert.ToInt32(obdata["LocationId"]);
                string UserId = obdata["UserId"].ToString();

                // The entity is fully filled before this call, so a bad or missing value stops the
                // request before anything reaches the data client.
                status = await ExaminationDbClient.CreateTempWellEmployee(examinationDetail, DiagnosisRemark, UserId);

                // Data holds the status number itself, for example 15 serialized as "15". A status
                // of 0 or a negative value gives StatusCode 0 with "No record found!!!" even
                // though the call returned normally.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(status)),
                    StatusCode = status > 0 ? 1 : 0,
                    StatusMessage = status > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        /// <summary>
        /// Method for create temporary examination disease habit setup.
        /// </summary>
        /// <param name="SetupId">Setup identifier</param>
        /// <param name="ParameterId">Parameter identifier</param>
        /// <param name="TypeId">Type identifier</param>
        /// <param name="UserId">User identifier</param>
        /// <param name="StoreLocationId">Store Location identifier</param>
        /// <returns> Status object with status and message </returns>
        [HttpPost]
        public async Task<CommonDataOut> CreateTempWellEmployeeDiseaseHabitSetup(int SetupId, int ParameterId, int TypeId, string UserId, int StoreLocationId)
        {
            try
            {
                long status = 0;
                string content;

                using (StreamReader sr = new(Request.Body))
                {
                    content = await sr.ReadToEndAsync();
                }


                // The values sent to the data client come from the JSON body. The body must carry
                // SetupId, ParameterId, TypeId, UserId and StoreLocationId, or the lookup throws
                // and the failure response is returned.
                var obdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(content);
                int obdataSetupId = Convert.ToInt32(obdata["SetupId"]);
                int obdataParameterId = Convert.ToInt32(obdata["ParameterId"]);
                int obdataTypeId = Convert.ToInt32(obdata["TypeId"]);
                string obdataUserId = obdata["UserId"].ToString();
                int obdataStoreLocationId = Convert.ToInt32(obdata["StoreLocationId"]);

                // Arguments are passed in the order setup, parameter, type, user, store location,
                // matching the data client method's signature.
                status = await ExaminationDbClient.CreateTempWellEmployeeDiseaseHabitSetup(obdataSetupId, obdataParameterId, obdataTypeId, obdataUserId, obdataStoreLocationId);

                // Same status mapping as the other create actions: status above zero is 1 and
                // "Success", anything else is 0.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(status)),
                    StatusCode = status > 0 ? 1 : 0,
                    StatusMessage = status > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        /// <summary>
        /// Method for remove well employee list
        /// </summary>
        /// <returns> Status object with status and message </returns>
        [HttpPost]
        public async Task<CommonDataOut> TempWellEmployeeRemove()
        {
            try
            {
                long status = 0;
                string content;

                using (StreamReader sr = new(Request.Body))
                {
                    content = await sr.ReadToEndAsync();
                }


                // Only the UserId key is read; other keys in the body are ignored.
                var obdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(content);
                string UserId = obdata["UserId"].ToString();

                // The data client removes the temporary well-employee rows by user id alone, and
                // its count or status decides the StatusCode below.
                status = await ExaminationDbClient.TempWellEmployeeRemove(UserId);

                // If the user had nothing to remove, a status of 0 is reported as "No record
                // found!!!" rather than as an error.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(status)),
                    StatusCode = status > 0 ? 1 : 0,
                    StatusMessage = status > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        /// <summary>
        /// Method for get audiometry result master
        /// </summary>
        /// <returns>CommonDataOut object with status and message</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetAudiometryResultMaster()
        {
            // This action never reads the request body, so any content sent with it is ignored and
            // the result depends only on the data client.
            try
            {
                List<Auditory> lstEmployee = new List<Auditory>();

                // The list returned here is the only result; there are no filter arguments.
                lstEmployee = await ExaminationDbClient.GetAudiometryResultMaster();

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstEmployee)),
                    StatusCode = lstEmployee.Count > 0 ? 1 : 0,
                    StatusMessage = lstEmployee.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        /// <summary>
        /// Method for get default audiometry by rule
        /// </summary>
        /// <param name="ExaminationId">Examination Identifier</param>
        /// <returns>CommonDataOut object with status and message</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetDefaultAudiometryByrule()
        {
            try
            {
                bool DefaultAudiometry = false;
                string content;

                using (StreamReader sr = new(Request.Body))
                {
                    content = await sr.ReadToEndAsync();
                }


                var obdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(content);
                // Convert.ToInt64 accepts the full long range, and a JSON null becomes 0, which is
                // passed on as the examination id.
                long ExaminationId = Convert.ToInt64(obdata["ExaminationId"]);

                // The data client returns a plain bool instead of rows, so there is no count to
                // test.
                DefaultAudiometry = await ExaminationDbClient.GetDefaultAudiometryByrule(ExaminationId);

                // True gives StatusCode 1 and "Success". False gives StatusCode 0 and "No record
                // found!!!", while Data still holds the serialized text "false".
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DefaultAudiometry)),
                    StatusCode = DefaultAudiometry != false ? 1 : 0,
                    StatusMessage = DefaultAudiometry != false ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        /// <summary>
        /// Method for get default audiometry is examiantion
        /// </summary>
        /// <param name="ExaminationId">Examination Identifier</param>
        /// <returns>CommonDataOut object with status and message</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetDefaultAudiometryIsExamiantion()
        {
            try
            {
                bool DefaultAudiometry = false;
                string content;

                using (StreamReader sr = new(Request.Body))
                {
                    content = await sr.ReadToEndAsync();
                }


                var obdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(content);
                // The body is read exactly as in GetDefaultAudiometryByrule: a single
                // ExaminationId converted to long.
                long ExaminationId = Convert.ToInt64(obdata["ExaminationId"]);

                DefaultAudiometry = await ExaminationDbClient.GetDefaultAudiometryIsExamiantion(ExaminationId);

                // A false answer is reported as StatusCode 0 with serialized "false" in Data, so
                // StatusCode alone does not separate "false" from a failure.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DefaultAudiometry)),
                    StatusCode = DefaultAudiometry != false ? 1 : 0,
                    StatusMessage = DefaultAudiometry != false ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        /// <summary>
        /// Method for get pulmonary result master  
        /// </summary>
        /// <returns>CommonDataOut object with status and message</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetPulmonaryResultMaster()
        {
            // Like the audiometry master, this takes no input from the body, and an empty master
            // list gives StatusCode 0.
            try
            {
                List<Pulmonary> lstEmployee = new List<Pulmonary>();

                lstEmployee = await ExaminationDbClient.GetPulmonaryResultMaster();

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstEmployee)),
                    StatusCode = lstEmployee.Count > 0 ? 1 : 0,
                    StatusMessage = lstEmployee.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        /// <summary>
        /// Method for get bmi value master
        /// </summary>
        /// <returns>CommonDataOut object with status and message</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetBMIValueMaster()
        {
            try
            {
                // The BMI master is read as a list of Vital entities and wrapped with the same
                // count-based status as the other master lists.
                List<Vital> lstEmployee = new List<Vital>();

                lstEmployee = await ExaminationDbClient.GetBMIValueMaster();

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstEmployee)),
                    StatusCode = lstEmployee.Count > 0 ? 1 : 0,
                    StatusMessage = lstEmployee.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        /// <summary>
        /// Method for get ishihara chart master
        /// </summary> 
        /// <param name="ExaminationId">Examination Identifier</param>
        /// <returns>CommonDataOut object with status and message</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetIshiharaChartMaster()
        {
            try
            {
                List<IshiharaChartMaster> lstIshihara = new List<IshiharaChartMaster>();
                string content;

                using (StreamReader sr = new(Request.Body))
                {
                    content = await sr.ReadToEndAsync();
                }
                var obdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(content);
                // ExaminationId is read as long here, so values beyond Int32 range are accepted.
                long ExaminationId = Convert.ToInt64(obdata["ExaminationId"]);

                lstIshihara = await ExaminationDbClient.GetIshiharaChartMaster(ExaminationId);

                // An examination with no chart rows gives StatusCode 0 and an encrypted empty
                // array in Data.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstIshihara)),
                    StatusCode = lstIshihara.Count > 0 ? 1 : 0,
                    StatusMessage = lstIshihara.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        /// <summary>
        /// Method for CreateIshiharaChart
        /// </summary>
        /// <returns> Status object with status and message </returns>
        [HttpPost]
        public async Task<CommonDataOut> CreateIshiharaChart()
        {
            try
            {
                long status = 0;
                string content;

                using (StreamReader sr = new(Request.Body))
                {
                    content = await sr.ReadToEndAsync();
                }
                // The body is parsed twice: once as a dictionary, only to get OrgId, and once
                // below as the typed entity.
                var obdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(content);

                // Property binding is done by Newtonsoft, so JSON keys that don't match an
                // IshiharaChartMaster property are skipped, and unmatched properties keep their
                // defaults.
                var IshiharaChart = JsonConvert.DeserializeObject<IshiharaChartMaster>(content);

                // OrgId must be present in the body even if the entity binding already picked it
                // up, because the dictionary lookup throws when the key is missing.
                int obdataOrgID = Convert.ToInt32(obdata["OrgId"]);

                // The chart entity and the organization id are handed over separately, and the
                // returned status decides success.
                status = await ExaminationDbClient.CreateIshiharaChart(IshiharaChart, obdataOrgID);

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(status)),
                    StatusCode = status > 0 ? 1 : 0,
                    StatusMessage = status > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }


        /// <summary>
        /// Method for get ishihara chart result    
        /// </summary> 
        /// <param name="ExaminationId">Examination Identifier</param>
        /// <returns>CommonDataOut object with status and message</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetIshiharaChartResult()
        {
            try
            {
                List<IshiharaChartMaster> lstIshihara = new List<IshiharaChartMaster>();
                string content;

                using (StreamReader sr = new(Request.Body))
                {
                    content = await sr.ReadToEndAsync();
                }
                var obdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(content);
                // ExaminationId is narrowed to int here, so values above 2,147,483,647 throw
                // OverflowException and end in the failure response, while GetIshiharaChartMaster
                // accepts them as long.
                int ExaminationId = Convert.ToInt32(obdata["ExaminationId"]);

                lstIshihara = await ExaminationDbClient.GetIshiharaChartResult(ExaminationId);


                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstIshihara)),
                    StatusCode = lstIshihara.Count > 0 ? 1 : 0,
                    StatusMessage = lstIshihara.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        /// <summary>
        /// Method for get department diagnosiswise count
        /// </summary>
        /// <returns>CommonDataOut object with status and message</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetDepartmentDiagnosiswiseCount()
        {
            try
            {
                string content;

                using (StreamReader sr = new(Request.Body))
                {
                    content = await sr.ReadToEndAsync();
                }

                // Like CreateIshiharaChart, the same body text is parsed both as a dictionary and
                // as an Examination entity.
                var obdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(content);
                var Examination = JsonConvert.DeserializeObject<Examination>(content);
                // Convert.ToString turns a JSON null into an empty string instead of throwing, but
                // a missing Builder1 or Builder2 key still throws KeyNotFoundException.
                string Builder1 = Convert.ToString(obdata["Builder1"]);
                string Builder2 = Convert.ToString(obdata["Builder2"]);

                // The bound entity and both builder strings are passed together, and the rows
                // returned decide the status.
                List<Examination> lstAddDisease = await ExaminationDbClient.GetDepartmentDiagnosiswiseCount(Examination, Builder1, Builder2);

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstAddDisease)),
                    StatusCode = lstAddDisease.Count > 0 ? 1 : 0,
                    StatusMessage = lstAddDisease.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        /// <summary>
        /// Method for CreateTempDiagnosisRemark
        /// </summary>
        /// <returns> Status object with status and message </returns>
        [HttpPost]
        [ActionName("CreateTempDiagnosisRemark")]
        public async Task<CommonDataOut> CreateTempDiagnosisRemark()
        {
            try
            {
                long status = 0;
                string content;

                using (StreamReader sr = new(Request.Body))
                {
                    content = await sr.ReadToEndAsync();
                }

                // No dictionary step here: the whole body binds to Examination. An empty body
                // yields null, and that null is passed to the data client as is.
                var TempDiagnosisRemark = JsonConvert.DeserializeObject<Examination>(content);


                // A status above zero is reported as "Success"; zero or less is reported as
                // StatusCode 0.
                status = await ExaminationDbClient.CreateTempDiagnosisRemark(TempDiagnosisRemark);

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(status)),
                    StatusCode = status > 0 ? 1 : 0,
                    StatusMessage = status > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        /// <summary>
        /// Method for get temporary diagnosis remark
        /// </summary>
        /// <returns> Status object with status and message </returns>
        [HttpPost]
        public async Task<CommonDataOut> GetTempDiagnosisRemark()
        {
            try
            {
                List<Examination> lstInfo = new List<Examination>();
                string content;

                using (StreamReader sr = new(Request.Body))
                {
                    content = await sr.ReadToEndAsync();
                }

                var obdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(content);
                // UserId is converted to long in this action, so a non-numeric UserId throws
                // FormatException, and a JSON null becomes 0.
                long UserId = Convert.ToInt64(obdata["UserId"]);
                // A JSON null in either builder key becomes an empty string rather than an error.
                string Builder1 = Convert.ToString(obdata["Builder1"]);
                string Builder2 = Convert.ToString(obdata["Builder2"]);

                // The user id and both builder strings are passed in this order; an empty list
                // gives StatusCode 0.
                lstInfo = await ExaminationDbClient.GetTempDiagnosisRemark(UserId , Builder1, Builder2);

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstInfo)),
                    StatusCode = lstInfo.Count > 0 ? 1 : 0,
                    StatusMessage = lstInfo.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        /// <summary>
        /// Method for remove temporary diagonosis remark
        /// </summary>
        /// <returns> Status object with status and message </returns>
        [HttpPost]
        public async Task<CommonDataOut> TempDiagnosisRemarkRemove()
        {
            try
            {
                // The data client returns an int here, but the status test is the same "greater
                // than zero means success".
                int status = 0;
                string content;

                using (StreamReader sr = new(Request.Body))
                {
                    content = await sr.ReadToEndAsync();
                }


                var obdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(content);
                // Convert.ToString turns a null UserId into an empty string and passes it on,
                // while TempWellEmployeeRemove throws on a null UserId and returns the failure
                // response.
                string UserId = Convert.ToString(obdata["UserId"]);

                status = await ExaminationDbClient.TempDiagnosisRemarkRemove(UserId);

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(status)),
                    StatusCode = status > 0 ? 1 : 0,
                    StatusMessage = status > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        /// <summary>
        /// Method for get diagnosiswise employee detail
        /// </summary>
        /// <returns>CommonDataOut object with status and message</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetDiagnosiswiseEmployeeDetail()
        {
            try
            {
                string content;

                using (StreamReader sr = new(Request.Body))
                {
                    content = await sr.ReadToEndAsync();
                }

                // The whole body binds to an Examination, and whatever filter properties it sets
                // are passed to the data client unchanged.
                var Examination = JsonConvert.DeserializeObject<Examination>(content);

                List<Examination> lstCheckUps = await ExaminationDbClient.GetDiagnosiswiseEmployeeDetail(Examination);

                // An empty employee list gives StatusCode 0 with "[]" in Data.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstCheckUps)),
                    StatusCode = lstCheckUps.Count > 0 ? 1 : 0,
                    StatusMessage = lstCheckUps.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        /// <summary>
        /// Method for get doctor dashboard alert
        /// </summary>
        /// <returns>CommonDataOut object with status and message</returns>
        [HttpPost]
        public async Task<CommonDataOut> GetDoctorDashboardAlert()
        {
            try
            {
                List<Examination> lstTestRegistration = new List<Examination>();
                string content;

                using (StreamReader sr = new(Request.Body))
                {
                    content = await sr.ReadToEndAsync();
                }

                var obdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(content);
                // Both values are narrowed to int with the same rules as elsewhere: null gives 0,
                // and out-of-range numbers throw.
                int StoreLocationId = Convert.ToInt32(obdata["StoreLocationId"]);
                int OrgId = Convert.ToInt32(obdata["OrgId"]);

                // The store location comes first and the organization second, the reverse of the
                // order in which the keys were read.
                lstTestRegistration = await ExaminationDbClient.GetDoctorDashboardAlert(StoreLocationId, OrgId);

                // Alerts are wrapped with the count-based status, so a location with no alerts
                // yields StatusCode 0 and "No record found!!!".
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstTestRegistration)),
                    StatusCode = lstTestRegistration.Count > 0 ? 1 : 0,
                    StatusMessage = lstTestRegistration.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }
    }
}
