using LordeFen.SessionHelper;
using Newtonsoft.Json;

namespace LordeFen.Web.Pages.Pages.Common
{
    public partial class CommonFunction
    {
        /// <summary>
        /// The rows under the chosen parent for one level of the report criteria cascade, as JSON:
        /// 2 sector, 3 vertical, 4 company group, 5 department group, 6 function, 7 employee type group,
        /// 8 employee type, 9 examination type (its rounds). Any other level gives an empty string.
        /// </summary>
        public async Task<string> getDropDown(int parentId, int level)
        {
            object rows = level switch
            {
                2 => await LoadDropDownsVertical(parentId),
                3 => await LoadDropDownsCompanyGroup(parentId),
                4 => await LoadDropDownsCompany(parentId),
                5 => await LoadDropDownsDepartmentMaster(parentId),
                6 => await LoadDropDownsDepartmentGroup(parentId),
                7 => await LoadDropDownsEmployeeTypeMaster(parentId),
                8 => await LoadDropDownsEmployeeSubType(parentId),
                9 => await LoadRoundDropDownLists(parentId, SecuritySession.UserProfile.StoreLocationId),
                _ => null
            };
            return rows == null ? "" : JsonConvert.SerializeObject(rows);
        }

        /// <summary>
        /// The procedure text a page runs; a blank one is refused.
        /// </summary>
        public string ChkStoreProc(string storeProc)
        {
            if (string.IsNullOrWhiteSpace(storeProc))
                throw new ArgumentException("No procedure text.", nameof(storeProc));
            return storeProc.Trim();
        }
    }
}
