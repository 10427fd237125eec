/*
 * Serves the OPD quick-entry screens as POST endpoints. Most of them read the raw request body,
 * deserialize it with Newtonsoft.Json, call _OPDQuickDB, _ExaminationDB or the shared common
 * helper, and return a CommonDataOut whose Data is the JSON result passed through
 * Common.EncryptAPIData_unicode. Success paths set StatusCode 1 except where noted below. Any
 * exception is logged through Serilog and becomes StatusCode 0 with "Please try again", so no
 * exception reaches the caller. The activity certificate endpoint first resolves a report id from
 * a format group for the user's location, then fills a ReportDetail before asking common for the
 * output. Dropdown endpoints build a SQL condition string, go through LoadDropDownListValues, and
 * flatten the SelectListItem rows into Id/Title pairs.
 */
using Microsoft.AspNetCore.Mvc;
using Asp.Versioning;
using Serilog;
using Microsoft.AspNetCore.Authorization;
using LordeFen.Core.Common;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Portal.Portal.Entity;
using Newtonsoft.Json;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Web.Pages.Pages.Common;
using System.Data;
using LordeFen.SessionHelper;
using LordeFen.Report.Datasets.ClinicalInformation.Examination;
using LordeFen.Core.Business.FrontOfficeBE;
using Microsoft.AspNetCore.Mvc.Rendering;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using SortOrder = LordeFen.Core.Framework.BaseFrameworkBE.SortOrder;

namespace LordeFen.Web.Controllers
{
    public partial class OPDQuickController : ControllerBase
    {
        #region Medical Certificate

        /// <summary>
        /// Resolves the report id for the medical certificate. The data layer supplies a report
        /// format group id. Only when that id is positive is it combined with the session user's
        /// location and store location and looked up through common.GetReportId. A zero or negative
        /// group id skips the lookup and returns 10224; for example, a group id of 0 yields 10224.
        /// </summary>
        private async Task<int> GetReportIdMedicalCertificate()
        {
            int reportid = 0;

            var reportno = await _OPDQuickDB.GetReportIdMedicalCertificate();
            var number = reportno;
            var ReportFormatGroupId = number;

            // LocationId and StoreLocationId go through their text form, so int.Parse throws if
            // either profile value is not integer text. The object is built before the branch, so
            // that exception occurs even when the fixed fallback id would be returned.
            ReportFormatGroupMaster data = new ReportFormatGroupMaster()
            {
                LocationId = int.Parse(SecuritySession.UserProfile.LocationId.ToString()),
                StoreLocationId = int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString()),
                ReportFormatGroupId = ReportFormatGroupId
            };
            if (ReportFormatGroupId > 0)
            {
                var result = await common.GetReportId(data);
                reportid = result;
            }
            else
            {
                reportid = 10224;
            }
            return reportid;
        }

        #endregion

        #region Activity -Fitness Certificate

