/*
 * Serves examination endpoints. Each one reads the raw request body as JSON, takes typed values or
 * named keys from it, awaits one call on ExaminationDbClient and wraps the outcome in a
 * CommonDataOut. On success the result is serialized to JSON, passed through
 * Common.EncryptAPIData_unicode and placed in Data, while StatusCode and StatusMessage report
 * whether anything came back. Every action catches any exception, logs it through Serilog and
 * returns StatusCode 0 with "Please try again" and no Data. The actions share no state besides
 * ExaminationDbClient and, in one delete action, the session's user profile, so they can be called
 * in any order.
 */
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Mvc;
using LordeFen.SessionHelper;
using Newtonsoft.Json;
using Serilog;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.IO;

namespace LordeFen.Web.Controllers
{

    public partial class ExaminationController : ControllerBase
    {
        /// <summary>
        /// Returns the OPD search list for a date range. The body supplies both the Examination
        /// filter fields and the loose keys fdate, tdate and pi, and the row count of the first
        /// result table decides the status.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetOPDSearchListData()
        {
            // Both the try path and the catch path assign this, so the single return below always
            // has a value.
            CommonDataOut commonDataOut;
            try
            {

                Dictionary<string, object> Dics;
                Examination exam;

                #region For Decrypt
                // ReadToEndAsync is used because ASP.NET Core servers reject synchronous body
                // reads by default. Disposing the reader also closes Request.Body, so the body is
                // consumed once here.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string reqStr = await sr.ReadToEndAsync();
                    // The same JSON text is parsed twice. This loose dictionary exposes keys that
                    // are not Examination properties, and the typed parse below fills the filter
                    // object.
                    Dics = JsonConvert.DeserializeObject<Dictionary<string, object>>(reqStr);

                    // Newtonsoft matches JSON names to Examination properties case-insensitively
                    // and ignores unmatched keys such as fdate, tdate and pi.
                    exam = JsonConvert.DeserializeObject<Examination>(reqStr);
                }
                #endregion  
                // A missing key throws KeyNotFoundException, which lands in the catch block and
                // yields "Please try again". The dates are passed on as text, so their format is
                // whatever the client sent.
                var fromdate = Convert.ToString(Dics["fdate"]);
                var todate = Convert.ToString(Dics["tdate"]);
                // Newtonsoft stores JSON integers in an object dictionary as long, which
                // Convert.ToInt32 narrows. A value above int.MaxValue throws OverflowException, a
                // numeric string such as "3" converts to 3, and a JSON null becomes 0.
                int ProcessId = Convert.ToInt32(Dics["pi"]);
                var exa = await ExaminationDbClient.GetOPDSearchList(exam, fromdate, todate, ProcessId);

           
                // Status follows the first table only. With 4 rows StatusCode is 1 and the message
                // is "Success". With 0 rows StatusCode is 0 and the message is "No record
                // found!!!", but Data still carries the serialized empty result. If the result has
                // no tables, Tables[0] throws and the catch path answers instead.
                commonDataOut = new CommonDataOut
                {

                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(exa)),
                    StatusCode = exa.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = exa.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };

            }

            catch (Exception ex)
            {
                // Logs the full exception, with its message as the text. The response built next
                // carries no exception detail.
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }

        /// <summary>
        /// Uses the same flow and the same body keys as GetOPDSearchListData but calls
        /// ExaminationDbClient.GetOPDSearchHistoryList, so only the data source differs between the
        /// two actions.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetOPDSearchHistoryListData()
        {
            CommonDataOut commonDataOut;
            try
            {

                Dictionary<string, object> Dics;
                Examination exam;

                #region For Decrypt
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string reqStr = await sr.ReadToEndAsync();
                    Dics = JsonConvert.DeserializeObject<Dictionary<string, object>>(reqStr);

                    // Typed parse of the same body. The keys fdate, tdate and pi are read only
                    // through the dictionary above.
                    exam = JsonConvert.DeserializeObject<Examination>(reqStr);
                }
                #endregion  
                var fromdate = Convert.ToString(Dics["fdate"]);
                var todate = Convert.ToString(Dics["tdate"]);
                int ProcessId = Convert.ToInt32(Dics["pi"]);
                // The date strings are passed unparsed, so any validation or conversion of the
                // range happens inside GetOPDSearchHistoryList.
                var exa = await ExaminationDbClient.GetOPDSearchHistoryList(exam, fromdate, todate, ProcessId);


                commonDataOut = new CommonDataOut
                {

                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(exa)),
                    StatusCode = exa.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = exa.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }

