/*
 * Serves POST actions that read clinical alert data, a department list and an email-log count;
 * build a pre-employment form report request; and save employee records. Read actions pass their
 * arguments to ExaminationDbClient. The report action fills a ReportDetail with one
 * stored-procedure entry and its parameter list, then hands it to _commonFunction. Save actions
 * write the main employee record first, then use the returned id as the key for the child records.
 * Every public action serializes its result with Newtonsoft JSON, encrypts it through
 * Common.EncryptAPIData_unicode and wraps it in CommonDataOut with StatusCode 1 or 0. Exceptions
 * are logged through Serilog and replaced by a generic reply.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Controllers;
using LordeFen.Web.Pages.Pages;
using LordeFen.Web.Pages.Pages.Common;
using System.Collections.Generic;
using System.Data;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    public partial class ExaminationController : ControllerBase
    {

        /// <summary>
        /// Date and ToDate go to the data layer as unparsed strings, so any format checking happens
        /// there. StatusCode depends only on the first table's row count. A DataSet with no tables
        /// makes Tables[0] throw, and the caller gets the generic "Please try again" reply.
        /// </summary>
        [HttpPost]
        [ActionName("GetFollowUpForAlert")]
        public async Task<CommonDataOut> GetFollowUpForAlert(string Date, int OrgId, long UserId, string ToDate)
        {
            try
            {
                DataSet ds = await ExaminationDbClient.GetFollowUpForAlert(Date, OrgId, UserId, ToDate);
                // The whole DataSet is serialized, not just the first table. When that table has
                // zero rows, StatusCode is 0 with "No record found!!!", but Data still carries the
                // encrypted empty set.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only after an exception has been logged and swallowed. Data stays null, so
            // callers must check StatusCode before decrypting.
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Same flow and status rule as GetFollowUpForAlert; only the data-layer query differs.
        /// </summary>
        [HttpPost]
        [ActionName("GetHealthSurveillanceForAlert")]
        public async Task<CommonDataOut> GetHealthSurveillanceForAlert(string Date, int OrgId, long UserId, string ToDate)
        {
            try
            {
                DataSet ds = await ExaminationDbClient.GetHealthSurveillanceForAlert(Date, OrgId, UserId, ToDate);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Date is parsed here with Convert.ToDateTime under the current culture. A null string
        /// becomes DateTime.MinValue, and unparseable text throws FormatException, which ends in
        /// the generic reply. A positive count such as 3 gives StatusCode 1 and Data holding the
        /// encrypted JSON text "3". A count of 0 gives StatusCode 0, yet Data still holds "0".
        /// </summary>
        [HttpPost]
        [ActionName("CheckEmailLog")]
        public async Task<CommonDataOut> CheckEmailLog(int EventId, long UserId, string Date, int Flag)
        {
            try
            {
                int ds = 0;
                ds = await ExaminationDbClient.CheckEmailLog(EventId, UserId, Convert.ToDateTime(Date), Flag);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ds)),
                    StatusCode = ds > 0 ? 1 : 0,
                    StatusMessage = ds > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Unlike the other read actions, this one calls the data layer synchronously, so the
        /// request thread waits on the query. The status rule is the same: at least one row in the
        /// first table means success.
        /// </summary>
        [HttpPost]
        [ActionName("BindDepartmentDropDown")]
        public CommonDataOut BindDepartmentDropDown(int OrgId)
        {
            try
            {
                DataSet ds = ExaminationDbClient.GetDepartmentDropDown(OrgId);
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// The body must be a JSON object whose keys include MainGroupId, RoundId and Code. A
        /// missing key throws KeyNotFoundException from the dictionary indexer, and the caller gets
        /// the generic reply.
        /// </summary>
        [HttpPost]
        [ActionName("ViewReport")]
        public async Task<CommonDataOut> ViewReport()
        {
            try
            {
                ReportDetail ReportDetailData = new ReportDetail();
                Dictionary<string, string> data;
                // Disposing the StreamReader also disposes Request.Body by default, so the body
                // cannot be read a second time after this block.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string request = await sr.ReadToEndAsync();
                    data = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(request.ToString());
                }
                // Convert.ToInt32 turns a null value into 0 but throws FormatException on
                // non-numeric text.
                int MainGroupId = Convert.ToInt32(data["MainGroupId"]);
                int RoundId = Convert.ToInt32(data["RoundId"]);
                string Code = Convert.ToString(data["Code"]);
                int ReceiptId = 0;
                // Fills ReportDetailData in place, including its Id, before the view mode is
                // chosen. It reads the session user profile, so it needs a signed-in session.
                GetReportDetail(ReportDetailData, MainGroupId, Code, RoundId);
                bool IsShowReportInPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
                if (ReceiptId == 0)
                {
                    ReportDetailData.ViewMode = "PDF";
                }
                else
                {
                    ReportDetailData.ViewMode = "Screen";
                }
                // The filled detail and its Id go to the shared report routine. A null or empty
                // result gives StatusCode 0 with "Error On Loading" and null Data. A non-empty
                // string is serialized again as a JSON string literal, with quotes and escapes,
                // before encryption.
                string data_report = await _commonFunction.GetReportDetail(ReportDetailData, ReportDetailData.Id);
                return new CommonDataOut()
                {
                    Data = !string.IsNullOrEmpty(data_report) ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(data_report)) : null,
                    StatusCode = !string.IsNullOrEmpty(data_report) ? 1 : 0,
                    StatusMessage = !string.IsNullOrEmpty(data_report) ? "Success" : "Error On Loading"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Replaces any existing SProc list with exactly one stored-procedure entry for the
        /// pre-employment form. It sets a fixed report id, dataset name and type, RDLC rendering
        /// and vertical orientation. Store location and PrintedBy come from the session user
        /// profile.
        /// </summary>
        private void GetReportDetail(ReportDetail reportDetailData, int MainGroupId, string empCode, int RoundId)
        {

            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc newDataSetItem = new ReportSProc();
            reportDetailData.Id = 20619;
            reportDetailData.DataSetName = "PreEmployeementForm";
            newDataSetItem.Name = "[sExamination].[pRptPreEmployeementForm]";
            newDataSetItem.TableName = "pRptPreEmployeementForm";
            reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.PreEmployeementForm);
            reportDetailData.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            // Depends on reportDetailData.Id having been set a few lines earlier. If that
            // assignment moved below this call, GetParameters would receive 0 and would leave out
            // the @rReportId parameter.
            newDataSetItem.Parameters = GetParameters(reportDetailData.Id, MainGroupId, empCode, RoundId);

            reportDetailData.SProc.Add(newDataSetItem);
            reportDetailData.ReportType = ReportType.RDLC;
            reportDetailData.ReportOrientation = ReportOrientation.Vertical;
            reportDetailData.PrintedBy = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
        }

        private List<ReportParameter> GetParameters(int SelectedReportId, int MainGroupId, string Code, int RoundId)
        {
            List<ReportParameter> Parameters = new List<ReportParameter>();
            // One variable is reused for every entry. Each block must assign a new ReportParameter
            // before setting fields, or the list would hold the same object many times with only
            // the last values.
            ReportParameter parameter = null;

            if (SelectedReportId > 0)
            {
                parameter = new ReportParameter();
                parameter.Name = "@rReportId";
                parameter.Value = SelectedReportId;
                parameter.Type = DbType.Int32;
                Parameters.Add(parameter);
            }

            parameter = new ReportParameter();
            parameter.Name = "@rOrgId";
            parameter.Value = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
            parameter.Type = DbType.Int32;
            Parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rStoreLocationId";
            parameter.Value = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            parameter.Type = DbType.Int32;
            Parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rLocationId";
            parameter.Value = LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId;
            parameter.Type = DbType.Int32;
            Parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rEmployeeCode";
            // The code is passed unchanged, so a null or empty code reaches the procedure as is.
            parameter.Value = Code;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rExaminationTypeId";
            // Negative ids are clamped to 0. For example, -3 becomes 0, while 5 stays 5.
            if (MainGroupId > 0)
            {
                parameter.Value = MainGroupId;
            }
            else
            {
                parameter.Value = 0;
            }
            parameter.Type = DbType.Int32;
            Parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rRoundId";
            // Clamped the same way, so 0 and negatives both become 0. The value is an int, but the
            // declared type is DbType.String.
            if (RoundId <= 0)
            {
                parameter.Value = 0;
            }
            else
            {
                parameter.Value = RoundId;
            }
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            // From here on, every parameter is sent explicitly with value 0 and type String. This
            // way the procedure receives each of these names on every call.
            parameter = new ReportParameter();
            parameter.Name = "@rFunctionId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rDepartmentGroupId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rDepartmentId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rGradeId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rDesignationId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rJobTitleId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rEmployeeTypeId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rCompanyId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rSectorId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rVerticalId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rCompanyGroupId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rMedicalAgencyId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rTargetGroupId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rProcessTypeId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rContractorId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rGenderId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rStatusId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rAgeFrom";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rAgeTo";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rEmployeeTypeGroupId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rEmployeeSubTypeId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            parameter = new ReportParameter();
            parameter.Name = "@rEmployeeGroupId";
            parameter.Value = 0;
            parameter.Type = DbType.String;
            Parameters.Add(parameter);

            return Parameters;
        }




        /// <summary>
        /// The body is deserialized into EmployeeDetails. EmployeeId 0 selects the create path; any
        /// other value selects the update path. A body of JSON null yields a null object, which
        /// throws on the EmployeeId check and ends in the generic reply.
        /// </summary>
        [HttpPost]
        [ActionName("SaveData")]
        public async Task<CommonDataOut> SaveData()
        {
            long Result = 0;
            string Code = "";
            try
            {
                EmployeeDetails employeeDetailsObject;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string request = await sr.ReadToEndAsync();
                    employeeDetailsObject = Newtonsoft.Json.JsonConvert.DeserializeObject<EmployeeDetails>(request);
                }
                if (employeeDetailsObject.EmployeeId == 0)
                {
                    // The create path is asynchronous and takes the org id from the session. The
                    // update path below is synchronous and takes only the object.
                    Result = await employeeDetailsDB.CreateEmployeeDetails(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, employeeDetailsObject);
                }
                else
                {
                    Result = employeeDetailsDB.UpdateEmployeeDetails(employeeDetailsObject);
                }
                // Result is used as the employee key for every child write. On the update path,
                // whatever UpdateEmployeeDetails returns becomes that key. With Result 0 or below,
                // no child record is touched.
                if (Result > 0)
                {
                    employeeDetailsObject.EmployeeId = Result;
                    Code = employeeDetailsObject.Code;
                    // Child writes run in this order: job, each personal detail, communication,
                    // employment history, family. Each helper catches and logs its own exceptions
                    // and returns a status that is not read here. A failure in one step therefore
                    // leaves later steps running, and Result and StatusCode unchanged.
                    await CreateOrUpdateJobDetails(Result, employeeDetailsObject.EmployeeJobDetailsData);


                    // A null EmployeePersonalDetailList throws here, outside any helper's try. The
                    // outer catch then returns the generic reply, even though the main record and
                    // job details are already written.
                    foreach (EmployeePersonalDetail item in employeeDetailsObject.EmployeePersonalDetailList)
                    {
                        await CreateOrUpdatePersonalDetails(Result, item);
                    }


                    await CreateOrUpdateCommunication(Result, employeeDetailsObject.EmployeeCommunicationData);
                    await CreateOrUpdateEmployment(Result, employeeDetailsObject.EmploymentHistoryDataList);
                    await CreateOrUpdateFamilyDetails(Result, employeeDetailsObject.EmployeeFamilyDetailsDataList);
                }
                // Data carries an object with Result and Code. Code stays the empty string when
                // Result is 0 or below.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(new { Result, Code })),
                    StatusCode = Result > 0 ? 1 : 0,
                    StatusMessage = Result > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Updates the main record through UpdateEmployeeDetailsQuery and then refreshes only the
        /// family details. Job, personal, communication and employment lists in the body are
        /// ignored.
        /// </summary>
        [HttpPost]
        [ActionName("UpdateEmployeeData")]
        public async Task<CommonDataOut> UpdateEmployeeData()
        {
            long Result = 0;
            string Code = "";
            try
            {
                EmployeeDetails employeeDetailsObject;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string request = await sr.ReadToEndAsync();
                    employeeDetailsObject = Newtonsoft.Json.JsonConvert.DeserializeObject<EmployeeDetails>(request);
                }
                Result = await employeeDetailsDB.UpdateEmployeeDetailsQuery(employeeDetailsObject);

                if (Result > 0)
                {
                    // The helper takes the id as an argument, so it does not depend on EmployeeId
                    // being reassigned below.
                    await CreateOrUpdateFamilyDetails(Result, employeeDetailsObject.EmployeeFamilyDetailsDataList);
                    employeeDetailsObject.EmployeeId = Result;
                    Code = employeeDetailsObject.Code;
                }
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(new { Result, Code })),
                    StatusCode = Result > 0 ? 1 : 0,
                    StatusMessage = Result > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Stamps the employee id onto the caller's job-details object, changing that object, then
        /// saves it. A positive returned id gives StatusCode 1. A null object throws on the stamp,
        /// and that exception is logged here and becomes StatusCode 0.
        /// </summary>
        private async Task<CommonDataOut> CreateOrUpdateJobDetails(long result, EmployeeJobDetails employeeJobDetailsData)
        {
            try
            {
                long EmployeeJobDetailsId = 0;
                employeeJobDetailsData.EmployeeId = result;
                long ds = await employeeDetailsDB.ModifyEmployeeJobDetails(employeeJobDetailsData);
                EmployeeJobDetailsId = ds;
                return new CommonDataOut()
                {
                    Data = EmployeeJobDetailsId > 0 ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(EmployeeJobDetailsId)) : null,
                    StatusCode = EmployeeJobDetailsId > 0 ? 1 : 0,
                    StatusMessage = EmployeeJobDetailsId > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        /// <summary>
        /// Called once per personal-detail item. It stamps the employee id onto the item before the
        /// update, with the same status rule and local error handling as the job-details helper.
        /// </summary>
        private async Task<CommonDataOut> CreateOrUpdatePersonalDetails(long result, EmployeePersonalDetail employeeJobDetailsData)
        {
            try
            {
                long EmployeePersonDetailId = 0;
                employeeJobDetailsData.EmployeeId = result;
                long ds = await employeeDetailsDB.UpdateEmployeePersonalDetails(employeeJobDetailsData);
                EmployeePersonDetailId = ds;
                return new CommonDataOut()
                {
                    Data = EmployeePersonDetailId > 0 ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(EmployeePersonDetailId)) : null,
                    StatusCode = EmployeePersonDetailId > 0 ? 1 : 0,
                    StatusMessage = EmployeePersonDetailId > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        /// <summary>
        /// Here the employee id and the session org id are passed as separate arguments, and the
        /// communication object itself is not stamped.
        /// </summary>
        private async Task<CommonDataOut> CreateOrUpdateCommunication(long result, EmployeeCommunication employeeJobDetailsData)
        {
            try
            {
                long EmployeeCommunicationId = 0;
                long ds = await employeeDetailsDB.CreateEmployeeCommunicationDetailsNew(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, result, employeeJobDetailsData);
                EmployeeCommunicationId = ds;
                return new CommonDataOut()
                {
                    Data = EmployeeCommunicationId > 0 ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(EmployeeCommunicationId)) : null,
                    StatusCode = EmployeeCommunicationId > 0 ? 1 : 0,
                    StatusMessage = EmployeeCommunicationId > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        /// <summary>
        /// Sends the whole employment-history list in one call, with the session org id and the
        /// employee id, and gets back a single id that decides the status.
        /// </summary>
        private async Task<CommonDataOut> CreateOrUpdateEmployment(long result, List<EmploymentHistory> employeeJobDetailsData)
        {
            try
            {
                long ds = await employeeDetailsDB.CreateEmploymentHistoryDetails(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, result, employeeJobDetailsData);
                long EmploymentHistoryId = ds;
                return new CommonDataOut()
                {
                    Data = EmploymentHistoryId > 0 ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(EmploymentHistoryId)) : null,
                    StatusCode = EmploymentHistoryId > 0 ? 1 : 0,
                    StatusMessage = EmploymentHistoryId > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Rebuilds the family list as fresh copies before saving. A null or empty input leaves the
        /// copy list empty, but the data-layer call below still runs with that empty list.
        /// </summary>
        private async Task<CommonDataOut> CreateOrUpdateFamilyDetails(long EmployeeId, List<EmployeeFamilyDetails> employeeFamilyDetailsObject)
        {
            try
            {
                List<EmployeeFamilyDetails> efd = new List<EmployeeFamilyDetails>();
                long EmployeeFamilyDetailsId = 0;
                if (employeeFamilyDetailsObject != null && employeeFamilyDetailsObject.Count > 0)
                {
                    foreach (EmployeeFamilyDetails employeeFamilyDetail in employeeFamilyDetailsObject)
                    {
                        // Each copy is marked inactive and stamped with the session user id. The
                        // date of birth goes through Convert.ToDateTime, and age is computed as
                        // whole years. Example: born in August 24 years ago, and today is in
                        // March. The year difference is 24. Shifting the birth date forward 24
                        // years lands in August, which is after today, so 1 is subtracted and the
                        // age string is "23".
                        efd.Add(new EmployeeFamilyDetails
                        {
                            Id = employeeFamilyDetail.Id,
                            Relationship = employeeFamilyDetail.Relationship,
                            RelationshipId = employeeFamilyDetail.RelationshipId,
                            Name = employeeFamilyDetail.Name,
                            BloodGroup = employeeFamilyDetail.BloodGroup,
                            BloodGroupId = employeeFamilyDetail.BloodGroupId,
                            DateOfBirth = Convert.ToDateTime(employeeFamilyDetail.DateOfBirth),
                            GenderId = employeeFamilyDetail.GenderId,
                            Age = Convert.ToString(DateTime.Now.Year - Convert.ToDateTime(employeeFamilyDetail.DateOfBirth).Year - (Convert.ToDateTime(employeeFamilyDetail.DateOfBirth).Date.AddYears(DateTime.Now.Year - Convert.ToDateTime(employeeFamilyDetail.DateOfBirth).Year) > DateTime.Now.Date ? 1 : 0)),
                            UpdatedUserId = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId,
                            IsActive = false
                        });
                    }
                }
                // This call runs even when efd is empty, and its returned id alone decides the
                // status sent back to the caller.
                long ds = await employeeDetailsDB.CreateEmployeeFamilyDetails(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, EmployeeId, efd);
                EmployeeFamilyDetailsId = ds;
                return new CommonDataOut()
                {
                    Data = EmployeeFamilyDetailsId > 0 ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(EmployeeFamilyDetailsId)) : null,
                    StatusCode = EmployeeFamilyDetailsId > 0 ? 1 : 0,
                    StatusMessage = EmployeeFamilyDetailsId > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
    }
}
