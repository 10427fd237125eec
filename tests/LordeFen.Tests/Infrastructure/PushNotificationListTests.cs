/*
 * Checks the ToDataSet extension on a list of anonymous objects projected from Notification
 * records. It expects one table whose columns follow the anonymous type's properties in order,
 * with null values stored as DBNull.
 */
using System;
using System.Linq;
using LordeFen.Core.Business.CommunicationBE;
using LordeFen.Report.Pages;
using Xunit;

namespace LordeFen.Tests.Infrastructure
{
    public class PushNotificationListTests
    {
        [Fact]
        public void ToDataSet_turns_the_notification_list_into_one_table_of_its_columns_with_nulls_as_DBNull()
        {
            var notifications = new[]
            {
                new Notification { SourceTypeId = 95, SourceId = 7, UserSourceTypeId = 95, SourceMessage = "Due" },
                new Notification { SourceTypeId = 95, SourceId = 8, UserSourceTypeId = 95, SourceMessage = null }
            };

            // OSType is a typed null (int?), which gives the anonymous property a type even though
            // every value in it is null.
            var table = notifications.Select(x => new { x.SourceTypeId, x.SourceId, x.UserSourceTypeId, OSType = (int?)null, x.SourceMessage })
                .ToList().ToDataSet().Tables[0];

            Assert.Equal(new[] { "SourceTypeId", "SourceId", "UserSourceTypeId", "OSType", "SourceMessage" },
                table.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
            // A DataColumn cannot take Nullable<T> as its type, so the int? property becomes a
            // column of its underlying int.
            Assert.Equal(typeof(int), table.Columns["OSType"].DataType);
            Assert.Equal(2, table.Rows.Count);
            // SourceId must come back as the long 8, so the column keeps the property's own type.
            Assert.Equal(8L, table.Rows[1]["SourceId"]);
            Assert.Equal(DBNull.Value, table.Rows[1]["SourceMessage"]);
            Assert.Equal(DBNull.Value, table.Rows[0]["OSType"]);
        }
    }
}
