/*
 * Helper used by both location sub group pages to fill the main group dropdown. It runs a stored
 * procedure command text in a fixed mode with two parameters and maps the returned rows directly
 * to SelectListItem objects. The filter values are fixed: the obsolete flag false and the org of
 * the current session user.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.SessionHelper;
using System;
using LordeFen.Infrastructure.Helper;
using System.Collections.Generic;
using LordeFen.Infrastructure.Application.MasterBL;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using System.Linq;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using System.Data;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Threading.Tasks;
namespace LordeFen.Web.Pages.Pages.Common.Master.LocationSubGroupMaster
{
    public class CommonLocationSubGroupMaster
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CommonLocationSubGroupMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        private clConn clConnObj
        {
            // Every read creates a new clConn, so the single call below creates three separate
            // instances.
            get { return new clConn(strConnectionString); }
        }
        public async Task<List<SelectListItem>> LoadLocationMainGroup()
        {
            bool IsObsolete = false; string SQL = "exec Услуги @Mode = 'LoadLocationMainGroup',@rIsObsolete=@rIsObsolete,@rOrgId=@rOrgId";
            IEnumerable<SelectListItem> id = await clConnObj.ExecuteSQLAsync<SelectListItem>(SQL, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, IsObsolete.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            IEnumerable<SelectListItem> IDEnume = id;
            // The sequence is materialised into a list so the page can bind and enumerate it more
            // than once.
            return IDEnume.ToList();
        }
    }
}
