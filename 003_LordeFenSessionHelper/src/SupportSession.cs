/*
 * Exposes typed lists of support records as static properties backed by the session helpers
 * inherited from SessionWrapper. Each getter reads one fixed string key through
 * GetFromSession_Obj, with the list type as its type argument. Each setter writes the assigned
 * value under that same key with SetInSession. No two properties share a key, so callers store and
 * read each list independently.
 */
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Business.Support.UtilityBE;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Resources;
using System.Xml.XPath;

namespace LordeFen.SessionHelper
{
  public class SupportSession: SessionWrapper
  {
    public SupportSession(IHttpContextAccessor _httpcontextaccessor):base(httpContextAccessor)
    {

    }
    #region UtilityBE
    /// <summary>
    /// The session key differs in case from the property name ("DataList" against "Datalist"), so
    /// code that reads the session directly must use the key exactly as written.
    /// </summary>
    public static List<BioMedicalWaste> BioMedicalWasteDatalist
    {
      get
      {
        return GetFromSession_Obj<List<BioMedicalWaste>>("BioMedicalWasteDataList");
      }
      set
      {
        SetInSession("BioMedicalWasteDataList", value);
      }
    }
    /// <summary>
    /// This list has the same Contact element type as ContactMasterDatalist but its own key, so
    /// setting one list leaves the other unchanged.
    /// </summary>
    public static List<Contact> ContactTypeMasterDatalist
    {
      get
      {
        return GetFromSession_Obj<List<Contact>>("ContactTypeDataList");
      }
      set
      {
        SetInSession("ContactTypeDataList", value);
      }
    }
    public static List<Contact> ContactMasterDatalist
    {
      get
      {
        return GetFromSession_Obj<List<Contact>>("ContactDataList");
      }
      set
      {
        SetInSession("ContactDataList", value);
      }
    }
    public static List<PhotoCategoryMaster> PhotoCategoryMasterDatalist
    {
      get
      {
        return GetFromSession_Obj<List<PhotoCategoryMaster>>("PhotoCategoryMasterDataList");
      }
      set
      {
        SetInSession("PhotoCategoryMasterDataList", value);
      }
    }
    public static List<PhotoMaster> PhotoMasterDatalist
    {
      get
      {
        return GetFromSession_Obj<List<PhotoMaster>>("PhotoMasterDataList");
      }
      set
      {
        SetInSession("PhotoMasterDataList", value);
      }
    }
    #endregion

    #region OtherBE

    public static List<VehicleMaster> VehicleMasterList
    {
      get
      {
        return GetFromSession_Obj<List<VehicleMaster>>("VehicleMasterDataList");
      }
      set
      {
        SetInSession("VehicleMasterDataList", value);
      }
    }

    /// <summary>
    /// This list holds the same element type as VehicleMaintenanceDetailList under a separate key,
    /// so the two lists are stored and replaced independently.
    /// </summary>
    public static List<VehicleMaintenance> VehicleMaintenanceList
    {
      get
      {
        return GetFromSession_Obj<List<VehicleMaintenance>>("VehicleMaintenanceDataList");
      }
      set
      {
        SetInSession("VehicleMaintenanceDataList", value);
      }
    }

    //Holds all vehicle maintenance details in session
    public static List<VehicleMaintenance> VehicleMaintenanceDetailList
    {
      get
      {
        return GetFromSession_Obj<List<VehicleMaintenance>>("VehicleMaintenanceDetailDataList");
      }
      set
      {
        SetInSession("VehicleMaintenanceDetailDataList", value);
      }
    }

    //Holds the beneficiary type master list in session
    public static List<LordeFen.Core.Business.Support.OtherBE.WellnessBeneficiaryTypeMaster> WellnessBeneficiaryTypeMasterList
    {
      // The type is written fully qualified even though its namespace is imported above, and the
      // key follows the same "DataList" suffix pattern as the other properties.
      get
      {
        return GetFromSession_Obj<List<LordeFen.Core.Business.Support.OtherBE.WellnessBeneficiaryTypeMaster>>("WellnessBeneficiaryTypeMasterDataList");
      }
      set
      {
        SetInSession("WellnessBeneficiaryTypeMasterDataList", value);
      }
    }

    #endregion

  }
}
