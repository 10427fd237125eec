/*
 * Supplies the data for an employee search page. Six dropdown methods run a fixed SQL query
 * limited to the session user's organisation, non-obsolete rows and status 4, and return
 * value/text pairs. A save method sends vaccine dose fields to a stored procedure and turns its
 * scalar status into a message dictionary. A paged employee search sends filter, sort and paging
 * values to another stored procedure. All database work goes through clConn built from the
 * injected connection strings, and the user profile comes from SecuritySession.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Serilog;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Core.Common;
using System.ComponentModel.DataAnnotations;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Common.Master.EmployeeSearchMaster
{
    public class EmployeeSearchMasterCommon
    {
        /// <summary>
        /// Injected connection string options; kept so that a clConn can be built from them
        /// whenever one is needed.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public EmployeeSearchMasterCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Expression-bodied, so every read builds a new clConn. The query call and each
        /// GetSqlParam call in a method therefore run on separate instances, and no connection
        /// state is kept between reads.
        /// </summary>
        public clConn clConnObj => new clConn(strConnectionString);

        //Bind department drop down
        public List<SelectListItem> BindDepartmentDropDownList()
        {
            // Passed to the Bit parameter as the text "False", so the bit value depends on how
            // GetSqlParam converts that string.
            bool rIsObsolete = false;
            // The aliases Value and Text match the SelectListItem properties the results are
            // mapped to. A null code gives an empty string and a null description gives "...". A
            // row with code D1 and no description therefore shows as "D1 - ...".
            string sqlSearchQuery = "select Id as [Value],isNULL(Code,'') + ' - ' + isNULL(Description,'...') as Text from abpoHrm.hDepartmentMaster WHERE Isobsolete=@rIsObsolete and Orgid=@rOrgId and Statusid = @rStatusTypeId";
            // .Result waits for the async query synchronously. There is no try/catch here, so a
            // database failure reaches the caller wrapped in an AggregateException.
            var departmentMasterList = (clConnObj.ExecuteSQLAsync<SelectListItem>(sqlSearchQuery, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
            clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, "4")).Result);

            // Copies the mapped rows into a list; no matching rows gives an empty list.
            return departmentMasterList.ToList();
        }

        //Bind drop down
        public List<SelectListItem> BindEmployeeTypeDropDownList()
        {
            bool rIsObsolete = false;
            // Same filter and text format as the department list, applied to the employee type
            // table.
            string sqlSearchQuery = "select Id as [Value],isNULL(Code,'') + ' - ' + isNULL(Description,'...') as Text from abpoHrm.hEmployeeTypeMaster WHERE Isobsolete=@rIsObsolete and Orgid=@rOrgId and Statusid = @rStatusTypeId";
            var employeetypemasterList = (clConnObj.ExecuteSQLAsync<SelectListItem>(sqlSearchQuery, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
            clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, "4")).Result);
            return employeetypemasterList.ToList();
        }

        //Bind drop down
        public List<SelectListItem> BindCompanyDropDownList()
        {
            bool rIsObsolete = false;
            // Same pattern against the company table in the support schema.
            string sqlSearchQuery = "select Id as [Value],isNULL(Code,'') + ' - ' + isNULL(Description,'...') as Text from abpoSupport.uCompanyMaster WHERE Isobsolete=@rIsObsolete and Orgid=@rOrgId and Statusid = @rStatusTypeId";
            var companyMasterList = (clConnObj.ExecuteSQLAsync<SelectListItem>(sqlSearchQuery, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
            clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, "4")).Result);

            return companyMasterList.ToList();
        }

        //Bind drop down
        public List<SelectListItem> BindStatusDropDownList()
        {
            bool rIsObsolete = false;
            // The key-value table holds several groups, so the literal GroupName 'EmployeeStatus'
            // keeps only the status entries on top of the usual org, obsolete and status filters.
            string sqlSearchQuery = "select Id as [Value],isNULL(Code,'') + ' - ' + isNULL(Description,'...') as Text from abpoSupport.uMstKeyValue WHERE Isobsolete=@rIsObsolete and Orgid=@rOrgId and Statusid = @rStatusTypeId and GroupName= 'EmployeeStatus'";
            var statusMasterList = (clConnObj.ExecuteSQLAsync<SelectListItem>(sqlSearchQuery, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
            clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, "4")).Result);
            return statusMasterList.ToList();
        }

        //Bind drop down
        public List<SelectListItem> BindTargetGroupDropDownList()
        {
            bool rIsObsolete = false;
            // Same pattern against the target group table.
            string sqlSearchQuery = "select Id as [Value],isNULL(Code,'') + ' - ' + isNULL(Description,'...') as Text from abpoSupport.uTargetGroupMaster WHERE Isobsolete=@rIsObsolete and Orgid=@rOrgId and Statusid = @rStatusTypeId";
            var targetGroupMasterList = (clConnObj.ExecuteSQLAsync<SelectListItem>(sqlSearchQuery, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
            clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, "4")).Result);

            return targetGroupMasterList.ToList();
        }
        /// <summary>
        /// Fills the legal entity dropdown with the same org, obsolete and status filter and the
        /// same text format as the other lists.
        /// </summary>
        public List<SelectListItem> BindLegalEntityDropDownList()
        {
            bool rIsObsolete = false;
            string sqlSearchQuery = "select Id as [Value],isNULL(Code,'') + ' - ' + isNULL(Description,'...') as Text from abpoSupport.lLegalEntityMaster WHERE Isobsolete=@rIsObsolete and Orgid=@rOrgId and Statusid = @rStatusTypeId";
            var legalEntityMasterList = (clConnObj.ExecuteSQLAsync<SelectListItem>(sqlSearchQuery, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
            clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, "4")).Result);

            return legalEntityMasterList.ToList();
        }
        /// <summary>
        /// Passes both Id and the record fields to one stored procedure, whose scalar result is
        /// read as a status code. The audit entry and the returned message depend only on that
        /// code.
        /// </summary>
        public async Task<IDictionary<string, string>> CreateOrUpdateVaccinedoseMaster(EmployeeSearchMasterEntity VaccinedoseMasteData)
        {
            // Starts at 0 so that an exception, which leaves it unchanged, falls through to the
            // "Error in Saving Data" branch.
            int Result = 0;
            try
            {
                // Organisation and user ids come from the session, not from the posted entity. The
                // same user id is sent as both creator and updater.
                string SpName = "[sSupport].[pVaccineDoseMasterAdd]";
                // The string Vaccine property fills @rVaccineId. VaccineId is only used in the
                // audit text below.
                Object rResult = await clConnObj.ExecuteSQLScalarAsync(SpName, CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, VaccinedoseMasteData.Id.ToString()),
                                    clConnObj.GetSqlParam("@rVaccineId", SqlDbType.Int, VaccinedoseMasteData.Vaccine),
                                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, VaccinedoseMasteData.VaccineDose),
                                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, VaccinedoseMasteData.Remark),
                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, VaccinedoseMasteData.IsObsolete.ToString()),
                                    clConnObj.GetSqlParam("@rIsCompleted", SqlDbType.Bit, VaccinedoseMasteData.IsCompleted.ToString()),
                                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                    clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

                // Convert.ToInt32 turns a null scalar into 0, which also ends in the error branch.
                Result = Convert.ToInt32(rResult);
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed; the caller learns of the failure only
                // through the returned message.
                Log.Error(ex, ex.Message);
            }

            // Tested before the general positive check. If the Update code is positive, it is then
            // reported as an update rather than a creation.
            if (Result == (Int32)CreateUpdateStatus.Status.Update)
            {
                // The audit entry is awaited before the result is returned. Its detail text joins
                // the vaccine id and dose, for example "Vaccine-5,DoseDetail-Booster".
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20530, "Update", 0, "Vaccine-" + VaccinedoseMasteData.VaccineId.ToString() + ",DoseDetail-" + VaccinedoseMasteData.VaccineDose, 3, 2023, false, false, null);
                // "Id" is "1" for every success and "2" for every failure, and "Tempvalue" carries
                // the message to show.
                return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", "Updated SuccessFully" } };
            }
            else if (Result > 0)
            {
                // Any positive result other than the Update code counts as a new record and is
                // audited as "Create".
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20530, "Create", 0, "Vaccine-" + VaccinedoseMasteData.VaccineId.ToString() + ",DoseDetail-" + VaccinedoseMasteData.VaccineDose, 3, 2023, false, false, null);
                return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", "Created SuccessFully" } };
            }
            else if (Result == (int)CreateUpdateStatus.Status.ExistCode || Result == (int)CreateUpdateStatus.Status.ExistDescription)
            {
                return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Same Dose Detail Already Link With Same Vaccine" } };
            }
            else
            {
                // Covers 0, exceptions, null scalars and any negative code not matched above.
                return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error in Saving Data" } };
            }
        }

        /// <summary>
        /// Sends the caller's filters, sort and paging to the listing procedure and returns the
        /// mapped rows, or an empty list if the call fails.
        /// </summary>
        public async Task<List<EmployeeSearchResultData>> GetEmployeeMasterSearchData(EmployeeSearchResultData objEmployeeMasterEntity)
        {
            // A target group of 0 is sent as -1 instead. This changes the caller's object, so its
            // TargetGroupId reads -1 after the call.
            if (objEmployeeMasterEntity.TargetGroupId == 0)
            {
                objEmployeeMasterEntity.TargetGroupId = -1;
            }
            // Created before the try so that a failed query still returns an empty list and never
            // null.
            List<EmployeeSearchResultData> EmployeeMasterDataList = new List<EmployeeSearchResultData>();
            try
            {
                string SpName = "sHrm.pEmployeeMasterListingGet";
                // OrgId comes from the entity rather than the session and is sent as SmallInt.
                // Code, Name and SurName go through CheckNullString, while SortColumnName and
                // GlobalSearch are passed as they are.
                var lstEmployeeMasterData = (await clConnObj.ExecuteSQLAsync<EmployeeSearchResultData>(SpName, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, objEmployeeMasterEntity.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, LordeFen.Core.Common.Common.CheckNullString(objEmployeeMasterEntity.Code)),
                    clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, LordeFen.Core.Common.Common.CheckNullString(objEmployeeMasterEntity.Name)),
                    clConnObj.GetSqlParam("@rSurName", SqlDbType.NVarChar, LordeFen.Core.Common.Common.CheckNullString(objEmployeeMasterEntity.SurName)),
                    clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, objEmployeeMasterEntity.ContractorId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, objEmployeeMasterEntity.EmployeeTypeId.ToString()),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, objEmployeeMasterEntity.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeLocationId", SqlDbType.Int, objEmployeeMasterEntity.EmployeeLocationId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, objEmployeeMasterEntity.DepartmentId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, objEmployeeMasterEntity.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, objEmployeeMasterEntity.EmployeeStoreLocationId.ToString()),

                    clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, objEmployeeMasterEntity.TargetGroupId.ToString()),
                    clConnObj.GetSqlParam("@rLegalEntityId", SqlDbType.Int, objEmployeeMasterEntity.LegalEntityId.ToString()),
                    clConnObj.GetSqlParam("@SortColumnName", SqlDbType.NVarChar, objEmployeeMasterEntity.SortColumnName),
                    clConnObj.GetSqlParam("@IsAscendingOrder", SqlDbType.Bit, objEmployeeMasterEntity.IsAscendingOrder ? "1" : "0"),
                    clConnObj.GetSqlParam("@PageNumber", SqlDbType.Int, objEmployeeMasterEntity.PageNumber.ToString()),
                    clConnObj.GetSqlParam("@PageSize", SqlDbType.Int, objEmployeeMasterEntity.PageSize.ToString()),
                    clConnObj.GetSqlParam("@GlobalSearch", SqlDbType.NVarChar, objEmployeeMasterEntity.GlobalSearch)));

                // Replaces the empty default list only once the query has succeeded.
                EmployeeMasterDataList = lstEmployeeMasterData.ToList();
            }


            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so callers cannot tell a failure apart from
                // a search with no matches.
                Log.Error(ex, ex.Message);
            }
            // Either the procedure's rows or the empty list created above.
            return EmployeeMasterDataList;
        }
    }

    /// <summary>
    /// Field-backed properties with Display labels that carry the vaccine dose values read by
    /// CreateOrUpdateVaccinedoseMaster.
    /// </summary>
    public class EmployeeSearchMasterEntity
    {
        #region Data Members       
        private int _Id;
        private int _VaccineId;
        private string _Vaccine;
        private string _VaccineDose;        
        private string _Remark;
        private string _IsObsolete;
        private bool _IsCompleted;
        #endregion
        #region Public Properties
        [Display(Name = "Id")]
        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        [Display(Name = "VaccineId")]
        public int VaccineId
        {
            get { return _VaccineId; }
            set { _VaccineId = value; }
        }
        [Display(Name = "Vaccine")]
        public string Vaccine
        {
            get
            {
                return _Vaccine;
            }
            set
            {
                _Vaccine = value;
            }
        }

        [Display(Name = "Vaccine Dose")]
        public string VaccineDose
        {
            get
            {
                return _VaccineDose;
            }
            set
            {
                _VaccineDose = value;
            }
        }

        [Display(Name = "Remark")]
        public string Remark
        {
            get
            {
                return _Remark;
            }
            set
            {
                _Remark = value;
            }
        }

        [Display(Name = "IsObsolete")]
        public string IsObsolete
        {
            get
            {
                return _IsObsolete;
            }
            set
            {
                _IsObsolete = value;
            }
        }

        [Display(Name = "IsCompleted")]
        public bool IsCompleted
        {
            get { return _IsCompleted; }
            set { _IsCompleted = value; }
        }
        #endregion

    }
}
