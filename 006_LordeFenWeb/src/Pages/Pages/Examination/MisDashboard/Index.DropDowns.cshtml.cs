/*
 * Builds the option lists for the examination MIS dashboard filters and answers the page's
 * cascading filter requests: sector to vertical, vertical to company group, company group to
 * company, and function to department group to department. The Bind methods run parameterized SQL
 * through clConnObj and block on each call with .Result, so every list is filled synchronously.
 * Most lists keep only values that employee master rows actually use for the signed-in user's
 * OrgId and LocationId and the "Self" vendor category. BindCompanyDropDownList and
 * BindSectorDropDownList also fill the shared ddlCompany, ddlVertical and ddlCompanyGroup fields
 * when the matching selection fields are already above zero. The OnGet handlers return JSON lists
 * instead, or JSON 0 after logging a failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using System.Data;
using System.Dynamic;
using LordeFen.Web.Pages;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Builder;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core;

namespace LordeFen.Web.Pages.Pages.Examination.MisDashboard
{
    public partial class IndexModel : MasterPageModel
    {
        #region BindDropDownList
        /// <summary>
        /// Returns the grades from com.tDefine whose DefineId appears in the Grade column of
        /// ede.tEmployeeMaster for the user's org, location and self vendor id, limited to
        /// non-obsolete define groups with the given group code and sorted by name.
        /// </summary>
        public List<SelectListItem> BindGradeDropDownList()
        {
            string sQuery = @";SELECT D.DefineId,D.DefineName FROM com.tDefine D 
                                LEFT OUTER JOIN com.tDefineGroup DG ON DG.DefineGroupId=D.DefineGroupId 
                                WHERE DG.IsObsolete=@rIsObsolete  And Defineid in (Select Grade from ede.tEmployeeMaster EM Where OrgId=@rOrgId   ANd LocationId=@rLocationId 
                                And VendorId=@rVenderCategoryId
                                ) And DG.DefineGroupCode=@rDefineGroupCode  Order by DefineName";

            // Every Bind query uses the same four scoping values: obsolete flag false, the session
            // OrgId, the session LocationId, and the vendor id that IdHelper.GetIntIdForOrg
            // derives from the OrgId and EnumVendorCategory.Self. Reading .Result blocks the
            // request thread until the query completes.
            IEnumerable<SelectListItem> allParams = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rVenderCategoryId", SqlDbType.Int, IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, (int)EnumVendorCategory.Self).ToString())
                    ).Result;


            // ToList materializes the rows so the caller gets a concrete list that can be
            // enumerated more than once.
            return allParams.ToList();
        }
        /// <summary>
        /// Follows the grade query, but matches DefineId against EmployeeTypeId in the employee
        /// master rows. The result is ordered by DefineName.
        /// </summary>
        public List<SelectListItem> BindEmployeeTypeDropDownList()
        {
            string sQuery = "SELECT DefineId,DefineName FROM com.tDefine D LEFT OUTER JOIN com.tDefineGroup DG ON DG.DefineGroupId=D.DefineGroupId WHERE DG.IsObsolete=@rIsObsolete And DefineID in (Select EmployeeTypeId from ede.tEmployeeMaster EM Where OrgId=@rOrgId   ANd LocationId=@rLocationId and VendorId=@rVenderCategoryId) And DG.DefineGroupCode=@rDefineGroupCode   ORDER BY DefineName ";

            IEnumerable<SelectListItem> allParams = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rVenderCategoryId", SqlDbType.Int, IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, (int)EnumVendorCategory.Self).ToString())
                    ).Result;

            return allParams.ToList();
        }

        /// <summary>
        /// Lists vendor define entries used as VendorId in the employee master. The subquery also
        /// requires VendorId to equal the self vendor id, so the list holds at most that one
        /// vendor's entry.
        /// </summary>
        public List<SelectListItem> BindVendorDropDownList()
        {
            string sQuery = @";SELECT D.DefineId,D.DefineName FROM com.tDefine D LEFT OUTER JOIN com.tDefineGroup DG ON DG.DefineGroupId=D.DefineGroupId 
                                WHERE DG.IsObsolete=@rIsObsolete
                                And DefineId in (Select VendorId from ede.tEmployeeMaster EM Where OrgId=@rOrgId   ANd LocationId=@rLocationId and VendorId=@rVenderCategoryId)
                                
                                And (DG.DefineGroupCode=@rDefineGroupCode
                                )  ORDER BY DefineName";

            IEnumerable<SelectListItem> allParams = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rVenderCategoryId", SqlDbType.Int, IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, (int)EnumVendorCategory.Self).ToString())
                    ).Result;

            return allParams.ToList();
        }
        /// <summary>
        /// Returns non-obsolete companies that employee master rows reference for this org,
        /// location and self vendor. The return value is only this first list.
        /// </summary>
        public List<SelectListItem> BindCompanyDropDownList()
        {
            string sQuery = @";SELECT C.CompanyId, C.CompanyName FROM com.tCompany C WHERE C.IsObsolete=@rIsObsolete  And CompanyId in (Select CompanyId from ede.tEmployeeMaster EM Where OrgId=@rOrgId   ANd LocationId=@rLocationId and VendorId=@rVenderCategoryId) Order By CompanyName";

            IEnumerable<SelectListItem> allParams = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rVenderCategoryId", SqlDbType.Int, IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, (int)EnumVendorCategory.Self).ToString())
                    ).Result;

            // When a company group is already selected, the shared ddlCompany field is also filled
            // with every non-obsolete company of that group, the same query
            // OnGetCompanyGroupChange runs. This keeps the company list consistent with the
            // selection on a full page load.
            if (CompanyGroupId > 0)
            {
                // This query is not scoped to org, location or vendor. It filters only on the
                // company group, and sorts by CompanyName.
                sQuery = @";SELECT C.CompanyId, C.CompanyName FROM com.tCompany C WHERE C.IsObsolete=@rIsObsolete AND C.CompanyGroupId=@rCompanyGroupId  Order By CompanyName";
                ddlCompany = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar, false.ToString()),
                                       clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.NVarChar, CompanyGroupId)).Result.ToList();
            }
            return allParams.ToList();
        }
        /// <summary>
        /// Returns non-obsolete sectors referenced by employee master rows for the user's scope,
        /// sorted by Title. As side effects it may also prepare the vertical and company group
        /// lists for the current selections.
        /// </summary>
        public List<SelectListItem> BindSectorDropDownList()
        {
            string sQuery = "SELECT SectorId,Title FROM com.tSector C WHERE IsObsolete=@rIsObsolete  and SectorId in (Select SectorId from ede.tEmployeeMaster EM Where OrgId=@rOrgId   ANd LocationId=@rLocationId  and VendorId=@rVenderCategoryId) Order By Title";

            IEnumerable<SelectListItem> allParams = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rVenderCategoryId", SqlDbType.Int, IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, (int)EnumVendorCategory.Self).ToString())
                    ).Result;

            // BusinessId holds the selected sector. A value above zero fills ddlVertical the same
            // way OnGetSectorChange does, so a reloaded page shows the dependent list without a
            // client round trip.
            if (BusinessId > 0)
            {
                // The inner set takes the VerticalId of each non-obsolete department at the
                // location. It joins those ids to com.tVertical and keeps only verticals of the
                // chosen sector. The WHERE test on V.SectorId drops rows with no matching
                // vertical, so the LEFT JOIN acts like an inner join here. DISTINCT collapses
                // verticals shared by several departments: three departments in one vertical give
                // one row.
                sQuery = @";SELECT Vertical.*
	                        FROM
	                        (
		                        SELECT DISTINCT  
			                        D.VerticalId AS VerticalId,
			                        V.ParentId,
			                        V.IsObsolete,
			                        V.Title AS Title,
			                        v.SectorId AS SectorId 
		                        FROM  (SELECT VerticalId FROM com.tDepartment WHERE LocationId=@rLocationId AND IsObsolete=0) D
		                        LEFT JOIN com.tVertical V  
		                        ON V.VerticalId=D.VerticalId
		                        WHERE V.SectorId=@rSectorId
	                        )  AS Vertical ORDER BY Vertical.title";

                // The sector id is passed as NVarChar text built from BusinessId, and the location
                // comes from the session profile.
                ddlVertical = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar, false.ToString()), clConnObj.GetSqlParam("@rSectorId", SqlDbType.NVarChar, BusinessId.ToString()),
                                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())).Result.ToList();

                // The company group list is built only when both a sector and a vertical are
                // selected, because this block sits inside the BusinessId check.
                if (VerticalId > 0)
                {
                    sQuery = @";SELECT CG.CompanyGroupId,CG.GroupName FROM com.tCompanyGroup CG WHERE CG.IsObsolete=@rIsObsolete AND VerticalId=@rVerticalId  Order By GroupName";
                    ddlCompanyGroup = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar, false.ToString()),
                                            clConnObj.GetSqlParam("@rVerticalId", SqlDbType.NVarChar, VerticalId)).Result.ToList();
                }

            }
            return allParams.ToList();
        }
        /// <summary>
        /// Matches DefineId against the Gender column of employee master rows. It accepts define
        /// groups with either of two group codes, joined by OR, so entries from both groups appear
        /// in one list sorted by DefineName.
        /// </summary>
        public List<SelectListItem> BindGenderDropDownList()
        {
            string sQuery = @";SELECT D.DefineId,D.DefineName FROM com.tDefine D LEFT OUTER JOIN com.tDefineGroup DG ON DG.DefineGroupId=D.DefineGroupId WHERE DG.IsObsolete=@rIsObsolete  
                                And Defineid in (Select Gender from ede.tEmployeeMaster EM Where OrgId=@rOrgId   ANd LocationId=@rLocationId and VendorId=@rVenderCategoryId )
                                AND (DG.DefineGroupCode=@rDefineGroupCode or DG.DefineGroupCode=@rDefineGroupCode1) ORDER BY DefineName";

            IEnumerable<SelectListItem> allParams = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rVenderCategoryId", SqlDbType.Int, IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, (int)EnumVendorCategory.Self).ToString())
                    ).Result;



            return allParams.ToList();
        }

        /// <summary>
        /// Lists non-obsolete define entries from four fixed group codes: repeat visit, refer to
        /// hospital, refer to doctor and refer to lab. Unlike the lists above, no employee master
        /// filter appears in the query text.
        /// </summary>
        public List<SelectListItem> BindFurtherActionDropDownList()
        {
            string sQuery = @";SELECT D.DefineId,D.DefineName FROM com.tDefine D LEFT OUTER JOIN com.tDefineGroup DG ON DG.DefineGroupId=D.DefineGroupId WHERE DG.IsObsolete=@rIsObsolete   And(DefineGroupCode = 'sRepeatVisit' or DefineGroupCode = 'sReferToHospital' or DefineGroupCode = 'sReferToDoctor' or DefineGroupCode='sReferToLab') ORDER BY DefineName";

            IEnumerable<SelectListItem> allParams = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rVenderCategoryId", SqlDbType.Int, IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, (int)EnumVendorCategory.Self).ToString())
                    ).Result;

            return allParams.ToList();
        }

        /// <summary>
        /// Looks up the define group id by NAME 'sReasonOfTreatment' among non-obsolete groups and
        /// returns that group's non-obsolete entries for the user's org. If more than one such
        /// group matched, the scalar subquery with = would raise a SQL error, which this method
        /// does not catch. The rows have no ORDER BY.
        /// </summary>
        public List<SelectListItem> BindCaseCauseDropDownList()
        {
            string sQuery = @";SELECT DefineId ,Definename FROM com.tDefine   WHere orgId = @rOrgId AND IsObsolete=@rIsObsolete AND defineGroupId = (Select DefineGroupId from com.tDefinegroup where NAME = 'sReasonOfTreatment' and isObsolete = 0) ";

            IEnumerable<SelectListItem> allParams = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())).Result;
            return allParams.ToList();
        }
        /// <summary>
        /// Follows the same pattern as BindCaseCauseDropDownList, using the group named
        /// 'sVisitType'.
        /// </summary>
        public List<SelectListItem> BindVisitTypeDropDownList()
        {
            string sQuery = @";SELECT DefineId ,Definename FROM com.tDefine   WHere orgId = @rOrgId AND IsObsolete=@rIsObsolete AND defineGroupId = (Select DefineGroupId from com.tDefinegroup where NAME = 'sVisitType' and isObsolete = 0) ";

            IEnumerable<SelectListItem> allParams = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())).Result;
            return allParams.ToList();
        }

        /// <summary>
        /// Builds shift options from hcm.tShift.
        /// </summary>
        public List<SelectListItem> BindShiftsDropDownList()
        {
            // The inner query puts each time into 24-hour form. AM values keep their stored text.
            // PM values are cast to a whole number and increased by 12, so a stored FROMTime of
            // '3' with FROMTimeDayPart 'PM' becomes 3+12 = '15'. A one-character result would get
            // a leading '0'. The ordering by FromTime and ToTime compares these NVARCHAR strings
            // as text, not as numbers.
            string sQuery = @";SELECT ShiftId,DeliverableName
                            FROM (SELECT *                            
	                                FROM
	                                (	SELECT ShiftId, 
	                                     IIF(FROMTimeDayPart='AM',CAST(FROMTime AS NVARCHAR),IIF(LEN(CAST(cast(CAST(FROMTime AS NUMERIC) AS INT)+12 AS NVARCHAR))=1,'0'+CAST(cast(CAST(FROMTime AS NUMERIC) AS INT)+12 AS NVARCHAR),CAST(cast(CAST(FROMTime AS NUMERIC) AS INT)+12 AS NVARCHAR)))  AS FROMTime,
	                                     IIF(ToTimeDayPart='AM',CAST(ToTime AS NVARCHAR),IIF(LEN(CAST(cast(CAST(ToTime AS NUMERIC) AS INT)+12 AS NVARCHAR))=1,'0'+CAST(cast(CAST(ToTime AS NUMERIC) AS INT)+12 AS NVARCHAR),CAST(cast(CAST(ToTime AS NUMERIC) AS INT)+12 AS NVARCHAR))) AS TOTime,FromTimeDayPart,ToTimeDayPart,IsObsolete  FROM hcm.tShift  
	                                )  AS X 
                                ) AS SHIFT  WHERE IsObsolete =@rIsObsolete ORDER BY FromTime,ToTime ";

            // Only @rIsObsolete appears in this query. The OrgId parameter is passed along with
            // it.
            IEnumerable<SelectListItem> allParams = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())).Result;
            return allParams.ToList();
        }

        /// <summary>
        /// Returns every non-obsolete define entry in the 'sTargetGroup' group, sorted by name. The
        /// local flag supplies the false value for the obsolete filter.
        /// </summary>
        public List<SelectListItem> BindTargetGroupDropDownList()
        {
            bool rIsObsolete = false;
            string sQuery = @";SELECT D.DefineId,D.DefineName FROM com.tDefine D LEFT OUTER JOIN com.tDefineGroup DG ON DG.DefineGroupId=D.DefineGroupId WHERE DG.IsObsolete=@rIsObsolete  And DefineGroupCode = 'sTargetGroup' ORDER BY DefineName";
            IEnumerable<SelectListItem> allParams = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())).Result;
            return allParams.ToList();
        }
        /// <summary>
        /// Builds a fixed three-item list without a database call, in the order Employee, Employee
        /// With Dependent, Other.
        /// </summary>
        public List<SelectListItem> BindParticipantDropDownList()
        {
            List<SelectListItem> list = new List<SelectListItem>();
            // Each option's Value is the numeric Participant enum value as a string. Posted
            // selections therefore compare against the enum's integer values, not the display
            // text.
            list.Add(new SelectListItem { Text = "Employee", Value = ((int)LordeFen.Core.Equate.Participant.Employee).ToString() });
            list.Add(new SelectListItem { Text = "Employee With Dependent", Value = ((int)LordeFen.Core.Equate.Participant.EmployeeWithDependent).ToString() });
            list.Add(new SelectListItem { Text = "Other", Value = ((int)LordeFen.Core.Equate.Participant.Other).ToString() });
            return list;
        }
        #endregion
        #region Onchange
        /// <summary>
        /// Razor Pages named GET handler for the SectorChange handler name. It returns the
        /// verticals for the chosen sector that have non-obsolete departments at the user's
        /// location, the same set BindSectorDropDownList puts into ddlVertical. Any failure,
        /// including a null SectorId throwing at Replace, is logged and answered with JSON 0
        /// instead of a list.
        /// </summary>
        public JsonResult OnGetSectorChange(string SectorId)
        {
            try
            {
                // Strips single quotes from the incoming id before it is bound as the NVarChar
                // @rSectorId value.
                SectorId = SectorId.Replace("'", "");
                string sQuery = @";SELECT Vertical.*
								 FROM
								 (
									SELECT DISTINCT  
										D.VerticalId AS VerticalId,
										V.ParentId,
										V.IsObsolete,
										V.Title AS Title,
										v.SectorId AS SectorId 
									FROM  (SELECT VerticalId FROM com.tDepartment WHERE LocationId=@rLocationId AND IsObsolete=0) D
									LEFT JOIN com.tVertical V  
									ON V.VerticalId=D.VerticalId
									WHERE V.SectorId=@rSectorId 
								)  AS Vertical ORDER BY Vertical.title";

                // The result is ordered by vertical title and serialized as a JSON array for the
                // client to rebuild the vertical list.
                List<SelectListItem> ddlVertical = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar, false.ToString()), clConnObj.GetSqlParam("@rSectorId", SqlDbType.NVarChar, SectorId),
                                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())).Result.ToList();
                return new JsonResult(ddlVertical);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message); // Because, we want to say to the dev about the error              
            }
            // Reached only after the catch block runs, so a client receives 0 rather than an array
            // whenever the lookup failed.
            return new JsonResult(0);
        }
        /// <summary>
        /// GET handler for the VerticalChange handler name. It returns non-obsolete company groups
        /// of the chosen vertical, sorted by GroupName, with the same quote stripping and the same
        /// JSON 0 on failure as the sector handler.
        /// </summary>
        public JsonResult OnGetVerticalChange(string VerticalId)
        {
            try
            {
                VerticalId = VerticalId.Replace("'", "");
                string sQuery = @";SELECT CG.CompanyGroupId,CG.GroupName FROM com.tCompanyGroup CG WHERE CG.IsObsolete=@rIsObsolete AND VerticalId=@rVerticalId  Order By GroupName";
                List<SelectListItem> CompanyGroup = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar, false.ToString()),
                                        clConnObj.GetSqlParam("@rVerticalId", SqlDbType.NVarChar, VerticalId)).Result.ToList();
                return new JsonResult(CompanyGroup);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message); // Because, we want to say to the dev about the error              
            }
            return new JsonResult(0);
        }
        /// <summary>
        /// GET handler for the CompanyGroupChange handler name. It returns non-obsolete companies
        /// of the chosen group, matching the ddlCompany list built in BindCompanyDropDownList, with
        /// no org or location scoping.
        /// </summary>
        public JsonResult OnGetCompanyGroupChange(string CompanyGroupId)
        {
            try
            {
                CompanyGroupId = CompanyGroupId.Replace("'", "");
                string sQuery = @";SELECT C.CompanyId, C.CompanyName FROM com.tCompany C WHERE C.IsObsolete=@rIsObsolete AND C.CompanyGroupId=@rCompanyGroupId  Order By CompanyName";
                List<SelectListItem> ddlCompany = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar, false.ToString()),
                                        clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.NVarChar, CompanyGroupId)).Result.ToList();
                return new JsonResult(ddlCompany);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message); // Because, we want to say to the dev about the error              
            }
            return new JsonResult(0);
        }
        /// <summary>
        /// GET handler for the DepartmentGroupChange handler name. It returns non-obsolete
        /// departments in the chosen department group, sorted by Title, and returns JSON 0 on any
        /// exception.
        /// </summary>
        public JsonResult OnGetDepartmentGroupChange(string DepartmentGroupId)
        {
            try
            {
                DepartmentGroupId = DepartmentGroupId.Replace("'", "");
                string sQuery = @";SELECT DepartmentId,Title FROM com.tDepartment WHERE IsObsolete=@rIsObsolete AND DepartmentGroupId=@rDepartmentGroupId ORDER By Title";
                List<SelectListItem> ddlDepartment = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar, false.ToString()),
                                        clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.NVarChar, DepartmentGroupId)).Result.ToList();
                return new JsonResult(ddlDepartment);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message); // Because, we want to say to the dev about the error              
            }
            return new JsonResult(0);
        }
        /// <summary>
        /// GET handler for the FunctionChange handler name. It returns department groups, and the
        /// user configuration decides whether the function and location narrow the list.
        /// </summary>
        public JsonResult OnGetFunctionChange(string FunctionId)
        {
            try
            {
                FunctionId = FunctionId.Replace("'", "");
                string sQuery = @";SELECT DepartmentGroupId,Title FROM com.tDepartmentGroup WHERE IsObsolete=@rIsObsolete  ORDER By Title";
                // Boolean.Parse accepts only "true" or "false", ignoring case and surrounding
                // whitespace. Any other configuration value throws FormatException, which the
                // catch turns into a logged error and a JSON 0 response.
                bool IsDepartmentGroupLocationWise = Boolean.Parse(ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise"));
                // When the setting is false, the query returns all non-obsolete department groups
                // and ignores the function id. When it is true, the query below keeps only groups
                // for the session location and the requested function.
                if (IsDepartmentGroupLocationWise)
                {
                    sQuery = @";SELECT DepartmentGroupId,Title FROM com.tDepartmentGroup WHERE IsObsolete=0 AND LocationId=" + "@rLocationId" + " AND  FunctionId = @rFunctionId order by title";
                }
                // The same three parameters are bound for both query forms, so either SQL text
                // finds the names it references.
                List<SelectListItem> ddlDepartmentGroup = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar, false.ToString()),
                                        clConnObj.GetSqlParam("@rFunctionId", SqlDbType.NVarChar, FunctionId),
                                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())).Result.ToList();
                return new JsonResult(ddlDepartmentGroup);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message); // Because, we want to say to the dev about the error              
            }
            return new JsonResult(0);
        }
        #endregion
        #region TabHtmlGenerate

        /// <summary>
        /// Renders the disease details section from the page's shared dataset. Its result goes into
        /// HTMLDiseaseDetails, so dScomman must be loaded before this is called.
        /// </summary>
        private void LoadDiseaseDetails()
        {
            try
            {
                // dScomman is the shared DataSet. If it is null, reading Tables throws, and the
                // catch logs the error without changing HTMLDiseaseDetails.
                DataSet ds = dScomman;
                if (ds.Tables.Count > 0)
                {
                    // Disease details are read from the table at index 6 of the dataset. A dataset
                    // with at least one but fewer than seven tables makes this indexer throw,
                    // which the catch logs.
                    DataTable dt9 = ds.Tables[6];
                    DataTable dt10 = ds.Tables[6];
                    HTMLDiseaseDetails = PrintHtmlReportDesisDetails(dt9);
                }               
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message); // Because, we want to say to the dev about the error              
            }
        }
        #endregion
    }
}
