/*
 * Builds dropdown option lists for the asset manual event pages and saves a manual asset event,
 * turning the outcome into a small string dictionary that the page models read. Each read of the
 * clConnObj and _CommonFunction properties builds a new helper from the injected connection
 * settings and configuration. The organisation id comes from the signed-in user's session profile,
 * not from callers. Callers read "Id" first: "1" means the save returned a record, and
 * "Tempvalue1" then carries the new event number; "2" means the save returned null.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Common.Master.AssetManualEvent
{
    public class AssetManualEventCommon
    {

        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        public AssetManualEventCommon(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            this.strConnectionString = _strConnectionString;
            this.configuration = configuration;
        }
        /// <summary>
        /// Expression-bodied, so every read constructs a new clConn; the query below reads it three
        /// times and so uses three separate instances.
        /// </summary>
        public clConn clConnObj => new clConn(strConnectionString);
        public CommonFunction _CommonFunction => new CommonFunction(strConnectionString, configuration);

        #region DropDown
        public List<SelectListItem> BindDropDownListAssetCategory()
        {
            // Always false here; it reaches the procedure as the text of the bool, with the Bit
            // type set on the parameter.
            bool IsObsolete = false;


            string strqry = @"Execute [s_sfAssetCategoryFetchListForAssetListingFilter]
                                    @rIsObsolete
                                    ,@rOrgId";

            // .Result blocks the calling thread until the query completes, so page constructors
            // can call this without awaiting; a failed query surfaces as an AggregateException.
            var TransactionListItems = clConnObj.ExecuteSQLAsync<SelectListItem>
            (strqry, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
            }).Result;
            List<SelectListItem> resList = TransactionListItems.ToList();
            return resList;
        }
        public async Task<List<SelectListItem>> BindDropDownListLocation()
        {
            // Passes the shared loader's list through unchanged; it is async, so IndexModel loads
            // locations in its handlers rather than in its constructor.
            List<SelectListItem> RetrieveList = await _CommonFunction.LoadAssetLocationDropDown();

            return RetrieveList;
        }

        public List<SelectListItem> BindDropDownListStatus()
        {
            return _CommonFunction.LoadAssetOperationalStatusDropDown();
        }

        #endregion
        #region Update Function
        /// <summary>
        /// Sends the event with the session organisation id to the data layer; a non-null returned
        /// record counts as success and supplies the audit detail text and the event number.
        /// </summary>
        public async Task<IDictionary<string, string>> CreateOrUpdateAssetManualEvent(AssetRecordEvent ObjAssetRecordEvent)
        {
            IDictionary<string, string> resdic = new Dictionary<string, string>();
            int OrgId = LordeFen.Core.Common.Common.CheckNullInt(SecuritySession.UserProfile.OrgId);
            AssetRecordManualEventDB AssetRecordManualEventDBObj = new AssetRecordManualEventDB(strConnectionString);
            AssetRecordEvent ObjAssetRecordEventReturn = await AssetRecordManualEventDBObj.SaveAssetRecordEventData(OrgId, ObjAssetRecordEvent);
            if (ObjAssetRecordEventReturn != null)
            {
                //audit

                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId
                    , SecuritySession.UserProfile.UserId
                    , SecuritySession.UserProfile.SessionId
                    , (int)FinancialManagementScreenId.AssetManagement.AssetLog
                    , "Create", 0, ("AssetId-" + ObjAssetRecordEventReturn.AssetId.ToString() + ",AssetName-" + ObjAssetRecordEventReturn.AssetName.ToString() + ",Status-" + ObjAssetRecordEventReturn.StatusId.ToString()),
                    (int)ModuleId.FinancialManagement, (int)SubModuleId.FinancialManagement_AssetManagement, false, false);
                // CreateModel.OnPost compares "Id" with "1", shows "Tempvalue" as the message and
                // passes "Tempvalue1" as the id for the Update page, which looks the event up by
                // this Number.
                resdic.Add("Id", "1");
                resdic.Add("Tempvalue", "Created SuccessFully");
                resdic.Add("Id1", "Number");
                resdic.Add("Tempvalue1", ObjAssetRecordEventReturn.Number);

                return resdic;
            }
            else
            {
                // The failure result holds only "Id" and "Tempvalue"; CreateModel reads
                // "Tempvalue1" only when "Id" is "1".
                resdic.Add("Id", "2");
                resdic.Add("Tempvalue", "Error in Saving Data");
                return resdic;
            }
        }
        #endregion
    }
}
