/*
 * Serves the Razor page that edits one location master record for the signed-in user's
 * organisation. The constructor resolves the connection string, screen title, navigation id, task
 * permissions and a licence flag. OnGet decodes the record id, fills the drop-down lists and
 * copies the stored record into the bound properties. OnPost passes the posted properties to
 * ModifyLocationMaster, which validates, saves, audits and clears cached drop-downs. OnPostDelete
 * removes the record after a referral check. Messages reach the view through TempData, and two GET
 * handlers return state and sub-group lists as JSON for cascading selects.
 */
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Common.Master.LocationMaster
{
    public class UpdateModel : MasterPageModel
	{
		/// <summary>
		/// Connection settings read from configuration in the constructor. Every LocationMasterDB,
		/// CommonLocationMaster and CommonUtilityDB this page builds is created from it, so it must
		/// be assigned before any of them is used.
		/// </summary>
		private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
		/// <summary>
		/// Returns a fresh LocationMasterDB on each access, so no instance is shared between calls.
		/// </summary>
		public LocationMasterDB LocationMasterDBObject { get { return new LocationMasterDB(strConnectionString); } }
		/// <summary>
		/// A page model is constructed per request, so the title, permissions and licence flag
		/// below are recomputed for every GET and POST.
		/// </summary>
		public  UpdateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,IConfiguration configuration) : base(httpContextAccessor,_strConnectionString) 
		{
			// Filled from configuration rather than from the injected options, which go only to
			// the base class. It is assigned first because the title lookup, CommonObj and the
			// limit check below all read it.
			strConnectionString = getconnectionstring(configuration);
			ScreenName = SetScreenTitle(CommonScreenId.Master.LocationMaster, strConnectionString);
			// Kept from the query string so every redirect in this class can pass it back and keep
			// the navigation context.
			hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
			GetPermission();
			// Blocks on the async call with Result because a constructor cannot await; the limit
			// check two lines down does the same.
			IsLicencedLocation = CommonObj.GetLicensedLocation().Result;
			LocationMasterDB MasterServiceClient = new LocationMasterDB(strConnectionString);
			string CheckCountValue = MasterServiceClient.CheckLocationMasterLimit(SecuritySession.UserProfile.OrgId).Result;
            // The flag ends true only when the location is licensed and the check returns "-104".
            // Licensed with "-104" gives true, licensed with any other value gives false, and
            // unlicensed gives false whatever is returned. OnPost uses this flag to decide whether
            // to recheck the limit before saving.
            switch (CheckCountValue)
            {
				case "-104" when IsLicencedLocation:
                    IsLicencedLocation = true;
					break;
				default:
                    IsLicencedLocation = false;
					break;
			}
		}

		/// <summary>
		/// Like LocationMasterDBObject, builds a new helper on every access from the current
		/// connection string.
		/// </summary>
		CommonLocationMaster CommonObj { get { return new CommonLocationMaster(strConnectionString); } }
		public bool AllowCreate { get; set; }
		public bool AllowEdit { get; set; }
		public bool AllowDelete { get; set; }
		public string ScreenName { get; set; }
		public bool EnableEdit { get; set; }
		public bool EnableDelete { get; set; }

		/// <summary>
		/// Bound properties are filled from the form on POST only. On GET they keep their defaults
		/// until getControlsValue copies the stored record into them.
		/// </summary>
		[BindProperty]
		public int Id { get; set; }

		[BindProperty]
		public string Code { get; set; }

		[BindProperty]
		public int CountryId { get; set; }

		[BindProperty]
		public int StateId { get; set; }

		[BindProperty]
		public string CountryName { get; set; }

		[BindProperty]
		public string StateName { get; set; }

		[BindProperty]
		public string Name { get; set; }

		[BindProperty]
		public string StreetOne { get; set; }

		[BindProperty]
		public string StreetTwo { get; set; }

		[BindProperty]
		public string StreetThree { get; set; }

		[BindProperty]
		public string CityName { get; set; }

		[BindProperty]
		public string Zipcode { get; set; }

		[BindProperty]
		public string PhoneNo { get; set; }

		[BindProperty]
		public string FaxNo { get; set; }

		[BindProperty]
		public string NameOfOccupier { get; set; }

		[BindProperty]
		public string AddressOfOccupier { get; set; }

		[BindProperty]
		public string SmallAdressOne { get; set; }

		[BindProperty]
		public string SmallAdressTwo { get; set; }

		[BindProperty]
		public string RegistrationNumber { get; set; }

		[BindProperty]
		public string LicenceNumber { get; set; }

		[BindProperty]
		public string EsicNumber { get; set; }

		[BindProperty]
		public string EsicAddressOne { get; set; }

		[BindProperty]
		public string EsicAddressTwo { get; set; }

		[BindProperty]
		public string NatureOfIndustry { get; set; }

		[BindProperty]
		public string ByProduct { get; set; }

		[BindProperty]
		public string DangerousOperation { get; set; }

		[BindProperty]
		public string NatureOfTestHazardous { get; set; }

		[BindProperty]
		public string NatureofTestNonHazardous { get; set; }

		[BindProperty]
		public string RawMaterialUsed { get; set; }

		[BindProperty]
		public string HazardousProcess { get; set; }

		[BindProperty]
		public string Cmo { get; set; }

		[BindProperty]
		public string NicNumber { get; set; }

		[BindProperty]
		public int LocationMainGroupId { get; set; }

		/// <summary>
		/// Nullable so an unselected sub group can post as null; ModifyLocationMaster turns null
		/// into 0 before validating.
		/// </summary>
		[BindProperty]
		public int? LocationSubGroupId { get; set; }

		[BindProperty]
		public string LocationMainGroupName { get; set; }

		[BindProperty]
		public string LocationSubGroupName { get; set; }

		[BindProperty]
		public string NameOfOrganization { get; set; }

		[BindProperty]
		public string CertifyingSurgeon { get; set; }

		[BindProperty]
		public string PeriodicFormNo { get; set; }

		[BindProperty]
		public string PeriodicFormTitle { get; set; }

		[BindProperty]
		public string PeriodicFormDetail { get; set; }

		[BindProperty]
		public string PreEmploymentFormNo { get; set; }

		[BindProperty]
		public string PreEmploymentFormTitle { get; set; }

		[BindProperty]
		public string PreEmploymentFormDetail { get; set; }

		[BindProperty]
		public string PeriodicComprehensiveFormNo { get; set; }

		[BindProperty]
		public string PeriodicComprehensiveFormTitle { get; set; }

		[BindProperty]
		public string PeriodicComprehensiveFormDetail { get; set; }

		[BindProperty]
		public string PreEmploymentComprehensiveFormNo { get; set; }

		[BindProperty]
		public string PreEmploymentComprehensiveFormTitle { get; set; }

		[BindProperty]
		public string PreEmploymentComprehensiveFormDetail { get; set; }

        [BindProperty]
        public bool IsActiveHealth { get; set; }

        [BindProperty]
		public List<SelectListItem> _LocationSubGroupList { get; set; }

		[BindProperty]
		public List<SelectListItem> _LocationMainGroupList { get; set; }

		[BindProperty]
		public List<SelectListItem> _CountryList { get; set; }

		[BindProperty]
		public List<SelectListItem> _StateList { get; set; }

		[BindProperty]
		public string Message { get; set; }

		[BindProperty]
		public string ErrorMessage { get; set; }

		[BindProperty]
		public bool IsObsolete { get; set; }

		[BindProperty]
		public int? hdnNavId { get; private set; }

		/// <summary>
		/// Set in the constructor. On POST, a form field with this name is bound after construction
		/// and replaces that value before OnPost reads it.
		/// </summary>
		[BindProperty]
		public bool IsLicencedLocation { get; set; }

		/// <summary>
		/// Looks up create, update and delete rights for the location master task and exposes them
		/// as three public flags.
		/// </summary>
		private void GetPermission()
		{
			AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.LocationMaster, PermissionType.Create);
			AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.LocationMaster, PermissionType.Update);
			AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.LocationMaster, PermissionType.Delete);
		}
		/// <summary>
		/// Decodes the id from the link and loads the drop-downs before the record, because
		/// getControlsValue then replaces the state and sub-group lists with ones chosen by the
		/// record's country and main group. Any exception, such as a non-numeric id or a failed
		/// lookup, is logged and sends the user back to Index with an error.
		/// </summary>
		public async Task<IActionResult> OnGet(string locationmasterid)
		{
			try
			{
				LocationMasterDB MasterServiceClient = new LocationMasterDB(strConnectionString);
				locationmasterid = LordeFen.Core.Common.Common.Decode(locationmasterid);
				// A null decode result skips all loading, and the empty page is rendered.
				if (locationmasterid != null)
				{
					await LoadDropDownList();
					await getControlsValue(Convert.ToInt32(locationmasterid));

					string CheckCountValue = await MasterServiceClient.CheckLocationMasterLimit(SecuritySession.UserProfile.OrgId);
					// The TempData check stops this warning from overwriting one OnPost has
					// already stored, since OnPost redirects here after its own limit check.
					if(CheckCountValue == "-104" && TempData["WarningMessage"] == null)
                    {
						TempData["WarningTitle"] = "Warning !";
						TempData["WarningMessage"] = "Your extra location limit has been exceeded please contact your Administrator";
					}
				}
			}
			catch(Exception sqlEx)
			{
				Log.Error(sqlEx, sqlEx.Message);
				TempData["ErrorMessage"] = "Error on loading data";
				return RedirectToPage("./Index",new { hdnNavId = this.hdnNavId });
			}
			return Page();
		}

		/// <summary>
		/// Saves the posted record and re-renders the page instead of redirecting, so the posted
		/// values stay on screen. The code returned by ModifyLocationMaster is not inspected,
		/// because that method has already written its message to TempData.
		/// </summary>
		public async Task<IActionResult> OnPost()
		{
			try
			{
				// When the flag is set, the limit is checked again and a "-104" result stops the
				// save: a warning is stored and the user is redirected to this page with the
				// encoded Id.
				if (IsLicencedLocation)
				{
					LocationMasterDB MasterServiceClient = new LocationMasterDB(strConnectionString);
					string CheckCountValue = await MasterServiceClient.CheckLocationMasterLimit(SecuritySession.UserProfile.OrgId);

					switch (CheckCountValue)
					{
						case "-104":
							TempData["WarningTitle"] = "Warning !";
							TempData["WarningMessage"] = "Your extra user limit has been exceeded please contact your Administrator";
							return RedirectToPage("./Update", new {  locationmasterid = LordeFen.Core.Common.Common.Encode(Id.ToString()),hdnNavId = this.hdnNavId });
					}
				}

				long errorCode = await ModifyLocationMaster();
				// Rebuilds the lists from the posted CountryId and LocationMainGroupId so the
				// state and sub-group options match the selections just submitted.
				await LoadDropDownList();

				return Page();
			}
			catch (Exception sqlEx)
			{
				// The error is logged and the page is shown again with the posted values and a
				// generic message.
				Log.Error(sqlEx, sqlEx.Message);
				TempData["ErrorMessage"] = "Error on loading data";
				return Page();
			}
		}

		/// <summary>
		/// Deletes the record named by the bound Id after checking that nothing references it. The
		/// encoded locationmasterid is decoded only to test it for null and to rebuild the redirect
		/// link.
		/// </summary>
		public async Task<IActionResult> OnPostDelete(string locationmasterid)
		{
			IAppCache cache = new CachingService();
			try
			{
				locationmasterid = LordeFen.Core.Common.Common.Decode(locationmasterid);
				if (locationmasterid != null)
				{
					CommonUtilityDB CommonUtilityClient = new CommonUtilityDB(strConnectionString);
					int deletestatus = 0;

					bool isReferedInTransaction = false;
					// A referenced record is never deleted; the user is sent back to the same
					// record with an error.
					isReferedInTransaction = await IsReferedInTransaction(Convert.ToInt32(Id));
					if (isReferedInTransaction)
					{
						TempData["ErrorMessage"] = "Referred Record can not be Deleted";
						await LoadDropDownList();
						return RedirectToPage("./Update", new { locationmasterid = LordeFen.Core.Common.Common.Encode(locationmasterid.ToString()),hdnNavId = this.hdnNavId });
					}


					// Traced results: 1 audits the delete, clears the cached drop-down and moves
					// to Create; -101 and 0 set a generic error; any other value leaves TempData
					// unchanged. Every case except 1, and any exception, ends at the redirect to
					// Update after the try block.
					deletestatus = await CommonUtilityClient.DeleteRecord(SecuritySession.UserProfile.OrgId, Id, "sCommon.tLocationMaster");
					switch (deletestatus)
					{
						case -101:
							TempData["ErrorMessage"] = "Error on loading data";
							break;

						case 0:
							TempData["ErrorMessage"] = "Error on loading data";
							break;
						case 1:
							await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (Int32)CommonScreenId.Master.LocationMaster, "Delete",
                                0, "", 3, 2023, false, false, null);

                            TempData["Message"] = "Record Deleted";
							// The key joins the org, location and user ids. For example, OrgId 5,
							// LocationId 2 and UserId 9 give "5_2_9_LoadDropDownsLocationMaster",
							// so only that user's cached list is dropped.
							cache.Remove(SecuritySession.UserProfile.OrgId + "_" + SecuritySession.UserProfile.LocationId + "_" + SecuritySession.UserProfile.UserId + "_LoadDropDownsLocationMaster");
							return RedirectToPage("./Create",new { hdnNavId = this.hdnNavId });
                    }

				}
			}
			catch (Exception sqlEx)
			{
				Log.Error(sqlEx, sqlEx.Message);
				TempData["ErrorMessage"] = "Error on loading data";
			}

			return RedirectToPage("./Update", new { locationmasterid = LordeFen.Core.Common.Common.Encode(locationmasterid.ToString()) ,hdnNavId = this.hdnNavId});
		}

		/// <summary>
		/// Fetches the location list filtered by id and org, picks the row with the requested id
		/// and copies its fields into the bound properties. Ids of zero or below load nothing and
		/// leave every property at its default.
		/// </summary>
		public async Task getControlsValue(int locationmaster_id)
		{
			List<LordeFen.Core.Application.MasterBE.LocationMaster> _LocationMasterList;
			if (locationmaster_id > 0)
			{
				LordeFen.Core.Application.MasterBE.LocationMaster _LocationMasterData = new LordeFen.Core.Application.MasterBE.LocationMaster();
				_LocationMasterData.Id = locationmaster_id;
				// OrgId passes through its string form into Int16.Parse, which throws for values
				// above 32767; OnGet's catch handles that.
				_LocationMasterData.OrgId = (Int16)Int16.Parse(SecuritySession.UserProfile.OrgId.ToString());
				_LocationMasterList = await LocationMasterDBObject.GetLocationMasterList(_LocationMasterData, false);
				// SingleOrDefault throws if two rows carry the same id, and returns null if none
				// does.
				_LocationMasterData = _LocationMasterList.SingleOrDefault(x => x.Id == locationmaster_id);

				if (_LocationMasterData != null)
				{
					// A zero country calls LoadStates(0); otherwise states are loaded for the
					// record's own country, so the saved StateId can be selected. Sub groups below
					// follow the same rule with the main group id.
					if (_LocationMasterData.CountryId == 0)
					{
						_StateList = await CommonObj.LoadStates(0);
					}
					else
					{
						_StateList = await CommonObj.LoadStatesByCountyId(_LocationMasterData.CountryId);
					}

					if (_LocationMasterData.LocationMainGroupId == 0)
					{
						_LocationSubGroupList = await CommonObj.LoadLocationSubGroup(0);
					}
					else
					{
						_LocationSubGroupList = await CommonObj.LoadLocationSubGroupById(_LocationMasterData.LocationMainGroupId);
					}

					Id = _LocationMasterData.Id;
					Code = _LocationMasterData.Code;
					// The record's Title is shown and posted back through the Name property.
					Name = _LocationMasterData.Title;
					CountryId = _LocationMasterData.CountryId;
					StateId = _LocationMasterData.StateId;
					StreetOne = _LocationMasterData.StreetOne;
					StreetTwo = _LocationMasterData.StreetTwo;
					StreetThree = _LocationMasterData.StreetThree;
					CityName = _LocationMasterData.CityName;
					StateName = _LocationMasterData.StateName;
					CountryName = _LocationMasterData.CountryName;
					Zipcode = _LocationMasterData.ZipCode;
					PhoneNo = _LocationMasterData.PhoneNo;
					FaxNo = _LocationMasterData.FaxNo;
					NameOfOccupier = _LocationMasterData.NameOfOccupier;
					AddressOfOccupier = _LocationMasterData.AddressOfOccupier;
					SmallAdressOne = _LocationMasterData.SmallAddress1;
					SmallAdressTwo = _LocationMasterData.SmallAddress2;
					RegistrationNumber = _LocationMasterData.RegistrationNumber;
					LicenceNumber = _LocationMasterData.LicenceNumber;
					EsicNumber = _LocationMasterData.EsicNumber;
					EsicAddressOne = _LocationMasterData.EsicAddress1;
					EsicAddressTwo = _LocationMasterData.EsicAddress2;
					NatureOfIndustry = _LocationMasterData.NatureOfIndustry;
					ByProduct = _LocationMasterData.ByProduct;
					DangerousOperation = _LocationMasterData.DangerousOperation;
					NatureOfTestHazardous = _LocationMasterData.NatureOfTest;
					NatureofTestNonHazardous = _LocationMasterData.NatureofTestNonHazardous;
					RawMaterialUsed = _LocationMasterData.RowMaterialUsed;
					HazardousProcess = _LocationMasterData.HazardousProcess;
					Cmo = _LocationMasterData.Cmo;
					NicNumber = _LocationMasterData.NicNumber;
					LocationMainGroupId = _LocationMasterData.LocationMainGroupId;
					LocationSubGroupId = _LocationMasterData.LocationSubGroupId;
					LocationMainGroupName = _LocationMasterData.LocationMainGroup;
					NameOfOrganization = _LocationMasterData.NameOfOrganization;
					CertifyingSurgeon = _LocationMasterData.CertifyingSurgeon;
					PeriodicFormNo = _LocationMasterData.FormNo;
					PeriodicFormTitle = _LocationMasterData.FormTitle;
					PeriodicFormDetail = _LocationMasterData.FormDetail;
					PreEmploymentFormNo = _LocationMasterData.PreFormNo;
					PreEmploymentFormTitle = _LocationMasterData.PreFormTitle;
					PreEmploymentFormDetail = _LocationMasterData.PreFormDetail;
					PeriodicComprehensiveFormNo = _LocationMasterData.ComprehensiveFormNo;
					PeriodicComprehensiveFormTitle = _LocationMasterData.ComprehensiveFormTitle;
					PeriodicComprehensiveFormDetail = _LocationMasterData.ComprehensiveFormDetail;
					PreEmploymentComprehensiveFormNo = _LocationMasterData.PreComprehensiveFormNo;
					PreEmploymentComprehensiveFormTitle = _LocationMasterData.PreComprehensiveFormTitle;
					PreEmploymentComprehensiveFormDetail = _LocationMasterData.PreComprehensiveFormDetail;
					IsObsolete = _LocationMasterData.IsObsolete;
					IsActiveHealth= _LocationMasterData.IsActiveHealth;
				}
				else
				{
					// A missing row leaves the bound properties empty and sets only ErrorMessage;
					// the page still renders.
					ErrorMessage = "Error on loading data";
				}


			}
		}
		/// <summary>
		/// Normalises, validates and saves the bound properties, then writes the outcome to
		/// TempData and returns a code. It returns -103 for a main group without a sub group and
		/// -101 for an obsolete record that is still referenced. Otherwise it returns the value
		/// from UpdateLocationMaster: zero or more means success, -102 a duplicate code and -103 a
		/// duplicate name.
		/// </summary>
		private async Task<long> ModifyLocationMaster()
		{
			IAppCache cache = new CachingService();
			// A text field left empty can post as null. These checks store empty strings instead,
			// so the entity sent to UpdateLocationMaster carries no null text.
			if (Code == null)
			{
				Code = "";
			}
			if (CountryName == null)
			{
				CountryName = "";
			}
			if (StateName == null)
			{
				StateName = "";
			}
			if (Name == null)
			{
				Name = "";
			}
			if (StreetOne == null)
			{
				StreetOne = "";
			}
			if (StreetTwo == null)
			{
				StreetTwo = "";
			}

			if (StreetThree == null)
			{
				StreetThree = "";
			}
			if (CityName == null)
			{
				CityName = "";
			}
			if (Zipcode == null)
			{
				Zipcode = "";
			}
			if (FaxNo == null)
			{
				FaxNo = "";
			}
			if (PhoneNo == null)
			{
				PhoneNo = "";
			}
			if (NameOfOccupier == null)
			{
				NameOfOccupier = "";
			}
			if (AddressOfOccupier == null)
			{
				AddressOfOccupier = "";
			}
			if (SmallAdressOne == null)
			{
				SmallAdressOne = "";
			}
			if (SmallAdressTwo == null)
			{
				SmallAdressTwo = "";
			}
			if (RegistrationNumber == null)
			{
				RegistrationNumber = "";
			}
			if (LicenceNumber == null)
			{
				LicenceNumber = "";
			}
			if (EsicNumber == null)
			{
				EsicNumber = "";
			}
			if (EsicAddressOne == null)
			{
				EsicAddressOne = "";
			}
			if (EsicAddressTwo == null)
			{
				EsicAddressTwo = "";
			}
			if (NatureOfIndustry == null)
			{
				NatureOfIndustry = "";
			}
			if (ByProduct == null)
			{
				ByProduct = "";
			}
			if (DangerousOperation == null)
			{
				DangerousOperation = "";
			}
			if (NatureOfTestHazardous == null)
			{
				NatureOfTestHazardous = "";
			}
			if (NatureofTestNonHazardous == null)
			{
				NatureofTestNonHazardous = "";
			}
			if (RawMaterialUsed == null)
			{
				RawMaterialUsed = "";
			}
			if (HazardousProcess == null)
			{
				HazardousProcess = "";
			}
			if (Cmo == null)
			{
				Cmo = "";
			}
			if (NicNumber == null)
			{
				NicNumber = "";
			}
			if (LocationMainGroupName == null)
			{
				LocationMainGroupName = "";
			}
			if (NameOfOrganization == null)
			{
				NameOfOrganization = "";
			}
			if (CertifyingSurgeon == null)
			{
				CertifyingSurgeon = "";
			}
			if (PeriodicFormNo == null)
			{
				PeriodicFormNo = "";
			}
			if (PeriodicFormTitle == null)
			{
				PeriodicFormTitle = "";
			}
			if (PeriodicFormDetail == null)
			{
				PeriodicFormDetail = "";
			}
			if (PreEmploymentFormNo == null)
			{
				PreEmploymentFormNo = "";
			}
			if (PreEmploymentFormTitle == null)
			{
				PreEmploymentFormTitle = "";
			}
			if (PreEmploymentFormDetail == null)
			{
				PreEmploymentFormDetail = "";
			}
			if (PeriodicComprehensiveFormNo == null)
			{
				PeriodicComprehensiveFormNo = "";
			}
			if (PeriodicComprehensiveFormTitle == null)
			{
				PeriodicComprehensiveFormTitle = "";
			}
			if (PeriodicComprehensiveFormDetail == null)
			{
				PeriodicComprehensiveFormDetail = "";
			}
			if (PreEmploymentComprehensiveFormNo == null)
			{
				PreEmploymentComprehensiveFormNo = "";
			}
			if (PreEmploymentComprehensiveFormTitle == null)
			{
				PreEmploymentComprehensiveFormTitle = "";
			}
			if (PreEmploymentComprehensiveFormDetail == null)
			{
				PreEmploymentComprehensiveFormDetail = "";
			}

			// A null sub group becomes 0 so the check below can compare it. For example, main
			// group 4 with no sub group posted returns -103 before anything is saved.
			if (LocationSubGroupId == null)
			{
				LocationSubGroupId = 0;
			}

            if (LocationMainGroupId > 0 && LocationSubGroupId == 0)
            {
                TempData["ErrorMessage"] = "Please Select Location Sub Group";
                return -103;
            }

            // Copies every bound property into a new entity. OrgId comes from the session, not the
            // form, so the record is saved under the signed-in user's organisation.
            LordeFen.Core.Application.MasterBE.LocationMaster LocationMasterData = new LordeFen.Core.Application.MasterBE.LocationMaster();
			LocationMasterData.Id = Id;
			LocationMasterData.Code = Code;
			LocationMasterData.CountryName = CountryName;
			LocationMasterData.StateName = StateName;
			LocationMasterData.CountryId = CountryId;
			LocationMasterData.StateId = StateId;
			LocationMasterData.Title = Name;
			LocationMasterData.StreetOne = StreetOne;
			LocationMasterData.StreetTwo = StreetTwo;
			LocationMasterData.StreetThree = StreetThree;
			LocationMasterData.CityName = CityName;
			LocationMasterData.ZipCode = Zipcode;
			LocationMasterData.PhoneNo = PhoneNo;
			LocationMasterData.FaxNo = FaxNo;
			LocationMasterData.NameOfOccupier = NameOfOccupier;
			LocationMasterData.AddressOfOccupier = AddressOfOccupier;
			LocationMasterData.SmallAddress1 = SmallAdressOne;
			LocationMasterData.SmallAddress2 = SmallAdressTwo;
			LocationMasterData.RegistrationNumber = RegistrationNumber;
			LocationMasterData.LicenceNumber = LicenceNumber;
			LocationMasterData.EsicNumber = EsicNumber;
			LocationMasterData.EsicAddress1 = EsicAddressOne;
			LocationMasterData.EsicAddress2 = EsicAddressTwo;
			LocationMasterData.NatureOfIndustry = NatureOfIndustry;
			LocationMasterData.ByProduct = ByProduct;
			LocationMasterData.DangerousOperation = DangerousOperation;
			LocationMasterData.NatureOfTest = NatureOfTestHazardous;
			LocationMasterData.NatureofTestNonHazardous = NatureofTestNonHazardous;
			LocationMasterData.RowMaterialUsed =RawMaterialUsed;
			LocationMasterData.HazardousProcess = HazardousProcess;
			LocationMasterData.Cmo = Cmo;
			LocationMasterData.NicNumber = NicNumber;
			LocationMasterData.LocationMainGroupId = LocationMainGroupId;
			LocationMasterData.LocationSubGroupId = LocationSubGroupId;
			LocationMasterData.LocationMainGroup = LocationMainGroupName;
			LocationMasterData.NameOfOrganization = NameOfOrganization;
			LocationMasterData.CertifyingSurgeon = CertifyingSurgeon;
			LocationMasterData.FormNo = PeriodicFormNo;
			LocationMasterData.FormTitle = PeriodicFormTitle;
			LocationMasterData.FormDetail = PeriodicFormDetail;
			LocationMasterData.PreFormNo = PreEmploymentFormNo;
			LocationMasterData.PreFormTitle = PreEmploymentFormTitle;
			LocationMasterData.PreFormDetail = PreEmploymentFormDetail;
			LocationMasterData.ComprehensiveFormNo = PeriodicComprehensiveFormNo;
			LocationMasterData.ComprehensiveFormDetail = PeriodicComprehensiveFormDetail;
			LocationMasterData.ComprehensiveFormTitle = PeriodicComprehensiveFormTitle;
			LocationMasterData.PreComprehensiveFormNo = PreEmploymentComprehensiveFormNo;
			LocationMasterData.PreComprehensiveFormTitle = PreEmploymentComprehensiveFormTitle;
			LocationMasterData.PreComprehensiveFormDetail = PreEmploymentComprehensiveFormDetail;
			LocationMasterData.OrgId = SecuritySession.UserProfile.OrgId;
			LocationMasterData.IsActiveHealth = IsActiveHealth;
			LocationMasterData.IsObsolete = IsObsolete;

			bool isReferedInTransaction = false;
			// Only a change to obsolete needs the referral check; a referenced record can still be
			// edited but not made inactive.
			if(IsObsolete)
			{
				isReferedInTransaction = await IsReferedInTransaction(Convert.ToInt32(Id));
				if (isReferedInTransaction)
				{
					TempData["ErrorMessage"] = "Referred record can not be InActive";
					return -101;
				}
			}

			long errorCode = await LocationMasterDBObject.UpdateLocationMaster(LocationMasterData);

			// On success the audit entry is written and two cached drop-down entries are removed.
			// The limit is then checked, and a "-104" result turns the success message into a
			// warning.
			if (errorCode >= 0)
			{
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (Int32)CommonScreenId.Master.LocationMaster, "Update",
                    0, "", 3, 2023, false, false, null);
                // This key has no user part, so it clears the entry shared by every user of that
                // org and location. The next key includes the user id.
                cache.Remove(SecuritySession.UserProfile.OrgId + "_" + SecuritySession.UserProfile.LocationId + "_LoadDropDownsEmployeeCompanyMaster");
                cache.Remove(SecuritySession.UserProfile.OrgId + "_" + SecuritySession.UserProfile.LocationId + "_" + SecuritySession.UserProfile.UserId + "_LoadDropDownsLocationMaster");
				string CheckCountValue = await LocationMasterDBObject.CheckLocationMasterLimit(SecuritySession.UserProfile.OrgId);
                switch (CheckCountValue)
                {
                    case "-104":
						TempData["WarningTitle"] = "Updated SuccessFully !";
						TempData["WarningMessage"] = "Your extra location limit has been exceeded please contact your Administrator";
						break;
					default:
						TempData["Message"] = "Location Successfully Updated";
						break;
				}
				
			}
			else if (errorCode == -102)
			{
				TempData["ErrorMessage"] = "Code Already Exists";
			}
			else if (errorCode == -103)
			{
				TempData["ErrorMessage"] = "Name Already Exists";
			}
			else
			{
				TempData["ErrorMessage"] = "Error in Updation";
			}

			return errorCode;
		}

		/// <summary>
		/// Loads main groups and countries every time, then states and sub groups chosen by the
		/// current CountryId and LocationMainGroupId. With both at zero, as on a fresh GET, the
		/// zero-argument loaders are used.
		/// </summary>
		private async Task LoadDropDownList()
		{

			_LocationMainGroupList = await CommonObj.LoadLocationMainGroup();

			//Load Drop Down Lists
			_CountryList = await CommonObj.LoadCountry(0);


			//Load Drop Down Lists
			if (CountryId == 0)
			{
				_StateList = await CommonObj.LoadStates(0);
			}
			else
			{
				_StateList = await CommonObj.LoadStatesByCountyId(CountryId);
			}

			if (LocationMainGroupId == 0)
			{
				_LocationSubGroupList = await CommonObj.LoadLocationSubGroup(0);
			}
			else
			{
				_LocationSubGroupList = await CommonObj.LoadLocationSubGroupById(LocationMainGroupId);
			}
		}

		/// <summary>
		/// Razor Pages handler reached with handler=State. It returns the states of the chosen
		/// country as JSON for the cascading select.
		/// </summary>
		public async Task<JsonResult> OnGetState(int countryId)
		{
			_StateList = await CommonObj.LoadStatesByCountyId(countryId);

			return new JsonResult(_StateList);
		}

		/// <summary>
		/// Handler reached with handler=LocationGroupMaster. The parameter name must match the
		/// query key the client sends, or binding leaves it at 0.
		/// </summary>
		public async Task<JsonResult> OnGetLocationGroupMaster(int LocationMainGroupId)
		{
			_LocationSubGroupList = await CommonObj.LoadLocationSubGroupById(LocationMainGroupId);

			return new JsonResult(_LocationSubGroupList);
		}

		/// <summary>
		/// Asks CommonUtilityDB whether the tLocationMaster row with this id is referenced. Screen
		/// names are not requested, so only the boolean result is used by delete and by the
		/// obsolete check.
		/// </summary>
		private async Task<bool> IsReferedInTransaction(int tableRowId)
		{
			CommonUtilityDB CommonUtilityClient = new CommonUtilityDB(strConnectionString);
			CommonUtility CommonUtilityDataObject = new CommonUtility();
			CommonUtilityDataObject.TableEnumValue = TableEnum.tLocationMaster;
			CommonUtilityDataObject.IsScreenNameReturn = false;
			CommonUtilityDataObject.TableRowId = Convert.ToInt32(tableRowId);
			bool isReferedInTransaction = false;
			isReferedInTransaction = await CommonUtilityClient.CheckForReferalIntigrity(CommonUtilityDataObject);
			return isReferedInTransaction;
		}
	}

}
