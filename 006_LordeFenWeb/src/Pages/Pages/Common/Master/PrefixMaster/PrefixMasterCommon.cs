/*
 * Helpers shared by the create, list and update page models. BindDropDownList loads the
 * functionality choices for the current org. ISvalidPrefixDate tells whether a functionality
 * already has a prefix starting on a given day. An instance holds only the connection settings and
 * the last prefix list it loaded; the pages create a new one on each use.
 */
using LordeFen.Core;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Common.Master.PrefixMaster
{
    using PrefixMaster = LordeFen.Core.Application.MasterBE.PrefixMaster;

    public class PrefixMasterCommon
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public List<PrefixMaster> _PrefixDataList { get; set; }

        public PrefixMasterCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        public clConn clConnObj
        {
            get
            {
                clConn clConnObj = new clConn(strConnectionString);
                return clConnObj;
            }
        }

        /// <summary>
        /// Blocks on .Result, so the call runs synchronously. It selects non-obsolete
        /// functionalities that belong to the user's org or have no org (null or 0). The columns
        /// are aliased Value and Text so they map onto SelectListItem.
        /// </summary>
        public List<SelectListItem> BindDropDownList()
        {
            bool bIsObsolete = false;

            string strQuery = "SELECT Id AS Value, Description AS Text FROM sCommon.tPrefixFunctionality " +
               " WHERE IsObsolete = @rIsObsolete " +
               " AND (OrgId = @rOrgId or isnull(OrgId,0)=0 )";

            var qList = clConnObj.ExecuteSQLAsync<SelectListItem>(strQuery, System.Data.CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, bIsObsolete.ToString()),
                 clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())).Result;
            return qList.ToList();
        }

        /// <summary>
        /// Returns true when no existing prefix of the same functionality has the same effective
        /// day. Dates are compared as dd/MM/yyyy strings, so times are ignored: an entry at 14:00
        /// on some day blocks a new one at midnight that day. An exception also returns true, so
        /// the caller goes on to save.
        /// </summary>
        public async Task<bool> ISvalidPrefixDate(PrefixMaster PrefixMasterInfo)
        {
            try
            {
                PrefixMasterDB PrefixServiceClient = new PrefixMasterDB(strConnectionString);
                _PrefixDataList = await PrefixServiceClient.GetAvailablePrefix(0, "", 0, true, PrefixMasterInfo.OrgId, SecuritySession.UserProfile.StoreLocationId);
                var data = _PrefixDataList.FirstOrDefault(e => e.PrefixFunctionalityId == PrefixMasterInfo.PrefixFunctionalityId && e.EffectiveDate.ToString("dd/MM/yyyy") == PrefixMasterInfo.EffectiveDate.ToString("dd/MM/yyyy"));
                if (data == null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return true;
            }
        }
    }
}
