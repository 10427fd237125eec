/*
 * Supplies the data work shared by the CSR setup create and list pages. It builds the dropdown
 * item lists, searches setup records through a stored procedure, and inserts or modifies one setup
 * record. For a save, it also turns the stored procedure's numeric result into a small status
 * dictionary that the pages show to the user. Every database call goes through a clConn built from
 * the injected connection options. The user's organisation, store location and user id are read
 * from the session, not from the caller. Exceptions from the database calls are logged and become
 * an empty list or an error status, so they are not rethrown.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.CSRSetup
{
    public class CSRSetupCommon
    {
        #region Declartion

        #region "StoreProceduceName"
        /// <summary>
        /// Stored procedure names for searching, inserting and modifying a setup master record. The
        /// dropdown lookups do not use these; they run SQL text taken from Resource.
        /// </summary>
        private const string _GetSetup = "sExamination.pSetupMasterGet";
        private const string _SetupMasterAdd = "sExamination.pSetupMasterAdd";
        private const string _SetupMasterModify = "sExamination.pSetupMasterModify";
        #endregion

        #endregion


        #region Constructor
        /// <summary>
        /// Only keeps the options; no connection is opened here.
        /// </summary>
        public CSRSetupCommon(IOptions<ConnectionStrings> _strConnectionString) 
        {
            strConnectionString = _strConnectionString;
        }
        #endregion

        #region Method
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Builds a new clConn on every access, so each use of clConnObj inside one method gets its
        /// own instance. In GetSetupList, for example, the customMapper call, the query call and
        /// each GetSqlParam call each get a separate instance.
        /// </summary>
        private clConn clConnObj
        {

            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Builds the participant type list in memory from three fixed value and text pairs, with
        /// no database call. Value holds the id string and Text holds the label.
        /// </summary>
        public List<SelectListItem> LoadParticipantDropDown()
        {
            List<SelectListItem> ddlParticipantType = new List<SelectListItem>();
            try
            {
                SelectListItem defaultItem;
                defaultItem = new SelectListItem { Value = "95", Text = "Employee" };
                ddlParticipantType.Add(defaultItem);
                defaultItem = new SelectListItem { Value = "1001", Text = "Dependent" };
                ddlParticipantType.Add(defaultItem);
                defaultItem = new SelectListItem { Value = "1009", Text = "Other" };
                ddlParticipantType.Add(defaultItem);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ddlParticipantType;
        }
        public async Task<List<SelectListItem>> LoadSubTypeDropDown()
        {
            List<SelectListItem> ddlSubType = new List<SelectListItem>();

            try
            {
                string Query = Resource.qLookup1();
                var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, System.Data.CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()));
                ddlSubType = result.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ddlSubType;
        }
        /// <summary>
        /// Works the same way as LoadSubTypeDropDown, but uses the gender query text; on failure it
        /// returns an empty list.
        /// </summary>
        public async Task<List<SelectListItem>> LoadGenderDropDown()
        {
            List<SelectListItem> ddlGender = new List<SelectListItem>();

            try
            {
                string Query = Resource.qCSRGenderLookup();
                var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, System.Data.CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()));
                ddlGender = result.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ddlGender;
        }
        public async Task<List<Core.Business.ClinicalInformationBE.Setup>> GetSetupList(Core.Business.ClinicalInformationBE.Setup setupEntities, string IsWildCardSearch)
        {
            Dictionary<String, String> CustomMapping = new Dictionary<string, string>();
            List<Core.Business.ClinicalInformationBE.Setup> setups = new List<Core.Business.ClinicalInformationBE.Setup>();
            try
            {
                // Registers a name mapping between ParticipantTypeId and the Setup property
                // ParticipantTypeID, which is spelled with a different case.
                CustomMapping.Add("ParticipantTypeId", "ParticipantTypeID");
                clConnObj.customMapper<Core.Business.ClinicalInformationBE.Setup>(CustomMapping);
                var result = await clConnObj.ExecuteSQLAsync<Core.Business.ClinicalInformationBE.Setup>(_GetSetup, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, setupEntities.Id.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, setupEntities.Title),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam("@rSubTypeId", SqlDbType.Int, setupEntities.SubTypeId),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, setupEntities.MainTypeId),
                     clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, setupEntities.SetupGroupId),
                    clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.Int, setupEntities.ParticipantTypeID),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId)
                    );

                // If the call or this cast throws, setups keeps the empty list created above, and
                // that empty list is returned.
                setups = (List<Core.Business.ClinicalInformationBE.Setup>)result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return setups;
        }
        /// <summary>
        /// Inserts when Id is 0 and modifies when Id is positive. A negative Id runs neither
        /// procedure, so Result stays 0 and the method returns "Error in Updating Data". The scalar
        /// result is read as a code: a positive value means success, -102 means the round number
        /// already exists, -103 means the name already exists, and anything else is an error. The
        /// returned dictionary has "Id" set to "1" for success or "2" for failure, and "TempData"
        /// set to the message.
        /// </summary>
        public async Task<Dictionary<String, string>> CreateOrUpdate(Core.Business.ClinicalInformationBE.Setup setupEntities, List<Core.Business.ClinicalInformationBE.Setup> DepartmentSetuplist, List<Core.Business.ClinicalInformationBE.Setup> CriteriaGroupSetupList)
        {
            long Result = 0;
            try
            {

                if (setupEntities.Id == 0)
                {
                    // Dates are sent as yyyy-MM-dd strings, so any time of day in FromDate or
                    // ToDate is dropped before the value reaches the procedure.
                    Result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_SetupMasterAdd, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, setupEntities.OrgId),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, setupEntities.Title),
                        clConnObj.GetSqlParam("@rSubTypeId", SqlDbType.Int, setupEntities.SubTypeId),
                        clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, setupEntities.FromDate.ToString("yyyy-MM-dd")),  
                        clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, setupEntities.ToDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.Int, setupEntities.AgeFrom),
                        clConnObj.GetSqlParam("@rAgeTo", SqlDbType.Int, setupEntities.AgeTo),
                        clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, setupEntities.GenderId),
                        clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.Int, setupEntities.ParticipantTypeID),
                        clConnObj.GetSqlParam("@rRoundNumber", SqlDbType.Int, setupEntities.RoundNumber),
                        clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, setupEntities.Remark),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, setupEntities.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rIsPublish", SqlDbType.Bit, setupEntities.IsPublish.ToString()),
                        clConnObj.GetSqlParam("@rIsclosed", SqlDbType.Bit, setupEntities.Isclose.ToString()),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, setupEntities.StoreLocationId),
                        clConnObj.GetSqlParam("@rGradeFrom", SqlDbType.Int, setupEntities.GradeFrom),
                        clConnObj.GetSqlParam("@rGradeTo", SqlDbType.Int, setupEntities.GradeTo),
                        clConnObj.GetSqlParam("@rProcessTypeId", SqlDbType.Int, setupEntities.ProcessTypeId.ToString()),
                        clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, setupEntities.SetupGroupId),
                        clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, setupEntities.MainTypeId),
                        clConnObj.GetSqlParam("@rIsTargetGroupRestrictInHR", SqlDbType.Bit, setupEntities.IsTargetGroupRestrictInHR.ToString())));
                }
                else if (setupEntities.Id > 0)
                {
                    // Takes the same parameters as the insert, plus @rId for the existing record.
                    // The session user goes in @rUpdatedUserID here instead of @rCreatedUserId.
                    Result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_SetupMasterModify, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, setupEntities.Id.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, setupEntities.OrgId),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, setupEntities.Title),
                        clConnObj.GetSqlParam("@rSubTypeId", SqlDbType.Int, setupEntities.SubTypeId),
                        clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, setupEntities.FromDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, setupEntities.ToDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.Int, setupEntities.AgeFrom),
                        clConnObj.GetSqlParam("@rAgeTo", SqlDbType.Int, setupEntities.AgeTo),
                        clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, setupEntities.GenderId),
                        clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.Int, setupEntities.ParticipantTypeID),
                        clConnObj.GetSqlParam("@rRoundNumber", SqlDbType.Int, setupEntities.RoundNumber),
                        clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, setupEntities.Remark),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, setupEntities.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rIsPublish", SqlDbType.Bit, setupEntities.IsPublish.ToString()),
                        clConnObj.GetSqlParam("@rIsclosed", SqlDbType.Bit, setupEntities.Isclose.ToString()),
                        clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, setupEntities.StoreLocationId),
                        clConnObj.GetSqlParam("@rGradeFrom", SqlDbType.Int, setupEntities.GradeFrom),
                        clConnObj.GetSqlParam("@rGradeTo", SqlDbType.Int, setupEntities.GradeTo),
                        clConnObj.GetSqlParam("@rProcessTypeId", SqlDbType.Int, setupEntities.ProcessTypeId.ToString()),
                        clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, setupEntities.SetupGroupId),
                        clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, setupEntities.MainTypeId),
                        clConnObj.GetSqlParam("@rIsTargetGroupRestrictInHR", SqlDbType.Bit, setupEntities.IsTargetGroupRestrictInHR.ToString())));
                }
            }
            catch (Exception ex)
            {
                // If either call throws, Result stays 0, so the code falls through to the generic
                // error message below.
                Serilog.Log.Error(ex, ex.Message);
            }

            // A positive Result alone means success; the Id then tells an update (Id above 0) from
            // a create (Id 0).
            if (Result > 0 && setupEntities.Id > 0)
            {
             // The audit entry is written only when the session has a SessionId. The call sits
             // outside the try, so this method does not catch an exception thrown by it.
             if (!string.IsNullOrEmpty(LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId))
                  await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.CSRSetup, BaseFrameworkBE.UserActivitytype.Update.ToString(), setupEntities.Id, "Id-" + setupEntities.Id.ToString() + " Title-" + setupEntities.Title, 3, 2023);
                return new Dictionary<string, string> { { "Id", "1" }, { "TempData", "Updated Successfully" } };
            }
            else if (Result > 0 && setupEntities.Id == 0)
            {
                // For a create, setupEntities.Id is still 0 at this point, so the audit entry
                // records Id 0 and only the title in its text.
                if (!string.IsNullOrEmpty(LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId))
                    await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.CSRSetup, BaseFrameworkBE.UserActivitytype.Create.ToString(), setupEntities.Id, " Title-" + setupEntities.Title, 3, 2023);

                return new Dictionary<string, string> { { "Id", "1" }, { "TempData", "Created Successfully" } };
            }
            else if (Result == -102)
            {
                // A status of "2" with a message marks a validation failure. Create puts this
                // message in TempData["ErrorMessage"].
                return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Round Number Already Exists" } };
            }
            else if (Result == -103)
            {
                return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Name Already Exists" } };
            }
            else
            {
                // When no known code matches, the message depends only on whether the entity was
                // new. A failed modify and a negative Id therefore show the same text.
                if (setupEntities.Id == 0)
                    return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Error in Creating Data" } };
                else
                    return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Error in Updating Data" } };
            }
        }
        #endregion
    }
}
