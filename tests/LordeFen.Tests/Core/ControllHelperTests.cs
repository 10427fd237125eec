/*
 * Tests the ControllHelper audit diff, which lists changed fields as a JSON array, and the round
 * trip between integer ids and a comma-joined string.
 */
using LordeFen.Core.Common;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Core
{
    public class ControllHelperTests
    {
        private class Master
        {
            public string Title { get; set; }
            public int Id { get; set; }
        }

        [Fact]
        public void The_audit_diff_lists_each_changed_field_with_both_values()
        {
            // Id is 1 in both objects, so only Title differs and the array should hold one entry.
            string json = ControllHelper.GetJsonStringFromClass(new Master { Title = "Old", Id = 1 }, new Master { Title = "New", Id = 1 });
            JArray changes = JArray.Parse(json);
            Assert.Single(changes);
            Assert.Equal("Title", (string)changes[0]["FieldName"]);
            Assert.Equal("Old", (string)changes[0]["ValueBefore"]);
            Assert.Equal("New", (string)changes[0]["ValueAfter"]);
        }

        [Fact]
        public void Checkbox_ids_join_and_split_back()
        {
            Assert.Equal("3,7,12", ControllHelper.GetStringFromCheckBoxList(new[] { 3, 7, 12 }));
            Assert.Equal(new[] { 3, 7, 12 }, ControllHelper.GetCheckBoxListFromString("3,7,12"));
            // A null list yields an empty string rather than an exception.
            Assert.Equal("", ControllHelper.GetStringFromCheckBoxList(null));
        }
    }
}
