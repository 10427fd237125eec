using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA;
using Microsoft.Extensions.Options;
using Xunit;

namespace LordeFen.Tests.Infrastructure
{
    /// <summary>
    /// Test parameter saves without SQL Server: every call fails at the connection, so what is checked is how far
    /// it gets and whether the failure reaches the caller.
    /// </summary>
    public class OrderEntryTests
    {
        private static readonly TestParameterDB Db = new TestParameterDB(Options.Create(new ConnectionStrings()));

        [Fact]
        public async Task Modify_without_limit_texts_gets_as_far_as_the_database()
        {
            var error = await Record.ExceptionAsync(() => Db.ModifyTestParameter(new TestParameter { Title = "Haemoglobin" }));

            Assert.NotNull(error);
            Assert.IsNotType<NullReferenceException>(error);
        }

        [Fact]
        public void A_failed_test_parameter_update_reaches_the_caller()
        {
            Assert.ThrowsAny<Exception>(() => Db.SaveTestParameterDatas(new List<TestParameter> { new TestParameter { Id = 1, Code = "HB", Title = "Haemoglobin" } }));
        }
    }
}