        /// <summary>
        /// Expects the body to be a bare JSON number holding the examination id, such as 1234. A
        /// JSON object like {"ExaminationId":1234} cannot deserialize to long, so it ends in the
        /// StatusCode 0 response.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ShowActivityCertificate()
        {
            try
            {
                long ExaminationId = 0;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string requestBody = await reader.ReadToEndAsync();
                    ExaminationId = JsonConvert.DeserializeObject<long>(requestBody);
                }



                ReportDetail ReportDetailData = new ReportDetail();
                // Must run before GetReportDetail, because it assigns ReportDetailData.Id, which
                // is then passed as the second argument below.
                await GetShowActivityCertificate(ReportDetailData, ExaminationId);
                // The user configuration value is converted with Convert.ToBoolean. True renders
                // as PDF and false as Screen. A value that cannot convert throws into the catch
                // and yields StatusCode 0.
                var ReportStatus = Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
                if (ReportStatus)
                {
                    ReportDetailData.ViewMode = "PDF";
                }
                else
                {
                    ReportDetailData.ViewMode = "Screen";
                }
                string req = await common.GetReportDetail(ReportDetailData, ReportDetailData.Id);
                // req is already a string, so serializing it again wraps it as a JSON string
                // literal with escaped quotes before encryption. After decrypting, the client has
                // to parse that string once more.
                var Response = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(req)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
                return Response;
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
        /// Fills reportDetailData in place with one stored procedure entry feeding the
        /// ActivityFitnessCertificate dataset type, in portrait orientation, with the session user
        /// as PrintedBy. The procedure's parameters come from GetParametersShowFitnessCertificate,
        /// given the examination id.
        /// </summary>
        private async Task GetShowActivityCertificate(ReportDetail reportDetailData, long ExaminationId)
        {
            reportDetailData.Id = await GetReportIdActivityCertificate();
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            // A new list replaces SProc, so any entries already present are discarded before the
            // single procedure entry is added.
            reportDetailData.SProc = new List<ReportSProc>();

            ReportSProc sProcApplicationSetting = new ReportSProc();
            reportDetailData.DataSetName = "ActivityFitnessCertificate";
            sProcApplicationSetting.Name = "[sExamination].[pRptOPDActivityCertificate]";
            // TableName is the procedure name without schema or brackets, the name under which its
            // result table is expected in the dataset.
            sProcApplicationSetting.TableName = "pRptOPDActivityCertificate";
            sProcApplicationSetting.Parameters = GetParametersShowFitnessCertificate(ExaminationId);

            reportDetailData.SProc.Add(sProcApplicationSetting);
            reportDetailData.DataSetType = typeof(ActivityFitnessCertificate);
            reportDetailData.ReportType = ReportType.Activity_Certificate;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;


        }

        /// <summary>
        /// Follows the same resolution as the medical certificate lookup, but uses its own group id
        /// source. When the group id is zero or negative it falls back to 20487, and in that case
        /// common.GetReportId is not called.
        /// </summary>
        private async Task<int> GetReportIdActivityCertificate()
        {
            int reportid = 0;

            var reportno = await _OPDQuickDB.GetReportIdActivityCertificate();
            var number = reportno;
            var ReportFormatGroupId = number;

            ReportFormatGroupMaster data = new ReportFormatGroupMaster()
            {
                LocationId = int.Parse(SecuritySession.UserProfile.LocationId.ToString()),
                StoreLocationId = int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString()),
                ReportFormatGroupId = ReportFormatGroupId
            };
            if (ReportFormatGroupId > 0)
            {
                var result = await common.GetReportId(data);
                reportid = result;
            }
            else
            {
                reportid = 20487;
            }
            return reportid;
        }


        #endregion

        #region Appointment Info

