/*
 * Serves bio-medical waste data for an organisation: a vendor list, a dashboard built from a
 * multi-table DataSet, and collection records. Like the other controllers, it resolves a
 * connection string from the OrgId header in its constructor, and each data call creates a new
 * BioMedicalWasteDB with it. Request filters come from a JSON body the action parses itself. Every
 * result is serialized, encrypted into CommonDataOut.Data and returned with a status code and
 * message. On an exception, each action logs with a Method_Name property and returns status 0 with
 * "Please try again".
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Same route and bearer scheme as the other controllers, but the request-decryption filter is
    /// applied with the arguments 2 and 10.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class BioMedicalWasteController : ControllerBase
    {
        #region Declarations

        public readonly IConfiguration configuration;
        readonly IOptions<ConnectionStrings> strConnectionString;

        #endregion Declarations

        #region Constructor
        public BioMedicalWasteController(IConfiguration _configuration, IHttpContextAccessor context)
        {

            configuration = _configuration;
            // A missing or non-numeric OrgId header makes int.Parse throw here, so no action of
            // this controller can run without it.
            strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(int.Parse(context.HttpContext.Request.Headers["OrgId"]), configuration);
        }

        #endregion Constructor

        #region Service Client
        /// <summary>
        /// Gets the client.
        /// </summary>
        /// <value>
        /// The client.
        /// </value>
        private BioMedicalWasteDB bioMedicalWasteDB
        {
            get
            {
                // A new data-access object per property read; nothing is cached between calls.
                return new BioMedicalWasteDB(strConnectionString);
            }
        }

        #endregion Service Client

        /// <summary>
        /// Loads the bio-medical waste vendor master list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadBioMedicalVendorMasterList()
        {
            CommonDataOut dataOutObj;
            try
            {
                List<SelectListItem> selectListItems = await bioMedicalWasteDB.BioMedicalVendorMasterList();
                // Select items are converted to Id/Title pairs, Value becoming Id and Text
                // becoming Title, so callers receive a plain list rather than MVC select items.
                List<CommonIDTitle<string, string>> commonIDTitles = selectListItems.Select(e => new CommonIDTitle<string, string>
                {
                    Id = e.Value,
                    Title = e.Text
                }).ToList();
                // Data is encrypted even when the list is empty, so the caller gets an encrypted
                // empty array along with status 0 and "No record found!!!".
                dataOutObj = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(commonIDTitles)),
                    StatusCode = commonIDTitles.Count > 0 ? 1 : 0,
                    StatusMessage = commonIDTitles.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // The Method_Name property lets log entries be filtered by action.
                Log.ForContext("Method_Name", "LoadBioMedicalVendorMasterList").Error(ex, ex.Message);

                dataOutObj = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return dataOutObj;
        }

        #region Biomedical Waste Collection

        [HttpPost]
        public async Task<CommonDataOut> GetDashboardData()
        {
            CommonDataOut dataOutObj;
            try
            {
                BioMedicalWasteDashboardRequest request;
                using (var streamReader = new System.IO.StreamReader(Request.Body))
                {
                    var body = await streamReader.ReadToEndAsync();
                    // Newtonsoft returns null for an empty body or a literal null, and the check
                    // below turns that into an "Invalid request" response without touching the
                    // database.
                    request = JsonConvert.DeserializeObject<BioMedicalWasteDashboardRequest>(body);
                }

                if (request == null)
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "Invalid request" };

                DataSet dataSet = await bioMedicalWasteDB.GetBioMedicalWasteDashboardData(request);
                // A null DataSet from the data layer is reported as a retry message, not as an
                // empty dashboard.
                if (dataSet == null)
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };

                BioMedicalWasteDashboardResponse response = new BioMedicalWasteDashboardResponse();

                // Only the first row of table 0 is read, as the single row of KPI totals; with no
                // rows, the four KPI fields keep their defaults.
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    DataRow kpiRow = dataSet.Tables[0].Rows[0];
                    // DBNull columns map to 0, so a period with no data shows zero totals instead
                    // of throwing in Convert.
                    response.TotalBiomedicalWaste = kpiRow["TotalBiomedicalWaste"] == DBNull.Value ? 0 : Convert.ToDecimal(kpiRow["TotalBiomedicalWaste"]);
                    response.TotalCollections = kpiRow["TotalCollections"] == DBNull.Value ? 0 : Convert.ToInt64(kpiRow["TotalCollections"]);
                    response.TotalDisposalCost = kpiRow["TotalDisposalCost"] == DBNull.Value ? 0 : Convert.ToDecimal(kpiRow["TotalDisposalCost"]);
                    response.AverageWastePerCollection = kpiRow["AverageWastePerCollection"] == DBNull.Value ? 0 : Convert.ToDecimal(kpiRow["AverageWastePerCollection"]);
                }

                // Each list is created before its table-count check, so missing tables give empty
                // JSON arrays rather than nulls. For example, a DataSet with three tables fills
                // only the two monthly series and leaves the vendor, category and sub-location
                // lists empty.
                response.MonthlyBiomedicalWaste = new List<MonthlyBiomedicalWasteDashboardRow>();
                if (dataSet.Tables.Count > 1)
                {
                    // Table 1 is the monthly waste series; rows are added in the order the data
                    // layer returns them.
                    foreach (DataRow row in dataSet.Tables[1].Rows)
                    {
                        response.MonthlyBiomedicalWaste.Add(new MonthlyBiomedicalWasteDashboardRow
                        {
                            Month = Convert.ToString(row["Month"]),
                            TotalWaste = row["TotalWaste"] == DBNull.Value ? 0 : Convert.ToDecimal(row["TotalWaste"])
                        });
                    }
                }

                response.MonthlyDisposalCost = new List<MonthlyDisposalCostDashboardRow>();
                if (dataSet.Tables.Count > 2)
                {
                    // Table 2 holds monthly disposal cost, using the same Month column name as
                    // table 1 but a TotalCost column.
                    foreach (DataRow row in dataSet.Tables[2].Rows)
                    {
                        response.MonthlyDisposalCost.Add(new MonthlyDisposalCostDashboardRow
                        {
                            Month = Convert.ToString(row["Month"]),
                            TotalCost = row["TotalCost"] == DBNull.Value ? 0 : Convert.ToDecimal(row["TotalCost"])
                        });
                    }
                }

                response.WasteCategory = new List<WasteCategoryDashboardRow>();
                if (dataSet.Tables.Count > 3)
                {
                    foreach (DataRow row in dataSet.Tables[3].Rows)
                    {
                        // Each category row carries both an absolute Waste value and a Share
                        // value, each defaulting to 0 on DBNull.
                        response.WasteCategory.Add(new WasteCategoryDashboardRow
                        {
                            Category = Convert.ToString(row["Category"]),
                            Waste = row["Waste"] == DBNull.Value ? 0 : Convert.ToDecimal(row["Waste"]),
                            Share = row["Share"] == DBNull.Value ? 0 : Convert.ToDecimal(row["Share"])
                        });
                    }
                }

                response.VendorWasteCollection = new List<VendorWasteCollectionDashboardRow>();
                if (dataSet.Tables.Count > 4)
                {
                    // Tables 4 and 5 are both keyed by vendor, one holding waste totals and the
                    // other costs; they are read independently, with no matching between them.
                    foreach (DataRow row in dataSet.Tables[4].Rows)
                    {
                        response.VendorWasteCollection.Add(new VendorWasteCollectionDashboardRow
                        {
                            Vendor = Convert.ToString(row["Vendor"]),
                            TotalWaste = row["TotalWaste"] == DBNull.Value ? 0 : Convert.ToDecimal(row["TotalWaste"])
                        });
                    }
                }

                response.VendorWiseCost = new List<VendorWiseCostDashboardRow>();
                if (dataSet.Tables.Count > 5)
                {
                    foreach (DataRow row in dataSet.Tables[5].Rows)
                    {
                        response.VendorWiseCost.Add(new VendorWiseCostDashboardRow
                        {
                            Vendor = Convert.ToString(row["Vendor"]),
                            TotalCost = row["TotalCost"] == DBNull.Value ? 0 : Convert.ToDecimal(row["TotalCost"])
                        });
                    }
                }

                response.SubLocationWiseCollection = new List<SubLocationWiseCollectionDashboardRow>();
                if (dataSet.Tables.Count > 6)
                {
                    foreach (DataRow row in dataSet.Tables[6].Rows)
                    {
                        // CollectionCount is kept as a string, and Convert.ToString turns a DBNull
                        // into an empty string, not 0, unlike the numeric columns above.
                        response.SubLocationWiseCollection.Add(new SubLocationWiseCollectionDashboardRow
                        {
                            SubLocation = Convert.ToString(row["SubLocation"]),
                            CollectionCount = Convert.ToString(row["CollectionCount"])
                        });
                    }
                }

                // Status 1 is returned whenever the DataSet is non-null, even if every table is
                // empty.
                dataOutObj = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.ForContext("Method_Name", "GetDashboardData").Error(ex, ex.Message);
                dataOutObj = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }
            return dataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut> LoadBioMedicalWasteCollectionData()
        {
            CommonDataOut dataOutObj;
            try
            {
                BioMedicalWasteDashboardRequest request;
                using (var streamReader = new System.IO.StreamReader(Request.Body))
                {
                    var body = await streamReader.ReadToEndAsync();
                    request = JsonConvert.DeserializeObject<BioMedicalWasteDashboardRequest>(body);
                }

                if (request == null)
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "Invalid request" };

                // The dashboard request type is reused as the filter for the detailed collection
                // records.
                List<BioMedicalWasteCollectionResponse> responseData = await bioMedicalWasteDB.GetBioMedicalWasteCollectionData(request);
                // As with the vendor list, an empty result still carries encrypted Data but
                // reports status 0 and "No record found!!!".
                dataOutObj = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(responseData)),
                    StatusCode = responseData.Count > 0 ? 1 : 0,
                    StatusMessage = responseData.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.ForContext("Method_Name", "LoadBioMedicalWasteCollectionData").Error(ex, ex.Message);

                dataOutObj = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
            }

            return dataOutObj;
        }
        #endregion Biomedical Waste Collection
    }
}
