/*
 * Reads and writes employee records in SQL Server: the master row and its personal, job, family,
 * communication, address and previous-employment rows, plus CSR beneficiaries and grade masters.
 * Most calls go to named stored procedures, with a few inline SQL batches. Most methods build
 * parameters through clConn.GetSqlParam, passing values as text together with an explicit
 * SqlDbType; UpdateEmployeeDetails and AddBulkPhoto open their own SqlConnection instead. The only
 * shared state is the injected connection-string options, from which a fresh clConn is built on
 * every access. Each method runs its database work inside a try block that logs any exception
 * through Serilog, and most then return a default such as 0, an empty list, an empty DataSet or
 * null.
 */
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Helper;
using Microsoft.Extensions.Options;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Xml;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    /// <summary>
    /// Instances hold only the connection options, so one instance can serve any sequence of calls.
    /// Each method issues its own independent database calls. The child-record writers take orgId
    /// and an employee id as arguments next to the record object, so the caller decides which
    /// employee a row is attached to.
    /// </summary>
    public class EmployeeDetailsDB
    {
        /// <summary>
        /// The injected options. The two methods that build their own SqlConnection read
        /// Value.DefaultConnection directly, and every clConn produced by clConnObj receives the
        /// whole options object.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// This is an expression-bodied property, so every read constructs a new clConn. A method
        /// that mentions clConnObj twenty times therefore works with twenty separate instances: one
        /// for the execute call and one for each GetSqlParam. Nothing set on one instance reaches
        /// the next through this property.
        /// </summary>
        private Core.Common.clConn clConnObj => new Core.Common.clConn(strConnectionString);

        //Employee Master
        const string _GetEmployeeMasterSearchDetails = "sHrm.pEmployeeMasterListingGet";
        /// <summary>
        /// There are three search paths. GetEmployeeSearchResultDataListAll and its DataTable
        /// variant use this listing procedure, GetEmployeeSearchResultDataList uses the plain
        /// listing procedure above, and GetTemporaryEmployeeService uses the temporary-employee
        /// procedure below.
        /// </summary>
        const string _GetEmployeeMasterSearchDetailsAll = "sHrm.pEmployeeMasterListingAllGet";
        const string _GetEmployeeSearchDetails = "sHrm.pTemporaryEmployeeGet";
        /// <summary>
        /// The create and the update of the master row go through different routes: the create goes
        /// through clConn, while the update is issued by a raw SqlCommand in UpdateEmployeeDetails.
        /// </summary>
        const string _CreateEmployeeDetail = "sHrm.pEmployeeMasterAdd";
        const string _UpdateEmployeeDetail = "sHrm.pEmployeeMasterModify";
        const string _GetEmployeeDetail = "sHrm.pEmployeeMasterGet";

        //Employee Communication
        const string _CreateEmployeeCommunicationDetail = "sHrm.pEmployeeCommunicationAdd";
        /// <summary>
        /// These back the id-based communication pair. The methods ending in New call
        /// pEmployeeCommunicationsAdd and pEmployeeCommunicationsGet by literal name instead of
        /// through these constants.
        /// </summary>
        const string _GetEmployeeCommunicationDetail = "sHrm.pEmployeeCommunicationGet";

        //Employee Personal Details
        const string _CreateEmployeePersonalDetail = "sHrm.pEmployeePersonalDetailAdd";
        const string _UpdateEmployeePersonalDetail = "sHrm.pEmployeePersonalDetailModify";
        const string _GetEmployeePersonalDetail = "sHrm.pEmployeePersonalDetailGet";

        //Employee Address Details
        const string _CreateEmployeeAddressDetail = "sHrm.pEmployeeAddressAdd";
        const string _GetEmployeeAddressDetail = "sHrm.pEmployeeAddressGet";
        /// <summary>
        /// These lookups return the state and country for a city, or the country for a state,
        /// mapped into an EmployeeAddress.
        /// </summary>
        const string _GetStateCountryByCityId = "sCommon.pStateIdByCityIdGet";
        const string _GetCountryByStateId = "sCommon.pCountryIdByStateIdGet";

        //Employee Csr Benifit Details
        const string _CreateCsrBenifitDetail = "sHrm.pCsrBenifitAdd";

        //Employee Job Detail
        const string _CreateEmployeeJobDetails = "sHrm.pEmployeeJobDetailAdd";
        const string _ModifyEmployeeJobDetails = "sHrm.pEmployeeJobDetailModify";
        const string _GetEmployeeJobDetails = "sHrm.pEmployeeJobDetailGet";

        //Employee Family Details
        const string _CreateEmployeeFamilyDetails = "sHrm.pEmployeeFamilyDetailsAdd";
        const string _ModifyEmployeeFamilyDetails = "sHrm.pEmployeeFamilyDetailsModify";
        const string _GetEmployeeFamilyDetails = "sHrm.pEmployeeFamilyDetailsGet";

        //Employment History Details
        const string _CreateEmploymentHistory = "sHrm.pEmployeePreviousEmploymentAdd";
        const string _ModifyEmploymentHistory = "sHrm.pEmployeePreviousEmploymentModify";
        const string _GetEmploymentHistory = "sHrm.pEmployeePreviousEmploymentGet";

        /// <summary>
        /// Only stores the options. No connection is opened until a method runs.
        /// </summary>
        public EmployeeDetailsDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        //Employee Master
        public async Task<long> CreateEmployeeDetails(int orgId, EmployeeDetails employeeDetailsObject)
        {
            // Stays 0 if the procedure call throws or its scalar cannot be converted, so a 0
            // return covers both a failed call and a procedure that yields nothing usable.
            long Result = 0;
            try
            {
                // Every value goes to GetSqlParam as text with an explicit SqlDbType. Ints go
                // through ToString, bools become "True" or "False", and both dates are formatted
                // as yyyy-MM-dd, which drops any time of day. NVarChar fields such as MiddleName
                // and TemporaryCode pass through as they are, null included. The orgId comes from
                // the argument, not from the object.
                var result = await clConnObj.ExecuteSQLScalarAsync(_CreateEmployeeDetail, System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())
                    , clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, employeeDetailsObject.Code)
                    , clConnObj.GetSqlParam("@rFirstName", System.Data.SqlDbType.NVarChar, employeeDetailsObject.FirstName)
                    , clConnObj.GetSqlParam("@rMiddleName", System.Data.SqlDbType.NVarChar, employeeDetailsObject.MiddleName)
                    , clConnObj.GetSqlParam("@rLastName", System.Data.SqlDbType.NVarChar, employeeDetailsObject.LastName)
                    , clConnObj.GetSqlParam("@rEmployeeTypeId", System.Data.SqlDbType.Int, employeeDetailsObject.EmployeeTypeId.ToString())
                    , clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, employeeDetailsObject.DepartmentId.ToString())
                    , clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, employeeDetailsObject.EmployeeLocationId.ToString())
                    , clConnObj.GetSqlParam("@rDateOfBirth", System.Data.SqlDbType.Date, employeeDetailsObject.DateOfBirth.ToString("yyyy-MM-dd"))
                    , clConnObj.GetSqlParam("@rDateOfJoining", System.Data.SqlDbType.Date, employeeDetailsObject.DateOfJoining.ToString("yyyy-MM-dd"))
                    , clConnObj.GetSqlParam("@rGenderId", System.Data.SqlDbType.Int, employeeDetailsObject.GenderId.ToString())
                    , clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, employeeDetailsObject.StatusId.ToString())
                    , clConnObj.GetSqlParam("@rWorkLocationId", System.Data.SqlDbType.Int, employeeDetailsObject.WorkLocationId.ToString())
                    , clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, employeeDetailsObject.IsObsolete.ToString())
                    , clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, employeeDetailsObject.CreatedUserId.ToString())
                    , clConnObj.GetSqlParam("@rIsBirthDateUnknown", System.Data.SqlDbType.Bit, employeeDetailsObject.IsBirthDateUnknown.ToString())
                    , clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, employeeDetailsObject.StoreLocationId.ToString())
                    , clConnObj.GetSqlParam("@rProcessTypeId", System.Data.SqlDbType.Int, employeeDetailsObject.ProcessTypeId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeDesignationId", System.Data.SqlDbType.Int, employeeDetailsObject.EmployeeDesignationId.ToString())
                    , clConnObj.GetSqlParam("@rTemporaryCode", System.Data.SqlDbType.NVarChar, employeeDetailsObject.TemporaryCode)
                    , clConnObj.GetSqlParam("@rReferenceCode", System.Data.SqlDbType.NVarChar, employeeDetailsObject.ReferenceCode)
                    , clConnObj.GetSqlParam("@rEmployeePrefix", System.Data.SqlDbType.NVarChar, employeeDetailsObject.EmployeePrefix)
                    , clConnObj.GetSqlParam("@rIsTemporary", System.Data.SqlDbType.Bit, employeeDetailsObject.IsTemporaryRegistration.ToString())
                    , clConnObj.GetSqlParam("@rTargetGroupId", System.Data.SqlDbType.Int, employeeDetailsObject.TargetGroupId.ToString())
                    , clConnObj.GetSqlParam("@rDesignatedPositionId", System.Data.SqlDbType.Int, employeeDetailsObject.DesignatedPositionId.ToString())
                    );
                // Convert.ToInt64 turns the scalar into the returned long. A null scalar gives 0.
                // Text that is not a whole number throws FormatException, and the catch below logs
                // it and returns the 0 set above.
                Result = Convert.ToInt64(result);

            }
            catch (Exception ex)
            {
                // The exception's message is used as the log template, and nothing is rethrown, so
                // the caller only ever sees the returned value.
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        /// <summary>
        /// Fetches a single master record, keyed by any combination of id, code and location that
        /// the procedure matches on. LocationId defaults to 0 when the caller omits it.
        /// </summary>
        public async Task<EmployeeDetails> GetEmployeeDetails(int orgId, long EmployeeId, string Code, int LocationId = 0)
        {
            // Returned unchanged if the call throws, so a failure gives the caller an empty
            // EmployeeDetails rather than null.
            EmployeeDetails EmployeeDataList = new EmployeeDetails();
            try
            {
                // FirstOrDefault replaces the pre-built object. A successful call with no matching
                // row therefore returns null, while a thrown error returns the empty object from
                // above. Rows after the first are ignored.
                EmployeeDataList = (await clConnObj.ExecuteSQLAsync<EmployeeDetails>(_GetEmployeeDetail, System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())
                    , clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, EmployeeId.ToString())
                    , clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, Code)
                    , clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.NVarChar, LocationId.ToString()))).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeDataList;
        }
        public async Task<int> CheckLicencedEmployeeLimit(int OrgId)
        {
            // Whatever integer pEmployeeMasterLimitCheck returns is passed back as is. 0 is also
            // what a failure returns.
            int ReturnCode = 0;
            try
            {
                // Convert.ToInt32 on the scalar: a null result becomes 0, and a value outside the
                // int range throws OverflowException, which the catch turns into 0.
                ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sCommon].[pEmployeeMasterLimitCheck]", System.Data.CommandType.StoredProcedure
                   ,clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString()))
                   );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }
        /// <summary>
        /// Unlike the other writers, this one is synchronous. It blocks the calling thread for the
        /// connection open and the command round trip.
        /// </summary>
        public long UpdateEmployeeDetails(EmployeeDetails employeeDetailsObject)
        {
            long Result = 0;
            try
            {
                // The nested using blocks dispose the command and then the connection on every
                // exit, including when an exception jumps to the catch.
                using (SqlConnection con = new SqlConnection(strConnectionString.Value.DefaultConnection))
                {

                    using (SqlCommand cmd = new SqlCommand(_UpdateEmployeeDetail, con))
                    {
                        // Without StoredProcedure, the procedure name would run as a text batch
                        // and these parameters would not be bound to its arguments.
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        // AddWithValue infers the SQL type from the CLR value. These ToString
                        // calls therefore send NVarChar text and leave conversion to int, bit or
                        // date to the server; bools arrive as "True" or "False".
                        cmd.Parameters.AddWithValue("@rId", employeeDetailsObject.EmployeeId.ToString());
                        cmd.Parameters.AddWithValue("@rCode", employeeDetailsObject.Code);
                        cmd.Parameters.AddWithValue("@rFirstName", employeeDetailsObject.FirstName);
                        cmd.Parameters.AddWithValue("@rMiddleName", employeeDetailsObject.MiddleName);
                        cmd.Parameters.AddWithValue("@rLastName", employeeDetailsObject.LastName);
                        // EmployeeTypeId and DepartmentId are passed without ToString, so their
                        // parameter type comes from the properties' own CLR types instead of
                        // NVarChar.
                        cmd.Parameters.AddWithValue("@rEmployeeTypeId", employeeDetailsObject.EmployeeTypeId);
                        cmd.Parameters.AddWithValue("@rDepartmentId", employeeDetailsObject.DepartmentId);
                        cmd.Parameters.AddWithValue("@rLocationId", employeeDetailsObject.EmployeeLocationId.ToString());
                        // Dates are sent as yyyy-MM-dd text with a literal hyphen, so only the
                        // calendar date of DateOfBirth and DateOfJoining reaches the server.
                        cmd.Parameters.AddWithValue("@rDateOfBirth", employeeDetailsObject.DateOfBirth.ToString("yyyy-MM-dd"));
                        cmd.Parameters.AddWithValue("@rDateOfJoining", employeeDetailsObject.DateOfJoining.ToString("yyyy-MM-dd"));
                        cmd.Parameters.AddWithValue("@rGenderId", employeeDetailsObject.GenderId.ToString());
                        cmd.Parameters.AddWithValue("@rStatusId", employeeDetailsObject.StatusId.ToString());
                        cmd.Parameters.AddWithValue("@rWorkLocationId", employeeDetailsObject.WorkLocationId.ToString());
                        cmd.Parameters.AddWithValue("@rIsObsolete", employeeDetailsObject.IsObsolete.ToString());
                        cmd.Parameters.AddWithValue("@rUpdatedUserID", employeeDetailsObject.UpdatedUserId.ToString());
                        cmd.Parameters.AddWithValue("@rIsBirthDateUnknown", employeeDetailsObject.IsBirthDateUnknown.ToString());
                        cmd.Parameters.AddWithValue("@rProcessTypeId", employeeDetailsObject.ProcessTypeId.ToString());
                        // The Value is null rather than DBNull.Value. SqlClient treats a null
                        // Value as a request to use the procedure's default for that argument, so
                        // this update sends no photo bytes.
                        cmd.Parameters.Add("@rEmployeePhoto", System.Data.SqlDbType.Binary).Value = null;
                        cmd.Parameters.AddWithValue("@rEmployeeDesignationId", employeeDetailsObject.EmployeeDesignationId.ToString());
                        // A null string given to AddWithValue would likewise leave the argument to
                        // its default. TemporaryCode, ReferenceCode and EmployeePrefix are
                        // therefore mapped to an empty string, so that an explicit value is always
                        // sent.
                        cmd.Parameters.AddWithValue("@rTemporaryCode", employeeDetailsObject.TemporaryCode == null ? "" : employeeDetailsObject.TemporaryCode);
                        cmd.Parameters.AddWithValue("@rIsTemporary", employeeDetailsObject.IsTemporaryRegistration.ToString());
                        cmd.Parameters.AddWithValue("@rOrgId", employeeDetailsObject.OrgId.ToString());
                        cmd.Parameters.AddWithValue("@rTargetGroupId", employeeDetailsObject.TargetGroupId.ToString());
                        cmd.Parameters.AddWithValue("@rDesignatedPositionId", employeeDetailsObject.DesignatedPositionId.ToString());
                        cmd.Parameters.AddWithValue("@rReferenceCode", employeeDetailsObject.ReferenceCode == null ? "" : employeeDetailsObject.ReferenceCode);
                        cmd.Parameters.AddWithValue("@rEmployeePrefix", employeeDetailsObject.EmployeePrefix == null ? "" : employeeDetailsObject.EmployeePrefix);
                        // The connection opens only after every parameter is built. A
                        // NullReferenceException from reading the object therefore happens before
                        // any round trip.
                        con.Open();
                        // ExecuteScalar returns the first column of the first row. No row gives
                        // null, which Convert.ToInt64 turns into 0; a DBNull in that cell throws
                        // InvalidCastException, which the catch also turns into 0.
                        Result = Convert.ToInt64(cmd.ExecuteScalar());
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        //Employee Communication
        public async Task<long> CreateEmployeeCommunicationDetails(int orgId, long EmployeeId, EmployeeCommunication employeeCommunicationDetailsObject)
        {
            long Result = 0;
            try
            {
                // The communication row refers to addresses only through PresentAddressId,
                // PermanentAddressId and EmergencyAddressId, so the address rows themselves are
                // written elsewhere, not by this call. @rId comes from the object, while the
                // employee id and orgId come from the arguments.
                var result = await clConnObj.ExecuteSQLScalarAsync(_CreateEmployeeCommunicationDetail, System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, employeeCommunicationDetailsObject.EmployeeCommunicationId.ToString())
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, EmployeeId.ToString())
                    , clConnObj.GetSqlParam("@rPresentAddressId", System.Data.SqlDbType.BigInt, employeeCommunicationDetailsObject.PresentAddressId.ToString())
                    , clConnObj.GetSqlParam("@rPermanentAddressId", System.Data.SqlDbType.BigInt, employeeCommunicationDetailsObject.PermanentAddressId.ToString())
                    , clConnObj.GetSqlParam("@rEmergencyAddressId", System.Data.SqlDbType.BigInt, employeeCommunicationDetailsObject.EmergencyAddressId.ToString())
                    , clConnObj.GetSqlParam("@rPhoneNoCompany", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.CompanyPhoneNo)
                    , clConnObj.GetSqlParam("@rExtensionNo", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.ExtensionNumber)
                    , clConnObj.GetSqlParam("@rCompanyEmail", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.CompanyEmail)
                    , clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, employeeCommunicationDetailsObject.UpdatedUserId.ToString())
                     , clConnObj.GetSqlParam("@rPersonalEmail", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.PersonalEmail)
                     , clConnObj.GetSqlParam("@rMobilNumber", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.MobileNumber)
                    );
                Result = Convert.ToInt64(result);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        public async Task<List<EmployeeCommunication>> GetEmployeeCommunicationDetails(int orgId, long EmployeeId)
        {
            // An empty list is returned both when the employee has no communication rows and when
            // the call fails.
            List<EmployeeCommunication> EmployeeCommunicationDataList = new List<EmployeeCommunication>();
            try
            {
                // ToList materialises the mapped rows before the method returns, so nothing is
                // read lazily after the call completes.
                EmployeeCommunicationDataList = (await clConnObj.ExecuteSQLAsync<EmployeeCommunication>(_GetEmployeeCommunicationDetail, System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, EmployeeId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeCommunicationDataList;
        }
        public async Task<string> GetEmployeeCodeOld(int orgId, long EmployeeId)
        {
            // Starts as an empty string and is returned unchanged when the call throws.
            string codeOld = "";
            try
            {
                // The scalar from pEmployeeCodeOldGet is assigned straight to the string, with no
                // numeric conversion.
                codeOld = await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pEmployeeCodeOldGet]", System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, EmployeeId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return codeOld;
        }
        public async Task<DataSet> GetEmployeeAllDocuments(long EmployeeId, int OrgId, int TypeId)
        {
            string sql = string.Empty;
            // The procedure name carries no schema prefix. SQL Server resolves it through the
            // login's default schema, unlike the sHrm- and sCommon-qualified names elsewhere in
            // this class.
            sql = "getEmployeeAllDocumentDetail";
            DataSet ds = new DataSet();
            try
            {
                // TypeId, OrgId and EmployeeId are sent as @Type, @rOrgId and @EmployeeId. The
                // DataSet holds one table per result set the procedure returns, and it stays empty
                // on failure.
                ds = await clConnObj.getDataSetAsync(sql, System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@Type", System.Data.SqlDbType.Int, TypeId.ToString()), clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@EmployeeId", System.Data.SqlDbType.BigInt, EmployeeId.ToString()));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        public async Task<List<EmployeeCommunication>> GetEmployeeCommunicationDetailsNew(int orgId, long EmployeeId)
        {
            List<EmployeeCommunication> EmployeeCommunicationDataList = new List<EmployeeCommunication>();
            try
            {
                // Reads from the plural-named pEmployeeCommunicationsGet rather than the constant
                // used by GetEmployeeCommunicationDetails. The parameters and the fallback are the
                // same.
                EmployeeCommunicationDataList = (await clConnObj.ExecuteSQLAsync<EmployeeCommunication>("[sHrm].[pEmployeeCommunicationsGet]", System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, EmployeeId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeCommunicationDataList;
        }

        /// <summary>
        /// Edits a fixed subset of fields across four tables in one round trip. It changes
        /// FirstName, MiddleName and TargetGroupId on the master row, UIDNumber, GenderId, date of
        /// birth and the unknown-birth flag on the personal row, ContractorId and ProcessTypeId on
        /// the job row, and PresentStreetOne on the communication row.
        /// </summary>
        public async Task<long> UpdateEmployeeDetailsQuery(EmployeeDetails employeeDetailsObject)
        {
            // Each UPDATE keys on @rId: the master table matches it against Id, and the three
            // child tables against EmployeeId. The closing SELECT @rId makes the scalar the
            // employee id itself. For example, an id of 42 comes back as 42 even when an UPDATE
            // matched no rows.
            string Query = " Update sHrm.tEmployeeMaster set FirstName = @FirstName" +
            ", MiddleName = @rMiddleName" +
            ",TargetGroupId = @rTargetGroupId" +
            " where Id = @rId " +
            " Update [sHrm].[tEmployeePersonalDetail] set UIDNumber = @rUIDNumber" +
            ", GenderId = @rGenderId" +
            ",DateofBirth =@rDateofBirth" +
            ", IsBirthDateUnknown = @rIsBirthDateUnknown " +
            " where EmployeeId = @rId " +
            " Update [sHrm].[tEmployeeJobDetail] set ContractorId = @rContractorId" +
            ", ProcessTypeId = @rProcessTypeId " +
            " where EmployeeId = @rId" +
            " update [sHrm].[tEmployeeCommunications] set PresentStreetOne = @rPresentStreetOne " +
            "where EmployeeId = @rId" +
            " select @rId ";
            // The parameters are built before the batch runs. An empty EmployeePersonalDetailList,
            // or a null EmployeeJobDetailsData or EmployeeCommunicationData, therefore throws
            // while reading them, no table is touched, and this 0 is returned.
            long EmployeeId = 0;
            try
            {
                // CommandType.Text runs the concatenated batch. The pieces are joined so that each
                // keyword stays separated from the previous token by a space or a comma. Every
                // parameter here is NVarChar apart from @rId, so the server converts the values
                // for the date, bit and int columns.
                var result = await clConnObj.ExecuteSQLScalarAsync(Query, System.Data.CommandType.Text,
                    clConnObj.GetSqlParam("@FirstName", System.Data.SqlDbType.NVarChar, employeeDetailsObject.FirstName),
                    clConnObj.GetSqlParam("@rMiddleName", System.Data.SqlDbType.NVarChar, employeeDetailsObject.MiddleName),
                    clConnObj.GetSqlParam("@rDateofBirth", System.Data.SqlDbType.NVarChar, employeeDetailsObject.DateOfBirth.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rIsBirthDateUnknown", System.Data.SqlDbType.NVarChar, employeeDetailsObject.IsBirthDateUnknown.ToString()),
                     clConnObj.GetSqlParam("@rTargetGroupId", System.Data.SqlDbType.NVarChar, employeeDetailsObject.TargetGroupId.ToString()),
                    clConnObj.GetSqlParam("@rUIDNumber", System.Data.SqlDbType.NVarChar, employeeDetailsObject.EmployeePersonalDetailList[0].UIDNumber),
                    clConnObj.GetSqlParam("@rGenderId", System.Data.SqlDbType.NVarChar, employeeDetailsObject.EmployeePersonalDetailList[0].GenderId.ToString()),
                    clConnObj.GetSqlParam("@rContractorId", System.Data.SqlDbType.NVarChar, employeeDetailsObject.EmployeeJobDetailsData.ContractorId.ToString()),
                     clConnObj.GetSqlParam("@rProcessTypeId", System.Data.SqlDbType.NVarChar, employeeDetailsObject.EmployeeJobDetailsData.ProcessTypeId.ToString()),
                      clConnObj.GetSqlParam("@rPresentStreetOne", System.Data.SqlDbType.NVarChar, employeeDetailsObject.EmployeeCommunicationData.PresentStreetOne),
                     clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, employeeDetailsObject.EmployeeId.ToString())
                    );
                // Converts the echoed @rId back to a long.
                EmployeeId = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeId;
        }
        //Employee Personal Details
        public async Task<long> CreateEmployeePersonalDetails(int orgId, long EmployeeId, EmployeePersonalDetail employeePersonalDetailsObject)
        {
            long Result = 0;
            try
            {
                // Dates are always formatted here, so a DateTime left at its default is sent as
                // DateTime.MinValue's date, which the SQL date type can hold. GenderId,
                // MaritalStatusId and BloodGroupId are declared SmallInt, so their values must fit
                // in -32768 to 32767 when the server converts them. The creating user id is taken
                // from UpdatedUserId.
                var result = await clConnObj.ExecuteSQLScalarAsync(_CreateEmployeePersonalDetail, System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, EmployeeId.ToString())
                    , clConnObj.GetSqlParam("@rUIDNumber", System.Data.SqlDbType.NVarChar, employeePersonalDetailsObject.UIDNumber)
                    , clConnObj.GetSqlParam("@rDateOfBirth", System.Data.SqlDbType.Date, employeePersonalDetailsObject.DateOfBirth.ToString("yyyy-MM-dd"))
                    , clConnObj.GetSqlParam("@rGenderId", System.Data.SqlDbType.SmallInt, employeePersonalDetailsObject.GenderId.ToString())
                    , clConnObj.GetSqlParam("@rReligionId", System.Data.SqlDbType.Int, employeePersonalDetailsObject.ReligionId.ToString())
                    , clConnObj.GetSqlParam("@rMaritalStatusId", System.Data.SqlDbType.SmallInt, employeePersonalDetailsObject.MaritalStatusId.ToString())
                    , clConnObj.GetSqlParam("@rIdentificationMark1", System.Data.SqlDbType.NVarChar, employeePersonalDetailsObject.IdentificationMark1)
                    , clConnObj.GetSqlParam("@rIdentificationMark2", System.Data.SqlDbType.NVarChar, employeePersonalDetailsObject.IdentificationMark2)
                    , clConnObj.GetSqlParam("@rBloodGroupId", System.Data.SqlDbType.SmallInt, employeePersonalDetailsObject.BloodGroupId.ToString())
                    , clConnObj.GetSqlParam("@rHigestQualificationId", System.Data.SqlDbType.Int, employeePersonalDetailsObject.HigestQualificationId.ToString())
                    , clConnObj.GetSqlParam("@rFamilyDoctorName", System.Data.SqlDbType.NVarChar, employeePersonalDetailsObject.FamilyDoctorName)
                   , clConnObj.GetSqlParam("@rFamilyDoctorContactNo", System.Data.SqlDbType.NVarChar, employeePersonalDetailsObject.FamilyDoctorContactNo)
                    , clConnObj.GetSqlParam("@rFamilyDoctorAddress1", System.Data.SqlDbType.NVarChar, employeePersonalDetailsObject.FamilyDoctorAddress1)
                    , clConnObj.GetSqlParam("@rFamilyDoctorAddress2", System.Data.SqlDbType.NVarChar, employeePersonalDetailsObject.FamilyDoctorAddress2)
                    , clConnObj.GetSqlParam("@rFamilyDoctorAddress3", System.Data.SqlDbType.NVarChar, employeePersonalDetailsObject.FamilyDoctorAddress3)
                    , clConnObj.GetSqlParam("@rIsDisability", System.Data.SqlDbType.Bit, employeePersonalDetailsObject.IsDisability.ToString())
                    , clConnObj.GetSqlParam("@rDisabilityRemark", System.Data.SqlDbType.NVarChar, employeePersonalDetailsObject.DisabilityRemark)
                    , clConnObj.GetSqlParam("@rIsDisabilityCertified", System.Data.SqlDbType.Bit, employeePersonalDetailsObject.IsDisability.ToString())
                    , clConnObj.GetSqlParam("@rDisabilityCertifiedRemark", System.Data.SqlDbType.NVarChar, employeePersonalDetailsObject.DisabilityCertifiedRemark)
                    , clConnObj.GetSqlParam("@rIsFireTraining", System.Data.SqlDbType.Bit, employeePersonalDetailsObject.IsFireTraining.ToString())
                    , clConnObj.GetSqlParam("@rIsFirstaidTraining", System.Data.SqlDbType.Bit, employeePersonalDetailsObject.IsFirstAidTraining.ToString())
                    , clConnObj.GetSqlParam("@rIsBirthDateUnknown", System.Data.SqlDbType.Bit, employeePersonalDetailsObject.IsBirthDateUnknown.ToString())
                    , clConnObj.GetSqlParam("@rFirstaidTrainingDate", System.Data.SqlDbType.Date, employeePersonalDetailsObject.FirstAidDate.ToString("yyyy-MM-dd"))
                    , clConnObj.GetSqlParam("@rRandomFirstaidTrainingDate", System.Data.SqlDbType.Date, employeePersonalDetailsObject.RandomFirstAidTrainingDate.ToString("yyyy-MM-dd"))
                    , clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, employeePersonalDetailsObject.UpdatedUserId.ToString())
                    , clConnObj.GetSqlParam("@rFireTrainingDate", System.Data.SqlDbType.Date, employeePersonalDetailsObject.FireTrainingDate.ToString("yyyy-MM-dd"))
                    , clConnObj.GetSqlParam("@rNationalityId", System.Data.SqlDbType.Int, employeePersonalDetailsObject.NationalityId.ToString())

                    );
                Result = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        public async Task<List<EmployeePersonalDetail>> GetEmployeePersonalDetails(int orgId, long EmployeeId)
        {
            // Holds the rows as a list even though an employee normally has one personal row. It
            // is empty on failure.
            List<EmployeePersonalDetail> EmployeePersonalDataList = new List<EmployeePersonalDetail>();
            try
            {
                EmployeePersonalDataList = (await clConnObj.ExecuteSQLAsync<EmployeePersonalDetail>(_GetEmployeePersonalDetail, System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, EmployeeId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeePersonalDataList;
        }

        /// <summary>
        /// Returns every EmployeeId and UIDNumber pair of one organisation. CheckIfUIDExists uses
        /// it to look for duplicates in memory.
        /// </summary>
        public async Task<List<EmployeePersonalDetail>> GetAllUIDNumbers(int orgId)
        {
            List<EmployeePersonalDetail> EmployeePersonalDataList = new List<EmployeePersonalDetail>();
            try
            {
                // ISNULL turns a missing UID into an empty string, so every mapped UIDNumber is
                // non-null and string equality works without null handling. The query filters only
                // by OrgId, with no check on obsolete or inactive rows.
                var Query = "select EmployeeId,ISNULL(UIDNumber,'') as UIDNumber from sHrm.tEmployeePersonalDetail where OrgId=@rOrgId";
                EmployeePersonalDataList = (await clConnObj.ExecuteSQLAsync<EmployeePersonalDetail>(Query, System.Data.CommandType.Text
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())
                    )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeePersonalDataList;
        }

        /// <summary>
        /// Targets both the personal-detail row id and the EmployeeId and takes no orgId. Compared
        /// with the create, it also sends ColorVisionId, FirstAidDueDate and IsHistoryForward.
        /// </summary>
        public async Task<long> UpdateEmployeePersonalDetails(EmployeePersonalDetail employeePersonalDetailsObject)
        {
            long Result = 0;
            try
            {
                // The first-aid training date uses the format yyyy/MM/dd, where .NET replaces the
                // slash with the current culture's date separator, so that text depends on the
                // culture. The other dates use a literal hyphen. UpdatedUserId is sent as
                // @rUpdatedUserID.
                var result = await clConnObj.ExecuteSQLScalarAsync(_UpdateEmployeePersonalDetail, System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, employeePersonalDetailsObject.EmployeePersonalDetailId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, employeePersonalDetailsObject.EmployeeId.ToString())
                    , clConnObj.GetSqlParam("@rUIDNumber", System.Data.SqlDbType.NVarChar, employeePersonalDetailsObject.UIDNumber)
                    , clConnObj.GetSqlParam("@rDateOfBirth", System.Data.SqlDbType.Date, employeePersonalDetailsObject.DateOfBirth.ToString("yyyy-MM-dd"))
                    , clConnObj.GetSqlParam("@rGenderId", System.Data.SqlDbType.SmallInt, employeePersonalDetailsObject.GenderId.ToString())
                    , clConnObj.GetSqlParam("@rReligionId", System.Data.SqlDbType.Int, employeePersonalDetailsObject.ReligionId.ToString())
                    , clConnObj.GetSqlParam("@rMaritalStatusId", System.Data.SqlDbType.SmallInt, employeePersonalDetailsObject.MaritalStatusId.ToString())
                    , clConnObj.GetSqlParam("@rIdentificationMark1", System.Data.SqlDbType.NVarChar, employeePersonalDetailsObject.IdentificationMark1)
                    , clConnObj.GetSqlParam("@rIdentificationMark2", System.Data.SqlDbType.NVarChar, employeePersonalDetailsObject.IdentificationMark2)
                    , clConnObj.GetSqlParam("@rBloodGroupId", System.Data.SqlDbType.SmallInt, employeePersonalDetailsObject.BloodGroupId.ToString())
                    , clConnObj.GetSqlParam("@rHigestQualificationId", System.Data.SqlDbType.Int, employeePersonalDetailsObject.HigestQualificationId.ToString())
                    , clConnObj.GetSqlParam("@rFamilyDoctorName", System.Data.SqlDbType.NVarChar, employeePersonalDetailsObject.FamilyDoctorName)
                   , clConnObj.GetSqlParam("@rFamilyDoctorContactNo", System.Data.SqlDbType.NVarChar, employeePersonalDetailsObject.FamilyDoctorContactNo)
                    , clConnObj.GetSqlParam("@rFamilyDoctorAddress1", System.Data.SqlDbType.NVarChar, employeePersonalDetailsObject.FamilyDoctorAddress1)
                    , clConnObj.GetSqlParam("@rFamilyDoctorAddress2", System.Data.SqlDbType.NVarChar, employeePersonalDetailsObject.FamilyDoctorAddress2)
                    , clConnObj.GetSqlParam("@rFamilyDoctorAddress3", System.Data.SqlDbType.NVarChar, employeePersonalDetailsObject.FamilyDoctorAddress3)
                    , clConnObj.GetSqlParam("@rIsDisability", System.Data.SqlDbType.Bit, employeePersonalDetailsObject.IsDisability.ToString())
                    , clConnObj.GetSqlParam("@rDisabilityRemark", System.Data.SqlDbType.NVarChar, employeePersonalDetailsObject.DisabilityRemark)
                    , clConnObj.GetSqlParam("@rIsDisabilityCertified", System.Data.SqlDbType.Bit, employeePersonalDetailsObject.IsDisability.ToString())
                    , clConnObj.GetSqlParam("@rDisabilityCertifiedRemark", System.Data.SqlDbType.NVarChar, employeePersonalDetailsObject.DisabilityCertifiedRemark)
                    , clConnObj.GetSqlParam("@rIsFireTraining", System.Data.SqlDbType.Bit, employeePersonalDetailsObject.IsFireTraining.ToString())
                    , clConnObj.GetSqlParam("@rIsFirstaidTraining", System.Data.SqlDbType.Bit, employeePersonalDetailsObject.IsFirstAidTraining.ToString())
                    , clConnObj.GetSqlParam("@rUpdatedUserID", System.Data.SqlDbType.BigInt, employeePersonalDetailsObject.UpdatedUserId.ToString())
                    , clConnObj.GetSqlParam("@rIsBirthDateUnknown", System.Data.SqlDbType.Bit, employeePersonalDetailsObject.IsBirthDateUnknown.ToString())
                    , clConnObj.GetSqlParam("@rFirstaidTrainingDate", System.Data.SqlDbType.Date, employeePersonalDetailsObject.FirstAidDate.ToString("yyyy/MM/dd"))
                    , clConnObj.GetSqlParam("@rRandomFirstaidTrainingDate", System.Data.SqlDbType.Date, employeePersonalDetailsObject.RandomFirstAidTrainingDate.ToString("yyyy-MM-dd"))
                    , clConnObj.GetSqlParam("@rColorVisionId", System.Data.SqlDbType.Int, employeePersonalDetailsObject.ColorVisionId.ToString())
                    , clConnObj.GetSqlParam("@rFirstaidTrainingDueDate", System.Data.SqlDbType.Date, employeePersonalDetailsObject.FirstAidDueDate.ToString("yyyy-MM-dd"))
                    , clConnObj.GetSqlParam("@rIsHistoryForward", System.Data.SqlDbType.Bit, employeePersonalDetailsObject.IsHistoryForward.ToString())
                    , clConnObj.GetSqlParam("@rFireTrainingDate", System.Data.SqlDbType.Date, employeePersonalDetailsObject.FireTrainingDate.ToString("yyyy-MM-dd"))
                    , clConnObj.GetSqlParam("@rNationalityId", System.Data.SqlDbType.Int, employeePersonalDetailsObject.NationalityId.ToString())
                    );
                Result = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        //Employee Address Details
        public async Task<long> CreateEmployeeAddressDetails(int orgId, EmployeeAddress employeeAddressDetailsObject)
        {
            // Creates or writes one address row. The scalar returned by the procedure is converted
            // into the long result.
            long Result = 0;
            try
            {
                // @rId carries the address object's own Id, and orgId comes from the argument.
                // Country, State and City are sent as NVarChar text, not as ids.
                var result = await clConnObj.ExecuteSQLScalarAsync(_CreateEmployeeAddressDetail, System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, employeeAddressDetailsObject.Id.ToString())
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())
                    , clConnObj.GetSqlParam("@rStreetOne", System.Data.SqlDbType.NVarChar, employeeAddressDetailsObject.StreetOne)
                    , clConnObj.GetSqlParam("@rStreetTwo", System.Data.SqlDbType.NVarChar, employeeAddressDetailsObject.StreetTwo)
                    , clConnObj.GetSqlParam("@rStreetThree", System.Data.SqlDbType.NVarChar, employeeAddressDetailsObject.StreetThree)
                    , clConnObj.GetSqlParam("@rCountry", System.Data.SqlDbType.NVarChar, employeeAddressDetailsObject.Country)
                    , clConnObj.GetSqlParam("@rState", System.Data.SqlDbType.NVarChar, employeeAddressDetailsObject.State)
                    , clConnObj.GetSqlParam("@rCity", System.Data.SqlDbType.NVarChar, employeeAddressDetailsObject.City)
                    , clConnObj.GetSqlParam("@rZipCode", System.Data.SqlDbType.NVarChar, employeeAddressDetailsObject.ZipCode)
                    , clConnObj.GetSqlParam("@rContactNo", System.Data.SqlDbType.NVarChar, employeeAddressDetailsObject.ContactNo)
                    );
                Result = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        public async Task<EmployeeAddress> GetEmployeeAddressDetails(int orgId, long AddressId)
        {
            // Returned if the call throws. If the call succeeds with no matching row,
            // FirstOrDefault yields the type's default instead.
            EmployeeAddress EmployeeAddressDataList = new EmployeeAddress();
            try
            {
                // The row is looked up by the address's own id and the orgId, not by employee.
                EmployeeAddressDataList = (await clConnObj.ExecuteSQLAsync<EmployeeAddress>(_GetEmployeeAddressDetail, System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())
                    , clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, AddressId.ToString()))).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeAddressDataList;
        }

        /// <summary>
        /// Stores photo or signature bytes for each item in turn, opening a fresh connection per
        /// item. The long returned is the scalar of the last item processed, or 0 for an empty
        /// list.
        /// </summary>
        public long AddBulkPhoto(List<EmployeeDetails> EmployeeListData)
        {
            long Result = 0;
            string Procedure = "sHrm.pEmployeeBulkImagesAdd";
            try
            {
                // The items share no transaction. If one item throws, the rows before it stay
                // written, later items are skipped, and the method returns the scalar of the last
                // item that succeeded.
                foreach (EmployeeDetails item in EmployeeListData)
                {
                    using (SqlConnection con = new SqlConnection(strConnectionString.Value.DefaultConnection))
                    {
                        using (SqlCommand cmd = new SqlCommand(Procedure, con))
                        {
                            cmd.CommandType = System.Data.CommandType.StoredProcedure;
                            cmd.Parameters.AddWithValue("@rCode", item.Code);
                            cmd.Parameters.AddWithValue("@rOrgId", item.OrgId.ToString());
                            cmd.Parameters.AddWithValue("@rPhotoType", item.PhotoType);
                            // PhotoType decides which image argument receives bytes, and the other
                            // receives a null Value so that the procedure's default applies. The
                            // comparison is ordinal and case-sensitive. A PhotoType matching
                            // neither literal adds no image parameter at all.
                            if (item.PhotoType == "TempEmployeePhotos")
                            {
                                // A size of -1 declares the binary parameter with maximum length.
                                cmd.Parameters.Add("@rEmployeeSign", System.Data.SqlDbType.Binary, -1).Value = null;
                                // No size is given, so SqlClient sizes the parameter from the byte
                                // array it receives.
                                cmd.Parameters.Add("@rEmployeePhoto", System.Data.SqlDbType.Binary).Value = item.EmployeePhoto;
                            }
                            else if (item.PhotoType == "TempEmployeeSign")
                            {
                                cmd.Parameters.Add("@rEmployeePhoto", System.Data.SqlDbType.Binary, -1).Value = null;
                                cmd.Parameters.Add("@rEmployeeSign", System.Data.SqlDbType.Binary).Value = item.EmployeeSign;
                            }
                            con.Open();
                            // Overwritten on every pass, so only the last item's scalar survives
                            // the loop.
                            Result = Convert.ToInt64(cmd.ExecuteScalar());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        /// <summary>
        /// Returns the stored image rows for one employee, mapped onto EmployeeDetails. The list is
        /// empty if nothing is found or the call fails.
        /// </summary>
        public async Task<List<EmployeeDetails>> GetEmployeeImages(long EmployeeId)
        {
            List<EmployeeDetails> EmployeeList = new List<EmployeeDetails>();
            string Procedure = "sHrm.pEmployeeImagesGet";
            try
            {
                EmployeeList = (await clConnObj.ExecuteSQLAsync<EmployeeDetails>(Procedure, System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.Int, EmployeeId.ToString())))
                    .ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeList;
        }

        //Employee Job Detail
        public async Task<long> CreateEmployeeJobDetails(int orgId, long EmployeeId, EmployeeJobDetails employeeJobDetailsData)
        {
            long ReturnValue = 0;
            try
            {
                // The employee id and orgId come from the arguments, not from
                // employeeJobDetailsData. A DateOfJoining still at DateTime.MinValue counts as
                // unset and is sent as DBNull.Value.ToString(), which is an empty string; any
                // other date is sent as yyyy-MM-dd HH:mm:ss. EPFNumber and ESINumber are read
                // through ToString, so a null in either throws and the method returns 0.
                var result = await clConnObj.ExecuteSQLScalarAsync(_CreateEmployeeJobDetails, System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, EmployeeId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeJobTitleId", System.Data.SqlDbType.Int, employeeJobDetailsData.EmployeeJobTitleId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeDesignationId", System.Data.SqlDbType.Int, employeeJobDetailsData.EmployeeDesignationId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeLocationId", System.Data.SqlDbType.Int, employeeJobDetailsData.EmployeeLocationId.ToString())
                    , clConnObj.GetSqlParam("@rOrganizationDepartmentId", System.Data.SqlDbType.Int, employeeJobDetailsData.OrganizationDepartmentId.ToString())
                    , employeeJobDetailsData.DateOfJoining == DateTime.MinValue ? clConnObj.GetSqlParam("@rDateOfJoining", System.Data.SqlDbType.DateTime, DBNull.Value.ToString()) : clConnObj.GetSqlParam("@rDateOfJoining", System.Data.SqlDbType.DateTime, employeeJobDetailsData.DateOfJoining.ToString("yyyy-MM-dd HH:mm:ss"))
                    , clConnObj.GetSqlParam("@rEPFNumber", System.Data.SqlDbType.NVarChar, employeeJobDetailsData.EPFNumber.ToString())
                    , clConnObj.GetSqlParam("@rESINumber", System.Data.SqlDbType.NVarChar, employeeJobDetailsData.ESINumber.ToString())
                    , clConnObj.GetSqlParam("@rMedicalCoverageId", System.Data.SqlDbType.Int, employeeJobDetailsData.MedicalCoverageId.ToString())
                    , clConnObj.GetSqlParam("@rIsSkilled", System.Data.SqlDbType.Bit, employeeJobDetailsData.IsSkilled.ToString())
                    , clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, employeeJobDetailsData.UpdatedUserId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeCompanyId", System.Data.SqlDbType.Int, employeeJobDetailsData.EmployeeCompanyId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeTypeId", System.Data.SqlDbType.Int, employeeJobDetailsData.EmployeeTypeId.ToString())
                    , clConnObj.GetSqlParam("@rContractorId", System.Data.SqlDbType.Int, employeeJobDetailsData.ContractorId.ToString())
                    , clConnObj.GetSqlParam("@rProcessTypeId", System.Data.SqlDbType.Int, employeeJobDetailsData.ProcessTypeId.ToString())
                    , clConnObj.GetSqlParam("@rIsWorkinginShift", System.Data.SqlDbType.Bit, employeeJobDetailsData.IsWorkinginShift.ToString())
                    , clConnObj.GetSqlParam("@rReportingManagerEmployeeId", System.Data.SqlDbType.BigInt, employeeJobDetailsData.ReportingManagerId.ToString())
                    , clConnObj.GetSqlParam("@rRawMaterialUsed", System.Data.SqlDbType.BigInt, employeeJobDetailsData.RawMaterialUsed.ToString())
                    );
                ReturnValue = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnValue;
        }
        public async Task<EmployeeJobDetails> GetEmployeeJobDetailsData(int orgId, long EmployeeId)
        {
            // Returned if the call throws. A successful call with no row replaces it with
            // FirstOrDefault's default.
            EmployeeJobDetails EmployeeJobDetailsData = new EmployeeJobDetails();
            try
            {
                // Only the first job row is used. Any further rows the procedure returns are
                // ignored.
                EmployeeJobDetailsData = (await clConnObj.ExecuteSQLAsync<EmployeeJobDetails>(_GetEmployeeJobDetails, System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, EmployeeId.ToString()))).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeJobDetailsData;
        }

        /// <summary>
        /// Besides the fields the create sends, this also sets leaving, medical, grouping, grade,
        /// legal-entity and hazard fields. Both the job row Id and EmployeeId are taken from the
        /// object.
        /// </summary>
        public async Task<long> ModifyEmployeeJobDetails(EmployeeJobDetails employeeJobDetailsData)
        {
            long ReturnValue = 0;
            try
            {
                // Unset dates are handled two ways. A DateOfJoining at MinValue sends an empty
                // string, while ActiveUpto, DateOfLeaving and MedicalDate at MinValue send null.
                // Set dates are formatted by Common.ConvertDateToString for DateOfJoining and as
                // yyyy-MM-dd HH:mm:ss for the others. EPFNumber and ESINumber pass through here
                // without ToString.
                var result = await clConnObj.ExecuteSQLScalarAsync(_ModifyEmployeeJobDetails, System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, employeeJobDetailsData.Id.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, employeeJobDetailsData.EmployeeId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeJobTitleId", System.Data.SqlDbType.Int, employeeJobDetailsData.EmployeeJobTitleId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeDesignationId", System.Data.SqlDbType.Int, employeeJobDetailsData.EmployeeDesignationId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeLocationId", System.Data.SqlDbType.Int, employeeJobDetailsData.EmployeeLocationId.ToString())
                    , clConnObj.GetSqlParam("@rOrganizationDepartmentId", System.Data.SqlDbType.Int, employeeJobDetailsData.OrganizationDepartmentId.ToString())
                    , employeeJobDetailsData.DateOfJoining == DateTime.MinValue ? clConnObj.GetSqlParam("@rDateOfJoining", System.Data.SqlDbType.DateTime, DBNull.Value.ToString()) : clConnObj.GetSqlParam("@rDateOfJoining", System.Data.SqlDbType.DateTime, Common.ConvertDateToString(employeeJobDetailsData.DateOfJoining))
                    , clConnObj.GetSqlParam("@rEPFNumber", System.Data.SqlDbType.NVarChar, employeeJobDetailsData.EPFNumber)
                    , clConnObj.GetSqlParam("@rESINumber", System.Data.SqlDbType.NVarChar, employeeJobDetailsData.ESINumber)
                    , clConnObj.GetSqlParam("@rMedicalCoverageId", System.Data.SqlDbType.Int, employeeJobDetailsData.MedicalCoverageId.ToString())
                    , clConnObj.GetSqlParam("@rIsSkilled", System.Data.SqlDbType.Bit, employeeJobDetailsData.IsSkilled.ToString())
                    , clConnObj.GetSqlParam("@rUpdatedUserID", System.Data.SqlDbType.BigInt, employeeJobDetailsData.UpdatedUserId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeCompanyId", System.Data.SqlDbType.Int, employeeJobDetailsData.EmployeeCompanyId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeTypeId", System.Data.SqlDbType.Int, employeeJobDetailsData.EmployeeTypeId.ToString())
                    , clConnObj.GetSqlParam("@rContractorId", System.Data.SqlDbType.Int, employeeJobDetailsData.ContractorId.ToString())
                    , clConnObj.GetSqlParam("@rProcessTypeId", System.Data.SqlDbType.Int, employeeJobDetailsData.ProcessTypeId.ToString())
                    , employeeJobDetailsData.ActiveUpto == DateTime.MinValue ? clConnObj.GetSqlParam("@rActiveUpto", System.Data.SqlDbType.DateTime, null) : clConnObj.GetSqlParam("@rActiveUpto", System.Data.SqlDbType.DateTime, employeeJobDetailsData.ActiveUpto.ToString("yyyy-MM-dd HH:mm:ss"))
                    , clConnObj.GetSqlParam("@rDateOfLeaving", System.Data.SqlDbType.DateTime, employeeJobDetailsData.DateOfLeaving == DateTime.MinValue ? null : employeeJobDetailsData.DateOfLeaving.ToString("yyyy-MM-dd HH:mm:ss"))
                    , clConnObj.GetSqlParam("@rReasonOfLeaving", System.Data.SqlDbType.NVarChar, employeeJobDetailsData.ReasonOfLeaving)
                    , clConnObj.GetSqlParam("@rJobDescription", System.Data.SqlDbType.NVarChar, employeeJobDetailsData.JobDescription)
                    , clConnObj.GetSqlParam("@rIsWorkinginShift", System.Data.SqlDbType.Bit, employeeJobDetailsData.IsWorkinginShift.ToString())
                    , clConnObj.GetSqlParam("@rReportingManagerEmployeeId", System.Data.SqlDbType.BigInt, employeeJobDetailsData.ReportingManagerId.ToString())
                    , clConnObj.GetSqlParam("@rSkillId", System.Data.SqlDbType.Int, employeeJobDetailsData.SkillId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeStoreLocationId", System.Data.SqlDbType.Int, employeeJobDetailsData.EmployeeStoreLocationId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeGroupId", System.Data.SqlDbType.Int, employeeJobDetailsData.EmployeeGroupId.ToString())
                    , clConnObj.GetSqlParam("@rGradeId", System.Data.SqlDbType.Int, employeeJobDetailsData.GradeId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeSubTypeId", System.Data.SqlDbType.Int, employeeJobDetailsData.EmployeeSubTypeId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeGroupCode", System.Data.SqlDbType.NVarChar, employeeJobDetailsData.EmployeeGroupCode)
                      , clConnObj.GetSqlParam("@rMedicalDate", System.Data.SqlDbType.DateTime, employeeJobDetailsData.MedicalDate == DateTime.MinValue ? null : employeeJobDetailsData.MedicalDate.ToString("yyyy-MM-dd HH:mm:ss"))
                      , clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, employeeJobDetailsData.Verticalid.ToString())
                      , clConnObj.GetSqlParam("@rEmployeeLegalEntityId", System.Data.SqlDbType.Int, employeeJobDetailsData.EmployeeLegalEntityId.ToString())
                    , clConnObj.GetSqlParam("@rRawMaterialUsed", System.Data.SqlDbType.NVarChar, employeeJobDetailsData.RawMaterialUsed)
                    , clConnObj.GetSqlParam("@rHazardousProcess", System.Data.SqlDbType.NVarChar, employeeJobDetailsData.HazardousProcess)
                    , clConnObj.GetSqlParam("@rDangerousProcess", System.Data.SqlDbType.NVarChar, employeeJobDetailsData.DangerousProcess)
                    , clConnObj.GetSqlParam("@rDesignatedPositionId", System.Data.SqlDbType.Int, employeeJobDetailsData.DesignatedPositionId.ToString())
                    );
                ReturnValue = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnValue;
        }

        //Employee Family Details
        public async Task<long> CreateEmployeeFamilyDetails(int orgId, long employeeId, List<EmployeeFamilyDetails> employeeFamilyDetailsDataList)
        {
            // Inserts each family member with its own procedure call. The long returned is the
            // scalar of the last member, or 0 when the list is empty.
            long ReturnValue = 0;
            try
            {
                // A failing member ends the loop. Earlier members stay saved, and the catch
                // returns the scalar of the last member that succeeded.
                foreach (var item in employeeFamilyDetailsDataList)
                {

                    // BloodGroupId and GenderId below zero are clamped to 0 and passed as int
                    // values rather than text; for example, -1 becomes 0 and 3 stays 3. An unset
                    // DateOfBirth at MinValue goes out as an empty string. Name.ToString() throws
                    // on a null name and stops the loop at that item.
                    var result = await clConnObj.ExecuteSQLScalarAsync(_CreateEmployeeFamilyDetails, System.Data.CommandType.StoredProcedure
                        , clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, item.Id.ToString())
                        , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())
                        , clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, employeeId.ToString())
                        , clConnObj.GetSqlParam("@rRelationshipId", System.Data.SqlDbType.Int, item.RelationshipId.ToString())
                        , clConnObj.GetSqlParam("@rName", System.Data.SqlDbType.NVarChar, item.Name.ToString())
                        , item.DateOfBirth == DateTime.MinValue ? clConnObj.GetSqlParam("@rDateOfBirth", System.Data.SqlDbType.DateTime, DBNull.Value.ToString()) : clConnObj.GetSqlParam("@rDateOfBirth", System.Data.SqlDbType.DateTime, item.DateOfBirth.ToString("yyyy-MM-dd HH:mm:ss"))
                        , clConnObj.GetSqlParam("@rBloodGroupId", System.Data.SqlDbType.Int, item.BloodGroupId < 0 ? 0 : item.BloodGroupId)
                        , clConnObj.GetSqlParam("@rIsActive", System.Data.SqlDbType.Bit, item.IsActive.ToString())
                        , clConnObj.GetSqlParam("@rIsObsoleteMedicalRecord", System.Data.SqlDbType.Bit, item.IsObsoleteMedicalRecord.ToString())
                        , clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, item.CreatedUserId.ToString())
                        , clConnObj.GetSqlParam("@rGenderId", System.Data.SqlDbType.Int, item.GenderId < 0 ? 0 : item.GenderId)
                       );
                    ReturnValue = Convert.ToInt64(result);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnValue;
        }
        public async Task<List<EmployeeFamilyDetails>> GetEmployeeFamilyDetailsDataList(int orgId, long employeeId)
        {
            List<EmployeeFamilyDetails> EmployeeFamilyDetailsDataList = new List<EmployeeFamilyDetails>();
            try
            {
                // Returns every family row of the employee. The list is empty both when there are
                // none and when the call fails.
                EmployeeFamilyDetailsDataList = (await clConnObj.ExecuteSQLAsync<EmployeeFamilyDetails>(_GetEmployeeFamilyDetails, System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, employeeId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeFamilyDetailsDataList;
        }


        /// <summary>
        /// Lists the manager rows recorded for one employee.
        /// </summary>
        public async Task<List<EmployeeManagerDetail>> GetManagerDetail(int orgId, long employeeId)
        {
            List<EmployeeManagerDetail> employeeManagerDetail = new List<EmployeeManagerDetail>();
            try
            {
                employeeManagerDetail = (await clConnObj.ExecuteSQLAsync<EmployeeManagerDetail>("[sHrm].[pEmployeeManagerDetailsGet]", System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, employeeId.ToString())
                    )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return employeeManagerDetail;
        }

        /// <summary>
        /// Adds one manager link. The creating user comes from SecuritySession.UserProfile rather
        /// than from a parameter, so this depends on the current session's profile; if reading it
        /// throws, the catch returns 0.
        /// </summary>
        public async Task<int> AddManagerDetail(int orgId, long employeeId, long ManagerId, int ManagerTypeId)
        {
            int Result = 0;
            try
            {
                var CsrBenifitResult = await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pEmployeeManagerDetailsAdd]", System.Data.CommandType.StoredProcedure
                  , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())
                    , clConnObj.GetSqlParam("@rManagerEmployeeTypeId", System.Data.SqlDbType.Int, ManagerTypeId.ToString())
                  , clConnObj.GetSqlParam("@rManagerEmployeeId", System.Data.SqlDbType.BigInt, ManagerId.ToString())
                  , clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                  , clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, employeeId.ToString())
                  );
                // The scalar must fit in an int. Larger values throw OverflowException, and the
                // method returns 0.
                Result = Convert.ToInt32(CsrBenifitResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Updates each family member with its own call, using the Id and EmployeeId carried by
        /// each item. BloodGroupId and GenderId are sent as given, as text, without the clamp to 0
        /// used when creating.
        /// </summary>
        public async Task<long> ModifyEmployeeFamilyDetails(List<EmployeeFamilyDetails> employeeFamilyDetailsDataList)
        {
            long ReturnValue = 0;
            try
            {
                // The loop stops the same way as the create loop: a failure leaves earlier rows
                // updated and returns the last successful scalar.
                foreach (var item in employeeFamilyDetailsDataList)
                {
                    var result = await clConnObj.ExecuteSQLScalarAsync(_ModifyEmployeeFamilyDetails, System.Data.CommandType.StoredProcedure
                        , clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, item.Id.ToString())
                        , clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, item.EmployeeId.ToString())
                        , clConnObj.GetSqlParam("@rRelationshipId", System.Data.SqlDbType.Int, item.RelationshipId.ToString())
                        , clConnObj.GetSqlParam("@rName", System.Data.SqlDbType.NVarChar, item.Name.ToString())
                        , item.DateOfBirth == DateTime.MinValue ? clConnObj.GetSqlParam("@rDateOfBirth", System.Data.SqlDbType.DateTime, DBNull.Value.ToString()) : clConnObj.GetSqlParam("@rDateOfBirth", System.Data.SqlDbType.DateTime, item.DateOfBirth.ToString("yyyy-MM-dd HH:mm:ss"))
                        , clConnObj.GetSqlParam("@rBloodGroupId", System.Data.SqlDbType.SmallInt, item.BloodGroupId.ToString())
                        , clConnObj.GetSqlParam("@rIsActive", System.Data.SqlDbType.Bit, item.IsActive.ToString())
                        , clConnObj.GetSqlParam("@rUpdatedUserID", System.Data.SqlDbType.BigInt, item.UpdatedUserId.ToString())
                        , clConnObj.GetSqlParam("@rGenderId", System.Data.SqlDbType.Int, item.GenderId.ToString())
                       );
                    ReturnValue = Convert.ToInt64(result);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnValue;
        }

        /// <summary>
        /// Returns family members with their relation for an employee, found by id or code within a
        /// location and a main type.
        /// </summary>
        public async Task<List<EmployeeFamilyDetails>> GetEmployeeFamilyNameRelation(int orgId, int mainTypeId, long EmployeeId, string employeeCode, int LocationId)
        {
            List<EmployeeFamilyDetails> EmployeeFamilyDetailsDataList = new List<EmployeeFamilyDetails>();
            try
            {
                // Registers the pair DependentId and Id for EmployeeFamilyDetails with clConn's
                // custom mapper, ahead of the query.
                var customMapperList = new Dictionary<string, string>
                 {
                    { "DependentId", "Id" }
                 };
                // Because clConnObj builds a new clConn on every read, this registration and the
                // query below run on two different instances.
                clConnObj.customMapper<EmployeeFamilyDetails>(customMapperList);

                // OrgId and MainTypeId are sent as SmallInt, so their values must lie within
                // -32768 to 32767.
                EmployeeFamilyDetailsDataList = (await clConnObj.ExecuteSQLAsync<EmployeeFamilyDetails>("[sHrm].[pEmployeeFamilyNameRelationGet]", System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, orgId.ToString())
                    , clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.SmallInt, mainTypeId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, EmployeeId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeCode", System.Data.SqlDbType.NVarChar, employeeCode)
                  , clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, LocationId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeFamilyDetailsDataList;
        }

        //Employment History Details
        public async Task<long> CreateEmploymentHistoryDetails(int orgId, long employeeId, List<EmploymentHistory> employeeEmploymentHistoryDetailsDataList)
        {
            long ReturnValue = 0;
            try
            {
                // Same loop pattern as the family create: one call per entry, and the last scalar
                // is returned. CompanyName, NatureOfWork, ExposureHistory and Duration are read
                // through ToString, so a null in any of them stops the loop at that entry.
                foreach (var item in employeeEmploymentHistoryDetailsDataList)
                {

                    var result = await clConnObj.ExecuteSQLScalarAsync(_CreateEmploymentHistory, System.Data.CommandType.StoredProcedure
                        , clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, item.Id.ToString())
                        , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())
                        , clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, employeeId.ToString())
                        , clConnObj.GetSqlParam("@rCompanyName", System.Data.SqlDbType.NVarChar, item.CompanyName.ToString())
                        , clConnObj.GetSqlParam("@rNatureOfWork", System.Data.SqlDbType.NVarChar, item.NatureOfWork.ToString())
                        , clConnObj.GetSqlParam("@rExposureHistory", System.Data.SqlDbType.NVarChar, item.ExposureHistory.ToString())
                        , clConnObj.GetSqlParam("@rDuration", System.Data.SqlDbType.NVarChar, item.Duration.ToString())
                        , clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, item.CreatedUserId.ToString())
                       );
                    ReturnValue = Convert.ToInt64(result);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnValue;
        }
        public async Task<List<EmploymentHistory>> GetEmploymentHistoryDetailsDataList(int orgId, long EmployeeId)
        {
            List<EmploymentHistory> EmploymentHistoryDataList = new List<EmploymentHistory>();
            try
            {
                // Returns the previous-employment rows of one employee, or an empty list on
                // failure.
                EmploymentHistoryDataList = (await clConnObj.ExecuteSQLAsync<EmploymentHistory>(_GetEmploymentHistory, System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, EmployeeId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmploymentHistoryDataList;
        }
        public async Task<long> ModifyEmploymentHistoryDetails(List<EmploymentHistory> employeeEmploymentHistoryDetailsDataList)
        {
            long ReturnValue = 0;
            try
            {
                foreach (var item in employeeEmploymentHistoryDetailsDataList)
                {
                    // Only entries marked EditRecord (2) are sent. AddRecord (1) and DeleteRecord
                    // (3) entries pass through untouched. For example, states 1, 2, 2 and 3 issue
                    // two calls and return the second call's scalar.
                    if (item.OperationState == (int)OperationState.EditRecord)
                    {
                        var result = await clConnObj.ExecuteSQLScalarAsync(_ModifyEmploymentHistory, System.Data.CommandType.StoredProcedure
                             , clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, item.Id.ToString())
                             , clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, item.EmployeeId.ToString())
                             , clConnObj.GetSqlParam("@rCompanyName", System.Data.SqlDbType.NVarChar, item.CompanyName.ToString())
                             , clConnObj.GetSqlParam("@rNatureOfWork", System.Data.SqlDbType.NVarChar, item.NatureOfWork.ToString())
                             , clConnObj.GetSqlParam("@rExposureHistory", System.Data.SqlDbType.NVarChar, item.ExposureHistory.ToString())
                             , clConnObj.GetSqlParam("@rDuration", System.Data.SqlDbType.NVarChar, item.Duration.ToString())
                             , clConnObj.GetSqlParam("@rUpdatedUserID", System.Data.SqlDbType.BigInt, item.UpdatedUserId.ToString())
                            );
                        // Holds the last edited entry's scalar. It stays 0 if no entry was in the
                        // EditRecord state.
                        ReturnValue = Convert.ToInt64(result);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnValue;
        }

        //Employee Search Results
        public async Task<DataSet> GetEmployeeSearchResultDataList(EmployeeSearchResultData EmployeeData)
        {
            DataSet ds = new DataSet();
            try
            {


                // Code, Name and SurName are read with ToString, which throws on null, so unused
                // text filters have to arrive as empty strings; otherwise the call ends in the
                // catch with an empty DataSet. OrgId is sent as SmallInt.
                ds = await clConnObj.getDataSetAsync(_GetEmployeeMasterSearchDetails, System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, EmployeeData.OrgId.ToString())
                    , clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, EmployeeData.Code.ToString())
                    , clConnObj.GetSqlParam("@rName", System.Data.SqlDbType.NVarChar, EmployeeData.Name.ToString())
                     , clConnObj.GetSqlParam("@rSurName", System.Data.SqlDbType.NVarChar, EmployeeData.SurName.ToString())
                    , clConnObj.GetSqlParam("@rContractorId", System.Data.SqlDbType.Int, EmployeeData.ContractorId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeTypeId", System.Data.SqlDbType.Int, EmployeeData.EmployeeTypeId.ToString())
                    , clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, EmployeeData.StatusId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeLocationId", System.Data.SqlDbType.Int, EmployeeData.EmployeeLocationId.ToString())
                    , clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, EmployeeData.DepartmentId.ToString())
                    , clConnObj.GetSqlParam("@rCompanyId", System.Data.SqlDbType.Int, EmployeeData.CompanyId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeStoreLocationId", System.Data.SqlDbType.Int, EmployeeData.EmployeeStoreLocationId.ToString())
                     , clConnObj.GetSqlParam("@rTargetGroupId", System.Data.SqlDbType.Int, EmployeeData.TargetGroupId.ToString())
                      , clConnObj.GetSqlParam("@rLegalEntityId", System.Data.SqlDbType.Int, EmployeeData.LegalEntityId.ToString())
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Runs a free-text employee search for a user and an organisation, then adds an encoded
        /// copy of each row's EmployeeId.
        /// </summary>
        public async Task<DataSet> EmployeeSearchDetailGet(string searchString, string UserId, string OrgId)
        {
            DataSet ds = new DataSet();
            try
            {
                // UserId and OrgId already arrive as strings and are passed on without conversion.
                ds = await clConnObj.getDataSetAsync("[sCommon].[pEmployeeSearchDetailGet]", System.Data.CommandType.StoredProcedure
                , clConnObj.GetSqlParam("@rSearchString", System.Data.SqlDbType.NVarChar, searchString)
                , clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, UserId)
                , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, OrgId)
                 );

                // Add a new column for the encrypted EmployeeId
                DataTable dataTable = ds.Tables[0];
                // Tables[0] requires the procedure to return at least one result set. With none,
                // the indexer throws and the DataSet is returned without the added column.
                dataTable.Columns.Add("EncrypEmployeeId", typeof(string));


                // Encrypt each EmployeeId and store it in the new column
                foreach (DataRow row in dataTable.Rows)
                {
                    // The null-conditional only guards a null cell object. A DBNull cell becomes
                    // an empty string, and that empty string is what gets encoded. A table without
                    // an EmployeeId column makes this indexer throw on the first row, so the loop
                    // ends there.
                    string employeeId = row["EmployeeId"]?.ToString();
                    // The output of Common.Encode is stored as text in the column added above.
                    row["EncrypEmployeeId"] = Common.Encode(employeeId);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return ds;
        }

        public async Task<List<EmployeeSearchResultData>> GetTemporaryEmployeeService(EmployeeSearchResultData EmployeeData)
        {
            List<EmployeeSearchResultData> EmployeeSearchResultDataList = new List<EmployeeSearchResultData>();
            try
            {

                // Filters temporary employees only by OrgId, Code and Name. Code and Name must be
                // non-null because of the ToString calls.
                var result = await clConnObj.ExecuteSQLAsync<EmployeeSearchResultData>(_GetEmployeeSearchDetails, System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, EmployeeData.OrgId.ToString())
                    , clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, EmployeeData.Code.ToString())
                    , clConnObj.GetSqlParam("@rName", System.Data.SqlDbType.NVarChar, EmployeeData.Name.ToString())
                    );
                EmployeeSearchResultDataList = result.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeSearchResultDataList;
        }
        /// <summary>
        /// Uses the same filters as the DataSet search, plus sector, vertical, company group,
        /// sorting, paging and a global search string. PageNumber and PageSize are sent as given,
        /// so the procedure decides which slice of rows comes back.
        /// </summary>
        public async Task<List<EmployeeSearchResultData>> GetEmployeeSearchResultDataListAll(EmployeeSearchResultData EmployeeData)
        {
            List<EmployeeSearchResultData> EmployeeSearchResultDataList = new List<EmployeeSearchResultData>();
            try
            {

                // IsAscendingOrder is sent as "1" or "0" rather than through bool.ToString.
                // SortColumnName and GlobalSearch are passed through unchanged, so either can
                // reach the procedure as null.
                var result = await clConnObj.ExecuteSQLAsync<EmployeeSearchResultData>(_GetEmployeeMasterSearchDetailsAll, System.Data.CommandType.StoredProcedure
           , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, EmployeeData.OrgId.ToString())
                    , clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, EmployeeData.Code.ToString())
                    , clConnObj.GetSqlParam("@rName", System.Data.SqlDbType.NVarChar, EmployeeData.Name.ToString())
                    , clConnObj.GetSqlParam("@rSurName", System.Data.SqlDbType.NVarChar, EmployeeData.SurName.ToString())
                    , clConnObj.GetSqlParam("@rContractorId", System.Data.SqlDbType.Int, EmployeeData.ContractorId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeTypeId", System.Data.SqlDbType.Int, EmployeeData.EmployeeTypeId.ToString())
                    , clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, EmployeeData.StatusId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeLocationId", System.Data.SqlDbType.Int, EmployeeData.EmployeeLocationId.ToString())
                    , clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, EmployeeData.DepartmentId.ToString())
                    , clConnObj.GetSqlParam("@rCompanyId", System.Data.SqlDbType.Int, EmployeeData.CompanyId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeStoreLocationId", System.Data.SqlDbType.Int, EmployeeData.EmployeeStoreLocationId.ToString())
                     , clConnObj.GetSqlParam("@rTargetGroupId", System.Data.SqlDbType.Int, EmployeeData.TargetGroupId.ToString())
                    , clConnObj.GetSqlParam("@rSectorId", System.Data.SqlDbType.Int, EmployeeData.businessid.ToString())
                    , clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, EmployeeData.verticalid.ToString())
                     , clConnObj.GetSqlParam("@rCompanyGroupId", System.Data.SqlDbType.Int, EmployeeData.companygroupid.ToString())
                       , clConnObj.GetSqlParam("@rLegalEntityId", System.Data.SqlDbType.Int, EmployeeData.LegalEntityId.ToString())
                      , clConnObj.GetSqlParam("@SortColumnName", System.Data.SqlDbType.NVarChar, EmployeeData.SortColumnName)
                      , clConnObj.GetSqlParam("@IsAscendingOrder", System.Data.SqlDbType.Bit, EmployeeData.IsAscendingOrder ? "1" : "0")

                      , clConnObj.GetSqlParam("@PageNumber", System.Data.SqlDbType.Int, EmployeeData.PageNumber.ToString())
                      , clConnObj.GetSqlParam("@PageSize", System.Data.SqlDbType.Int, EmployeeData.PageSize.ToString())

                      , clConnObj.GetSqlParam("@GlobalSearch", System.Data.SqlDbType.NVarChar, EmployeeData.GlobalSearch)
                    );

                EmployeeSearchResultDataList = result.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeSearchResultDataList;
        }

        /// <summary>
        /// Runs the same listing procedure with only the first eleven filters and no sorting or
        /// paging arguments. It returns the first result table instead of mapped objects.
        /// </summary>
        public async Task<DataTable> GetEmployeeSearchResultDataListAllDB(EmployeeSearchResultData EmployeeData)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync(_GetEmployeeMasterSearchDetailsAll, System.Data.CommandType.StoredProcedure
           , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, EmployeeData.OrgId.ToString())
                    , clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, EmployeeData.Code.ToString())
                    , clConnObj.GetSqlParam("@rName", System.Data.SqlDbType.NVarChar, EmployeeData.Name.ToString())
                    , clConnObj.GetSqlParam("@rSurName", System.Data.SqlDbType.NVarChar, EmployeeData.SurName.ToString())
                    , clConnObj.GetSqlParam("@rContractorId", System.Data.SqlDbType.Int, EmployeeData.ContractorId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeTypeId", System.Data.SqlDbType.Int, EmployeeData.EmployeeTypeId.ToString())
                    , clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, EmployeeData.StatusId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeLocationId", System.Data.SqlDbType.Int, EmployeeData.EmployeeLocationId.ToString())
                    , clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, EmployeeData.DepartmentId.ToString())
                    , clConnObj.GetSqlParam("@rCompanyId", System.Data.SqlDbType.Int, EmployeeData.CompanyId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeStoreLocationId", System.Data.SqlDbType.Int, EmployeeData.EmployeeStoreLocationId.ToString())
                    );

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds.Tables[0];
        }
        public async Task<List<EmployeeDetail>> GetEmployeeDetailList(int orgId, EmployeeDetail employeeDetailData)
        {
            // The method returns null rather than this empty list when nothing is found, so
            // callers have to check for null.
            List<EmployeeDetail> ListObject = new List<EmployeeDetail>();
            string Procedure = "sHrm.pEmployeeDetailListGet";
            try
            {
                // Code, FirstName and LastName are read with ToString, so all three must be
                // non-null. A null makes the call end in the catch, and the method then returns
                // null.
                var result = await clConnObj.ExecuteSQLAsync<EmployeeDetail>(Procedure, System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())
                    , clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, employeeDetailData.Code.ToString())
                    , clConnObj.GetSqlParam("@rFirstname", System.Data.SqlDbType.NVarChar, employeeDetailData.FirstName.ToString())
                    , clConnObj.GetSqlParam("@rLastName", System.Data.SqlDbType.NVarChar, employeeDetailData.LastName.ToString())
                    , clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, employeeDetailData.DepartmentId.ToString())
                    , clConnObj.GetSqlParam("@rDesignationId", System.Data.SqlDbType.Int, employeeDetailData.DesignationId.ToString())
                    , clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, employeeDetailData.LocationId.ToString())
                    );
                ListObject = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // The count test covers both an empty result and the failure path, since the list
            // starts empty and stays empty when the call throws.
            if (ListObject.Count <= 0)
            {
                return null;
            }
            return ListObject;
        }
        /// <summary>
        /// Returns EmployeeDetails rows from pEmployeeDataUpdateGet, filtered by data type,
        /// location and store location.
        /// </summary>
        public async Task<List<EmployeeDetails>> GetEmployeeDataDetails(int EmployeeDataTypeId, int LocationId, int EmployeeStoreLocationId)
        {
            List<EmployeeDetails> EmployeeDetailList = new List<EmployeeDetails>();
            try
            {
                // Registers the pair Name and EmployeeFullName for EmployeeDetails with clConn's
                // custom mapper, ahead of the query.
                var customMapperList = new Dictionary<string, string>
                 {
                    { "Name", "EmployeeFullName" }
                 };
                // This registration is made on a separate clConn instance from the query on the
                // next line, because clConnObj builds a new one on every read.
                clConnObj.customMapper<EmployeeDetails>(customMapperList);
                EmployeeDetailList = (await clConnObj.ExecuteSQLAsync<EmployeeDetails>("[sHrm].[pEmployeeDataUpdateGet]", System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@rEmployeeDataTypeId", System.Data.SqlDbType.Int, EmployeeDataTypeId.ToString()), clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, LocationId.ToString()), clConnObj.GetSqlParam("@rEmployeeStoreLocationId", System.Data.SqlDbType.Int, EmployeeStoreLocationId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeDetailList;
        }
        public async Task<int> ModifyEmployeeDataUpdate(int EmployeeDataTypeId, string Xml)
        {
            int Result = 0;
            try
            {
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pEmployeeDataModify]", System.Data.CommandType.StoredProcedure
                , clConnObj.GetSqlParam("@rEmployeeDataId", System.Data.SqlDbType.Int, EmployeeDataTypeId.ToString())
                , clConnObj.GetSqlParam("@rXML", System.Data.SqlDbType.NVarChar, Xml)
                ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        /// <summary>
        /// Removes an employee through pEmployeeDetailRemove and returns its scalar as a long, or 0
        /// on failure.
        /// </summary>
        public async Task<long> DeleteEmployee(long EmployeeId)
        {
            long Result = 0;
            try
            {
                Result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pEmployeeDetailRemove]", System.Data.CommandType.StoredProcedure
                   , clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, EmployeeId.ToString())
                   ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        //CSR Benifit Details
        public async Task<long> CreateCsrDetails(EmployeeDetails employeeDetailsObject)
        {
            long Result = 0;
            try
            {
                // Only participants whose ParticipantSourceType equals AttributeItems.CsrBenefitor
                // are written. For any other type, no call is made and 0 is returned.
                if (employeeDetailsObject.ParticipantSourceType == (int)AttributeItems.CsrBenefitor)
                {

                    // The date-of-birth test compares the formatted text of DateOfBirth with that
                    // of DateTime.MinValue: an unset date sends null, and any other is formatted
                    // by Common.ConvertDateToString. Code, the names, Remark, MobileNo and
                    // UIDNumber are read through ToString and must be non-null; only Email is
                    // mapped from null to empty. IsBirthDateUnknown is sent as
                    // @rIsDateOfBirthNotKnown.
                    var CsrBenifitResult = await clConnObj.ExecuteSQLScalarAsync(_CreateCsrBenifitDetail, System.Data.CommandType.StoredProcedure
                       , clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, employeeDetailsObject.Id.ToString())
                       , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.NVarChar, employeeDetailsObject.OrgId.ToString())
                       , clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, employeeDetailsObject.SetupId.ToString())
                       , clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, employeeDetailsObject.Code.ToString())
                       , clConnObj.GetSqlParam("@rFirstName", System.Data.SqlDbType.NVarChar, employeeDetailsObject.FirstName.ToString())
                       , clConnObj.GetSqlParam("@rMiddleName", System.Data.SqlDbType.NVarChar, employeeDetailsObject.MiddleName.ToString())
                       , clConnObj.GetSqlParam("@rLastName", System.Data.SqlDbType.NVarChar, employeeDetailsObject.LastName.ToString())
                       , employeeDetailsObject.DateOfBirth.ToString() != DateTime.MinValue.ToString() ? clConnObj.GetSqlParam("@rDateOfBirth", System.Data.SqlDbType.Date, Common.ConvertDateToString(employeeDetailsObject.DateOfBirth)) : clConnObj.GetSqlParam("@rDateOfBirth", System.Data.SqlDbType.Date, null)
                       , clConnObj.GetSqlParam("@rGenderId", System.Data.SqlDbType.Int, employeeDetailsObject.GenderId.ToString())
                       , clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, employeeDetailsObject.IsObsolete.ToString())
                       , clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, employeeDetailsObject.CreatedUserId.ToString())
                       , clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, employeeDetailsObject.LocationId.ToString())
                       , clConnObj.GetSqlParam("@rCSRBenefiterTypeId", System.Data.SqlDbType.Int, employeeDetailsObject.CSRBenefiterTypeId.ToString())
                       , clConnObj.GetSqlParam("@rIsDateOfBirthNotKnown", System.Data.SqlDbType.Bit, employeeDetailsObject.IsBirthDateUnknown.ToString())
                       , clConnObj.GetSqlParam("@rRemark", System.Data.SqlDbType.NVarChar, employeeDetailsObject.Remark.ToString())
                       , clConnObj.GetSqlParam("@rMobileNo", System.Data.SqlDbType.NVarChar, employeeDetailsObject.MobileNo.ToString())
                       , clConnObj.GetSqlParam("@rUIDNumber", System.Data.SqlDbType.NVarChar, employeeDetailsObject.UIDNumber.ToString())
                       , clConnObj.GetSqlParam("@rEmail", System.Data.SqlDbType.NVarChar, employeeDetailsObject.Email == null ? "" : employeeDetailsObject.Email.ToString())
                       );
                    Result = Convert.ToInt64(CsrBenifitResult);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        public async Task<EmployeeDetails> GetEmployeeCsrBenifitDetail(EmployeeDetails employeeDetailData)
        {
            // Starts as null, so both a missing row and a failed call return null.
            EmployeeDetails EmployeeDetailData = null;
            string Procedure = "sHrm.pEmployeeCsrBenifitGet";
            try
            {
                // The employee id is sent as @rParticipantSourceId together with
                // ParticipantSourceType and StoreLocationId. Only the first mapped row is kept.
                var result = await clConnObj.ExecuteSQLAsync<EmployeeDetails>(Procedure, System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, employeeDetailData.OrgId.ToString())
                      , clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, employeeDetailData.Id.ToString())
                      , clConnObj.GetSqlParam("@rParticipantSourceId", System.Data.SqlDbType.BigInt, employeeDetailData.EmployeeId.ToString())
                      , clConnObj.GetSqlParam("@rParticipantSourceTypeId", System.Data.SqlDbType.Int, employeeDetailData.ParticipantSourceType.ToString())
                      , clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, employeeDetailData.StoreLocationId.ToString())
                    );
                EmployeeDetailData = result.ToList().FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeDetailData;
        }

        public async Task<List<EmployeeDetails>> GetCsrBenifiterListDetaile(EmployeeDetails employeeDetailData)
        {
            List<EmployeeDetails> ListObject = new List<EmployeeDetails>();
            string Procedure = "[sHrm].[pEmployeeCsrBenifitListGet]";
            try
            {
                // FirstName is sent as @rName, and IsCodeSearch is sent as a Bit. All the text
                // fields must be non-null because of ToString.
                var result = await clConnObj.ExecuteSQLAsync<EmployeeDetails>(Procedure, System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, employeeDetailData.Id.ToString())
                    , clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, employeeDetailData.Code.ToString())
                    , clConnObj.GetSqlParam("@rName", System.Data.SqlDbType.NVarChar, employeeDetailData.FirstName.ToString())
                    , clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, employeeDetailData.LocationId.ToString())
                    , clConnObj.GetSqlParam("@rIsCodeSearch", System.Data.SqlDbType.Bit, employeeDetailData.IsCodeSearch.ToString())
                    , clConnObj.GetSqlParam("@rCSRBenefiterTypeId", System.Data.SqlDbType.Int, employeeDetailData.CSRBenefiterTypeId.ToString())
                    );
                ListObject = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ListObject;
        }
        /// <summary>
        /// Computes one more than the highest numeric Code among the non-obsolete CSR beneficiaries
        /// of the session's organisation and location.
        /// </summary>
        public async Task<string> LoadOtherMaxCode()
        {
            string MaxCode = string.Empty;
            try
            {
                // Only codes made purely of digits, non-empty and at most 19 characters long are
                // cast to BIGINT, and every other code counts as 0. For example, codes "7", "12"
                // and "A5" give a MAX of 12 and a result of 13. No rows at all give ISNULL(NULL,
                // 0) + 1 = 1.
                string query = "select (ISNULL(MAX(CASE WHEN Code NOT LIKE '%[^0-9]%' AND Code <> '' AND LEN(Code) <= 19  THEN CAST(Code AS BIGINT) ELSE 0 END),0) + 1) AS Number FROM [sHrm].[tCsrBenefiterMaster] where IsObsolete = @rIsObsolete and OrgId = @rOrgId and LocationId = @rLocationId";
                // The number comes back as text. OrgId and LocationId are read from
                // SecuritySession.UserProfile, and false is sent for @rIsObsolete, so obsolete
                // rows are excluded.
                MaxCode = await clConnObj.ExecuteSQLScalarAsync(query, System.Data.CommandType.Text
                    , clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString())
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    , clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return MaxCode;
        }

        /// <summary>
        /// Writes a grade master row; orgId and the creating user come from the object. The scalar
        /// is converted with Convert.ToInt32, so a value outside the int range ends in the catch
        /// and returns 0.
        /// </summary>
        public async Task<int> CreateGradeMaster(GradeMaster GradeMasterObject)
        {
            int Result = 0;
            try
            {
                var CsrBenifitResult = await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pGradeMasterAdd]", System.Data.CommandType.StoredProcedure
                  , clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, GradeMasterObject.Id.ToString())
                  , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, GradeMasterObject.OrgId.ToString())
                  , clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, GradeMasterObject.Code.ToString())
                  , clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, GradeMasterObject.Title.ToString())
                  , clConnObj.GetSqlParam("@rGradeNumber", System.Data.SqlDbType.Int, GradeMasterObject.GradeNumber.ToString())
                  , clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, GradeMasterObject.IsObsolete.ToString())
                  , clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, GradeMasterObject.CreatedUserId.ToString())
                  );
                Result = Convert.ToInt32(CsrBenifitResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        //GradeMaster
        public async Task<List<GradeMaster>> GetGradeMasterListDetaile(GradeMaster GradeMasterObject)
        {
            // Title is sent as @rName. Id, Code, Title and OrgId are read with ToString, and the
            // list is empty on failure.
            List<GradeMaster> ListObject = new List<GradeMaster>();
            string Procedure = "[sHrm].[pGradeMasterGet]";
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<GradeMaster>(Procedure, System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, GradeMasterObject.Id.ToString())
                    , clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, GradeMasterObject.Code.ToString())
                    , clConnObj.GetSqlParam("@rName", System.Data.SqlDbType.NVarChar, GradeMasterObject.Title.ToString())
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, GradeMasterObject.OrgId.ToString())
                    );
                ListObject = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ListObject;
        }
        public async Task<GradeMaster> GetGradeMasterDetaile(GradeMaster GradeMasterObject)
        {
            // Null both when the code is unknown and when the call fails.
            GradeMaster GradeMasterData = null;
            string Procedure = "[sHrm].[pGradeMasterDetailGet]";
            try
            {
                // Looks up the grade by Code and OrgId only. Id is not sent, so a duplicate code
                // within an organisation yields just the first row.
                var result = await clConnObj.ExecuteSQLAsync<GradeMaster>(Procedure, System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, GradeMasterObject.Code.ToString())
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, GradeMasterObject.OrgId.ToString())
                    );
                GradeMasterData = result.ToList().FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return GradeMasterData;
        }


        //Employee Address Details
        public async Task<EmployeeAddress> GetStateCountryByCityId(int orgId, int CityId)
        {
            // Returns the parent state and country of a city as an EmployeeAddress. The empty
            // object from here is returned on failure.
            EmployeeAddress EmployeeAddressData = new EmployeeAddress();
            try
            {
                EmployeeAddressData = (await clConnObj.ExecuteSQLAsync<EmployeeAddress>(_GetStateCountryByCityId, System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())
                    , clConnObj.GetSqlParam("@rCityId", System.Data.SqlDbType.Int, CityId.ToString()))).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeAddressData;
        }
        public async Task<EmployeeAddress> GetCountryByStateId(int orgId, int StateId)
        {
            // Returns the country of a state as an EmployeeAddress. As with the city lookup, no
            // row gives FirstOrDefault's default.
            EmployeeAddress EmployeeAddressData = new EmployeeAddress();
            try
            {
                EmployeeAddressData = (await clConnObj.ExecuteSQLAsync<EmployeeAddress>(_GetCountryByStateId, System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())
                    , clConnObj.GetSqlParam("@rStateId", System.Data.SqlDbType.Int, StateId.ToString()))).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeAddressData;
        }

        //EmployeeFamilyDetailRemove
        public async Task<int> EmployeeFamilyDetailRemove(long ParticipantId, int OrgId)
        {
            // The family row is addressed through @rParticipantId together with the organisation.
            // The procedure's scalar is returned as an int, or 0 on failure.
            int Result = 0;
            try
            {
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pEmployeeFamilyDelete]", System.Data.CommandType.StoredProcedure
                   , clConnObj.GetSqlParam("@rParticipantId", System.Data.SqlDbType.BigInt, ParticipantId.ToString())
                   , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString())
                   ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        //EmployeePreviousEmploymentRemove
        public async Task<int> EmployeePreviousEmploymentRemove(long Id, int OrgId)
        {
            // Deletes one previous-employment row by its own Id within the organisation, and
            // returns the procedure's scalar as an int.
            int Result = 0;
            try
            {
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pEmployeePreviousEmploymentDelete]", System.Data.CommandType.StoredProcedure
                   , clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, Id.ToString())
                   , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString())
                   ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        //EmployeeCommunicationRemove
        public async Task<long> EmployeeCommunicationRemove(long CommunicationId, int OrgId)
        {
            // Removes one communication row by CommunicationId within the organisation. The scalar
            // goes through Convert.ToInt32 before it is stored in the long.
            long Result = 0;
            try
            {
                var data = await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pEmployeeCommunicationDelete]", System.Data.CommandType.StoredProcedure
                   , clConnObj.GetSqlParam("@rCommunicationId", System.Data.SqlDbType.BigInt, CommunicationId.ToString())
                   , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString())
                   );
                Result = Convert.ToInt32(data);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        public async Task<long> CreateEmployeeCommunicationDetailsNew(int orgId, long EmployeeId, EmployeeCommunication employeeCommunicationDetailsObject)
        {
            long Result = 0;
            try
            {
                // Writes the flattened communication record. It covers the present, permanent and
                // emergency address fields plus company and personal contact data, keyed by the
                // EmployeeId argument. No orgId and no address ids are sent.
                var result = await clConnObj.ExecuteSQLScalarAsync("sHrm.pEmployeeCommunicationsAdd", System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, EmployeeId.ToString())
                    , clConnObj.GetSqlParam("@rPresentStreetOne", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.PresentStreetOne)
                    , clConnObj.GetSqlParam("@rPresentStreetTwo", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.PresentStreetTwo)
                    , clConnObj.GetSqlParam("@rPresentStreetThree", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.PresentStreetThree)
                    , clConnObj.GetSqlParam("@rPresentCountry", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.PresentCountry)
                    , clConnObj.GetSqlParam("@rPresentState", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.PresentState)
                    , clConnObj.GetSqlParam("@rPresentCity", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.PresentCity)
                    , clConnObj.GetSqlParam("@rPresentZipCode", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.PresentZipCode)
                    , clConnObj.GetSqlParam("@rPresentContactNo", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.PresentContactNo)
                    , clConnObj.GetSqlParam("@rPermanentStreetOne", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.PermanentStreetOne)
                    , clConnObj.GetSqlParam("@rPermanentStreetTwo", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.PermanentStreetTwo)
                    , clConnObj.GetSqlParam("@rPermanentStreetThree", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.PermanentStreetThree)
                    , clConnObj.GetSqlParam("@rPermanentCountry", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.PermanentCountry)
                    , clConnObj.GetSqlParam("@rPermanentState", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.PermanentState)
                    , clConnObj.GetSqlParam("@rPermanentCity", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.PermanentCity)
                    , clConnObj.GetSqlParam("@rPermanentZipCode", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.PermanentZipCode)
                    , clConnObj.GetSqlParam("@rPermanentContactNo", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.PermanentContactNo)
                    , clConnObj.GetSqlParam("@rEmergencyStreetOne", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.EmergencyStreetOne)
                    , clConnObj.GetSqlParam("@rEmergencyStreetTwo", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.EmergencyStreetTwo)
                    , clConnObj.GetSqlParam("@rEmergencyStreetThree", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.EmergencyStreetThree)
                    , clConnObj.GetSqlParam("@rEmergencyCountry", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.EmergencyCountry)
                    , clConnObj.GetSqlParam("@rEmergencyState", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.EmergencyState)
                    , clConnObj.GetSqlParam("@rEmergencyCity", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.EmergencyCity)
                    , clConnObj.GetSqlParam("@rEmergencyZipCode", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.EmergencyZipCode)
                    , clConnObj.GetSqlParam("@rEmergencyContactNo", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.EmergencyContactNo)
                    , clConnObj.GetSqlParam("@rPhoneNoCompany", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.PhoneNoCompany)
                    , clConnObj.GetSqlParam("@rCompanyEmail", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.CompanyEmail)
                    , clConnObj.GetSqlParam("@rPersonalEmail", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.PersonalEmail)
                    , clConnObj.GetSqlParam("@rExtensionNo", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.ExtensionNo)
                     , clConnObj.GetSqlParam("@rMobileNumber", System.Data.SqlDbType.NVarChar, employeeCommunicationDetailsObject.MobileNumber)
                    , clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, employeeCommunicationDetailsObject.CreatedUserId.ToString())
                    );
                Result = Convert.ToInt32(result);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        /// <summary>
        /// Synchronous and void: a failure is logged and is otherwise invisible to the caller.
        /// </summary>
        public void SaveMedicalDate(long EmployeeId, string Medicaldate)
        {
            try
            {
              // The medical date already arrives as a string and is passed through without any
              // formatting.
              clConnObj.ExecuteNonQuerySQL("prc_SaveMedicalDate"
                   , clConnObj.GetSqlParam("@rEmpId", System.Data.SqlDbType.BigInt, 8, EmployeeId.ToString())
                   , clConnObj.GetSqlParam("@rMedicaldt", System.Data.SqlDbType.DateTime, 4, Medicaldate));
                    
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            
        }

        /// <summary>
        /// Returns the first string the procedure selects, null when it returns no row, and
        /// string.Empty when the call throws. The caller therefore gets two different empty values.
        /// </summary>
        public async Task<string> SaveTemporaryCode(long EmployeeId,int OrgId)
        {
            try
            {

               return (await clConnObj.ExecuteSQLAsync<string>("prc_SaveTemporaryCode", System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, EmployeeId.ToString())
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString())))
                           .FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return string.Empty;
            }

        }

        /// <summary>
        /// Returns two flags keyed "IsDuplicate" and "ConfVal". ConfVal reports the configured
        /// Employee.UidValidationForDuplicate setting.
        /// </summary>
        public async Task<Dictionary<string, bool>> CheckIfUIDExists(string UID,long EmployeeId,short OrgId)
        {
            Dictionary<string, bool> result = new Dictionary<string, bool>();
            try
            {
                bool isDuplicate = false;
                bool ConfVal = false;
                // Convert.ToBoolean accepts only "True" or "False" text, case-insensitive. A null
                // setting reads as false, while any other text throws FormatException, and the
                // catch then returns the dictionary without either key.
                ConfVal = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Employee.UidValidationForDuplicate"));
                // The lookup is skipped when UID is null or empty, or when the setting is off,
                // which leaves IsDuplicate false.
                if (!string.IsNullOrEmpty(UID) && Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Employee.UidValidationForDuplicate")))
                {
                    //Get all UIDs from database
                    List<EmployeePersonalDetail> lstUIDs = await GetAllUIDNumbers(OrgId);
                    // A positive EmployeeId excludes that employee's own row, so saving an
                    // unchanged UID is not flagged. For example, with rows (5, "U1") and (9,
                    // "U2"), UID "U1" with EmployeeId 5 gives false, and with EmployeeId 0 gives
                    // true.
                    if (EmployeeId > 0)
                    {
                        // String equality here is ordinal and case-sensitive, so "u1" does not
                        // match "U1".
                        isDuplicate = lstUIDs.Any(o => o.UIDNumber == UID && o.EmployeeId != EmployeeId);
                    }
                    else
                    {
                        isDuplicate = lstUIDs.Any(o => o.UIDNumber == UID);
                    }
                }
                // Both keys are added only after the checks finish, so the caller sees either both
                // keys or, after an exception, neither.
                result.Add("IsDuplicate", isDuplicate);
                result.Add("ConfVal", ConfVal);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Row-state codes that EmploymentHistory items carry as an int in OperationState.
        /// ModifyEmploymentHistoryDetails acts only on EditRecord and skips the other two.
        /// </summary>
        public enum OperationState : int
        {
            AddRecord = 1,
            EditRecord = 2,
            DeleteRecord = 3,
        }
    }
}
