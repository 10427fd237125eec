using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Common
{
    /// <summary>
    /// Cascading dropdowns of the Hrm report criteria: the posted parent ({ SelectedValue }, alone or first
    /// of an array; "-1" for all) gives the child list as JSON.
    /// </summary>
    public partial class CommonFunction
    {
        private static int SelectedParentId(object obj)
        {
            JToken token = JToken.Parse(System.Convert.ToString(obj));
            if (token is JArray array)
                token = array.First;
            if (token != null && token.Type == JTokenType.Object)
                token = token["SelectedValue"];
            int.TryParse(System.Convert.ToString(token), out int id);
            return id < 0 ? 0 : id;
        }

        public async Task<JsonResult> ChangeEmployeeTypeGroup(object Obj) => new JsonResult(await LoadDropDownsEmployeeTypeMaster(SelectedParentId(Obj)));

        public async Task<JsonResult> ChangeEmployeeSubType(object Obj) => new JsonResult(await LoadDropDownsEmployeeSubType(SelectedParentId(Obj)));

        public async Task<JsonResult> ChangeFunction(object Obj) => new JsonResult(await LoadDropDownsDepartmentGroup(SelectedParentId(Obj)));

        public async Task<JsonResult> ChangeddlDepartment(object Obj) => new JsonResult(await LoadDropDownsDepartmentMaster(SelectedParentId(Obj)));
    }
}
