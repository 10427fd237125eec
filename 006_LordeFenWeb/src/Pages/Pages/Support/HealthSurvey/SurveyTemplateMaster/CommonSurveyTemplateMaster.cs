/*
 * Supplies the shared pieces for the survey template master pages: the caller's create, update and
 * delete permissions on the health survey master task, the lookup lists for the dropdowns in one
 * database round trip, and a check whether a template is referenced by transactions. Pages build a
 * fresh instance from their own connection settings and configuration, and no other state is kept.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Business.Support.HealthSurveyDA;
using LordeFen.Infrastructure.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Web;

namespace LordeFen.Web.Pages.Pages.Support.HealthSurvey.SurveyTemplateMaster
{
    public class CommonSurveyTemplateMaster
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;
        public CommonSurveyTemplateMaster(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            Configuration = configuration;
        }

        /// <summary>
        /// Each access builds a new helper from the stored settings, so nothing is cached between
        /// calls.
        /// </summary>
        private CommonFunction CommonFunctionObj
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }

        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Runs three separate checks on the same task and packs them as (create, update, delete);
        /// callers read Item1, Item2 and Item3 by position, so the order must not change.
        /// </summary>
        public Tuple<bool, bool, bool> GetPermission()
        {
            bool IsAllowedCreate = SecurityHelper.IsTaskPermissionAllowed(
                TaskId.Support.HealthSurveyMaster, PermissionType.Create);

            bool IsAllowedEdit = SecurityHelper.IsTaskPermissionAllowed(
                TaskId.Support.HealthSurveyMaster, PermissionType.Update);

            bool IsAllowedDelete = SecurityHelper.IsTaskPermissionAllowed(
                TaskId.Support.HealthSurveyMaster, PermissionType.Delete);

            Tuple<bool, bool, bool> tuplePersmission = new Tuple<bool, bool, bool>(IsAllowedCreate, IsAllowedEdit, IsAllowedDelete);
            return tuplePersmission;
        }

        public async Task<DataSet> LoadAllDropDown()
        {
            // The statements are joined into one batch, so the DataSet holds one table per select
            // in append order; the create page reads the first three tables by position and by the
            // Value and Text column names, so inserting or reordering a statement changes which
            // list each table fills.
            string DropdownQry = "select Id as Value,Title as Text from sSupport.tHealthSurveyAnsTypeMaster where IsObsolete=0";
            DropdownQry += HealthSurveyStaticCS.SelectCommonQry_AnswerType;
            DropdownQry += HealthSurveyStaticCS.SelectCommonQry_QuestionType;
            DropdownQry += HealthSurveyStaticCS.SelectCommonQry_Gender;

            var ds = await clConnObj.getDataSetAsync(DropdownQry, CommandType.Text);
            return ds;
        }

        public async Task<bool> IsReffered(string TemplateMasterId)
        {
            bool result = false;
            // Convert.ToInt32 turns a null id into 0 and throws FormatException on non-numeric
            // text.
            result = await CommonFunctionObj.IsReferedInTransaction(Convert.ToInt32(TemplateMasterId), TableEnum.tHealthSurveyTemplateMaster, true);
            return result;
        }
    }
}
