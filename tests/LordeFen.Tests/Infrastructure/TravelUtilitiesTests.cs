/*
 * Checks the DataTable ToList extension, which maps rows onto TravelRequestReview by matching
 * column names to property names.
 */
using System.Data;
using LordeFen.Core.Business.Support.TravelManagement;
using LordeFen.Infrastructure.Business.Support.TravalManagement.TravelUtilities;
using Xunit;

namespace LordeFen.Tests.Infrastructure
{
    public class TravelUtilitiesTests
    {
        [Fact]
        public void ToList_MapsColumnsByPropertyName_ConvertingTypesAndSkippingNulls()
        {
            var table = new DataTable();
            table.Columns.Add("TravelRequestId", typeof(long));
            table.Columns.Add("Unmapped", typeof(string));
            table.Rows.Add(42L, "x");
            table.Rows.Add(System.DBNull.Value, "y");

            var rows = table.ToList<TravelRequestReview>();

            // Unmapped has no matching property and is ignored, and the DBNull row leaves
            // TravelRequestId at its default of 0.
            Assert.Equal(new[] { 42, 0 }, rows.Select(r => r.TravelRequestId));
        }

        [Fact]
        public void ToList_OfNullTable_IsEmpty()
        {
            // A null table gives an empty list instead of an exception.
            Assert.Empty(((DataTable)null).ToList<TravelRequestReview>());
        }
    }
}
