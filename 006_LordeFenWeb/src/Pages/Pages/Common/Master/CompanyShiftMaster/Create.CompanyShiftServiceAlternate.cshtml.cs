/*
 * Razor page model, open only to signed-in users, that builds a company shift service from
 * settings the base page model holds and then runs the menu permission step. It keeps a shift
 * model and the shift's id, code, name and display times as page properties.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Web.Helpers;
using LordeFen.Infrastructure.ServiceProvider;
using LordeFen.Infrastructure.ServiceProvider.Common.Master.CompanyShiftMaster;
using LordeFen.Shared;
using LordeFen.Web.DBUtilities;
using static LordeFen.Helper.Constant.GlobalEnum;
using LordeFen.Helper;
using LordeFen.Application.AverageGlobalServices;

namespace LordeFen.Web.Pages.Pages.Common.Master.CompanyShiftMaster
{
    [Authorize]
    public class CreateModel : BaseInitPageModel
    {
        private readonly CompanyShiftService _companyShiftService;

        #region Constructor
        public CreateModel(IConfiguration configuration, IOptions<AppSettingsModel> appSettings, UserInfoModel userInfo, DBConnect dbConnect, AvgIGlobalService agService) : base(configuration, appSettings, userInfo, dbConnect, agService)
        {
            // The base constructor runs before this body, so the inherited fields passed here are
            // already set.
            _companyShiftService = new CompanyShiftService(_configuration, _appSettingsModel, _userInfoModel, dbConnect, _ignoreMenu,
                                        _agService);

            // This runs only after the shift service exists.
            MenuPermission();
        }
        #endregion

        /// <summary>
        /// Starts as a new instance rather than null.
        /// </summary>
        public CompanyShiftModel companyShiftModel { get; set; } = new CompanyShiftModel();

        public int CompanyShiftId { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Shift times are held as text, not as time values.
        /// </summary>
        public string DisplayFromTime { get; set; }

        public string DisplayToTime { get; set; }
    }
}
