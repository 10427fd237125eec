/*
 * Runs two employee search stored procedures and returns their results as DataSets. Both methods
 * take search criteria from an EmployeeSearchViewEntitys object and add the organisation and
 * location ids of the current SecuritySession user profile. Each value becomes text with a
 * SqlDbType through GetSqlParam and goes to getDataSet on a clConn built from the injected
 * connection strings. No state is kept between calls apart from those options, so the methods can
 * be called in any order.
 */
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using Microsoft.Data.SqlClient;
using System.Data;
using System.Data.SqlTypes;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Application;
using LordeFen.Core.Business;
using LordeFen.Core.Business.Hrm;
using LordeFen.SessionHelper;
using LordeFen.Core.Business.Hrm.EmployeeBE;

namespace LordeFen.Infrastructure.Application.SearchDA
{
    public class EmployeeSearchViewDB
    {
       readonly IOptions<ConnectionStrings> strConnectionString;
        public EmployeeSearchViewDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Expression-bodied property: every read constructs a fresh clConn from the stored
        /// options, so each GetSqlParam and getDataSet call below goes through its own instance.
        /// </summary>
        clConn clConnObj => new clConn(strConnectionString);

        /// <summary>
        /// Queries [sExamination].[pBindEmployees] by code, first and last name, employee and other
        /// type ids and view flag, scoped to the session user's org, store location and location
        /// ids. The page index is always sent as 1, and the text fields are passed as they are,
        /// null included.
        /// </summary>
        public DataSet BindEmployeeDetails(EmployeeSearchViewEntitys employee)
        {
            return clConnObj.getDataSet("[sExamination].[pBindEmployees]"
               , clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar,employee.EmployeeCode)
               , clConnObj.GetSqlParam("@rEmpFirstName", SqlDbType.VarChar, employee.FirstName)
               , clConnObj.GetSqlParam("@rEmpLastName", SqlDbType.VarChar, employee.LastName)
               , clConnObj.GetSqlParam("@rEmpType", SqlDbType.Int, employee.EmployeeTypeId.ToString())
                , clConnObj.GetSqlParam("@rOtherType", SqlDbType.Int, employee.OtherTypeId.ToString())
                , clConnObj.GetSqlParam("@rPageIndex", SqlDbType.Int, "1")
                , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                , clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString())
                , clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
                , clConnObj.GetSqlParam("@rViewFlag", SqlDbType.Int, employee.ViewFlag.ToString()));
        }

        /// <summary>
        /// Queries [sCommon].[pEmployeeSearchGet]. Null code or names become empty strings here.
        /// Middle name, mobile number and date of birth are always empty, and participant source
        /// type, department, employee and employee store location ids are always 0, so only code,
        /// names, employee location and the session org id carry search input.
        /// </summary>
        public DataSet BindEmployeeCommonDetails(EmployeeSearchViewEntitys employee)
        {
            return clConnObj.getDataSet("[sCommon].[pEmployeeSearchGet]"
               , clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, employee.EmployeeCode ?? "")
               , clConnObj.GetSqlParam("@rFirstName", SqlDbType.VarChar, employee.FirstName ?? "")
               , clConnObj.GetSqlParam("@rLastName", SqlDbType.VarChar, employee.LastName ?? "")
               , clConnObj.GetSqlParam("@rMiddleName", SqlDbType.VarChar, string.Empty)
               , clConnObj.GetSqlParam("@rMobileNumber", SqlDbType.VarChar, string.Empty)
               , clConnObj.GetSqlParam("@rDOB", SqlDbType.VarChar, string.Empty)
               , clConnObj.GetSqlParam("@rEmployeeLocationId", SqlDbType.Int, employee.EmployeeLocationId.ToString())
               , clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, "0")
               , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
               , clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, "0")
               , clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, "0")
               , clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, "0"));
        }
    }
}
