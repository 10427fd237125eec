/*
 * Reads and saves an organisation's company profile through three stored procedures run on a
 * clConn created from the injected connection-string options. One add-update procedure stores the
 * name, address, contact and print-layout settings. A second stores registration and statutory
 * details. A single get procedure reads the profile back. Both add-update methods are fed the same
 * CompanyInfoDetail object and identify the record by its Id and OrgId. Exceptions are logged and
 * swallowed: the list method then returns an empty list and the save methods return 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using Serilog;
using LordeFen.Core.Application.MasterBE;
namespace LordeFen.Infrastructure.Application.MasterBL
{
    public class CompanyMasterDB
    {
        /// <summary>
        /// This options object is the only state the class keeps. It is given to each clConn
        /// created below.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Every read builds a new clConn, so each GetSqlParam argument in a call gets its own
        /// instance.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public CompanyMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #region  Constants
        /// <summary>
        /// The info and detail writes go through separate procedures, and one get procedure serves
        /// the reads.
        /// </summary>
        const string _CompanyInfoAddUpdate = "sCommon.pCompanyInfoAddUpdate";
        const string _CompanyInfoDetailAddUpdate = "sCommon.pCompanyInfoDetailAddUpdate";
        const string _CompanyInfoGet = "sCommon.pCompanyInfoGet";
        #endregion

        /// <summary>
        /// Filters by the org, id, code and name found on companyInfo. The IsObsoleteCondition flag
        /// is passed through as a Bit parameter for the procedure to use. Since the list starts
        /// empty, an exception gives an empty list.
        /// </summary>
        public async Task<List<CompanyInfoDetail>> GetCompanyInfo(CompanyInfoDetail companyInfo, bool IsObsoleteCondition)
        {
            List<CompanyInfoDetail> CompanyList = new List<CompanyInfoDetail>();
            try
            {
                CompanyList = (await clConnObj.ExecuteSQLAsync<CompanyInfoDetail>
                            (_CompanyInfoGet,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, companyInfo.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, companyInfo.Id.ToString()),
                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, companyInfo.Code),
                            clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, companyInfo.Name),
                            clConnObj.GetSqlParam("@rIsObsoleteCondition", SqlDbType.Bit, IsObsoleteCondition.ToString()))).ToList();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return CompanyList;
        }

        /// <summary>
        /// Saves the company name, parent company, four street lines, city, state and country
        /// names, contact fields and display settings. Returns the procedure's scalar as an int, or
        /// 0 when the call throws.
        /// </summary>
        public async Task<int> InsertUpdateCompanyInfo(CompanyInfoDetail companyInfo)
        {
            int Result = 0;
            try
            {
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(
                            _CompanyInfoAddUpdate,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, companyInfo.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, companyInfo.Id.ToString()),
                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, companyInfo.Code),
                            clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, companyInfo.Name),
                            clConnObj.GetSqlParam("@rParentCompanyName", SqlDbType.NVarChar, companyInfo.ParentCompanyName),
                            clConnObj.GetSqlParam("@rStreetOne", SqlDbType.NVarChar, companyInfo.StreetOne),
                            clConnObj.GetSqlParam("@rStreetTwo", SqlDbType.NVarChar, companyInfo.StreetTwo),
                            clConnObj.GetSqlParam("@rStreetThree", SqlDbType.NVarChar, companyInfo.StreetThree),
                            clConnObj.GetSqlParam("@rStreetFour", SqlDbType.NVarChar, companyInfo.StreetFour),
                            clConnObj.GetSqlParam("@rCityName", SqlDbType.NVarChar, companyInfo.CityName),
                            clConnObj.GetSqlParam("@rStateName", SqlDbType.NVarChar, companyInfo.StateName),
                            clConnObj.GetSqlParam("@rCountryName", SqlDbType.NVarChar, companyInfo.CountryName),
                            clConnObj.GetSqlParam("@rZipCode", SqlDbType.NVarChar, companyInfo.ZipCode),
                            clConnObj.GetSqlParam("@rHomePage", SqlDbType.NVarChar, companyInfo.HomePage),
                            clConnObj.GetSqlParam("@rPhoneNo", SqlDbType.NVarChar, companyInfo.PhoneNo),
                            clConnObj.GetSqlParam("@rFaxNo", SqlDbType.NVarChar, companyInfo.FaxNo),
                            clConnObj.GetSqlParam("@rSmallAddress1", SqlDbType.NVarChar, companyInfo.SmallAddress1),
                            clConnObj.GetSqlParam("@rSmallAddress2", SqlDbType.NVarChar, companyInfo.SmallAddress2),
                            clConnObj.GetSqlParam("@rIsShowCompanyName", SqlDbType.Bit, companyInfo.IsShowCompanyName.ToString()),
                            clConnObj.GetSqlParam("@rCompanyNameAlignment", SqlDbType.Int, companyInfo.CompanyNameAlignment.ToString()),
                            clConnObj.GetSqlParam("@rIsShowCompanyAddress", SqlDbType.Bit, companyInfo.IsShowCompanyAddress.ToString()),
                            clConnObj.GetSqlParam("@rCompanyAddressAlignment", SqlDbType.Int, companyInfo.CompanyAddressAlignment.ToString())));
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }

        /// <summary>
        /// Saves the registration, licence, ESIC, NIC and industrial-process fields of the same
        /// CompanyInfoDetail. Id is sent before OrgId. Returns the scalar as an int, or 0 after a
        /// logged exception.
        /// </summary>
        public async Task<int> InsertUpdateCompanyInfoDetail(CompanyInfoDetail companyInfo)
        {
            int Result = 0;
            try
            {
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(
                            _CompanyInfoDetailAddUpdate,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, companyInfo.Id.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, companyInfo.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rRegistrationNumber", SqlDbType.NVarChar, companyInfo.RegistrationNumber),
                            clConnObj.GetSqlParam("@rLicenceNumber", SqlDbType.NVarChar, companyInfo.LicenceNumber),
                            clConnObj.GetSqlParam("@rEsicNumber", SqlDbType.NVarChar, companyInfo.EsicNumber),
                            clConnObj.GetSqlParam("@rEsicAddress1", SqlDbType.NVarChar, companyInfo.EsicAddress1),
                            clConnObj.GetSqlParam("@rEsicAddress2", SqlDbType.NVarChar, companyInfo.EsicAddress2),
                            clConnObj.GetSqlParam("@rNatureOfIndustry", SqlDbType.NVarChar, companyInfo.NatureOfIndustry),
                            clConnObj.GetSqlParam("@rByProduct", SqlDbType.NVarChar, companyInfo.ByProduct),
                            clConnObj.GetSqlParam("@rDangerousOperation", SqlDbType.NVarChar, companyInfo.DangerousOperation),
                            clConnObj.GetSqlParam("@rNatureOfTest", SqlDbType.NVarChar, companyInfo.NatureOfTest),
                            clConnObj.GetSqlParam("@rRowMaterialUsed", SqlDbType.NVarChar, companyInfo.RowMaterialUsed),
                            clConnObj.GetSqlParam("@rHazardousProcess", SqlDbType.NVarChar, companyInfo.HazardousProcess),
                            clConnObj.GetSqlParam("@rCmo", SqlDbType.NVarChar, companyInfo.Cmo),
                            clConnObj.GetSqlParam("@rNicNumber", SqlDbType.NVarChar, companyInfo.NicNumber),
                            clConnObj.GetSqlParam("@rStartIndex", SqlDbType.Int, companyInfo.StartIndex.ToString()),
                            clConnObj.GetSqlParam("@rPageSize", SqlDbType.Int, companyInfo.PageSize.ToString()),
                            clConnObj.GetSqlParam("@rTotalRecords", SqlDbType.Int, companyInfo.TotalRecords.ToString())));
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }
    }
}