        /// <summary>
        /// The body is deserialized as a whole Examination object and handed to
        /// AppointmentSearchValues. The returned DataSet is serialized with every table, so the
        /// client receives an object keyed by table name, each holding an array of rows.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AppointmentSearch()
        {
            // Both locals are replaced on the success path. On failure, a fresh error object is
            // returned rather than Response.
            CommonDataOut Response = new CommonDataOut();
            Examination examination = new Examination();
            try
            {
                string requestBody;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    requestBody = await reader.ReadToEndAsync();
                    examination = JsonConvert.DeserializeObject<Examination>(requestBody);
                }

                DataSet ds = await _OPDQuickDB.AppointmentSearchValues(examination);
                Response = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
                return Response;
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
        /// Takes an OPDQuick object from the body and returns the DataSet from
        /// AppointmentSelectStatus, with StatusCode 1 whether or not any rows came back.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AppointmentSelectStatus()
        {
            try
            {
                OPDQuick opdQuick;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestBody = await sr.ReadToEndAsync();
                    opdQuick = JsonConvert.DeserializeObject<OPDQuick>(requestBody);
                }
                DataSet ds = await _OPDQuickDB.AppointmentSelectStatus(opdQuick);
                var Response = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
                return Response;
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
        /// Same shape as AppointmentSelectStatus, but the OPDQuick object goes to
        /// AppointmentSelectLifeStyle. An empty DataSet still reports "Success".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AppointmentSelectLifeStyle()
        {
            try
            {
                OPDQuick opdQuick;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestBody = await sr.ReadToEndAsync();
                    opdQuick = JsonConvert.DeserializeObject<OPDQuick>(requestBody);
                }
                DataSet ds = await _OPDQuickDB.AppointmentSelectLifeStyle(opdQuick);
                var Response = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
                return Response;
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
        /// Same shape again, with the OPDQuick object sent to AppointmentOtherName. Here too an
        /// empty result is not distinguished from a filled one.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AppointmentOtherName()
        {
            try
            {
                OPDQuick opdQuick;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestBody = await sr.ReadToEndAsync();
                    opdQuick = JsonConvert.DeserializeObject<OPDQuick>(requestBody);
                }
                DataSet ds = await _OPDQuickDB.AppointmentOtherName(opdQuick);
                var Response = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
                return Response;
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
        #endregion

        #region Complaint Master

        /// <summary>
        /// Returns the id from CreateComplaintMaster as Data. StatusCode stays 1 even when that id
        /// is 0 or less, so callers must check StatusMessage or the id itself, not StatusCode, to
        /// tell an id of 0 from a positive one.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateComplaintMaster()
        {
            try
            {
                long Id = 0;
                Complaint savecomplaint;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestBody = await sr.ReadToEndAsync();
                    savecomplaint = JsonConvert.DeserializeObject<Complaint>(requestBody);
                }
                Id = await _ExaminationDB.CreateComplaintMaster(savecomplaint);
                var Response = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Id)),
                    StatusCode = 1,
                    StatusMessage = Id > 0 ? "Success" : "No record found!!!"
                };
                return Response;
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
        /// Reads a loose JSON object with OrgId, LevelId and CurrentAlphabet. A missing key throws
        /// KeyNotFoundException, and a JSON null for CurrentAlphabet throws on ToString; both land
        /// in the catch.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetComplaintMasterDataList()
        {
            try
            {
                List<Complaint> complaintdatalist;
                Dictionary<string, object> requestObj;
                int OrgId, LevelId;
                string CurrentAlphabet;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestBody = await sr.ReadToEndAsync();
                    requestObj = JsonConvert.DeserializeObject<Dictionary<string, object>>(requestBody);
                }
                // Values arrive as object: Newtonsoft gives Int64 for bare integers and string for
                // quoted ones, and Convert.ToInt32 accepts both. A number beyond int range throws
                // OverflowException.
                OrgId = Convert.ToInt32(requestObj["OrgId"]);
                LevelId = Convert.ToInt32(requestObj["LevelId"]);
                CurrentAlphabet = requestObj["CurrentAlphabet"].ToString();
                complaintdatalist = await _ExaminationDB.GetComplaintMasterList(OrgId, LevelId, CurrentAlphabet);
                var Response = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(complaintdatalist)),
                    StatusCode = 1,
                    StatusMessage = complaintdatalist.Count > 0 ? "Success" : "No record found!!!"
                };
                return Response;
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
        /// The body's "Id" key is the complaint id to remove. The local Id instead holds the number
        /// returned by RemoveComplaint, and a value of 0 or less reports "No record found!!!" while
        /// StatusCode remains 1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> RemoveComplaint()
        {
            try
            {
                long Id = 0;
                Dictionary<string, object> reqObj;
                long ComplaintId;
                int OrgId;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestBody = await sr.ReadToEndAsync();
                    reqObj = JsonConvert.DeserializeObject<Dictionary<string, object>>(requestBody);
                }
                ComplaintId = Convert.ToInt64(reqObj["Id"]);
                OrgId = Convert.ToInt32(reqObj["OrgId"]);
                Id = await _ExaminationDB.RemoveComplaint(ComplaintId, OrgId);
                var Response = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Id)),
                    StatusCode = 1,
                    StatusMessage = Id > 0 ? "Success" : "No record found!!!"
                };
                return Response;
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
        #endregion

        #region Complaint

        /// <summary>
        /// Mirrors CreateComplaintMaster but calls _ExaminationDB.CreateComplaint. The same rule
        /// applies: StatusCode 1 with "No record found!!!" when the returned id is not positive.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateComplaint()
        {
            try
            {
                long Id = 0;
                Complaint savecomplaint;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestBody = await sr.ReadToEndAsync();
                    savecomplaint = JsonConvert.DeserializeObject<Complaint>(requestBody);
                }
                Id = await _ExaminationDB.CreateComplaint(savecomplaint);
                var Response = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Id)),
                    StatusCode = 1,
                    StatusMessage = Id > 0 ? "Success" : "No record found!!!"
                };
                return Response;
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
        /// Unlike the master list, filtering uses the whole deserialized Complaint object and the
        /// result is a single Complaint. So "No record found!!!" depends on a null result rather
        /// than a count.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetComplaintList()
        {
            try
            {
                Complaint complaintobj = null;
                // This initial instance is always overwritten by the deserialized body before it
                // is used.
                Complaint complaint = new Complaint();
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestBody = await sr.ReadToEndAsync();
                    complaint = JsonConvert.DeserializeObject<Complaint>(requestBody);
                }
                complaintobj = await _ExaminationDB.GetComplaintList(complaint);
                var Response = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(complaintobj)),
                    StatusCode = 1,
                    StatusMessage = complaintobj != null ? "Success" : "No record found!!!"
                };
                return Response;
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
        /// The body is a string-valued dictionary with CurrentAlphabet and OrgId. OrgId is parsed
        /// as a short, so a value outside -32768 to 32767 throws OverflowException, and a missing
        /// key throws KeyNotFoundException.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ComplainDropdown()
        {
            List<SelectListItem> complaintworkflow = new List<SelectListItem>();
            try
            {
                Dictionary<string, string> sendData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestBody = await sr.ReadToEndAsync();
                    sendData = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestBody);
                }
                string CurrentAlphabet = Convert.ToString(sendData["CurrentAlphabet"]);
                short OrgId = Convert.ToInt16(sendData["OrgId"]);
                List<CommonIDTitle<string, string>> ResultList = new List<CommonIDTitle<string, string>>();
                // An exact, case-sensitive "All" lists every level 1 title in the organisation;
                // any other value becomes a title prefix. For example, "A" with OrgId 5 produces
                // the condition "LevelId = 1 AND Title like 'A%' AND OrgId =5".
                if (CurrentAlphabet == "All")
                {
                    complaintworkflow = await LoadDropDownListValues("sExamination.tComplaintMaster", "Id", "Title", "LevelId = 1 AND OrgId =" + OrgId, 0, SortOrder.Ascending, false);
                }
                else
                {
                    // Single quotes in the prefix are doubled so they stay inside the quoted LIKE
                    // literal. A null CurrentAlphabet concatenates as empty text, giving Title
                    // like '%', which matches every title.
                    complaintworkflow = await LoadDropDownListValues("sExamination.tComplaintMaster", "Id", "Title", "LevelId = 1 AND Title like '" + CurrentAlphabet?.Replace("'", "''") + "%'" + " AND OrgId =" + OrgId, 0, SortOrder.Ascending, false);
                }

                // Copies Value into Id and Text into Title. The order stays as loaded, which is
                // ascending by title here.
                foreach (var item in complaintworkflow)
                {
                    CommonIDTitle<string, string> data = new CommonIDTitle<string, string>();
                    data.Id = item.Value;
                    data.Title = item.Text;
                    ResultList.Add(data);
                };
                var Response = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultList)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
                return Response;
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
        /// Reads no body. Lists tDurationUnitMaster rows that are not obsolete and whose Id is
        /// greater than 3, so ids 1 to 3 are never offered.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ComplaintDaysDropdown()
        {
            List<SelectListItem> durationunitmaster = new List<SelectListItem>();
            try
            {
                List<CommonIDTitle<string, string>> ResultList = new List<CommonIDTitle<string, string>>();
                durationunitmaster = await LoadDropDownListValues("sCommon.tDurationUnitMaster", "Id", "Title", "IsObsolete = 0 AND Id > 3", 0, SortOrder.Ascending, false);
                foreach (var item in durationunitmaster)
                {
                    CommonIDTitle<string, string> data = new CommonIDTitle<string, string>();
                    data.Id = item.Value;
                    data.Title = item.Text;
                    ResultList.Add(data);
                };
                var Response = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ResultList)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
                return Response;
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
        /// Packs its arguments into a LoadDropDown request for common.LoadDropDownList. Condition
        /// is passed through as raw text, so each caller builds the complete filter. Every caller
        /// here passes IncludeId 0, ascending order and ShowAll false.
        /// </summary>
        private async Task<List<SelectListItem>> LoadDropDownListValues(string TableName, string KeyFieldName, string FieldName, string Condition, int IncludeId, SortOrder SortOrderObj, bool ShowAll)
        {
            LoadDropDown loadDropDown = new LoadDropDown();
            loadDropDown.TableName = TableName;
            loadDropDown.KeyFieldName = KeyFieldName;
            loadDropDown.FieldName = FieldName;
            loadDropDown.Condition = Condition;
            loadDropDown.IncludeId = IncludeId;
            loadDropDown.SortOrderObject = SortOrderObj;
            loadDropDown.DisplayDefaultTextAsAll = ShowAll;
            List<SelectListItem> result = await common.LoadDropDownList(loadDropDown);
            return result;

        }
        #endregion
        #region Dependent

        /// <summary>
        /// Expects a bare JSON number holding the employee id and returns the BindDependents
        /// DataSet. StatusCode is 1 even when the DataSet holds no rows, unlike
        /// BindDropDownsDependent.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AddDependentButton_Click()
        {
            long EmpId = 0;
            try
            {

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string requestBody = await sr.ReadToEndAsync();
                    EmpId = JsonConvert.DeserializeObject<long>(requestBody);
                }

                DataSet ds = await _OPDQuickDB.BindDependents(EmpId);
                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds))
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
        /// Takes no input. This is the one endpoint here that returns StatusCode 0 on a normal
        /// outcome: when Common.CheckDsIsNull returns false, Data is left unset and the message is
        /// "No record found!!!".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BindDropDownsDependent()
        {
            // This empty DataSet is replaced by the data layer's result on the first line of the
            // try.
            DataSet ds = new DataSet();
            try
            {
                ds = await _OPDQuickDB.BindDropDownsDependent();
                CommonDataOut CommonJsonDataOutClass = new CommonDataOut();
                if (Common.CheckDsIsNull(ds))
                {
                    CommonJsonDataOutClass.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    CommonJsonDataOutClass.StatusCode = 1;
                    CommonJsonDataOutClass.StatusMessage = "Success";
                }
                else
                {
                    CommonJsonDataOutClass.StatusCode = 0;
                    CommonJsonDataOutClass.StatusMessage = "No record found!!!";
                }
                return CommonJsonDataOutClass;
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
        /// The body is a string dictionary where all eight keys are required; a missing one throws
        /// KeyNotFoundException into the catch. Convert.ToInt32 turns a null value into 0 and
        /// throws FormatException on non-numeric text.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AddDependent()
        {
            try
            {
                Dictionary<string, string> requestData;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestBody = await sr.ReadToEndAsync();
                    requestData = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestBody);
                }
                long EmpId = Convert.ToInt64(requestData["EmpId"]);
                string Code = requestData["Code"];
                int RelationId = Convert.ToInt32(requestData["RelationId"]);
                string Name = requestData["Name"];
                int BloodGroup = Convert.ToInt32(requestData["BloodGroup"]);
                // DateOfBirth is forwarded as text without parsing. Age is taken separately from
                // the body rather than derived from it, so the two values are not checked against
                // each other here.
                string DateOfBirth = requestData["DateOfBirth"];
                int Age = Convert.ToInt32(requestData["Age"]);
                int Gender = Convert.ToInt32(requestData["Gender"]);
                DataSet ds = await _OPDQuickDB.AddDependent(EmpId, Code, RelationId, Name, BloodGroup, DateOfBirth, Age, Gender);
                return new CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds))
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
        #endregion
    }
}
