/*
 * Turns the employees into EmployeePassword rows, taking organisation, store location and creating
 * user from the session's user profile, and returns the task of CreateEmployeePassword for those
 * rows.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;

namespace LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security
{
    public partial class EmployeePasswordDB
    {
        /// <summary>
        /// Creates the logins of the grid's employees as CreateEmployeePassword does (mobile number as
        /// contact, the user's organisation and store location).
        /// </summary>
        public Task<long> InsertEmployeePassword(List<LordeFen.Core.AdminBE.Employee> employees)
        {
            // Password fills both LoginPassword and Password, and the session profile is read
            // again for every employee; a null list throws here before anything is saved.
            var rows = employees.Select(e => new EmployeePassword
            {
                EmployeeId = e.EmployeeId,
                Name = e.EmployeeName,
                MobileNo = e.MobileNumber,
                EmailId = e.EmailId,
                UserName = e.UserName,
                LoginPassword = e.Password,
                Password = e.Password,
                LocationId = e.LocationId,
                OrgId = SecuritySession.UserProfile.OrgId,
                StoreLocationId = (int)SecuritySession.UserProfile.StoreLocationId,
                CreatedUserId = SecuritySession.UserProfile.UserId
            }).ToList();
            // An empty employee list still reaches CreateEmployeePassword, as an empty row list.
            return CreateEmployeePassword(rows);
        }
    }
}
