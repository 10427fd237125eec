/*
 * Shared helper for the reason master pages. The Create, Index and Update page models reach it
 * through a property that builds a new instance on each access. Each method builds its own
 * connection or DB object from the injected connection-string options, so the class holds no state
 * beyond those options. Writes go through CreateUpdate, which picks insert or update by id and
 * evicts a cached drop-down list before writing.
 */
using LordeFen.Core;
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.ComponentModel.DataAnnotations;
using static LordeFen.Core.Common.Common;
using Log = Serilog.Log;

namespace LordeFen.Web.Pages.Pages.Common.Master.ReasonMaster
{
    public class CommonReasonMaster 
    {

        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// A new clConn is built from the options on every access, so each call below works with
        /// its own instance.
        /// </summary>
        Core.Common.clConn clConnObj => new Core.Common.clConn(strConnectionString);
        public CommonReasonMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// This method is synchronous because it blocks on the async query's Result, which lets the
        /// page constructors use it as a GetOrAdd factory. It filters by the false obsolete flag
        /// and the session user's organisation.
        /// </summary>
        public List<SelectListItem> FillCategoryDropDown()
        {
            var status = false;
            var strQry = "Usp_AdmMst_GetReasonCategoryDropDownDetails";
            var listsql = clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Int, status.ToString());
            var lstparam = clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString());

            var ListResult = clConnObj.ExecuteSQLAsync<SelectListItem>(strQry, System.Data.CommandType.StoredProcedure, [listsql, lstparam]);
            return ListResult.Result.ToList();
        }

        /// <summary>
        /// Asks the shared referral check whether this row of the reason table is used elsewhere.
        /// The pages treat true as a bar to marking the reason obsolete.
        /// </summary>
        public async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            bool isreferred;
            CommonUtilityDB CommonUtilityObj = new CommonUtilityDB(strConnectionString);
            CommonUtility objCommon = new CommonUtility();
            objCommon.TableEnumValue = TableEnum.ReasonMaster_REASON;
            objCommon.IsScreenNameReturn = true;
            objCommon.TableRowId = Convert.ToInt32(tableRowId);
            isreferred = await CommonUtilityObj.CheckForReferalIntigrity(objCommon);
            return isreferred;

        }

        public async Task<int> CreateUpdate(Reason reason)
        {
            IAppCache cache = new CachingService();
            ReasonMasterDB ReasonMasterDBObj = new ReasonMasterDB(strConnectionString);
            // An id of 0 means a new reason and any other id updates that row. Both branches clear
            // the GetReasonDropDownList entry before writing.
            if (reason.Id == 0)
            {
                cache.Remove("GetReasonDropDownList");
                int result = await ReasonMasterDBObj.CreateReason(reason);//Create Reason
                return result;
            }
            else
            {
                cache.Remove("GetReasonDropDownList");
                int result = await ReasonMasterDBObj.UpdateReason(reason);
                return result;
            }
        }

        public async Task<List<Reason>> GetReason(Reason reason)
        {
            ReasonMasterDB ReasonMasterDBObj = new ReasonMasterDB(strConnectionString);
            List<Reason> Reasonlist = new List<Reason>();
            // A null filter yields an empty list without running a query.
            if (reason != null)
            {
                var list = await ReasonMasterDBObj.GetReasonList(reason, true);
                Reasonlist = list;
            }

            return Reasonlist;
        }

    }
}