        /// <summary>
        /// Needs no request body and no parameters. It returns the examination type list, and the
        /// status comes from the first table's row count, as in the search actions.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindExaminationType()
        {
            CommonDataOut commonDataOut;
            try
            {

                // The body is never read, so a client may post an empty request.
                var visit = await ExaminationDbClient.BindExaminationType();
                commonDataOut = new CommonDataOut
                {

                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(visit)),
                    StatusCode = visit.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = visit.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }

        /// <summary>
        /// Reads "extype" and "Result" from the body and passes them to BindRound as two ints. The
        /// JSON key Result is what feeds the generalstatus argument.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindRoundData()
        {
            CommonDataOut commonDataOut;
            try
            {
                Dictionary<string, object> Dics;

                #region For Decrypt
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string reqStr = await sr.ReadToEndAsync();
                    // Only a dictionary parse is needed here because both inputs are plain keys
                    // rather than Examination fields.
                    Dics = JsonConvert.DeserializeObject<Dictionary<string, object>>(reqStr);
                }
                #endregion
                var extype = Convert.ToInt32(Dics["extype"]);
                // If either key is missing, KeyNotFoundException sends the request to the catch
                // block. A null value becomes 0 through Convert.ToInt32.
                var generalstatus = Convert.ToInt32(Dics["Result"]);


                var visit = await ExaminationDbClient.BindRound(extype, generalstatus);
                commonDataOut = new CommonDataOut
                {

                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(visit)),
                    StatusCode = visit.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = visit.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }

        /// <summary>
        /// ActionName pins the routed action name to BindDepartment explicitly. The action reads a
        /// single "extype" int and returns the department list for it.
        /// </summary>
        [HttpPost]
        [ActionName("BindDepartment")]
        public async Task<CommonDataOut> BindDepartment()
        {
            CommonDataOut commonDataOut;
            try
            {
                Dictionary<string, object> Dics;

                #region For Decrypt
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string reqStr = await sr.ReadToEndAsync();
                    Dics = JsonConvert.DeserializeObject<Dictionary<string, object>>(reqStr);
                }
                #endregion
                // Non-numeric text such as "abc" makes Convert.ToInt32 throw FormatException,
                // which the catch turns into StatusCode 0.
                var extype = Convert.ToInt32(Dics["extype"]);
                var visit = await ExaminationDbClient.BindDepartment(extype);
                commonDataOut = new CommonDataOut
                {

                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(visit)),
                    StatusCode = visit.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = visit.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }

        /// <summary>
        /// Like BindExaminationType, this takes no input and reports status from the row count of
        /// the first table returned by BindStatus.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindStatus()
        {
            CommonDataOut commonDataOut;
            try
            {

                var visit = await ExaminationDbClient.BindStatus();
                commonDataOut = new CommonDataOut
                {

                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(visit)),
                    StatusCode = visit.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = visit.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }

        /// <summary>
        /// Looks up one name string by the "CriteriaGroupId" body key. Unlike the table-based
        /// actions, StatusCode is 1 whenever no exception occurs, and only the message shows
        /// whether the name is empty.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> getCriteriaGroupName()
        {
            CommonDataOut commonDataOut;
            try
            {
                // Initialized so the variable is definitely assigned, though the lookup result
                // below overwrites it.
                string CriteriaGroupName = "";

                Dictionary<string, object> Dics;

                #region For Decrypt
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string reqStr = await sr.ReadToEndAsync();
                    Dics = JsonConvert.DeserializeObject<Dictionary<string, object>>(reqStr);
                }
                #endregion
                var CriteriaGroupId = Convert.ToInt32(Dics["CriteriaGroupId"]);
                var visit = await ExaminationDbClient.getCriteriaGroupName(CriteriaGroupId);
                CriteriaGroupName = visit;
                // A four-character name gives StatusCode 1 and "Success". A zero-length string
                // still gives StatusCode 1 but "No record found!!!". A null result makes Length
                // throw, which the catch turns into StatusCode 0.
                commonDataOut = new CommonDataOut
                {

                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(CriteriaGroupName)),
                    StatusCode = 1,

                    StatusMessage = CriteriaGroupName.Length > 0 ? "Success" : "No record found!!!"
                };

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }
        /// <summary>
        /// Follows the same pattern as getCriteriaGroupName, keyed by "TargetGroupId" and calling
        /// getTargetGroupName.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> getTargetGroupName()
        {
            CommonDataOut commonDataOut;
            try
            {
                string TargetGroupName = "";

                Dictionary<string, object> Dics;

                #region For Decrypt
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string reqStr = await sr.ReadToEndAsync();
                    Dics = JsonConvert.DeserializeObject<Dictionary<string, object>>(reqStr);
                }
                #endregion
                var TargetGroupId = Convert.ToInt32(Dics["TargetGroupId"]);
                var visit = await ExaminationDbClient.getTargetGroupName(TargetGroupId);
                TargetGroupName = visit;
                // Data holds the name serialized as a JSON string literal, quotes included, before
                // it is passed to Common.EncryptAPIData_unicode.
                commonDataOut = new CommonDataOut
                {

                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(TargetGroupName)),
                    StatusCode = 1,

                    StatusMessage = TargetGroupName.Length > 0 ? "Success" : "No record found!!!"
                };

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }

