using System.Reflection;
using System.Runtime.CompilerServices;
using LordeFen.Web.Pages.Pages.BaseFramework.Configuration.ImportMaster;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Xunit;
using RoundModel = LordeFen.Web.Pages.Pages.BaseFramework.Security.ExaminationCountForJoin.IndexModel;

namespace LordeFen.Tests.Pages
{
    public class BaseFrameworkScreenTests
    {
        /// <summary>
        /// The master import picks its branch by comparing the chosen list value with ImportMasterData:
        /// each kind stands for the list item of its name.
        /// </summary>
        [Theory]
        [InlineData(ImportMasterData.Country, "Country")]
        [InlineData(ImportMasterData.City, "City")]
        [InlineData(ImportMasterData.Grade, "Grade")]
        [InlineData(ImportMasterData.StockSub_Group, "Stock Sub Group")]
        [InlineData(ImportMasterData.Employee_Sub_Type, "Employee Sub Type")]
        public void Master_import_kind_is_the_value_of_its_list_item(ImportMasterData kind, string text)
        {
            var page = (IndexModel)RuntimeHelpers.GetUninitializedObject(typeof(IndexModel));
            typeof(IndexModel).GetMethod("LoadDropDowns", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, null);

            SelectListItem item = Assert.Single(page.ddlMasterDataList, i => i.Text == text);
            Assert.Equal(((int)kind).ToString(), item.Value);
        }

        /// <summary>
        /// Without a sub-location the round list answers the empty list it holds, before any query.
        /// </summary>
        [Theory]
        [InlineData(0)]
        [InlineData(-4)]
        public async Task Round_list_without_a_sub_location_is_empty(int subLocationId)
        {
            var page = (RoundModel)RuntimeHelpers.GetUninitializedObject(typeof(RoundModel));
            page.ddlRound = new List<SelectListItem>();

            JsonResult result = await page.OnGetBindRound(subLocationId);

            Assert.Empty(Assert.IsAssignableFrom<List<SelectListItem>>(result.Value));
        }
    }
}
