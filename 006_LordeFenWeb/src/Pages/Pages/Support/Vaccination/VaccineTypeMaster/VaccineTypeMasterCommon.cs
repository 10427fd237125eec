/*
 * Loads, saves and deletes vaccine types and their dose rows by running database commands through
 * a connection helper, with every call scoped to the signed-in user's organisation. A save runs in
 * two steps. The master procedure runs first and returns either the saved id or a negative code.
 * Only a positive id leads on to GenrateXML, which packs the dose list into one XML string for the
 * detail procedure. Each public method catches and logs its own exceptions and returns an empty
 * list or zero instead of throwing, so callers must check the returned value to detect failure.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.Support.VaccinationBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;
using System.Security;
using System.Text;
namespace LordeFen.Web.Pages.Pages.Support.Vaccination.VaccineTypeMaster;

public class VaccineTypeMasterCommon
{
    #region Global
    private readonly IOptions<ConnectionStrings> strConnectionString;
    #endregion

    #region Constructors
    public VaccineTypeMasterCommon(IOptions<ConnectionStrings> _strConnectionString)
    {
        strConnectionString = _strConnectionString;
    }
    /// <summary>
    /// Every access builds a new clConn from the stored options, so each call below works with its
    /// own helper instance.
    /// </summary>
    public clConn clConnObj { get { return new clConn(strConnectionString); } }
    #endregion
    /// <summary>
    /// Stored procedure names used by the methods below. Each one is run with
    /// CommandType.StoredProcedure.
    /// </summary>
    readonly string _vaccineTypeMasterGet = "[sSupport].[pVaccineTypeMasterGet]";
    readonly string _vaccineTypeDetailGet = "[sSupport].[pVaccineTypeDetailGet]";
    readonly string _vaccineTypeMasterAddOrUpdate = "[sSupport].[pVaccineTypeMasterAddOrUpdate]";
    readonly string vaccineTypeMasterDetailAdd = "sSupport.pVaccineTypeDetailAddUpdate";
    readonly string _vaccineTypeDetailDelete = "[sSupport].[pDeleteVaccineTypeDetail]";
    /// <summary>
    /// Get List from VaccineMaster
    /// </summary>
    /// <returns></returns>
    public async Task<List<SelectListItem>> BindVaccineMasterList()
    {
        // Starts empty, so a query that throws gives the caller an empty list rather than null.
        List<SelectListItem> listItems = [];
        try
        {
            bool rIsObsolete = false;
            // Unlike the other methods, this command is run as CommandType.Text. It is given the
            // obsolete flag fixed to false and the user's organisation id as parameters.
            string cmdText = mr.auma.s;
            var ListItems = await clConnObj.ExecuteSQLAsync<SelectListItem>(cmdText, System.Data.CommandType.Text, new SqlParameter[]{
                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, rIsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
            });
            listItems = ListItems.ToList();
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        return listItems;
    }
    /// <summary>
    /// Method to create or Update VacineMasterDetail
    /// </summary>
    /// <param name="masterEntity"></param>
    /// <returns></returns>
    public async Task<Dictionary<string, string>> CreateOrUpdateVaccineTypeMaster(LordeFen.Core.Business.Support.VaccinationBE.VaccineTypeMaster masterEntity)
    {
        // Stays 0 if the master call throws. That falls through to the generic "Error in Saving
        // Data" result at the end.
        int Result = 0;
        try
        {
            string VaccineResult;
            VaccineResult = await clConnObj.ExecuteSQLScalarAsync(this._vaccineTypeMasterAddOrUpdate, System.Data.CommandType.StoredProcedure,

            [   clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId",SqlDbType.Int,masterEntity.Id.ToString()),
                    clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar, masterEntity.Code),
                    clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar, masterEntity.Title),
                    clConnObj.GetSqlParam("@rVaccineMasterId",SqlDbType.Int, masterEntity.VaccineMasterId),
                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, masterEntity.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rUpdatedUserId",SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())]);
            // A positive value is the saved type's id. Other values are codes matched below, such
            // as -102 for a duplicate code and -103 for a duplicate title.
            Result = Convert.ToInt32(VaccineResult);
            if (Result > 0)
            {
                // Doses are saved under the returned id, so a new type's doses get the id it was
                // just given. A failed dose save (0) is reported as a save error.
                if (await CreateOrUpdateVaccineTypeMasterDetail(masterEntity.VaccineTypeMasterDetailList!, Result) == 0)
                {
                    Result = 0;
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        // The entity's incoming Id, not Result, decides between update and create: an Id of 0
        // means a new type. The audit entry is written only when Result is still positive after
        // the dose save.
        if (Result > 0 && masterEntity.Id > 0)   // checks for update  
        {
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                (int)LordeFen.Core.Framework.BaseFrameworkBE.SupportScreenId.Vaccination.VaccineTypeMaster,
                $"Update",
                masterEntity.Id,
                "VaccineType-" + masterEntity.Id.ToString() + ",Code-" + masterEntity.Code,
                3, 2023, false,
                false);
            // An "Id" of "1" tells the caller the save succeeded, and "Tempvalue" carries the
            // message to show. Every failure path returns "2" instead.
            return new Dictionary<string, string>()
                {
                    { "Id",  "1"},
                    { "Tempvalue",  "Updated SuccessFully" }
                };
        }
        if (Result > 0 && masterEntity.Id == 0)   //checks for create
        {
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                (int)LordeFen.Core.Framework.BaseFrameworkBE.SupportScreenId.Vaccination.VaccineTypeMaster,
                $"Create",
                0L,
                "VaccineType-" + masterEntity.Id.ToString() + ",Code-" + masterEntity.Code,
                3, 2023, false,
                false);
            return new Dictionary<string, string>()
                {
                    { "Id",  "1"},
                    { "Tempvalue",  "Created SuccessFully" }
                };
        }
        // Reached only for results of zero or below. Zero, from an exception or a failed dose
        // save, matches neither code and ends at the generic message.
        if (Result == -102)
        {
            return new Dictionary<string, string>()
                {
                    { "Id",  "2"},
                    { "Tempvalue",  "Same Code Already Exists" }
                };
        }
        if (Result == -103)
        {
            return new Dictionary<string, string>()
                {
                    { "Id",  "2"},
                    { "Tempvalue",  "Same Title Already Exists" }
                };
        }
        return new Dictionary<string, string>()
                {
                    { "Id",  "2"},
                    { "Tempvalue",  "Error in Saving Data" }
                };
    }
    /// <summary>
    /// Method to create or Update VaccineTypeMaster
    /// </summary>
    /// <param name="masterEntity"></param>
    /// <param name="VaccineTypeMasterId"></param>
    /// <returns></returns>
    public async Task<int> CreateOrUpdateVaccineTypeMasterDetail(List<VaccineTypeMasterDetailList> masterEntity,int VaccineTypeMasterId)
    {
        string XML = "";
        int Result = 0;
        try
        {
            // The whole dose list for the type is sent to the procedure in a single call as one
            // XML string.
            XML = GenrateXML(masterEntity,VaccineTypeMasterId);

            Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(this.vaccineTypeMasterDetailAdd, System.Data.CommandType.StoredProcedure,

                [clConnObj.GetSqlParam("@rXML",SqlDbType.NVarChar, XML),
                 clConnObj.GetSqlParam("@rOrgId",SqlDbType.NVarChar, SecuritySession.UserProfile.OrgId)]));

        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        // 0 means failure, either from an exception or because the procedure returned 0.
        // CreateOrUpdateVaccineTypeMaster treats 0 as a save error.
        return Result;
    }
    /// <summary>
    /// Method to delete vaccine type master
    /// </summary>
    /// <param name="masterEntity"></param>
    /// <returns></returns>
    public async Task<short> DeleteVacccineTypeDetail(VaccineTypeMasterDetailList masterEntity)
    {
        short Result = 0;
        try
        {
            string VaccineResult;
            VaccineResult = await clConnObj.ExecuteSQLScalarAsync(this._vaccineTypeDetailDelete, System.Data.CommandType.StoredProcedure,

            [   clConnObj.GetSqlParam("@rId",SqlDbType.Int,masterEntity.Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rVaccineTypeMasterId",SqlDbType.Int, masterEntity.VaccineTypeMasterId.ToString())]);
            // The scalar result is converted to short and returned as is. 0 is also returned when
            // an exception was caught.
            Result = Convert.ToInt16(VaccineResult);
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        return Result;
    }
    /// <summary>
    /// Method to get the list of Type Master
    /// </summary>
    /// <param name="vaccineTypeMaster"></param>
    /// <returns></returns>
    public async Task<List<LordeFen.Core.Business.Support.VaccinationBE.VaccineTypeMaster>> GetVaccineTypeList(LordeFen.Core.Business.Support.VaccinationBE.VaccineTypeMaster vaccineTypeMaster, bool IsUpdate = false)
    {
        List<LordeFen.Core.Business.Support.VaccinationBE.VaccineTypeMaster> vaccineTypeMasterList = [];
        try
        {
            // The search filters come from the passed entity. If Code or Title is null, calling
            // ToString on it throws. That exception is caught and logged, and an empty list is
            // returned.
            var VaccineResult = await clConnObj.ExecuteSQLAsync<LordeFen.Core.Business.Support.VaccinationBE.VaccineTypeMaster>(_vaccineTypeMasterGet, System.Data.CommandType.StoredProcedure,
           [   clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
               clConnObj.GetSqlParam("@rId",SqlDbType.NVarChar,vaccineTypeMaster.Id.ToString()),
               clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar, vaccineTypeMaster.Code.ToString()),
               clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar, vaccineTypeMaster.Title.ToString()),
               clConnObj.GetSqlParam("@rVaccineMasterId",SqlDbType.Int, vaccineTypeMaster.VaccineMasterId.ToString())]);
            vaccineTypeMasterList = VaccineResult.ToList();
            // In update mode, only the first returned row gets its doses. They are fetched by the
            // requested Id, not by that row's own id.
            if (IsUpdate == true &&  vaccineTypeMasterList.Count >0)
            {
                LordeFen.Core.Business.Support.VaccinationBE.VaccineTypeMaster vaccineTypeMasters1 =  vaccineTypeMasterList[0];
                var VaccineResult1 = await clConnObj.ExecuteSQLAsync<VaccineTypeMasterDetailList>(this._vaccineTypeDetailGet, System.Data.CommandType.StoredProcedure,
                              [clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                               clConnObj.GetSqlParam("@rId",SqlDbType.NVarChar,vaccineTypeMaster.Id.ToString())]);
                // Replaces the first row's dose list with the detail procedure's rows.
                vaccineTypeMasters1.VaccineTypeMasterDetailList = VaccineResult1.ToList();
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        return vaccineTypeMasterList;
    }
    /// <summary>
    /// Method to genrate XML from List of VaccineTypeMaster
    /// </summary>
    /// <param name="detailLists"></param>
    /// <returns></returns>
    private string GenrateXML(List<VaccineTypeMasterDetailList> detailLists, int VaccineTypeMasterId)
    {
        // Stays empty if building the XML throws, so the detail procedure then receives an empty
        // string.
        string xmlmasterEntityData = string.Empty;
        StringBuilder stringBuilder = new StringBuilder();
        // Tracks each item's position in the list, starting at 1 for the first item.
        short doseNumber = 0;
        try
        {
            stringBuilder.Append("<Table>\r\n");
            foreach (var item in detailLists)
            {
                doseNumber =Convert.ToInt16( doseNumber +1);
                // Only rows without a dose number take their position, because the counter
                // advances for every row. For example, rows numbered 0, 5, 0 become 1, 5, 3. This
                // changes the caller's items in place.
                if (item.DoseNumber == 0)
                {
                    item.DoseNumber = doseNumber;
                }
                string XMLName = "VaccineTypeMasterDetail";
                stringBuilder.Append("<" + XMLName + " ");
                stringBuilder.Append("Id = '" + item.Id.ToString() + "' ");
                // Title is escaped because each value sits inside a single-quoted attribute, so a
                // quote or angle bracket would otherwise break the markup. The other values are
                // numbers written with ToString.
                stringBuilder.Append("Title = '" + SecurityElement.Escape(item.Title) + "' ");
                stringBuilder.Append("Frequency = '" + item.Frequency.ToString() + "' ");
                stringBuilder.Append("DoseNumber = '" + item.DoseNumber.ToString() + "' ");
                // Every row carries the master id passed in, not the item's own master id field.
                // That is how doses of a just-created type point to its new id.
                stringBuilder.Append("VaccineTypeMaster = '" + VaccineTypeMasterId.ToString() + "' ");
                stringBuilder.Append("/>\r\n");
            }
            // An empty dose list produces only the opening and closing Table tags.
            stringBuilder.Append("</Table>");
            xmlmasterEntityData = stringBuilder.ToString();
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        return xmlmasterEntityData;
    }

}
