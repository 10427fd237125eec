/*
 * Reads and writes doctor service favorites through stored procedures, and supplies permission
 * flags and a drop-down list for the page that uses them. Every database call goes through a fresh
 * connection helper built from the injected connection-string options. The organization id and,
 * for the reads, the user id come from the security session at call time rather than from the
 * arguments. The data methods log and swallow exceptions, so callers get an empty list, a default
 * or null entity, or 0 instead. Loading one favorite takes two queries: the header row, then its
 * detail rows keyed by the same id.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.DoctorServiceFavorite
{
    public class CommonDoctorServiceFavorite
    {
        #region Declaration

        /// <summary>
        /// Name-based search procedure, which GetDoctorServiceFavoriteById also uses to fetch its
        /// header row.
        /// </summary>
        private const string _GetDoctorServiceFavoriteByName = "sExamination.pDoctorServiceFavoriteGet";
        private const string _GetDoctorServiceFavoriteDetail = "sExamination.pDoctorServiceFavoriteDetailGet";
        private const string _CreateDoctorServiceFavorite = "sExamination.pDoctorServiceFavoriteAdd";
        private const string _ModifyDoctorServiceFavorite = "sExamination.pDoctorServiceFavoriteModify";

        /// <summary>
        /// Kept only so clConnObj can build a new helper from it on every access.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        #endregion Declaration

        #region Constructor

        public CommonDoctorServiceFavorite(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        #endregion Constructor

        #region Function

        /// <summary>
        /// Item1 is the Update right, Item2 SuperUser and Item3 DeleteSessionData, each checked
        /// against the doctor service favorite screen for the current session.
        /// </summary>
        public Tuple<bool, bool, bool> GetPermission()
        {
            return new Tuple<bool, bool, bool>
            (
                SecurityHelper.IsTaskPermissionAllowed(ClinicalInformationScreenId.Examination.DoctorServiceFavorite, PermissionType.Update),
                SecurityHelper.IsTaskPermissionAllowed(ClinicalInformationScreenId.Examination.DoctorServiceFavorite, PermissionType.SuperUser),
                SecurityHelper.IsTaskPermissionAllowed(ClinicalInformationScreenId.Examination.DoctorServiceFavorite, PermissionType.DeleteSessionData)
            );
        }

        /// <summary>
        /// Each read constructs a new clConn, so one method call creates several: one for the
        /// execute call and one per GetSqlParam call.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public async Task<List<DoctorServiceFavoriteEntities>> GetDoctorServiceFavoriteByName(DoctorServiceFavoriteEntities Doctorservicefavorite)
        {
            List<DoctorServiceFavoriteEntities> ReturnList = new List<DoctorServiceFavoriteEntities>();
            try
            {
                var myEnumerable = await clConnObj.ExecuteSQLAsync<DoctorServiceFavoriteEntities>(_GetDoctorServiceFavoriteByName, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Doctorservicefavorite.Id),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, Doctorservicefavorite.DiagnosticFavoriteName),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString())
                }); ;
                ReturnList = myEnumerable.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }


            return ReturnList;

        }
        /// <summary>
        /// Runs the same search as the name lookup and keeps the first row, then attaches that
        /// favorite's detail rows. If no row matches, FirstOrDefault yields null and setting the
        /// details throws; the catch logs it and null is returned. If only the detail query fails,
        /// the header comes back with its details unset.
        /// </summary>
        public async Task<DoctorServiceFavoriteEntities> GetDoctorServiceFavoriteById(DoctorServiceFavoriteEntities Doctorservicefavorite)
        {
            DoctorServiceFavoriteEntities ReturnList = new DoctorServiceFavoriteEntities();
            try
            {

                var myEnumerable = await clConnObj.ExecuteSQLAsync<DoctorServiceFavoriteEntities>(_GetDoctorServiceFavoriteByName, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Doctorservicefavorite.Id),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, Doctorservicefavorite.DiagnosticFavoriteName),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString())
                }); ;
                ReturnList = myEnumerable.FirstOrDefault();


                // Details are keyed by the argument's Id, not the Id of the row just read, and
                // limited to the session organization.
                ReturnList.DoctorServiceFavouritesDetails = (await clConnObj.ExecuteSQLAsync<DoctorServiceFavouritesDetails>(_GetDoctorServiceFavoriteDetail, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rDoctorServiceFavoriteId", SqlDbType.Int, Doctorservicefavorite.Id),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                })).ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }


            return ReturnList;

        }
        public async Task<List<SelectListItem>> LoadMainGroupDropDown()
        {
            List<SelectListItem> selectListItemsList = new List<SelectListItem>();
            try
            {
                string query = SQLObject.sCommon.pDocServService;
                var myEnumerable = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                clConnObj.GetSqlParam("@rId", SqlDbType.Bit, 3.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId)
                });
                selectListItemsList = myEnumerable.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return selectListItemsList;
        }
        /// <summary>
        /// Inserts a favorite and returns the first column of the first row of the first table the
        /// procedure sends back. A null name or description is sent as an empty string. The creator
        /// comes from the entity, while the organization comes from the session.
        /// </summary>
        public async Task<int> CreateDoctorServiceFavorite(DoctorServiceFavoriteEntities doctorServiceFavoriteEntities)
        {
            int Result = 0;
            try
            {

                DataSet Ds = await clConnObj.getDataSetAsync(_CreateDoctorServiceFavorite, CommandType.StoredProcedure, new SqlParameter[] {
                clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.Int, doctorServiceFavoriteEntities.DoctorEmployeeId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                clConnObj.GetSqlParam("@rServiceItemTypeId", SqlDbType.Int, doctorServiceFavoriteEntities.ServiceItemTypeId),
                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, doctorServiceFavoriteEntities.DiagnosticFavoriteName ?? ""),
                clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, doctorServiceFavoriteEntities.DiagnosticFavoriteDescription ?? ""),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, doctorServiceFavoriteEntities.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.NVarChar, doctorServiceFavoriteEntities.CreatedUserId.ToString()),
                });
                // For example, a result whose first cell is 15 returns 15. No table, no row or a
                // DBNull cell throws, and the catch turns that into the default 0.
                Result = Convert.ToInt32(Ds.Tables[0].Rows[0][0]);
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        public async Task<int> UpdateDoctorServiceFavorite(DoctorServiceFavoriteEntities doctorServiceFavoriteEntities)
        {
            int Result = 0;
            try
            {

                DataSet Ds = await clConnObj.getDataSetAsync(_ModifyDoctorServiceFavorite, CommandType.StoredProcedure, new SqlParameter[] {
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, doctorServiceFavoriteEntities.Id.ToString()),
                clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.Int, doctorServiceFavoriteEntities.DoctorEmployeeId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                clConnObj.GetSqlParam("@rServiceItemTypeId", SqlDbType.Int, doctorServiceFavoriteEntities.ServiceItemTypeId),
                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, doctorServiceFavoriteEntities.DiagnosticFavoriteName ?? ""),
                clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, doctorServiceFavoriteEntities.DiagnosticFavoriteDescription ?? ""),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, doctorServiceFavoriteEntities.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.NVarChar, doctorServiceFavoriteEntities.UpdatedUserId.ToString()),
                });
                Result = Convert.ToInt32(Ds.Tables[0].Rows[0][0]);
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            return Result;

        }

        #endregion Function


        #region Entities

        /// <summary>
        /// Shape of one detail row returned by the detail procedure; GetDoctorServiceFavoriteById
        /// attaches these rows to the favorite it returns.
        /// </summary>
        public class DoctorServiceFavouritesDetails
        {
            public int AreaTypeId { get; set; }

            public string? Category { get; set; }

            public int CategoryId { get; set; }

            public DateTime CreatedDateTime { get; set; }

            public long CreatedUserId { get; set; }

            public int DoctorServiceFavoriteId { get; set; }

            public long Id { get; set; }

            public bool IsAdd { get; set; }

            public bool IsDelete { get; set; }

            public int MainGroupId { get; set; }

            public string? MainType { get; set; }

            public int OrgId { get; set; }

            public int ServiceId { get; set; }

            public int ServiceItemTypeId { get; set; }

            public string? StatusName { get; set; }

            public int SubgroupId { get; set; }

            public string? SubType { get; set; }

            public string? TestCode { get; set; }

            public string? TestDescription { get; set; }

            public int TestId { get; set; }

            public DateTime UpdatedDateTime { get; set; }
        }

        /// <summary>
        /// Serves three roles: the filter passed to the reads, the header row they return, and the
        /// carrier of values sent by the create and update methods.
        /// </summary>
        public class DoctorServiceFavoriteEntities
        {
            public int Id { get; set; }
            public string? DiagnosticFavoriteDescription { get; set; }
            public string DiagnosticFavoriteName { get; set; }
            public long DoctorEmployeeId { get; set; }
            public int TestId { get; set; }
            public string TestCode { get; set; }
            public string TestDescription { get; set; }
            public bool IsObsolete { get; set; }
            public bool IsAdd { get; set; }
            public bool IsDelete { get; set; }
            public string IsObsoleteValue { get; set; }
            public int OrgId { get; set; }
            public int ServiceItemTypeId { get; set; }
            public string ServiceType { get; set; }

            public string? StatusName { get; set; }

            public DateTime CreatedDateTime { get; set; }

            /// <summary>
            /// The create method sends this value as the creator instead of reading the session
            /// user id.
            /// </summary>
            public long CreatedUserId { get; set; }
            public DateTime UpdatedDateTime { get; set; }
            public long UpdatedUserId { get; set; }
            /// <summary>
            /// None of the methods in this class set this list.
            /// </summary>
            public List<DoctorServiceFavoriteEntities> DoctorServiceFavoriteList { get; set; }
            /// <summary>
            /// Set only by GetDoctorServiceFavoriteById; the other methods leave it unchanged.
            /// </summary>
            public List<DoctorServiceFavouritesDetails>? DoctorServiceFavouritesDetails { get; set; }


        }

        #endregion
    }
}
