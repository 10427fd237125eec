using System.Data;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security
{
    public partial class SecurityDB
    {
        /// <summary>
        /// The users that already hold the employee's mobile number as user name; empty when it is free.
        /// </summary>
        public List<User> GetEmployeeMobileAsUsername(long employeeId, string mobileNumber, string userName, int locationId)
        {
            return clOnnObj.ExecuteSQL<User>("[sSecurity].[pEmployeeMobileAsUsernameGet]",
                clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, employeeId.ToString()),
                clOnnObj.GetSqlParam("@rMobileNo", SqlDbType.VarChar, mobileNumber ?? ""),
                clOnnObj.GetSqlParam("@rUserName", SqlDbType.VarChar, userName ?? ""),
                clOnnObj.GetSqlParam("@rLocationId", SqlDbType.Int, locationId.ToString()));
        }
    }
}
