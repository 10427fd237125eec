using Dapper;
using LordeFen.Core;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using Microsoft.Extensions.Options;
using Xunit;

namespace LordeFen.Tests.Portal
{
    public class MyDashboardServiceTests
    {
        [Fact]
        public async Task The_examination_graph_maps_the_Value_column_onto_ParameterValue()
        {
            // The query itself fails here (no database); the column map it sets up for Dapper stays.
            await new MyDashboardService(Options.Create(new ConnectionStrings()), null, null, null).GetEmployeeExaminationGraphNew(new EmployeeExaminationGraphIn());

            Assert.Equal("ParameterValue", SqlMapper.GetTypeMap(typeof(GraphResultNewOut)).GetMember("Value")?.Property?.Name);
        }
    }
}
