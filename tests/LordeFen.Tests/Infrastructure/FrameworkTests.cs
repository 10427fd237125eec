/*
 * Calls framework and HRM data access classes with default connection options and checks what the
 * code does before the database is reached. Failures must reach the caller, null optional values
 * must not cause a NullReferenceException, and retiring a value entry must call its reference
 * check first. Two private or static helpers are tested directly: menu list preparation through
 * reflection, and currency rounding under a culture with a comma as the decimal separator.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Tests.Web;
using Microsoft.Extensions.Options;
using Xunit;

namespace LordeFen.Tests.Infrastructure
{
    /// <summary>
    /// Framework data access without SQL Server: calls fail when they open the connection, so what is checked is
    /// the code's own work before that and what reaches the caller.
    /// </summary>
    [Collection("Controllers")]
    public class FrameworkTests
    {
        private static readonly IOptions<ConnectionStrings> Conn = Options.Create(new ConnectionStrings());

        [Fact]
        public async Task A_failed_login_creation_reaches_the_caller()
        {
            // The third constructor argument is null, so this path must not depend on it before
            // the failure.
            var db = new EmployeePasswordDB(Conn, Options.Create(new AppSettings()), null);

            await Assert.ThrowsAnyAsync<Exception>(() => db.CreateEmployeePassword(new List<EmployeePassword> { new EmployeePassword { UserName = "asha" } }, false));
        }

        [Fact]
        public async Task An_appointment_status_log_without_a_remark_gets_as_far_as_the_database()
        {
            var errors = ErrorSink.Capture();

            // The remark is null. The call must both throw to the caller and leave error events
            // behind.
            await Assert.ThrowsAnyAsync<Exception>(() => new CommonUtilityDB(Conn).ProviderAppointmentLog(1, 2, 3, null));

            Assert.NotEmpty(errors.Events);
            Assert.DoesNotContain(errors.Events, e => e.Exception is NullReferenceException);
        }

        /// <summary>Retiring a value entry asks whether it is still referenced before the modify procedure can retire it.</summary>
        [Fact]
        public async Task Retiring_a_value_entry_checks_its_references_before_it_is_modified()
        {
            var errors = ErrorSink.Capture();

            // IsObsolete set to true with the ParameterList menu id is the case that needs the
            // reference check.
            await new CommonMasterDB(Conn).UpdateMasterDataWithValue(new CommonMaster { MenuID = (int)CommonMasterActiveInActive.ParameterList, MasterID = 4, TableTitle = "sExamination.tParameter", IsObsolete = true });

            Assert.True(errors.Reached("CommonMasterDB.ObsoleteItemDataCheck"));
        }

        [Fact]
        public async Task An_imported_employee_without_an_optional_field_gets_as_far_as_the_database()
        {
            var errors = ErrorSink.Capture();

            await new ImportEmployeeDB(Conn).ImportEmployeesAddForDynamic(new List<ImportEmployees> { new ImportEmployees { EmpCode = "E1", FirstName = "Asha" } });

            Assert.NotEmpty(errors.Events);
            Assert.DoesNotContain(errors.Events, e => e.Exception is NullReferenceException);
        }

        [Fact]
        public void A_menu_page_that_is_also_a_parent_is_listed_once()
        {
            // Item 2 has a page but is also the parent of item 3, and item 3 is listed before its
            // parent.
            var menu = new List<Menu>
            {
                new Menu { MenuID = 1, ParentMenuID = 0, MenuTitle = "Stock" },
                new Menu { MenuID = 3, ParentMenuID = 2, MenuTitle = "Inward", PageURL = "/Stock/Inward" },
                new Menu { MenuID = 2, ParentMenuID = 1, MenuTitle = "Items", PageURL = "/Stock/Items" }
            };

            // PrepareMenuList is a private instance method; the instance is built with a null
            // second argument, which the preparation must not touch.
            var prepared = (List<Menu>)typeof(SecurityCommonFunctionsDB).GetMethod("PrepareMenuList", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(new SecurityCommonFunctionsDB(Conn, null), new object[] { menu });

            // The ids are sorted before comparing, so only membership and the absence of
            // duplicates are checked, not order.
            Assert.Equal(new[] { 1, 2, 3 }, prepared.Select(m => m.MenuID).OrderBy(id => id));
        }

        [Fact]
        public void Currency_rounding_keeps_the_amount_under_a_comma_decimal_culture()
        {
            // With a comma as the decimal separator and a dot as the group separator, '1234.57'
            // would not read back as the same amount under this culture.
            var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            culture.NumberFormat.NumberDecimalSeparator = ",";
            culture.NumberFormat.NumberGroupSeparator = ".";
            var saved = CultureInfo.CurrentCulture;
            // CurrentCulture is swapped only for this call and restored in finally, so a failed
            // assertion cannot leak the culture into later tests.
            CultureInfo.CurrentCulture = culture;
            try
            {
                // 1234.567 rounded to two places must stay 1234.57 and not be scaled or misread.
                Assert.Equal(1234.57m, ApplicationHelper.FormatNumberToCurrencyDecimalDegits(1234.567m));
            }
            finally
            {
                CultureInfo.CurrentCulture = saved;
            }
        }
    }
}
