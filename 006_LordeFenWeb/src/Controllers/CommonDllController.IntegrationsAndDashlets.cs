/*
 * Exposes POST actions that call outside HTTP services (an SMS gateway and a video service), read
 * a per-user configuration value, remove stored documents, and load or save dashlet choices.
 * Several actions read the raw JSON request body, deserialize it with Newtonsoft.Json, call a
 * data-access class built from the shared connection string, and wrap the outcome in
 * CommonDataOut, whose Data is the JSON result passed through EncryptAPIData_unicode. Errors are
 * logged with Serilog and turned into a status code in the payload; only GetUserConfigValue
 * answers with HTTP 500. The status codes used are 1 for success, 0 for failure or retry, 2 for
 * validation failure, 3 for no record or a failed save, and -1 for an unexpected error in the
 * dashlet actions.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core;
using LordeFen.Core.Business.Support.ClaimIntimationBE;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;
using RestSharp;
using Serilog;
using System.Data;
using System.Net;

namespace LordeFen.Web.Controllers
{
	public partial class CommonDllController : ControllerBase
	{
		/// <summary>
		/// Sends one SMS through the gateway's advanced text endpoint, using a fixed JSON body and
		/// a fixed App key header, and returns the whole RestSharp response serialized and
		/// encrypted; the action takes no input.
		/// </summary>
		[HttpPost]
		public async Task<Core.Business.ClinicalInformationBE.CommonDataOut> SMSInfobipSend()
		{
			Core.Business.ClinicalInformationBE.CommonDataOut ot;
			try
			{
				var options = new RestClientOptions("https://ACCOUNT_ID.api.infobip.com/")
				{
					MaxTimeout = -1
				};
				var client = new RestClient(options);
				var request = new RestRequest("/sms/2/text/advanced", Method.Post);
				// The gateway authenticates with the "App" scheme in the Authorization header, and
				// the JSON headers declare both the sent and the expected format.
				request.AddHeader("Authorization", "App INFOBIP_API_KEY");
				request.AddHeader("Content-Type", "application/json");
				request.AddHeader("Accept", "application/json");

				// The raw string literal keeps the JSON exactly as written, so recipient, text,
				// sender and bulk id can only be changed by editing this literal.
				string body = """
						{
						  	"messages": [
							    {
							      "destinations": [
							        {
							          "to": "97682623|868490|91"
							        }
							      ],
							      "from": "InfoSMS",
							      "text": "Caseflow :Status set as deleted by patient by Bhumika Kumari at the time of test  CF-250007167Patient Name PL. Nima Lama, Age/Sex 6Y/M, Mobile 97682623 CMD SERV SRL ORG BH INCHC ",
							      "flash": false,
							      "kannel_dlr_url": null,
							      "language": {
							        "languageCode": "PL"
							      },
							      "transliteration": "PORTUGUESE",
							      "validityPeriod": 800,
							      "metadata": {
							        "ANY_CUSTOM_KEY": "ANY_CUSTOM_VALUE"
							      },
							      "notifyContentType": "application/json",
							      "notifyUrl": "https://www.example.com/sms/advanced",
							      "regional": {
							        "koreanMessageType": "AD"
							      },
							      "intermediateReport": true
							    }
							  ],
							  "bulkId": "777865fa-32ed-6524-9104-cac52f32a958"
						}


						""";
				request.AddStringBody(body, RestSharp.DataFormat.Json);
				// ExecuteAsync hands back a response object for HTTP error statuses too, so
				// reaching the success branch means the call completed, not that the gateway
				// accepted the message.
				RestResponse response = await client.ExecuteAsync(request);

				// Data holds the serialized RestResponse with its status and content inside it,
				// not only the gateway's reply body, so clients must read the content out of that
				// wrapper.
				ot = new Core.Business.ClinicalInformationBE.CommonDataOut()
				{
					Data = Core.Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(response)),
					StatusCode = 1,
					StatusMessage = "Success"
				};
				return ot;
			}
			catch (Exception ex) { Log.Error(ex, ex.Message); }

			// Reached only after an exception; the client gets a generic retry message while the
			// details go to the Serilog log.
			ot = new Core.Business.ClinicalInformationBE.CommonDataOut()
			{
				StatusCode = 0,
				StatusMessage = "Please try again"
			};
			return ot;
		}

		/// <summary>
		/// Requests a playback OTP for one fixed video id with an empty-bodied JSON POST,
		/// deserializes the reply into CommonHttpResponse and returns it encrypted.
		/// </summary>
		[HttpPost]
		public async Task<Core.Business.ClinicalInformationBE.CommonDataOut> VdoCipherOTPGet()
		{
			Core.Business.ClinicalInformationBE.CommonDataOut ot;
			try
			{
				var httpClientHandler = new HttpClientHandler();
				// ServicePointManager.SecurityProtocol is static and process-wide, so this
				// assignment is not limited to this request.
				System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls |
												  System.Net.SecurityProtocolType.Tls11 |
												  System.Net.SecurityProtocolType.Tls12;

				Core.Business.ClinicalInformationBE.CommonHttpResponse result = null;
				HttpResponseMessage response = null;
				// The HttpClient is created and disposed on each call, and disposing it also
				// disposes the handler passed to it.
				using (var client = new HttpClient(httpClientHandler))
				{
					var url = $"https://dev.vdocipher.com/api/videos/ff265625ddaf4fb0aa86f3f5a60f128c/otp";
					var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, url);
					httpRequestMessage.Headers.Add("Accept", "application/json");
					httpRequestMessage.Headers.Add("Authorization", "Apisecret VDOCIPHER_API_SECRET");
					// An empty JSON body is attached because the endpoint is called with POST; the
					// Content-Type header comes from the StringContent.
					httpRequestMessage.Content = new StringContent("", System.Text.Encoding.UTF8, "application/json");


					response = await client.SendAsync(httpRequestMessage);

					// EnsureSuccessStatusCode throws for a non-success status, so such replies
					// land in the catch and return StatusCode 0 instead of skipping this block.
					if (response.EnsureSuccessStatusCode().IsSuccessStatusCode)
					{
						var resultJson = await response.Content.ReadAsStringAsync();
						result = Newtonsoft.Json.JsonConvert.DeserializeObject<Core.Business.ClinicalInformationBE.CommonHttpResponse>(resultJson);
					}
				}
				// If the reply body deserializes to null, result stays null and Data carries the
				// encrypted JSON null.
				ot = new Core.Business.ClinicalInformationBE.CommonDataOut()
				{
					Data = Core.Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(result)),
					StatusCode = 1,
					StatusMessage = "Success"
				};
				return ot;
			}
			catch (Exception ex) { Log.Error(ex, ex.Message); }

			ot = new Core.Business.ClinicalInformationBE.CommonDataOut()
			{
				StatusCode = 0,
				StatusMessage = "Please try again"
			};
			return ot;
		}

		/// <summary>
		/// Queries the video list filtered by a fixed title; the query string sits in the base URL,
		/// so the request resource is empty. Data is always the serialized value 0, and the
		/// response content is not returned.
		/// </summary>
		[HttpPost]
		public async Task<Core.Business.ClinicalInformationBE.CommonDataOut> VdoCipherCredentialGet()
		{
			Core.Business.ClinicalInformationBE.CommonDataOut ot;
			try
			{
				var options = new RestClientOptions("https://dev.vdocipher.com/api/videos?title=Earth_Rotating_1")
				{
					MaxTimeout = -1
				};
				var client = new RestClient(options);
				var request = new RestRequest("", Method.Get);
				request.AddHeader("Authorization", "Apisecret VDOCIPHER_API_SECRET");
				request.AddHeader("Accept", "application/json");
				RestResponse response = await client.ExecuteAsync(request);

				ot = new Core.Business.ClinicalInformationBE.CommonDataOut()
				{
					Data = Core.Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(0)),
					StatusCode = 1,
					StatusMessage = "Success"
				};
				return ot;
			}
			catch (Exception ex) { Log.Error(ex, ex.Message); }

			ot = new Core.Business.ClinicalInformationBE.CommonDataOut()
			{
				StatusCode = 0,
				StatusMessage = "Please try again"
			};
			return ot;
		}

		/// <summary>
		/// Binds OrgId, UserId, Key and StoreLocationId from the body, looks the value up through
		/// the controller's helperObj, and replies HTTP 200 with an object holding a single value
		/// property.
		/// </summary>
		[HttpPost]
		public async Task<IActionResult> GetUserConfigValue()
		{
			try
			{
				ConfigRequest model;
				using (var sr = new StreamReader(Request.Body))
				{
					string varJson = await sr.ReadToEndAsync(); // ✅ Non-blocking
					// An empty body deserializes to null, so reading model.OrgId below throws and
					// the action answers 500.
					model = Newtonsoft.Json.JsonConvert.DeserializeObject<ConfigRequest>(varJson);
				}

				int orgId = model.OrgId;
				long userId = model.UserId;
				string key = model.Key;
				int storeLocationId = model.StoreLocationId;

				// ✅ Synchronous method — no Task, no await
				string configValue = helperObj.GetUserConfigurationValueDirect(orgId, userId, key, storeLocationId);

				return Ok(new { value = configValue });
			}
			catch (Exception ex)
			{
				Log.Error(ex.ToString());
				return StatusCode(500, "Internal server error");
			}
		}
		/// <summary>
		/// Body shape for GetUserConfigValue. Newtonsoft matches property names case-insensitively
		/// by default, so "orgId" binds to OrgId; absent numbers stay 0 and an absent Key stays
		/// null.
		/// </summary>
		public class ConfigRequest
		{
			public int OrgId { get; set; }
			public int StoreLocationId { get; set; }
			public long UserId { get; set; }
			public string? Key { get; set; }
		}

		/// <summary>
		/// Clears an employee's history-data files and the appointment documents folder for id
		/// under the web root, also deletes those paths from Azure storage when uploads go there,
		/// then removes the database records. The org comes from the session, not from the
		/// parameters.
		/// </summary>
		public async Task<Core.Business.ClinicalInformationBE.CommonDataOut> DeleteDocumentFromServer(long id, string examinationType, int setupId, long employeeId, string employeeCode)
		{
			try
			{

				Core.Helper helperObj = new Core.Helper(strConnectionString);
				int orgId = SessionHelper.SecuritySession.UserProfile.OrgId;
				string tableName = "ProviderAppointmentDocuments";
				string DocumentPath = "~/Content/";
				// The upload setting is read once here; it also decides whether the Azure deletes
				// run further down.
				string UploadConfiguration = helperObj.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString();
				if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
				{
					DocumentPath = "~/Content/";
				}
				else if (UploadConfiguration == "Different Drive")
				{
					DocumentPath = System.Configuration.ConfigurationManager.AppSettings["DocumentPath"] + "/";
				}
				else if (UploadConfiguration == "Azure")
				{
					DocumentPath = "Content/";
				}
				// Example: org 12, examinationType "AHC", setupId 5 and employeeCode "E01" give
				// webroot/Content/12/HistoryData/AHC/5/E01.
				string folderPath = Path.Combine(Environment.WebRootPath, "Content", orgId.ToString(), "HistoryData", examinationType.ToString(), setupId.ToString(), employeeCode.ToString());
				string historyRoot = Path.GetFullPath(Path.Combine(Environment.WebRootPath, "Content", orgId.ToString(), "HistoryData")) + Path.DirectorySeparatorChar;
				// Keeps the resolved folder inside HistoryData. With examinationType "..", setupId
				// 5 and employeeCode "..", the path resolves to Content/12, which does not start
				// with historyRoot, so nothing is deleted. The trailing separator stops a sibling
				// such as HistoryData2 from matching.
				if (!Path.GetFullPath(folderPath).StartsWith(historyRoot, StringComparison.OrdinalIgnoreCase))
				{
					return new Core.Business.ClinicalInformationBE.CommonDataOut { StatusCode = 0, StatusMessage = "Error occurred during file deletion" };
				}
				// Only files directly in the folder are deleted; subfolders and the folder itself
				// remain, and a missing folder is skipped without error.
				if (Directory.Exists(folderPath))
				{
					string[] files = Directory.GetFiles(folderPath);
					foreach (string filePath in files)
					{
						System.IO.File.Delete(filePath);
					}
					Console.WriteLine("Deleted all files in directory: " + folderPath);
				}
				// The documents folder is keyed by the document id, e.g.
				// Content/12/ProviderAppointmentDocuments/345 for org 12 and id 345.
				string folderPathTo = Path.Combine(Environment.WebRootPath, "Content", orgId.ToString(), tableName, id.ToString());
				if (Directory.Exists(folderPathTo))
				{
					string[] files = Directory.GetFiles(folderPathTo);
					foreach (string filePath in files)
					{
						System.IO.File.Delete(filePath);
					}
					Console.WriteLine("Deleted all files in directory: " + folderPathTo);
				}
				// The Azure deletes receive the same full local paths and run only after the local
				// deletes have finished.
				if (UploadConfiguration == "Azure")
				{
					AzureStorageProvider.DeleteFile(folderPathTo);
					AzureStorageProvider.DeleteFile(folderPath);
				}
				// employeeId is already a long, so Convert.ToInt64 passes it through unchanged;
				// SetupId is stored as text.
				AHCCounsellingMaster _ds = new AHCCounsellingMaster()
				{
					Id = id,
					EmployeeId = Convert.ToInt64(employeeId),
					SetupId = setupId.ToString()
				};
				DataSet ds = await new LordeFen.Infrastructure.Business.Support.HealthCheckupDA.AHCCounsellingDB(strConnectionString, configuration, appSettings).DeleteDocumentFromAHCReportReviewAndExamination(_ds);
				// Files are already gone when this check runs, so the database-failure message can
				// come back after the disk deletions succeeded.
				if (ds != null && ds.Tables.Count > 0)
				{
					return new Core.Business.ClinicalInformationBE.CommonDataOut { StatusCode = 1, StatusMessage = "File deleted successfully" };
				}
				else
				{
					return new Core.Business.ClinicalInformationBE.CommonDataOut { StatusCode = 0, StatusMessage = "File deletion failed due to database operation." };
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
				return new Core.Business.ClinicalInformationBE.CommonDataOut { StatusCode = 0, StatusMessage = "Error occurred during file deletion" };
			}
		}

		/// <summary>
		/// Returns every table from OPDListAllDropdowns as encrypted JSON, but the status looks
		/// only at the first table's rows, so other tables may hold rows while 0 and "No record
		/// found!!!" are returned. A DataSet with no tables throws and yields the retry message.
		/// </summary>
		[HttpPost]
		public async Task<Core.Business.ClinicalInformationBE.CommonDataOut> OPDListAllDropdowns()
		{
			try
			{

				DataSet ds = await _commonFunctionObj.OPDListAllDropdowns();
				return new Core.Business.ClinicalInformationBE.CommonDataOut()
				{
					Data = Core.Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ds)),
					StatusCode = (ds.Tables[0].Rows.Count > 0) ? 1 : 0,
					StatusMessage = (ds.Tables[0].Rows.Count > 0) ? "Success" : "No record found!!!"
				};
			}
			catch (Exception ex) { Log.Error(ex, ex.Message); }
			return new Core.Business.ClinicalInformationBE.CommonDataOut
			{
				StatusCode = 0,
				StatusMessage = "Please try again"
			};
		}

		/// <summary>
		/// Binds the body to HospitalizationReview, loads its review log through CommonUtilityDB
		/// and returns the whole DataSet when CheckDsIsNull reports true; any other outcome,
		/// including an exception, falls through to the retry response.
		/// </summary>
		[HttpPost]
		public async Task<Core.Business.ClinicalInformationBE.CommonDataOut> hospitalizationReviewLogGet()
		{
			try
			{
				CommonUtilityDB obj = new CommonUtilityDB(strConnectionString);
				Core.Business.Support.ClaimIntimationBE.HospitalizationReview model;
				DataSet ds;
				string varJson;
				using (var sr = new StreamReader(Request.Body))
				{
					varJson = await sr.ReadToEndAsync(); // ✅ Non-blocking
				}
				model = Newtonsoft.Json.JsonConvert.DeserializeObject<Core.Business.Support.ClaimIntimationBE.HospitalizationReview>(varJson.ToString());
				ds = await obj.hospitalizationReviewLogGet(model);
				if (Core.Common.Common.CheckDsIsNull(ds))
				{
					return new Core.Business.ClinicalInformationBE.CommonDataOut()
					{
						Data = Core.Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ds)),
						StatusCode = 1,
						StatusMessage = "Success"
					};
				}
			}
			catch (Exception ex) { Log.Error(ex, ex.Message); }
			return new Core.Business.ClinicalInformationBE.CommonDataOut
			{
				StatusCode = 0,
				StatusMessage = "Please try again"
			};
		}


		#region [GetDashletSetting]     	    
		/// <summary>
		/// Unlike the dropdown action, only the first table is serialized. A null DataSet or zero
		/// rows fall through to StatusCode 0 with "Please try again" rather than "No record
		/// found!!!".
		/// </summary>
		[HttpPost]
		public async Task<Core.Business.ClinicalInformationBE.CommonDataOut> GetDashletSetting()
		{          
			try
			{
				CommonUtilityDB obj = new CommonUtilityDB(strConnectionString);
                Core.Business.Support.OtherBE.ManageDashletSettings model;
                DataSet ds;
                string varJson;
				using (var sr = new StreamReader(Request.Body))
				{
					varJson = await sr.ReadToEndAsync(); // ✅ Non-blocking
				}
				model = Newtonsoft.Json.JsonConvert.DeserializeObject<Core.Business.Support.OtherBE.ManageDashletSettings>(varJson);
                ds = await obj.GetDashletSetting(model);
                if (ds != null && ds.Tables[0].Rows.Count > 0)
				{
					return new Core.Business.ClinicalInformationBE.CommonDataOut()
					{
						Data = Core.Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ds.Tables[0])),
						StatusCode = (ds.Tables[0].Rows.Count > 0) ? 1 : 0,
						StatusMessage = (ds.Tables[0].Rows.Count > 0) ? "Success" : "No record found!!!"
					};
				}
			}
			catch (Exception ex) { Log.Error(ex, ex.Message); }
			return new Core.Business.ClinicalInformationBE.CommonDataOut
			{
				StatusCode = 0,
				StatusMessage = "Please try again"
			};
		}

		#region [SaveManageDashletSetting]     	    
		/// <summary>
		/// Success is reported whenever the save call completes without throwing; the DataSet it
		/// returns is not inspected.
		/// </summary>
		[HttpPost]
		public async Task<Core.Business.ClinicalInformationBE.CommonDataOut> SaveManageDashletSetting()
		{
			try
			{
				CommonUtilityDB obj = new CommonUtilityDB(strConnectionString);
				Core.Business.Support.OtherBE.ManageDashletSettings model;
                DataSet ds;
                string varJson;
				using (var sr = new StreamReader(Request.Body))
				{
					varJson = await sr.ReadToEndAsync(); // ✅ Non-blocking
				}
				model = Newtonsoft.Json.JsonConvert.DeserializeObject<Core.Business.Support.OtherBE.ManageDashletSettings>(varJson);
				ds = await obj.SaveManageDashletSetting(model);               
					return new Core.Business.ClinicalInformationBE.CommonDataOut()
					{						
						StatusCode = 1,
						StatusMessage = "Success"
					};
				
			}
			catch (Exception ex) { Log.Error(ex, ex.Message); }
			return new Core.Business.ClinicalInformationBE.CommonDataOut
			{
				StatusCode = 0,
				StatusMessage = "Please try again"
			};
		}

		#endregion
		#endregion

        #region [GetUserDashlets]  
        /// <summary>
        /// Lists the dashlets a user can choose for one dashlet type. An empty body or a JSON null
        /// becomes a default GetUserDashletIn, so the query runs with default UserId and
        /// DashletTypeMasterId instead of failing.
        /// </summary>
        [HttpPost]
        public async Task<Core.Business.ClinicalInformationBE.CommonDataOut> GetUserDashlets()
        {
            try
            {
                // =============================
                // STEP 1 : Read Request Body
                // =============================
                Core.Framework.BaseFrameworkBE.GetUserDashletIn? request;

                using (var reader = new StreamReader(Request.Body))
                {
                    var json = await reader.ReadToEndAsync();
                    request = Newtonsoft.Json.JsonConvert.DeserializeObject<Core.Framework.BaseFrameworkBE.GetUserDashletIn>(json)
                              ?? new Core.Framework.BaseFrameworkBE.GetUserDashletIn();
                }

                // =============================
                // STEP 2 : Call Infrastructure
                // =============================
                var db = new LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB(strConnectionString);

                // SaveUserDashlets runs the same lookup to decide which dashlets a user may pick,
                // so changes here alter what it accepts.
                List<Core.Framework.BaseFrameworkBE.GetDashletList> data = await db.GetUserDashlets(request.UserId, request.DashletTypeMasterId);

                // =============================
                // STEP 3 : Return Response
                // =============================
                if (data.Count == 0)
                {
                    // An empty list is its own outcome, StatusCode 3 with empty Data, kept apart
                    // from the -1 failure.
                    return new Core.Business.ClinicalInformationBE.CommonDataOut
                    {
                        StatusCode = 3,
                        StatusMessage = "No Record Found",
                        Data = string.Empty
                    };

                }


                return new Core.Business.ClinicalInformationBE.CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success",
                    Data = Core.Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(data))
                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                return new Core.Business.ClinicalInformationBE.CommonDataOut
                {
                    StatusCode = -1,
                    StatusMessage = "Request failure, please contact to system administrator.",
                    Data = string.Empty
                };
            }
        }

        #endregion

        #region [Save User Choosed Dashlet] 
        /// <summary>
        /// Validates the submitted dashlet list before any write, checking that it is present,
        /// positively ordered, free of duplicates and allowed for the user, and only then saves it.
        /// Each rejection returns StatusCode 2 with a message, and nothing is written.
        /// </summary>
        [HttpPost]
        public async Task<Core.Business.ClinicalInformationBE.CommonDataOut> SaveUserDashlets()
        {
            try
            {
                // ============================
                // STEP 1 : Read Request Body
                // ============================
                Core.Framework.BaseFrameworkBE.SaveUserDashletIn? request;

                using (var reader = new StreamReader(Request.Body))
                {
                    var json = await reader.ReadToEndAsync();
                    request = Newtonsoft.Json.JsonConvert.DeserializeObject<Core.Framework.BaseFrameworkBE.SaveUserDashletIn>(json);
                }

                // The null-conditional check covers a missing body as well as a missing or empty
                // Dashlets list.
                if (request?.Dashlets == null || request.Dashlets.Count == 0)
                    return new Core.Business.ClinicalInformationBE.CommonDataOut { StatusCode = 2, StatusMessage = "Please select at least one dashlet." };

                // OrderIndex must be at least 1; 0 or a negative value counts as empty.
                if (request.Dashlets.Any(x => x.OrderIndex <= 0))
                    return new Core.Business.ClinicalInformationBE.CommonDataOut { StatusCode = 2, StatusMessage = "Order Index can not be empty." };

                // Uniqueness is checked by comparing distinct counts with the list size:
                // OrderIndex values 1, 2, 2 give 2 distinct against 3 items and are rejected. A
                // repeated DashletId is rejected too, with the same "Order Index must be unique."
                // message.
                if (request.Dashlets.Select(x => x.OrderIndex).Distinct().Count() != request.Dashlets.Count || request.Dashlets.Select(x => x.DashletId).Distinct().Count() != request.Dashlets.Count)
                    return new Core.Business.ClinicalInformationBE.CommonDataOut { StatusCode = 2, StatusMessage = "Order Index must be unique." };


                // ============================
                // STEP 2 : Validation
                // ============================
                var db = new LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB(strConnectionString);

                var availableDashletList = await db.GetUserDashlets(request.UserId, request.DashletTypeMasterId);

                // Each submitted DashletId must match a RoleDashletId from the user's available
                // list; with available ids {4, 7}, a request for 4 and 9 is rejected because 9 is
                // absent.
                var allowed = availableDashletList.Select(x => x.RoleDashletId).ToHashSet();

                if (request.Dashlets.Any(x => !allowed.Contains(x.DashletId)))
                    return new Core.Business.ClinicalInformationBE.CommonDataOut
                    {
                        StatusCode = 2,
                        StatusMessage = "Invalid dashlet selection."
                    };


                // ============================
                // STEP 3 : Save Data
                // ============================
                bool result = await db.SaveUserDashlets(request.UserId, request.DashletTypeMasterId, request.Dashlets);

                // A false return from SaveUserDashlets gives StatusCode 3, kept apart from an
                // exception, which gives -1.
                if (!result)
                    return new Core.Business.ClinicalInformationBE.CommonDataOut
                    {
                        StatusCode = 3,
                        StatusMessage = "Error in Saving Data"
                    };


                // ============================
                // STEP 4 : Return Response
                // ============================
                return new Core.Business.ClinicalInformationBE.CommonDataOut
                {
                    StatusCode = 1,
                    StatusMessage = "Success"
                };

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                return new Core.Business.ClinicalInformationBE.CommonDataOut
                {
                    StatusCode = -1,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
        }
        #endregion

    }
}
