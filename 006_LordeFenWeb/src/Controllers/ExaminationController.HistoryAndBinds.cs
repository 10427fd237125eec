/*
 * Every action here reads the raw request body as JSON, pulls its parameters out, calls the
 * matching ExaminationDbClient method and wraps the outcome in a CommonDataOut. Parameters come
 * either from a loose string-to-object dictionary read by exact key or from deserializing the body
 * straight into an entity such as Examination, HabitHygine or Disease. Save and update actions
 * report a fixed result code of 1. Lookup actions serialize the returned DataSet and set their
 * status from the row count of its first table. Any exception is logged through Serilog and
 * replaced by StatusCode 0, the message "Please try again" and no Data, so failures never reach
 * the caller as HTTP errors.
 */
using Microsoft.AspNetCore.Mvc;
using Serilog;
using LordeFen.Core.Common;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using Newtonsoft.Json;
using Microsoft.Extensions.Configuration;
using System.Data;
using LordeFen.Portal.Portal.Entity;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    #region Examination
    public partial class ExaminationController : ControllerBase
    {
        /// <summary>
        /// Builds an Examination from four loose keys (ExaminationId, EmpId, OrgId and
        /// SourceTypeId, which fill ExaminationId, EmployeeId, OrgId and ParticipantSourceTypeId)
        /// and passes it to ExaminationDbClient.SaveHistory with five further loose values. The
        /// keys are looked up case-sensitively, so a missing or differently cased key throws
        /// KeyNotFoundException, which the catch turns into StatusCode 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveHistory()
        {
            CommonDataOut cd;
            try
            {
                String data;
                // ResultCode is assigned once and never changed, so the response reports it
                // unchanged whenever SaveHistory returns without throwing.
                int ResultCode = 1;
                // The whole body is read into a string first so it can be parsed as a dictionary;
                // the using block disposes the reader once the text is read.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                // Newtonsoft stores JSON integers as long and strings as string in this
                // dictionary, so the Convert calls below accept either form. For example,
                // {"OrgId":12} and {"OrgId":"12"} both yield 12, a JSON null yields 0, text such
                // as "abc" throws FormatException, and a number beyond Int32 throws
                // OverflowException. A body of literal null leaves inputdata null, and the first
                // indexer then throws; each of these ends in the catch.
                Dictionary<string, object>? inputdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(data);
                Examination exm = new Examination();
                exm.ExaminationId = Convert.ToInt64(inputdata["ExaminationId"]);
                exm.EmployeeId = Convert.ToInt64(inputdata["EmpId"]);
                exm.OrgId = Convert.ToInt32(inputdata["OrgId"]);
                exm.ParticipantSourceTypeId = Convert.ToInt32(inputdata["SourceTypeId"]);

                // These five values are not stored on the Examination but go to SaveHistory as
                // separate arguments. Only surgery is converted to Int32; the others stay as text,
                // and a JSON number such as 5 arrives as "5".
                String str = Convert.ToString(inputdata["str"]);
                Int32 surgery= Convert.ToInt32(inputdata["surgery"]);
                String habit = Convert.ToString(inputdata["hrem"]);
                String surgeryremarks = Convert.ToString(inputdata["srem"]);
                String threm = Convert.ToString(inputdata["threm"]);

                
                ExaminationDbClient.SaveHistory(exm, str, surgery, habit, surgeryremarks, threm);
               
                // With ResultCode at 1, both conditions resolve to StatusCode 1 and "Success", and
                // Data carries the serialized "1" after Common.EncryptAPIData_unicode.
                cd = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCode)),
                    StatusCode = ResultCode > 0 ? 1 : 0,
                    StatusMessage = ResultCode > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception e)
            {
                // e.Message is passed as the Serilog message template, so any braces inside it are
                // read as property placeholders. The exception object itself is still attached to
                // the log event.
                Log.Error(e, e.Message);
                // The error response carries only a generic message and leaves Data unset, so
                // callers must check StatusCode before reading Data.
                cd = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again",
                };
            }
            // Both paths end here with a CommonDataOut, so success and failure are told apart only
            // by StatusCode and StatusMessage, not by the HTTP status.
            return cd;
        }
        /// <summary>
        /// Deserializes the whole body into an Examination rather than reading single keys.
        /// Newtonsoft matches JSON property names to members, ignores unknown properties and leaves
        /// absent members at their defaults, so partial bodies do not throw here.
        /// </summary>
        [HttpPost]
        
        public async Task<CommonDataOut> SaveOPDDetails()
        {
            CommonDataOut cd;
            try
            {
                String data;
                int ResultCode = 1;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                // An empty body makes DeserializeObject return null, and that null is passed on to
                // SaveOPDDetails as it is.
                Examination examination = JsonConvert.DeserializeObject<Examination>(data);
                // The call is awaited, so a failure in the store surfaces inside this try and
                // becomes StatusCode 0 instead of a success response.
                await ExaminationDbClient.SaveOPDDetails(examination);
                // As in SaveHistory, the fixed ResultCode of 1 makes every response that reaches
                // this point StatusCode 1 with Data "1".
                cd = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCode)),
                    StatusCode = ResultCode > 0 ? 1 : 0,
                    StatusMessage = ResultCode > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                cd = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again",
                };
            }
            return cd;
        }
        /// <summary>
        /// Same flow as SaveOPDDetails: the body becomes an Examination and goes to
        /// ExaminationDbClient.SaveNursing, so the JSON shape both actions accept is defined by the
        /// Examination type.
        /// </summary>
        [HttpPost]
        
        public async Task<CommonDataOut> SaveNursing()
        {
            CommonDataOut cd;
            try
            {
                String data;
                int ResultCode = 1;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                // Property matching rules are those of Newtonsoft: unknown JSON members are
                // dropped and missing ones keep their default values.
                Examination examination = JsonConvert.DeserializeObject<Examination>(data);
                await ExaminationDbClient.SaveNursing(examination);
                cd = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCode)),
                    StatusCode = ResultCode > 0 ? 1 : 0,
                    StatusMessage = ResultCode > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                cd = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again",
                };
            }
            return cd;
        }
        /// <summary>
        /// Reads only the ExaminationId key (as Int64) and returns the full DataSet from
        /// ExaminationDbClient.GetOPDDetails; any other keys in the body are ignored.
        /// </summary>
        [HttpPost]
        
        public async Task<CommonDataOut> GetOPDDetails()
        {
            CommonDataOut cd;
            try
            {
                String data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                Dictionary<string, object>? inputdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(data);
                Int64 examinationId = Convert.ToInt64(inputdata["ExaminationId"]);
                DataSet ds = await ExaminationDbClient.GetOPDDetails(examinationId);
                // A DataSet serializes as a JSON object with one property per table name, each
                // holding an array of row objects. The status checks only the first table: if that
                // table is empty, the response says "No record found!!!" even when later tables
                // have rows, and Data still carries them all. A DataSet with no tables makes
                // Tables[0] throw IndexOutOfRangeException, which ends in the catch.
                cd = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                cd = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again",
                };
            }
            return cd;
        }
        /// <summary>
        /// Reads the key "id" as Int32 and returns the integer that ExaminationDbClient.GetFlag
        /// yields, with StatusCode 1 only when that value is above zero.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetFlag()
        {
            CommonDataOut cd;
            // flg is declared before the try, but the catch does not read it; it only holds the
            // store result for serializing.
            int flg = 0;
            try
            {
                
                String data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                Dictionary<string, object>? inputdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(data);
                Int32 id = Convert.ToInt32(inputdata["id"]);
                flg = await ExaminationDbClient.GetFlag(id);
                // Data carries the flag even when the status is 0. For example, flg = 0 gives Data
                // "0" with "No record found!!!", and a negative flag is reported the same way.
                cd = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(flg)),
                    StatusCode = flg > 0 ? 1 : 0,
                    StatusMessage = flg > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                cd = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again",
                };
            }
            return cd;
        }
        /// <summary>
        /// An HTTP PUT action that reads "str" and a lowercase "orgid". The dictionary lookup is
        /// case-sensitive, so a client sending "OrgId", as other actions here expect, gets
        /// KeyNotFoundException and StatusCode 0.
        /// </summary>
        [HttpPut]
        public async Task<CommonDataOut> UpdateOrderIndex()
        {
            CommonDataOut cd;
            try
            {
                String data;
                int ResultCode = 1;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                Dictionary<string, object>? inputdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(data);
                // The index text is passed on unchanged; its format is whatever
                // ExaminationDbClient.UpdateOrderIndex parses, and nothing is checked here.
                String indexString = Convert.ToString(inputdata["str"]);
                int OrgId = Convert.ToInt32(inputdata["orgid"]);
                await ExaminationDbClient.UpdateOrderIndex(indexString, OrgId);
                // The fixed ResultCode means a PUT that returns from the store always answers
                // StatusCode 1, whatever the store did with the string.
                cd = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultCode)),
                    StatusCode = ResultCode > 0 ? 1 : 0,
                    StatusMessage = ResultCode > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                cd = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again",
                };
            }
            return cd;
        }
        /// <summary>
        /// Reads one key, "OrgId", as Int32 and returns the DataSet from
        /// ExaminationDbClient.LoadBodyPartDropDown, with the status taken from the first table's
        /// row count.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadBodyPartDropDown()
        {
            CommonDataOut cd;
            try
            {
                String data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                Dictionary<string, object>? inputdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(data);
                Int32 OrgId = Convert.ToInt32(inputdata["OrgId"]);
                DataSet ds = await ExaminationDbClient.LoadBodyPartDropDown(OrgId);
                cd = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                cd = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again",
                };
            }
            return cd;
        }
        /// <summary>
        /// Same single-key shape as LoadBodyPartDropDown, calling ExaminationDbClient.BindDropDowns
        /// with the "OrgId" value.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindDropDowns()
        {
            CommonDataOut cd;
            try
            {
                String data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                Dictionary<string, object>? inputdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(data);
                Int32 OrgId = Convert.ToInt32(inputdata["OrgId"]);
                DataSet ds = await ExaminationDbClient.BindDropDowns(OrgId);
                cd = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                cd = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again",
                };
            }
            return cd;
        }
        /// <summary>
        /// Reads three keys with mixed casing ("orgid", "UserId", "StoreLocationId"), and these
        /// must be sent exactly as written. UserId is read as Int64 while the others are Int32, so
        /// a user id above Int32 fits here but not in the other two.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindDropDownsExaminationN()
        {
            CommonDataOut cd;
            try
            {
                String data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                Dictionary<string, object>? inputdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(data);
                Int32 OrgId = Convert.ToInt32(inputdata["orgid"]);
                Int64 userid = Convert.ToInt64(inputdata["UserId"]);
                Int32 StoreLocationId = Convert.ToInt32(inputdata["StoreLocationId"]);
                // The argument order is OrgId, user id, StoreLocationId; keep it aligned with the
                // store method's signature when changing either.
                DataSet ds = await ExaminationDbClient.BindDropDownsExaminationN(OrgId, userid, StoreLocationId);
                cd = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                cd = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again",
                };
            }
            return cd;
        }
        /// <summary>
        /// Reads four Int32 keys ("maintype", "orgid", "StoreLocationId", "rgroup") and passes them
        /// to ExaminationDbClient.BindRounds in that order. Any value missing from the body throws,
        /// while a JSON null becomes 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindRounds()
        {
            CommonDataOut cd;
            try
            {
                String data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                Dictionary<string, object>? inputdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(data);

                Int32 maintype = Convert.ToInt32(inputdata["maintype"]);
                Int32 OrgId = Convert.ToInt32(inputdata["orgid"]);
                Int32 StoreLocationId = Convert.ToInt32(inputdata["StoreLocationId"]);
                Int32 rgroup = Convert.ToInt32(inputdata["rgroup"]);

                DataSet ds = await ExaminationDbClient.BindRounds(maintype, OrgId, StoreLocationId, rgroup);
                cd = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                cd = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again",
                };
            }
            return cd;
        }
        /// <summary>
        /// Parses the same body twice: once into a HabitHygine, which picks up its members by
        /// property name, and once as a dictionary for "flg", "round" and "targetgroup". One JSON
        /// object must therefore carry both sets, for example the HabitHygine fields plus
        /// "flg":1,"round":2,"targetgroup":3.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindHabits()
        {
            CommonDataOut cd;
            try
            {
                String data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                Dictionary<string, object>? inputdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(data);
                // The second parse works because the body was already copied into the string data;
                // the request stream itself is read only once.
                HabitHygine hh = JsonConvert.DeserializeObject<HabitHygine>(data);
                Int32 Flg = Convert.ToInt32(inputdata["flg"]);
                Int32 round = Convert.ToInt32(inputdata["round"]);
                Int32 targetgroup = Convert.ToInt32(inputdata["targetgroup"]);
                // The three loose integers travel beside the typed object rather than inside it,
                // so adding a field to HabitHygine does not change how these keys are read.
                DataSet ds = await ExaminationDbClient.BindHabits(hh, Flg,round,targetgroup);
                cd = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                cd = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again",
                };
            }
            return cd;
        }
        /// <summary>
        /// Takes exactly the inputs BindHabits takes, including a HabitHygine built from the whole
        /// body, and differs only in calling ExaminationDbClient.BindExistingDisease.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindExistingDisease()
        {
            CommonDataOut cd;
            try
            {
                String data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                Dictionary<string, object>? inputdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(data);
                HabitHygine hh = JsonConvert.DeserializeObject<HabitHygine>(data);
                Int32 Flg = Convert.ToInt32(inputdata["flg"]);
                Int32 round = Convert.ToInt32(inputdata["round"]);
                Int32 targetgroup = Convert.ToInt32(inputdata["targetgroup"]);
                DataSet ds = await ExaminationDbClient.BindExistingDisease(hh, Flg, round, targetgroup);
                cd = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                cd = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again",
                };
            }
            return cd;
        }
        /// <summary>
        /// Follows the same two-parse pattern, but the typed part is a Disease (held in a variable
        /// named hh) passed to ExaminationDbClient.BindPastHistory with "flg", "round" and
        /// "targetgroup".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindPastHistory()
        {
            CommonDataOut cd;
            try
            {
                String data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                Dictionary<string, object>? inputdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(data);
                // Disease members are filled by name from the same JSON that also supplies the
                // loose keys, so a Disease property named like one of them would receive the same
                // value.
                Disease hh = JsonConvert.DeserializeObject<Disease>(data);
                Int32 Flg = Convert.ToInt32(inputdata["flg"]);
                Int32 round = Convert.ToInt32(inputdata["round"]);
                Int32 targetgroup = Convert.ToInt32(inputdata["targetgroup"]);
                DataSet ds = await ExaminationDbClient.BindPastHistory(hh, Flg, round, targetgroup);
                cd = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                cd = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again",
                };
            }
            return cd;
        }
        /// <summary>
        /// A paged lookup: reads "OrgId", "pageindex", "code", "name" and "LocationId". Every key
        /// must be present even when a filter is unused; the text filters can be sent as null
        /// instead, and a JSON null for a number becomes 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindEmployees()
        {
            CommonDataOut cd;
            try
            {
                String data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                Dictionary<string, object>? inputdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(data);
                Int32 OrgId = Convert.ToInt32(inputdata["OrgId"]);
                Int32 pageindex = Convert.ToInt32(inputdata["pageindex"]);
                String code = Convert.ToString(inputdata["code"]);
                String name = Convert.ToString(inputdata["name"]);
                Int32 LocationId = Convert.ToInt32(inputdata["LocationId"]);
                
                // The argument order here is OrgId, pageindex, code, name, LocationId.
                DataSet ds = await ExaminationDbClient.BindEmployees(OrgId, pageindex, code, name, LocationId);
                cd = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                cd = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again",
                };
            }
            return cd;
        }
        /// <summary>
        /// Reads the same keys as BindEmployees except LocationId and passes them to
        /// ExaminationDbClient.BindDoctors.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindDoctors()
        {
            CommonDataOut cd;
            try
            {
                String data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                Dictionary<string, object>? inputdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(data);
                Int32 OrgId = Convert.ToInt32(inputdata["OrgId"]);
                Int32 pageindex = Convert.ToInt32(inputdata["pageindex"]);
                String code = Convert.ToString(inputdata["code"]);
                String name = Convert.ToString(inputdata["name"]);
               
                // OrgId goes last here, unlike BindEmployees, where it goes first; both org and
                // page index are Int32, so swapping them would still compile, and the positions
                // must be checked by hand.
                DataSet ds = await ExaminationDbClient.BindDoctors(pageindex, code, name, OrgId);
                cd = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                cd = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again",
                };
            }
            return cd;
        }
        /// <summary>
        /// Reads "empid" as Int64 and "roundid", "mid" and "ParticipantType" as Int32, then returns
        /// the DataSet from ExaminationDbClient.CheckExaminationDone. The caller learns the outcome
        /// from StatusCode, which is 1 only when the first table has rows.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CheckExaminationDone()
        {
            CommonDataOut cd;
            try
            {
                String data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                Dictionary<string, object>? inputdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(data);
                Int64 empid = Convert.ToInt64(inputdata["empid"]);
                Int32 roundid = Convert.ToInt32(inputdata["roundid"]);
                Int32 mid= Convert.ToInt32(inputdata["mid"]);
                Int32 ParticipantType = Convert.ToInt32(inputdata["ParticipantType"]);
                DataSet ds = await ExaminationDbClient.CheckExaminationDone(empid, roundid, mid, ParticipantType);
                cd = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                cd = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again",
                };
            }
            return cd;
        }
        /// <summary>
        /// Reads the lowercase key "examinationid" as Int64. GetOPDDetails expects "ExaminationId"
        /// for the same kind of value, and a client must use the casing of each action.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetVitals()
        {
            CommonDataOut cd;
            try
            {
                String data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                Dictionary<string, object>? inputdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(data);
                Int64 examinationid = Convert.ToInt64(inputdata["examinationid"]);
                
                // The returned DataSet goes to the caller whole; only its first table decides
                // between "Success" and "No record found!!!".
                DataSet ds = await ExaminationDbClient.GetVitals(examinationid);
                cd = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                cd = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again",
                };
            }
            return cd;
        }
        /// <summary>
        /// Reads "empcode" as text and "orgid" as Int32 from the body, while the location id comes
        /// from SessionHelper.SecuritySession.UserProfile.LocationId and not from the request. The
        /// same body can therefore give different results for different callers.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeId()
        {
            CommonDataOut cd;
            try
            {
                String data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                Dictionary<string, object>? inputdata = JsonConvert.DeserializeObject<Dictionary<string, object>>(data);
                String empcode = Convert.ToString(inputdata["empcode"]);
                Int32 orgid = Convert.ToInt32(inputdata["orgid"]);
                
                // Any exception raised while reading the session property chain or running the
                // lookup is caught below and reported as StatusCode 0.
                DataSet ds = await ExaminationDbClient.GetEmployeeId(empcode, orgid, SessionHelper.SecuritySession.UserProfile.LocationId);
                // As with the other lookups, Data holds every table of the DataSet even when the
                // status reports no record.
                cd = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                cd = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again",
                };
            }
            return cd;
        }
    }
    #endregion Examination
}
