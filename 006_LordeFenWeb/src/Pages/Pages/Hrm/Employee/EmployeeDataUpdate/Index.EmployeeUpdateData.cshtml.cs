/*
 * Handles a posted JSON filter for the employee data update grid. The handler parses the raw body
 * into a dynamic object and copies each filled-in field into page properties. Only when a
 * subcategory is chosen does it build an EmployeeData search object and pass it, with the paging
 * values, to the employee data update service. It returns the resulting rows together with the
 * grid type dropdown items as one JSON object.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeDataUpdate
{
  public partial class IndexModel : MasterPageModel
  {
    #region Properties

    /// <summary>
    /// Exposes the backing field _lstEmployeeDetails; the handler stores its search result here
    /// before serializing it.
    /// </summary>
    public List<EmployeeData> LstEmployeeDetails { get { return _lstEmployeeDetails; } set { _lstEmployeeDetails = value; } }


    #endregion
    #region JSONRESULTMETHODS

    public async Task<JsonResult> OnPostEmployeeUpdateData([FromBody] object str)
    {
      // The body must carry every key read below, since each one is reached through its Value.
      dynamic input = JObject.Parse(str.ToString());

      // An empty string leaves the property at its current value; int.Parse throws on non-numeric
      // text.
      if (!string.IsNullOrEmpty(input.CategoryId.Value))
      {
        CategoryId = int.Parse(input.CategoryId.Value);
      }

      if (!string.IsNullOrEmpty(input.SubcategoryId.Value))
      {
        SubCategoryId = int.Parse(input.SubcategoryId.Value);
      }

      if (!string.IsNullOrEmpty(input.CompanyId.Value))
      {
        CompanyId = int.Parse(input.CompanyId.Value);
      }

      if (!string.IsNullOrEmpty(input.DepartmentGroupId.Value))
      {
        DepartmentGroupId = int.Parse(input.DepartmentGroupId.Value);
      }

      if (!string.IsNullOrEmpty(input.DepartmentId.Value))
      {
        DepartmentId = int.Parse(input.DepartmentId.Value);
      }

      if (!string.IsNullOrEmpty(input.TypeId.Value))
      {
        TypeId = int.Parse(input.TypeId.Value);
      }

      if (!string.IsNullOrEmpty(input.StatusId.Value))
      {
        StatusId = int.Parse(input.StatusId.Value);
      }

      // IsBlank is taken as sent, with no empty check.
      IsBlankEmployeeData = input.IsBlank.Value;

      if (!string.IsNullOrEmpty(input.LocationId.Value))
      {
        LocationId = int.Parse(input.LocationId.Value);
      }

            if (!string.IsNullOrEmpty(input.SubCategoryText.Value))
            {
                SubCategoryText = input.SubCategoryText.Value;
            }

      if (!string.IsNullOrEmpty(input.FromValue.Value))
      {
        // Convert.ToInt64 turns text such as "25" into 25.
        FromValue = Convert.ToInt64(input.FromValue.Value);
      }

      if (!string.IsNullOrEmpty(input.ToValue.Value))
      {
        ToValue = Convert.ToInt64(input.ToValue.Value);
      }

      if (!string.IsNullOrEmpty(input.PageNumber.Value))
      {
        PageNumber = Convert.ToInt64(input.PageNumber.Value);
      }

      if (!string.IsNullOrEmpty(input.DisplayRecord.Value))
      {
        DisplayRecord = Convert.ToInt16(input.DisplayRecord.Value);
      }

      Code = input.Code.Value;

      EmployeeData newSearchParams = new();
      List<EmployeeData> lstEmployeeDataUpdate = new();
      List<SelectListItem> lstGridTypeDropdown = new();
      // A SubcategoryId of "" or "0" skips the search and returns an empty grid.
      if (SubCategoryId > 0)
      {
        newSearchParams.CategoryId = CategoryId;
        newSearchParams.SubCategory = SubCategoryText;
        newSearchParams.OrgId = Convert.ToInt16(SecuritySession.UserProfile.OrgId);
        newSearchParams.IsBlank = IsBlankEmployeeData;
        newSearchParams.LocationId = LocationId;

        // Zero or negative ids leave the search field at its default.
        if (StatusId > 0)
        {
          newSearchParams.StatusId = StatusId;
        }

        if (DepartmentId > 0)
        {
          newSearchParams.DepartmentId = DepartmentId;
        }

        if (CompanyId > 0)
        {
          newSearchParams.CompanyId = CompanyId;
        }


                // A null Code is sent to the service as an empty string.
                string _Code = String.Empty;
                if (!string.IsNullOrEmpty(Code)) { _Code = Code; }
                newSearchParams.Code = _Code;

                if (TypeId > 0)
        {
          newSearchParams.EmployeeTypeId = TypeId;
        }

        lstEmployeeDataUpdate = await EmployeeDataUpdateService().GetEmployeeDataUpdateList(newSearchParams, PageNumber, Convert.ToInt64(FromValue), Convert.ToInt64(ToValue), DisplayRecord);

        LstEmployeeDetails = lstEmployeeDataUpdate;
      }
      else
      {
        LstEmployeeDetails=new();
      }

        // The dropdown is loaded in both branches, so the grid types return even with no rows.
        lstGridTypeDropdown = await LoadGridDropDownList();
        // These member names become the JSON keys the caller reads.
        var list = new
      {
        lstEmployeeData = LstEmployeeDetails,
        lstGridType = lstGridTypeDropdown
      };

      return new JsonResult(list);
    }
    #endregion
  }
}