        /// <summary>
        /// Checks for an examination record for the employee and setup given in the body. The
        /// boolean answer drives both the status and the payload.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CheckExaminationDetail()
        {
            CommonDataOut commonDataOut;
            try
            {
                bool isexisting = false;
                Dictionary<string, object> Dics;

                #region For Decrypt
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string reqStr = await sr.ReadToEndAsync();
                    Dics = JsonConvert.DeserializeObject<Dictionary<string, object>>(reqStr);
                }
                #endregion
                // EmployeeId is read as a 64-bit value while SetupId is narrowed to int, matching
                // the arguments passed to CheckExaminationDetail.
                var empid = Convert.ToInt64(Dics["EmployeeId"]);
                var SetupId = Convert.ToInt32(Dics["SetupId"]);
                var exam = await ExaminationDbClient.CheckExaminationDetail(empid, SetupId);
                isexisting = exam;
                // true gives StatusCode 1 and "Success". false gives StatusCode 0 and "No record
                // found!!!" while Data still carries the encrypted JSON false. Callers can
                // therefore tell a not-found answer from an exception only by Data being present.
                commonDataOut = new CommonDataOut
                {

                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(isexisting)),
                    StatusCode = isexisting == true ? 1 : 0,
                    StatusMessage = isexisting == true ? "Success" : "No record found!!!"
                };

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }

        /// <summary>
        /// Deserializes the whole body straight into Examination and hands it to
        /// GetExamiantionDetails. No loose keys are read here.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetExamiantionDetails()
        {
            CommonDataOut commonDataOut;
            try
            {


                #region For Decrypt
                Examination exam;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string reqStr = await sr.ReadToEndAsync();
                    // A body of the JSON literal null yields a null exam, which is passed on
                    // unchanged. Malformed JSON throws and is caught.
                    exam = JsonConvert.DeserializeObject<Examination>(reqStr);
                }
                #endregion
                var exa = await ExaminationDbClient.GetExamiantionDetails(exam);
                commonDataOut = new CommonDataOut
                {

                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(exa)),
                    StatusCode = exa.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = exa.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }

        /// <summary>
        /// Fetches employee data by the "EmployeeId" body key, read as long. The status comes from
        /// the first table's row count.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeDatasById()
        {
            CommonDataOut commonDataOut;
            try
            {
                Dictionary<string, object> Dics;

                #region For Decrypt
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string reqStr = await sr.ReadToEndAsync();
                    Dics = JsonConvert.DeserializeObject<Dictionary<string, object>>(reqStr);
                }
                #endregion
                long EmpId = Convert.ToInt64(Dics["EmployeeId"]);
                var exa = await ExaminationDbClient.GetEmployeeDatasById(EmpId);
                commonDataOut = new CommonDataOut
                {

                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(exa)),
                    StatusCode = exa.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = exa.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }

        /// <summary>
        /// Passes the typed Examination body to GetAllPrarticipantAreaList. Its result is a counted
        /// collection, so the status uses Count rather than a table row count.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetAllPrarticipantAreaList()
        {
            CommonDataOut commonDataOut;
            try
            {


                #region For Decrypt
                Examination exam;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string reqStr = await sr.ReadToEndAsync();

                    exam = JsonConvert.DeserializeObject<Examination>(reqStr);
                }
                #endregion
                var exa = await ExaminationDbClient.GetAllPrarticipantAreaList(exam);
                // With 2 items StatusCode is 1. With an empty collection it is 0 and "No record
                // found!!!", while the empty list is still serialized into Data. A null result
                // would throw on Count and go to the catch.
                commonDataOut = new CommonDataOut
                {

                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(exa)),
                    StatusCode = exa.Count > 0 ? 1 : 0,
                    StatusMessage = exa.Count > 0 ? "Success" : "No record found!!!"
                };

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }

        /// <summary>
        /// Saves habit data for one examination and employee. The body gives ExaminationId, EmpId,
        /// str, OrgId and SourceTypeId, and if any key is missing the catch path answers.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveHabits()
        {
            CommonDataOut commonDataOut;
            try
            {
                // Fixed at 1 and never changed by the save call. Any request that reaches the end
                // of the try block therefore reports StatusCode 1 and "Success" with an encrypted
                // 1 in Data, and only an exception produces StatusCode 0.
                int ResultCode = 1;
                Dictionary<string, object> Dics;

                #region For Decrypt
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string reqStr = await sr.ReadToEndAsync();
                    Dics = JsonConvert.DeserializeObject<Dictionary<string, object>>(reqStr);
                }
                #endregion
                var ExaminationId = Convert.ToInt64(Dics["ExaminationId"]);
                var EmpId = Convert.ToInt64(Dics["EmpId"]);
                // str is forwarded as text without parsing, so SaveHabits defines its inner
                // format.
                var str = Convert.ToString(Dics["str"]);
                var orgId = Convert.ToInt32(Dics["OrgId"]);
                var sourcetype = Convert.ToInt32(Dics["SourceTypeId"]);

                // Awaited for completion only. No return value is read, so success here means the
                // call did not throw.
                await ExaminationDbClient.SaveHabits(ExaminationId, EmpId, str, orgId, sourcetype);
                commonDataOut = new CommonDataOut
                {

                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCode)),
                    StatusCode = ResultCode > 0 ? 1 : 0,
                    StatusMessage = ResultCode > 0 ? "Success" : "No record found!!!"
                };

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }

        /// <summary>
        /// A DELETE that still reads its inputs from the request body, so clients must send a JSON
        /// body with ExaminationId and EmpId on the DELETE request.
        /// </summary>
        [HttpDelete]
        public async Task<CommonDataOut> DeleteHabits()
        {
            CommonDataOut commonDataOut;
            try
            {
                int ResultCode = 1;
                Dictionary<string, object> Dics;

                #region For Decrypt
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string reqStr = await sr.ReadToEndAsync();
                    Dics = JsonConvert.DeserializeObject<Dictionary<string, object>>(reqStr);
                }
                #endregion
                var ExaminationId = Convert.ToInt64(Dics["ExaminationId"]);
                var EmpId = Convert.ToInt64(Dics["EmpId"]);

                // As with the save actions, only the absence of an exception is checked, and
                // ResultCode stays 1.
                await ExaminationDbClient.DeleteHabits(ExaminationId, EmpId);
                commonDataOut = new CommonDataOut
                {

                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCode)),
                    StatusCode = ResultCode > 0 ? 1 : 0,
                    StatusMessage = ResultCode > 0 ? "Success" : "No record found!!!"
                };

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }

        /// <summary>
        /// Deletes existing disease entries for the examination and employee given in the body.
        /// Unlike SaveExistingDisease, the organization comes from the session's user profile
        /// rather than from the request.
        /// </summary>
        [HttpDelete]
        public async Task<CommonDataOut> DeleteExistingDisease()
        {
            CommonDataOut commonDataOut;
            try
            {
                int ResultCode = 1;
                Dictionary<string, object> Dics;

                #region For Decrypt
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string reqStr = await sr.ReadToEndAsync();
                    Dics = JsonConvert.DeserializeObject<Dictionary<string, object>>(reqStr);
                }
                #endregion
                var ExaminationId = Convert.ToInt64(Dics["ExaminationId"]);
                var EmpId = Convert.ToInt64(Dics["EmpId"]);

                // SecuritySession.UserProfile is read at call time, so this action depends on a
                // session that holds a user profile. If reading it throws, the catch returns
                // StatusCode 0.
                await ExaminationDbClient.DeleteExistingDisease(ExaminationId, EmpId, SecuritySession.UserProfile.OrgId, "");
                commonDataOut = new CommonDataOut
                {

                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCode)),
                    StatusCode = ResultCode > 0 ? 1 : 0,
                    StatusMessage = ResultCode > 0 ? "Success" : "No record found!!!"
                };

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }

        /// <summary>
        /// Saves existing disease data. It reads the same five keys as SaveHabits plus "rem".
        /// </summary>
        [HttpPost]

        public async Task<CommonDataOut> SaveExistingDisease()
        {
            CommonDataOut commonDataOut;
            try
            {
                int ResultCode = 1;
                Dictionary<string, object> Dics;

                #region For Decrypt
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string reqStr = await sr.ReadToEndAsync();
                    Dics = JsonConvert.DeserializeObject<Dictionary<string, object>>(reqStr);
                }
                #endregion
                var ExaminationId = Convert.ToInt64(Dics["ExaminationId"]);
                var EmpId = Convert.ToInt64(Dics["EmpId"]);
                var str = Convert.ToString(Dics["str"]);
                var orgId = Convert.ToInt32(Dics["OrgId"]);
                var sourcetype = Convert.ToInt32(Dics["SourceTypeId"]);
                // The body key "rem" feeds the final Disease argument. If it is absent,
                // KeyNotFoundException sends the request to the catch block before anything is
                // saved.
                var Disease = Convert.ToString(Dics["rem"]);
                await ExaminationDbClient.SaveExistingDisease(ExaminationId, EmpId, str, orgId, sourcetype, Disease);
                commonDataOut = new CommonDataOut
                {

                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCode)),
                    StatusCode = ResultCode > 0 ? 1 : 0,
                    StatusMessage = ResultCode > 0 ? "Success" : "No record found!!!"
                };

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }

        /// <summary>
        /// Deletes past history rows for the ExaminationId and EmpId in the body. Like the other
        /// deletes, it reads a body on a DELETE request and reports success whenever no exception
        /// is thrown.
        /// </summary>
        [HttpDelete]
        public async Task<CommonDataOut> DeletePastHistoryDetails()
        {
            CommonDataOut commonDataOut;
            try
            {
                int ResultCode = 1;
                Dictionary<string, object> Dics;

                #region For Decrypt
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string reqStr = await sr.ReadToEndAsync();
                    Dics = JsonConvert.DeserializeObject<Dictionary<string, object>>(reqStr);
                }
                #endregion
                var ExaminationId = Convert.ToInt64(Dics["ExaminationId"]);
                var EmpId = Convert.ToInt64(Dics["EmpId"]);

                await ExaminationDbClient.DeletePastHistoryDetails(ExaminationId, EmpId);
                commonDataOut = new CommonDataOut
                {

                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCode)),
                    StatusCode = ResultCode > 0 ? 1 : 0,
                    StatusMessage = ResultCode > 0 ? "Success" : "No record found!!!"
                };

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }

        /// <summary>
        /// Saves a batch of past history records. Unlike the other actions, the body must be a JSON
        /// array whose elements map onto Disease objects.
        /// </summary>
        [HttpPost]

        public async Task<CommonDataOut> SavePastHistoryDatas()
        {
            CommonDataOut commonDataOut;
            try
            {
                int ResultCode = 1;
                // Holds the typed list, not a dictionary, despite sharing the name used elsewhere.
                List<Disease> Dics;

                #region For Decrypt
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string reqStr = await sr.ReadToEndAsync();
                    // A JSON object instead of an array makes deserialization throw, which the
                    // catch answers. An empty array gives an empty list that is still passed to
                    // SavePastHistoryDatas.
                    Dics = JsonConvert.DeserializeObject<List<Disease>>(reqStr);
                }
                #endregion

                // The whole list goes over in one call, and SavePastHistoryDatas decides what
                // happens to each item.
                await ExaminationDbClient.SavePastHistoryDatas(Dics);
                commonDataOut = new CommonDataOut
                {

                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCode)),
                    StatusCode = ResultCode > 0 ? 1 : 0,
                    StatusMessage = ResultCode > 0 ? "Success" : "No record found!!!"
                };

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return commonDataOut;
        }
    }
}
