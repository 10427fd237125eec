using System.Reflection;
using System.Runtime.CompilerServices;
using LordeFen.Web.Controllers;
using Xunit;

namespace LordeFen.Tests.Controllers
{
    public class CommonControllerTests
    {
        /// <summary>
        /// The search splits the condition at " AND " and appends each filter to its query, so the filters of a context
        /// key are joined with AND and the condition starts with the first of them, as one given after '#' does.
        /// </summary>
        [Fact]
        public void The_filters_of_a_context_key_make_a_condition_the_search_can_append()
        {
            var controller = RuntimeHelpers.GetUninitializedObject(typeof(CommonController));
            foreach (string field in new[] { "ObsoletedId", "ExcludingIds" })
                typeof(CommonController).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(controller, "");
            string Condition(string contextKey) => (string)typeof(CommonController)
                .GetMethod("GetSearchCondition", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(controller, new object[] { contextKey });

            Assert.Equal("IsActive=1 AND LocationId=2", Condition("Common.Department@IsActive:1/LocationId:2/ObsoletedId:0"));
            Assert.Equal("OrgId = 3", Condition("Common.Department#OrgId = 3"));
        }

        /// <summary>
        /// The search adds ObsoletedId and ExcludingIds to its query text, so only the ids of those segments are kept.
        /// </summary>
        [Fact]
        public void The_id_segments_of_a_context_key_keep_only_their_ids()
        {
            var controller = RuntimeHelpers.GetUninitializedObject(typeof(CommonController));
            string Field(string name) => (string)typeof(CommonController).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(controller);
            foreach (string field in new[] { "ObsoletedId", "ExcludingIds" })
                typeof(CommonController).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(controller, "");
            typeof(CommonController).GetMethod("GetSearchCondition", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(controller, new object[] { "Procurement.VendorCode@IsActive:1/ObsoletedId:seven/ExcludingIds:5,six" });

            Assert.Equal("", Field("ObsoletedId"));
            Assert.Equal("5", Field("ExcludingIds"));
        }
    }
}
