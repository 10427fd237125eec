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
    }
}
