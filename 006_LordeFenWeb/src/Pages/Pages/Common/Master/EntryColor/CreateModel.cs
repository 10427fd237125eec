/*
 * Backs a Razor page where a user assigns a color to entities of a chosen entity type, either one
 * record at a time or in bulk from an XML string. The constructor sets up everything the handlers
 * rely on before any of them runs: the connection string, the screen title, the three permission
 * flags and the navigation id. GET handlers fill the entity-type dropdown, return the entities of
 * one type as JSON, and return the existing color rows for a type by running a per-type SQL text
 * limited to the user's organisation. POST handlers save a single color record or import an XML
 * batch. Results come back through TempData messages or a JSON 1/0 flag.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Common.Master.EntryColor
{
    /// <summary>
    /// Page model for the entity-color create screen, built on MasterPageModel, which receives the
    /// HTTP context accessor and connection options.
    /// </summary>
    public class CreateModel : MasterPageModel
    {

        /// <summary>
        /// Resolved once in the constructor and passed to every data-access helper built by the
        /// properties below.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Title looked up for the entity-color screen id when the page model is constructed.
        /// </summary>
        public string ScreenName { get; set; }
        /// <summary>
        /// These three flags are computed per request in GetPermission; only AllowCreate is checked
        /// by handlers in this class.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        /// <summary>
        /// Entities of the selected type, filled by OnGetEntityType and returned to the caller as
        /// JSON.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> EntityList { get; set; }

        /// <summary>
        /// Dropdown of entity types, reloaded by OnGet and again after every OnPost so the
        /// redisplayed page has its options.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> EntityTypeList { get; set; }

        /// <summary>
        /// Color value posted from the form and stored unchanged as the record's Color by
        /// SaveEntityColorMaster.
        /// </summary>
        [BindProperty]
        public string EntityColorCode { get; set; }
        [BindProperty]
        public int Id { get; set; }

        [BindProperty]
        public int EntityId { get; set; }

        /// <summary>
        /// On POST it is bound from the submitted form and becomes the saved record's EntityTypeId;
        /// the GET handlers also assign it, but nothing later in those handlers reads it.
        /// </summary>
        [BindProperty]
        public long _EntityTypeId { get; set; }

        /// <summary>
        /// Holds the rows produced by OnGetLoadDataTable; it stays null when the requested type
        /// matches none of that method's branches.
        /// </summary>
        [BindProperty]
        public List<GetSelectList> EntryColorList { get; set; }

        /// <summary>
        /// Navigation id read from the query string in the constructor; the private setter keeps
        /// page code from changing it.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        /// <summary>
        /// All setup runs here, so the permission flags are already in place when any handler
        /// executes.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Must come first, because the screen-title lookup and every helper property use
                // this connection string.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(CommonScreenId.EntityColor, strConnectionString);
                GetPermission();
                // Reads the hdnNavId query value of the current request and converts it to an int.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the page still builds. If the failure
                // happens before GetPermission, AllowCreate keeps its default false and every
                // create attempt is refused.
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Each access builds a new clConn, so one call in OnGetLoadDataTable creates one instance
        /// for the query and another for each parameter.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// A new EntityColorMasterDB is built on each access; it is used for the single save and
        /// the bulk XML import.
        /// </summary>
        private EntityColorMasterDB EntityDBObject
        {
            get
            {
                return new EntityColorMasterDB(strConnectionString);
            }
        }

        /// <summary>
        /// A new EntryColorCommon is built on each access; it supplies the entity-type list and the
        /// entities of a type.
        /// </summary>
        public EntryColorCommon _EntryScreenCommon
        {
            get
            {
                return new EntryColorCommon(strConnectionString);
            }
        }

        /// <summary>
        /// Looks up the create, update and delete rights for the entity-color task through
        /// SecurityHelper.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.EntityColor, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.EntityColor, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.EntityColor, PermissionType.Delete);
        }

        /// <summary>
        /// Initial page load only fills the entity-type dropdown; entities and colors are fetched
        /// later through the JSON handlers.
        /// </summary>
        public void OnGet()
        {
            EntityTypeList = _EntryScreenCommon.GetEntityTypeList();
        }

        /// <summary>
        /// Named handler reached with handler=EntityType. It loads the entities of the given type
        /// and returns them as a JSON list.
        /// </summary>
        public async Task<JsonResult> OnGetEntityType(long EntityTypeId)
        {
            try
            {
                _EntityTypeId = EntityTypeId;
                EntityList = await _EntryScreenCommon.LoadEntity(EntityTypeId);
                return new JsonResult(EntityList);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                // On failure the caller receives the number 0 instead of a list and must tell the
                // two apart; the TempData message only appears on a later page render.
                return new JsonResult(0);

            }


        }


        /// <summary>
        /// Named handler reached with handler=LoadDataTable. It chooses a base SQL text from
        /// Sqlstring by EntityTypeId, appends the type id as digits and a WHERE clause, and runs
        /// the result as GetSelectList rows. Several types share a base text, for example 2013 and
        /// 2004 both use entry 691.
        /// </summary>
        public async Task<JsonResult> OnGetLoadDataTable(long EntityTypeId)
        {


            Id = 2;
            _EntityTypeId = EntityTypeId;

            // Always false here, so every branch that binds @rIsObsolete returns only rows whose
            // IsObsolete bit is 0.
            bool isObsolete = false;

            // Declared dynamic so each branch's query result can be assigned to it; if no branch
            // matches it stays null.
            dynamic result = null;


            // Type 2010 is the one branch that filters on i.Id instead of i.OrgId, matching the
            // row whose Id equals the user's OrgId, and it has no obsolete filter.
            if (EntityTypeId == 2010)
            {
                // EntityTypeId is a long, so only its decimal digits are appended to the SQL text;
                // the organisation id is passed as the Int parameter @rOrgId.
                string sql = Sqlstring.nmhrlzymlltdbghzslb[693] + EntityTypeId.ToString() + " where i.Id = @rOrgId";
                var entities = await clConnObj.ExecuteSQLAsync<GetSelectList>(sql, System.Data.CommandType.Text, new SqlParameter[]
                                                                {
                                                                        clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                                                                  });

                result = entities;
            }
            else if (EntityTypeId == 2011)
            {

                // Types 2011 through 2018, 1014 and 2004 all bind both @rOrgId and @rIsObsolete;
                // only the Sqlstring entry and the type digits differ between them.
                string sql = Sqlstring.nmhrlzymlltdbghzslb[687] + EntityTypeId.ToString() + " where i.OrgId= @rOrgId and i.IsObsolete = @rIsObsolete";
                var entities = await clConnObj.ExecuteSQLAsync<GetSelectList>(sql, System.Data.CommandType.Text, new SqlParameter[]
                                                      {
                                                                        clConnObj.GetSqlParam("@rIsObsolete",System.Data.SqlDbType.Bit,isObsolete.ToString()),
                                                                        clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                                                      });
                result = entities;


            }
            else if (EntityTypeId == 2012)
            {

                string sql = Sqlstring.nmhrlzymlltdbghzslb[689] + EntityTypeId.ToString() + "  where i.OrgId= @rOrgId and i.IsObsolete = @rIsObsolete ";
                var entities = await clConnObj.ExecuteSQLAsync<GetSelectList>(sql, System.Data.CommandType.Text, new SqlParameter[]
                                                                {
                                                                        clConnObj.GetSqlParam("@rIsObsolete",System.Data.SqlDbType.Bit,isObsolete.ToString()),
                                                                        clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                                                                  });
                result = entities;

            }


            else if (EntityTypeId == 2013)
            {

                string sql = Sqlstring.nmhrlzymlltdbghzslb[691] + EntityTypeId.ToString() + " where i.OrgId= @rOrgId and i.IsObsolete = @rIsObsolete";
                var entities = await clConnObj.ExecuteSQLAsync<GetSelectList>(sql, System.Data.CommandType.Text, new SqlParameter[]
                                                                {
                                                                        clConnObj.GetSqlParam("@rIsObsolete",System.Data.SqlDbType.Bit,isObsolete.ToString()),
                                                                        clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                                                                  });
                result = entities;


            }
            else if (EntityTypeId == 2014)
            {

                string sql = Sqlstring.nmhrlzymlltdbghzslb[693] + EntityTypeId.ToString() + " where i.OrgId= @rOrgId and i.IsObsolete = @rIsObsolete ";
                var entities = await clConnObj.ExecuteSQLAsync<GetSelectList>(sql, System.Data.CommandType.Text, new SqlParameter[]
                                                                {
                                                                        clConnObj.GetSqlParam("@rIsObsolete",System.Data.SqlDbType.Bit,isObsolete.ToString()),
                                                                        clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                                                                  });
                result = entities;
            }

            else if (EntityTypeId == 1014)
            {
                // Type 1014 is the only branch that also sorts, ordering the rows by i.Title.
                string sql = Sqlstring.nmhrlzymlltdbghzslb[697] + EntityTypeId.ToString() + " where i.OrgId= @rOrgId and i.IsObsolete = @rIsObsolete order by i.Title";
                var entities = await clConnObj.ExecuteSQLAsync<GetSelectList>(sql, System.Data.CommandType.Text, new SqlParameter[]
                                                                {
                                                                        clConnObj.GetSqlParam("@rIsObsolete",System.Data.SqlDbType.Bit,isObsolete.ToString()),
                                                                        clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                                                                 });
                result = entities;


            }


            else if (EntityTypeId == 2016)
            {
                string sql = Sqlstring.nmhrlzymlltdbghzslb[699] + EntityTypeId.ToString() + " where i.OrgId= @rOrgId and i.IsObsolete = @rIsObsolete ";
                var entities = await clConnObj.ExecuteSQLAsync<GetSelectList>(sql, System.Data.CommandType.Text, new SqlParameter[]
                                                                {
                                                                        clConnObj.GetSqlParam("@rIsObsolete",System.Data.SqlDbType.Bit,isObsolete.ToString()),
                                                                        clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                                                                  });

                result = entities;

            }
            else if (EntityTypeId == 2017)
            {
                string sql = Sqlstring.nmhrlzymlltdbghzslb[695] + EntityTypeId.ToString() + " where i.OrgId= @rOrgId and i.IsObsolete = @rIsObsolete ";
                var entities = await clConnObj.ExecuteSQLAsync<GetSelectList>(sql, System.Data.CommandType.Text, new SqlParameter[]
                                                                {
                                                                        clConnObj.GetSqlParam("@rIsObsolete",System.Data.SqlDbType.Bit,isObsolete.ToString()),
                                                                        clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                                                                  });

                result = entities;

            }
            else if (EntityTypeId == 2004)
            {
                string sql = Sqlstring.nmhrlzymlltdbghzslb[691] + EntityTypeId.ToString() + " where i.OrgId= @rOrgId and i.IsObsolete = @rIsObsolete ";
                var entities = await clConnObj.ExecuteSQLAsync<GetSelectList>(sql, System.Data.CommandType.Text, new SqlParameter[]
                                                                {
                                                                        clConnObj.GetSqlParam("@rIsObsolete",System.Data.SqlDbType.Bit,isObsolete.ToString()),
                                                                        clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                                                                 });

                result = entities;

            }
            else if (EntityTypeId == 2018)
            {

                string sql = Sqlstring.nmhrlzymlltdbghzslb[701] + EntityTypeId.ToString() + "  where i.OrgId= @rOrgId and i.IsObsolete = @rIsObsolete ";
                var entities = await clConnObj.ExecuteSQLAsync<GetSelectList>(sql, System.Data.CommandType.Text, new SqlParameter[]
                                                                {
                                                                        clConnObj.GetSqlParam("@rIsObsolete",System.Data.SqlDbType.Bit,isObsolete.ToString()),
                                                                        clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                                                                  });

                result = entities;

            }

            else if (EntityTypeId == 2019)
            {

                // Types 2019 through 2022 filter on the organisation only, so obsolete rows are
                // included as well.
                string sql = Sqlstring.nmhrlzymlltdbghzslb[693] + EntityTypeId.ToString() + " where i.OrgId= @rOrgId";
                var entities = await clConnObj.ExecuteSQLAsync<GetSelectList>(sql, System.Data.CommandType.Text, new SqlParameter[]
                                                                {
                                                                        clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                                                                  });

                result = entities;

            }

            else if (EntityTypeId == 2020)
            {
                string sql = Sqlstring.nmhrlzymlltdbghzslb[695] + EntityTypeId.ToString() + " where i.OrgId= @rOrgId";
                var entities = await clConnObj.ExecuteSQLAsync<GetSelectList>(sql, System.Data.CommandType.Text, new SqlParameter[]
                                                                {
                                                                        clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                                                                  });
                result = entities;

            }
            else if (EntityTypeId == 2021)
            {
                string sql = Sqlstring.nmhrlzymlltdbghzslb[709] + EntityTypeId.ToString() + " where i.OrgId= @rOrgId";
                var entities = await clConnObj.ExecuteSQLAsync<GetSelectList>(sql, System.Data.CommandType.Text, new SqlParameter[]
                                                                {
                                                                        clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                                                                  });
                result = entities;

            }
            else if (EntityTypeId == 2022)
            {
                string sql = Sqlstring.nmhrlzymlltdbghzslb[699] + EntityTypeId.ToString() + " where i.OrgId= @rOrgId";
                var entities = await clConnObj.ExecuteSQLAsync<GetSelectList>(sql, System.Data.CommandType.Text, new SqlParameter[]
                                                                {
                                                                        clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                                                                 });
                result = entities;

            }




            // Assigning the dynamic result converts it to List<GetSelectList> at runtime.
            EntryColorList = result;


            // For a type outside the branches above, this returns a JSON null rather than an empty
            // array.
            return new JsonResult(EntryColorList);
        }

        /// <summary>
        /// Default POST: saves one color record. Whatever the outcome, it redisplays the page with
        /// the outcome stored in TempData.
        /// </summary>
        public async Task<ActionResult> OnPost()

        {

            try
            {

                await SaveEntityColorMaster();


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";

            }
            // Runs after both success and failure, because the bound dropdown list is not posted
            // back and would otherwise be empty.
            EntityTypeList = _EntryScreenCommon.GetEntityTypeList();
            return Page();
        }

        /// <summary>
        /// Builds an EntityColorMaster from the bound form fields and saves it. The integer status
        /// returned is turned into a TempData message.
        /// </summary>
        public async Task SaveEntityColorMaster()
        {
            // Permission is checked here rather than in OnPost, so any caller of this method is
            // also refused without create rights.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create";
                return;
            }
            EntityColorMaster entityColormasterObj = new EntityColorMaster();

            entityColormasterObj.EntityId = EntityId;
            entityColormasterObj.EntityTypeId = _EntityTypeId;
            entityColormasterObj.Color = EntityColorCode;


            var result = await EntityDBObject.SaveEntity(entityColormasterObj);
            var op = result;
            // Only a Success status writes an audit activity entry; RecordIsNotUnique and any
            // other status just set an error message.
            if (op == (int)OperationStatus.Success)
            {
                // Logs an Insert activity for the entity-color task under the current user's
                // organisation, user and session ids.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.EntityColor, @"Create", 0, "", (int)AuditActivityType.Insert, (int)TaskId.EntryScreen, false, false, null);
                TempData["Message"] = "Record Saved Successfully";
            }
            else if (op == (int)OperationStatus.RecordIsNotUnique)
            {
                TempData["ErrorMessage"] = "Record Already Exists";
            }
            else
            {
                TempData["ErrorMessage"] = "Error in Creation";
            }
        }

        /// <summary>
        /// Bulk import handler. It returns JSON 1 only when ImportBulkColor reports Success, and 0
        /// for no permission, a thrown error or any other status.
        /// </summary>
        public async Task<JsonResult> OnPostXMLString(string xmlstring, long entitytype)
        {
            if (!AllowCreate)
            {
                return new JsonResult(0);
            }
            try
            {   // prefix '#' to be entered 
                // Every attribute that starts with EntityColor=' gets a # inserted after the
                // quote, so EntityColor='FF0000' becomes EntityColor='#FF0000'. A value that
                // already has a leading # would end up with two.
                xmlstring = xmlstring.Replace("EntityColor='", "EntityColor='#");

                if (xmlstring != null)
                {
                    int outcome = 0;
                    // The whole adjusted XML string and the entity type are handed to the database
                    // layer in one call.
                    var result = await EntityDBObject.ImportBulkColor(entitytype, xmlstring);
                    outcome = result;


                    // A status other than Success falls through to the final return and yields 0.
                    if (outcome == (int)OperationStatus.Success)
                    {
                        return new JsonResult(1);
                    }
                }
                else
                {
                    return new JsonResult(0);


                }


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                return new JsonResult(0);

            }

            return new JsonResult(0);
        }
        /// <summary>
        /// Shape of one row returned by OnGetLoadDataTable: the entity's display text, its id and
        /// its stored color.
        /// </summary>
        public class GetSelectList
        {
            public string Entity { get; set; }
            public long EntityId { get; set; }
            public string Color { get; set; }
        }



        /// <summary>
        /// Holds entity id, entity type id and color, all as strings.
        /// </summary>
        public class MyViewModel
        {
            public string EntityId { get; set; }
            public string EntitytypeId { get; set; }

            public string Color { get; set; }


        }



    }
}
