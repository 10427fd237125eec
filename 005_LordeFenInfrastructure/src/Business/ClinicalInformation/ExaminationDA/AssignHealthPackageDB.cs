/*
 * Data access for assigning health packages to employees. Each method reads clConnObj, which
 * builds a new clConn from the injected connection strings. It passes parameters to a stored
 * procedure or text query and returns a typed list, a DataSet or an int. Org and user ids come
 * from SecuritySession.UserProfile rather than from the argument. Every method except
 * BindDropDowns catches any exception, logs it through Serilog and returns its empty default (an
 * empty list, an empty DataSet or 0), so a caller cannot tell a failure from an empty result. No
 * state is shared between calls other than the connection options, so the methods need no
 * particular call order.
 */
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using Microsoft.Extensions.Options;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class AssignHealthPackageDB
    {
        /// <summary>
        /// Connection settings kept for the lifetime of the instance and handed to every clConn
        /// that clConnObj creates.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        
        public AssignHealthPackageDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Every read of this property constructs a separate clConn. A single call such as
        /// BindDropDowns therefore creates one instance for the query and one for each GetSqlParam
        /// call.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        public DataSet BindDropDowns()
        {
            return clConnObj.getDataSet("[sSupport].[pAssignHealthGetDropDown]",
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, Convert.ToInt32(1), false.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToInt32(4), SecuritySession.UserProfile.OrgId.ToString()));
        }

        /// <summary>
        /// Returns the Id, Title, FromAge and ToAge of each package in the given setup group whose
        /// IsObsolete flag is false, mapped onto HealthPackageDropdownList. Only SetupGroupId is
        /// read from the argument.
        /// </summary>
        public async Task<List<HealthPackageDropdownList>> GetHealthPackageDropDownList(AssignHealthPackage assignHealthPackage)
        {
            List<HealthPackageDropdownList> healthPackageListItems = new List<HealthPackageDropdownList>();

            try
            {
                // The query is parameterized, so SetupGroupId is never concatenated into the SQL.
                // WITH (NOLOCK) reads without taking shared locks, so rows from uncommitted
                // transactions can appear in the list.
                string strSQL = @"select Id,Title, FromAge, ToAge from [sSupport].[tHealthPackageMaster]  WITH (NOLOCK) where IsObsolete = @rIsObsolete and SetupGroupId = @rSetupGroupId";
                var healthPackageData = await clConnObj.ExecuteSQLAsync<HealthPackageDropdownList>(strSQL, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, assignHealthPackage.SetupGroupId.ToString()));

                // Materializes the result so that the returned list no longer depends on the
                // query's enumerable.
                healthPackageListItems = healthPackageData.ToList();
            }
            catch (Exception ex)
            {
                // After logging, the method returns the empty list created at the start, so a
                // failed query looks the same as a group with no packages.
                Serilog.Log.Error(ex, ex.Message);
            }
            return healthPackageListItems;
        }

        /// <summary>
        /// Search over the employee list. Each filter field is sent as a VarChar string exactly as
        /// it is held on the argument, so comma lists or blanks are passed through untouched for
        /// the procedure to interpret. Two filter sets are sent: the plain ids (SectorId, CompanyId
        /// and others) and the *Entity ids. The employee code and names are also sent, along with
        /// the session org and user ids.
        /// </summary>
        public async Task<List<AssignHealthPackage>> GetHealthPackageList(AssignHealthPackage assignHealthPackage)
        {
            List<AssignHealthPackage> RequestOut = new List<AssignHealthPackage>();
            try
            {                
                var healthPackagelistdata = await clConnObj.ExecuteSQLAsync<AssignHealthPackage>("[sSupport].[pAssignHealthPackageListGet]", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, assignHealthPackage.SectorId),
                        clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, assignHealthPackage.VerticalId),
                        clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, assignHealthPackage.CompanyGroupId),
                        clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.VarChar, assignHealthPackage.CompanyId),
                        clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.VarChar, assignHealthPackage.LocationMainGroupId),
                        clConnObj.GetSqlParam("@rLocationSubGroupId", SqlDbType.VarChar, assignHealthPackage.LocationSubGroupId),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.VarChar, assignHealthPackage.LocationId),
                        clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, assignHealthPackage.FunctionId),
                        clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.VarChar, assignHealthPackage.DepartmentGroupId),
                        clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.VarChar, assignHealthPackage.DepartmentId),
                        clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.VarChar, assignHealthPackage.EmployeeTypeId),
                        clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, assignHealthPackage.GradeId),
                        clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.VarChar, assignHealthPackage.TargetGroupId),
                        clConnObj.GetSqlParam("@rEmployeeDesignationId", SqlDbType.VarChar, assignHealthPackage.EmployeeDesignationId),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt , SecuritySession.UserProfile.UserId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, assignHealthPackage.Code),
                        clConnObj.GetSqlParam("@rEmployeeLname", SqlDbType.VarChar, assignHealthPackage.LastName),
                        clConnObj.GetSqlParam("@rEmployeeFname", SqlDbType.VarChar, assignHealthPackage.FirstName),
                        clConnObj.GetSqlParam("@rSectorIdEntity", SqlDbType.VarChar, assignHealthPackage.SectorIdEntity),
                        clConnObj.GetSqlParam("@rVerticalIdEntity", SqlDbType.VarChar, assignHealthPackage.VerticalIdEntity),
                        clConnObj.GetSqlParam("@rCompanyGroupIdEntity", SqlDbType.VarChar, assignHealthPackage.CompanyGroupIdEntity),
                        clConnObj.GetSqlParam("@rCompanyIdEntity", SqlDbType.VarChar, assignHealthPackage.CompanyIdEntity),
                        clConnObj.GetSqlParam("@rGradeIdEntity", SqlDbType.VarChar, assignHealthPackage.GradeIdEntity),
                        clConnObj.GetSqlParam("@rFunctionIdEntity", SqlDbType.VarChar, assignHealthPackage.FunctionIdEntity),
                        clConnObj.GetSqlParam("@rStoreLocationIdEntity", SqlDbType.VarChar, assignHealthPackage.StoreLocationIdEntity));
                // Copies the mapped rows into the list that replaces the empty default.
                RequestOut = healthPackagelistdata.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return RequestOut;
        }
        /// <summary>
        /// Loads the round group drop-down for the current session's org. No field of the argument
        /// reaches the procedure.
        /// </summary>
        public async Task<DataSet> LoadRoundGroupMaster(AssignHealthPackage assignHealthPackage)
        {
            var ds = new DataSet();
            string strSP = "[sSupport].[pRoundGroupDrpGet]";
            try
            {
                // If the call throws, ds keeps the empty DataSet created above, which has no
                // tables, so callers indexing Tables[0] must allow for that.
                ds = await clConnObj.getDataSetAsync(strSP, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Adds or removes the employees described by strXML for one health package. It sends the
        /// XML string as NVarChar together with the setup group, package, patient source type and
        /// Type values as strings, plus the session user and org ids.
        /// </summary>
        public async Task<int> AssignHealthPackageEmployeeSave(AssignHealthPackage assignHealthPackage)
        {
            int result = 0;
            string strSP = "[sSupport].[pAddRemoveHealthPackageList]";
            try
            {
                var returnresult = await clConnObj.ExecuteSQLScalarAsync(strSP, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rstrXML", SqlDbType.NVarChar, assignHealthPackage.strXML),
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int,200,assignHealthPackage.SetupGroupId.ToString()),
                clConnObj.GetSqlParam("@rHealthPackageId", SqlDbType.Int, 200, assignHealthPackage.HealthPackageId.ToString()),
                clConnObj.GetSqlParam("@rPatientSourceTypeId", SqlDbType.SmallInt, 100, assignHealthPackage.PatientSourceTypeId.ToString()),
                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, 200, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rType", SqlDbType.SmallInt, 100, assignHealthPackage.Type.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

                // The procedure's scalar becomes the return value. Convert.ToInt32 on a null
                // scalar yields 0, and a DBNull scalar throws InvalidCastException, which the
                // catch below turns into 0 as well. A returned 0 can therefore mean the
                // procedure's own 0, no value, or an error.
                result = Convert.ToInt32(returnresult);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return result;
        }
        /// <summary>
        /// Assigns or lists a package by age band. FromAge and ToAge are converted with ToString
        /// and sent as NVarChar, so the procedure receives text such as "18" and "40" rather than
        /// numbers. The filter set used here is the plain one (SectorId through StoreLocationId),
        /// not the *Entity fields.
        /// </summary>
        public async Task<DataSet> AssignHealthPackageAgeWise(AssignHealthPackage assignHealthPackage)
        {
            var ds = new DataSet();
            string strSP = "[sSupport].[pAssignHealthPackageAgeWise]";
                    try
                    {
                        ds = await clConnObj.getDataSetAsync(strSP, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rHealthPackageId", SqlDbType.Int, 200, assignHealthPackage.HealthPackageId.ToString()),
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, 200, assignHealthPackage.SetupGroupId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, 200, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rPatientSourceTypeId", SqlDbType.SmallInt, 100, assignHealthPackage.PatientSourceTypeId.ToString()),
                clConnObj.GetSqlParam("@rFromAge", SqlDbType.NVarChar, 200, assignHealthPackage.FromAge.ToString()),
                            clConnObj.GetSqlParam("@rToAge", SqlDbType.NVarChar, 200, assignHealthPackage.ToAge.ToString()),
                clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, assignHealthPackage.SectorId),
                clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, assignHealthPackage.VerticalId),
                clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, assignHealthPackage.CompanyGroupId),
                clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, assignHealthPackage.CompanyId),
                clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, assignHealthPackage.GradeId),
                clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, assignHealthPackage.FunctionId),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, assignHealthPackage.StoreLocationId));
                    }
                    catch (Exception ex)
                    {
                        Serilog.Log.Error(ex, ex.Message);
                    }
            return ds;
        }
        /// <summary>
        /// Fetches the employees for a package and setup group, filtered by the *Entity fields
        /// only. This is the opposite filter set from AssignHealthPackageAgeWise, so a caller must
        /// fill the *Entity properties for these filters to reach the procedure.
        /// </summary>
        public async Task<DataSet> AssignEmployeeListGet(AssignHealthPackage assignHealthPackage)
        {
            var ds = new DataSet();
            string strSP = string.Empty;
            strSP = "[sSupport].[pAssignPackageToEmployeeListGet]";
                    try
                    {
                        ds = await clConnObj.getDataSetAsync(strSP, CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rHealthPackageId", SqlDbType.Int, assignHealthPackage.HealthPackageId.ToString()),
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, assignHealthPackage.SetupGroupId.ToString()),
                clConnObj.GetSqlParam("@rSectorIdEntity", SqlDbType.VarChar, assignHealthPackage.SectorIdEntity),
                clConnObj.GetSqlParam("@rVerticalIdEntity", SqlDbType.VarChar, assignHealthPackage.VerticalIdEntity),
                clConnObj.GetSqlParam("@rCompanyGroupIdEntity", SqlDbType.VarChar, assignHealthPackage.CompanyGroupIdEntity),
                clConnObj.GetSqlParam("@rCompanyIdEntity", SqlDbType.VarChar, assignHealthPackage.CompanyIdEntity),
                clConnObj.GetSqlParam("@rGradeIdEntity", SqlDbType.VarChar, assignHealthPackage.GradeIdEntity),
                clConnObj.GetSqlParam("@rFunctionIdEntity", SqlDbType.VarChar, assignHealthPackage.FunctionIdEntity),
                clConnObj.GetSqlParam("@rStoreLocationIdEntity", SqlDbType.VarChar, assignHealthPackage.StoreLocationIdEntity));
                    }
                    catch (Exception ex)
                    {
                        // As in the other methods, the error is logged and an empty DataSet with
                        // no tables is returned in place of an exception.
                        Serilog.Log.Error(ex, ex.Message);
                    }
            
            return ds;
        }
    }
}
