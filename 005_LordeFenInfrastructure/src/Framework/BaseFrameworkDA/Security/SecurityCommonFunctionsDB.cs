/*
 * Loads the security data a signed-in user needs from SQL Server stored procedures: the user
 * profile, navigation menus, screens, task permissions and session configuration values. It also
 * stores the browser session id for a user. The four menu methods fetch flat rows and pass them
 * through PrepareMenuList, which keeps linked pages with their ancestors in display order. They
 * then build a three-level tree of root, child and grandchild copies, whose PageURL values become
 * absolute links built from the current request. Whether role-wise or per-user procedures supply
 * menus and permissions depends on the Security.IsAllowLoginWithMultiRole setting and the session
 * profile's UserPermission flag. Each database method catches every exception, logs it with
 * Serilog and returns an empty or default result instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Common;
using LordeFen.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Serilog;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security
{
    /// <summary>
    /// An instance holds only the connection options, the HTTP context accessor and the lsttpl
    /// list, and every database call gets a fresh clConn through clOnnObj. The menu builders and
    /// GetPagelistForSuggestion read the current request through _context, so they expect an HTTP
    /// request to be in progress. With no request, HttpContext is null and building an absolute URL
    /// throws. The surrounding catch turns that into a logged error and an empty or partly built
    /// result.
    /// </summary>
    public class SecurityCommonFunctionsDB
    {
        /// <summary>
        /// Supplies the Scheme, Host and PathBase that every rewritten PageURL starts with. Because
        /// it is a public settable property, an accessor assigned after construction replaces the
        /// one passed to the constructor for all later URL building.
        /// </summary>
        public IHttpContextAccessor _context { get; set; }
        /// <summary>
        /// Connection settings handed to every clConn created by clOnnObj and to the Helper that
        /// GetTaskPermissions builds. It is set once in the constructor and cannot be reassigned
        /// afterwards.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Creates a new clConn on every read, so a single statement that calls ExecuteSQLAsync and
        /// several GetSqlParam through this property creates one clConn per access. No instance is
        /// cached on this object between calls.
        /// </summary>
        public clConn clOnnObj
        {
            get { return new clConn(strConnectionString); }

        }

        /// <summary>
        /// Stores both dependencies exactly as given, with no checks. Nothing touches the database
        /// or the request until one of the methods below is called.
        /// </summary>
        public SecurityCommonFunctionsDB(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor Context)
        {
            strConnectionString = _strConnectionString;
            _context = Context;
        }


        /// <summary>
        /// Runs sSecurity.pLoggedInUserGet for one organisation, user and store location and keeps
        /// only the first row, so any extra rows are ignored. The three ids are sent as text
        /// produced by ToString, each tagged with its SQL type (Int, BigInt, Int). The method
        /// awaits the query, so the calling thread is not blocked, unlike the menu methods below
        /// that wait on .Result.
        /// </summary>
        public async Task<LoggedInUser> GetLoggedInUser(int orgId, Int64 userID, int storeLocationId)
        {
            // This empty object is returned only when the call throws. A successful call that
            // returns no rows replaces it with FirstOrDefault's default, which is null for a
            // reference type. Callers can therefore receive either an empty LoggedInUser or null
            // when no user is found.
            LoggedInUser ReturnObject = new LoggedInUser();
            List<LoggedInUser> UserProfile = new List<LoggedInUser>();
            try
            {
                ReturnObject = (await clOnnObj.ExecuteSQLAsync<LoggedInUser>("sSecurity.pLoggedInUserGet",
                                 System.Data.CommandType.StoredProcedure,
                                 clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                 clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userID.ToString()),
                                 clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, storeLocationId.ToString()))).FirstOrDefault();



            }
            catch (Exception ex)
            {
                // The error is logged with its message and not rethrown, so the caller cannot tell
                // a failure from an empty profile except through the log.
                Log.Error(ex, ex.Message);
            }
            return ReturnObject;
        }

        /// <summary>
        /// Builds the navigation tree for one user. It fetches flat menu rows, filters and orders
        /// them with PrepareMenuList, then hangs children and grandchildren under each root row.
        /// The returned list holds new Menu copies rather than the fetched rows, and it is at most
        /// three levels deep. An empty fetch, a fetch where no row has a PageURL, or a fetch with
        /// no root row gives an empty list.
        /// </summary>
        public List<Menu> GetUserMenu(Int64 userID, int MenuId, int ResourceTypeId, int OrgId)
        {
            // menuList carries the flat rows through filtering. menuRoleList is the tree that is
            // returned and stays empty unless roots are found.
            List<Menu> menuList = new List<Menu>();
            List<Menu> menuRoleList = new List<Menu>();
            try
            {

                // The role-wise procedure is used only when the setting is false and
                // UserPermission reads exactly "N"; a true setting or any other flag uses the
                // per-user pMenuGet. Because && short-circuits, SecuritySession.UserProfile is
                // read only when the setting is false, and a null profile then throws into the
                // catch. If the setting arrives as text, Convert.ToBoolean accepts only true or
                // false in any letter case. Any other text, such as "1", throws a FormatException
                // and yields an empty menu.
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Security.IsAllowLoginWithMultiRole")) == false && SecuritySession.UserProfile.UserPermission.ToString() == "N")
                {
                    // The role id comes from the session profile, while the user, menu, resource
                    // type and organisation ids come from the caller. @rflg is always sent as
                    // "true". Calling .Result blocks until the query finishes, and a database
                    // failure surfaces as an AggregateException that the catch below logs.
                    menuList = clOnnObj.ExecuteSQLAsync<Menu>("sSecurity.pMenuGetRoleWise",
                          System.Data.CommandType.StoredProcedure,
                          clOnnObj.GetSqlParam("@rRoleId", SqlDbType.BigInt, SecuritySession.UserProfile.RoleId.ToString()),
                          clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userID.ToString()),
                          clOnnObj.GetSqlParam("@rMenuId", SqlDbType.Int, MenuId.ToString()),
                          clOnnObj.GetSqlParam("@rResourceTypeId", SqlDbType.Int, ResourceTypeId.ToString()),
                          clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                          clOnnObj.GetSqlParam("@rflg", SqlDbType.Bit, "true")).Result.ToList();
                }
                else
                {
                    // Same caller inputs as the role-wise call but without a role id. Whichever
                    // procedure runs, the rest of the method reads MenuID, ParentMenuID, PageURL,
                    // OrderNumber and the display fields from the rows in the same way.
                    menuList = clOnnObj.ExecuteSQLAsync<Menu>("sSecurity.pMenuGet",
                          System.Data.CommandType.StoredProcedure,
                          clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userID.ToString()),
                          clOnnObj.GetSqlParam("@rMenuId", SqlDbType.Int, MenuId.ToString()),
                          clOnnObj.GetSqlParam("@rResourceTypeId", SqlDbType.Int, ResourceTypeId.ToString()),
                          clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                          clOnnObj.GetSqlParam("@rflg", SqlDbType.Bit, "true")).Result.ToList();
                }

                // After this step the list holds only rows with a PageURL plus their ancestors,
                // one per MenuID, sorted by OrderNumber. A page whose parent was not among the
                // fetched rows is kept here but is never placed under any root.
                menuList = this.PrepareMenuList(menuList);

                // An empty list skips all tree building and returns the empty menuRoleList.
                if (menuList.Count > 0)
                {

                    // Only rows with ParentMenuID 0 become roots. Each root is a fresh copy, so
                    // the ChildMenuList assignments below change the copies and leave the rows in
                    // menuList untouched.
                    menuRoleList = this.GetTopMenuList(menuList);

                    foreach (Menu menu in menuRoleList)
                    {
                        // GetChildMenuList builds each child's whole subtree recursively. The
                        // inner loop then replaces every child's ChildMenuList with the flat list
                        // from GetSubChildMenuList, so the finished tree keeps exactly one level
                        // below the children.
                        menu.ChildMenuList = this.GetChildMenuList(menuList, menu.MenuID);

                        foreach (Menu childMenu in menu.ChildMenuList)
                        {
                            // Grandchildren come from GetSubChildMenuList, whose fixed-route title
                            // list has one more entry, Group Item Issue, than the list used for
                            // children. A page with that title therefore gets a different URL
                            // depending on whether it sits at the second or the third level.
                            childMenu.ChildMenuList = this.GetSubChildMenuList(menuList, childMenu.MenuID);
                        }
                    }

                }



            }
            catch (Exception ex)
            {
                // Any exception raised after GetTopMenuList has returned leaves menuRoleList as it
                // stood at that moment. The caller then receives the roots with whatever children
                // had been attached so far.
                Log.Error(ex, ex.Message);
            }
            return menuRoleList;
        }
		public List<Menu> GetUserMenuRoleWise(Int64 userID, int MenuId, int ResourceTypeId, int OrgId)
        {
            List<Menu> menuList = new List<Menu>();
            List<Menu> menuRoleList = new List<Menu>();
            try
            {
                {

                    // @rflg is sent as "true" and the other ids come straight from the caller.
                    // .Result blocks the calling thread until the rows arrive.
                    menuList = clOnnObj.ExecuteSQLAsync<Menu>("sSecurity.pMenuGetRoleWise",
                          System.Data.CommandType.StoredProcedure,
                          clOnnObj.GetSqlParam("@rRoleId", SqlDbType.BigInt, userID.ToString()),
                          clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                          clOnnObj.GetSqlParam("@rMenuId", SqlDbType.Int, MenuId.ToString()),
                          clOnnObj.GetSqlParam("@rResourceTypeId", SqlDbType.Int, ResourceTypeId.ToString()),
                          clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                          clOnnObj.GetSqlParam("@rflg", SqlDbType.Bit, "true")).Result.ToList();
                }

                // From here the steps match GetUserMenu exactly. A change to filtering or tree
                // building has to be repeated in all four menu methods, because each carries its
                // own copy of this sequence.
                menuList = this.PrepareMenuList(menuList);

                if (menuList.Count > 0)
                {

                    menuRoleList = this.GetTopMenuList(menuList);

                    foreach (Menu menu in menuRoleList)
                    {
                        // The recursive subtree built for each child here is replaced by the flat
                        // grandchild list in the next loop, just as in GetUserMenu.
                        menu.ChildMenuList = this.GetChildMenuList(menuList, menu.MenuID);

                        foreach (Menu childMenu in menu.ChildMenuList)
                        {
                            childMenu.ChildMenuList = this.GetSubChildMenuList(menuList, childMenu.MenuID);
                        }
                    }

                }



            }
            catch (Exception ex)
            {
                // As in GetUserMenu, a failure after the roots exist returns them with whatever
                // children were attached before the exception.
                Log.Error(ex, ex.Message);
            }
            return menuRoleList;
        }
        /// <summary>
        /// Same structure as GetUserMenu, but it reads the _Wellness procedures. The same setting
        /// and UserPermission test picks pMenuGetRoleWise_Wellness or pMenuGet_Wellness, with
        /// identical parameters, followed by the same filtering, tree building and URL rewriting.
        /// </summary>
        public List<Menu> GetUserMenu_Wellness(Int64 userID, int MenuId, int ResourceTypeId, int OrgId)
        {
            List<Menu> menuList = new List<Menu>();
            List<Menu> menuRoleList = new List<Menu>();
            try
            {

                // Reads the same Security.IsAllowLoginWithMultiRole value as GetUserMenu, so the
                // standard and the _Wellness menus always switch between role and user sources
                // together for a given user.
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Security.IsAllowLoginWithMultiRole")) == false && SecuritySession.UserProfile.UserPermission.ToString() == "N")
                {
                    menuList = clOnnObj.ExecuteSQLAsync<Menu>("sSecurity.pMenuGetRoleWise_Wellness",
                          System.Data.CommandType.StoredProcedure,
                          clOnnObj.GetSqlParam("@rRoleId", SqlDbType.BigInt, SecuritySession.UserProfile.RoleId.ToString()),
                          clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userID.ToString()),
                          clOnnObj.GetSqlParam("@rMenuId", SqlDbType.Int, MenuId.ToString()),
                          clOnnObj.GetSqlParam("@rResourceTypeId", SqlDbType.Int, ResourceTypeId.ToString()),
                          clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                          clOnnObj.GetSqlParam("@rflg", SqlDbType.Bit, "true")).Result.ToList();
                }
                else
                {
                    // The per-user _Wellness procedure receives the same five values as pMenuGet,
                    // with @rflg fixed to "true".
                    menuList =  clOnnObj.ExecuteSQLAsync<Menu>("sSecurity.pMenuGet_Wellness",
                          System.Data.CommandType.StoredProcedure,
                          clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userID.ToString()),
                          clOnnObj.GetSqlParam("@rMenuId", SqlDbType.Int, MenuId.ToString()),
                          clOnnObj.GetSqlParam("@rResourceTypeId", SqlDbType.Int, ResourceTypeId.ToString()),
                          clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                          clOnnObj.GetSqlParam("@rflg", SqlDbType.Bit, "true")).Result.ToList();
                }

                // The rows pass through the same PrepareMenuList filtering, so only pages and
                // their ancestors survive, ordered by OrderNumber.
                menuList = this.PrepareMenuList(menuList);

                if (menuList.Count > 0)
                {

                    menuRoleList = this.GetTopMenuList(menuList);

                    foreach (Menu menu in menuRoleList)
                    {
                        menu.ChildMenuList = this.GetChildMenuList(menuList, menu.MenuID);

                        foreach (Menu childMenu in menu.ChildMenuList)
                        {
                            childMenu.ChildMenuList = this.GetSubChildMenuList(menuList, childMenu.MenuID);
                        }
                    }

                }



            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return menuRoleList;
        }
                public List<Menu> GetUserMenuRoleWise_Wellness(Int64 userID, int MenuId, int ResourceTypeId, int OrgId)
        {
            List<Menu> menuList = new List<Menu>();
            List<Menu> menuRoleList = new List<Menu>();
            try
            {
                {

                    menuList = clOnnObj.ExecuteSQLAsync<Menu>("sSecurity.pMenuGetRoleWise_Wellness",
                          System.Data.CommandType.StoredProcedure,
                          clOnnObj.GetSqlParam("@rRoleId", SqlDbType.BigInt, userID.ToString()),
                          clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                          clOnnObj.GetSqlParam("@rMenuId", SqlDbType.Int, MenuId.ToString()),
                          clOnnObj.GetSqlParam("@rResourceTypeId", SqlDbType.Int, ResourceTypeId.ToString()),
                          clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                          clOnnObj.GetSqlParam("@rflg", SqlDbType.Bit, "true")).Result.ToList();
                }

                // The tree-building steps after this line repeat those of the other three menu
                // methods.
                menuList = this.PrepareMenuList(menuList);

                if (menuList.Count > 0)
                {

                    menuRoleList = this.GetTopMenuList(menuList);

                    foreach (Menu menu in menuRoleList)
                    {
                        menu.ChildMenuList = this.GetChildMenuList(menuList, menu.MenuID);

                        foreach (Menu childMenu in menu.ChildMenuList)
                        {
                            childMenu.ChildMenuList = this.GetSubChildMenuList(menuList, childMenu.MenuID);
                        }
                    }

                }



            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return menuRoleList;
        }
        /// <summary>
        /// Looks up one screen by menu id and screen id through sSecurity.pScreenByMenuIdGet and
        /// keeps the first row. No matching row gives the type's default (null for a reference
        /// type). An exception leaves the empty Screen created first, so a caller can see two
        /// different shapes for "not found".
        /// </summary>
        public async Task<Screen> GetScreenByMenuId(int menuId, int screenId)
        {
            Screen ReturnObject = new Screen();
            try
            {
                ReturnObject = (await clOnnObj.ExecuteSQLAsync<Screen>("sSecurity.pScreenByMenuIdGet",
                                 System.Data.CommandType.StoredProcedure,
                                 clOnnObj.GetSqlParam("@rMenuId", SqlDbType.Int, menuId.ToString()),
                                 clOnnObj.GetSqlParam("@rScreenId", SqlDbType.Int, screenId.ToString()))).FirstOrDefault();



            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnObject;
        }

        public async Task<Screen> GetScreenByScreenId(int screenId)
        {
            Screen ReturnObject = new Screen();
            try
            {
                ReturnObject = (await clOnnObj.ExecuteSQLAsync<Screen>("sSecurity.pScreenByScreenIdGet",
                                 System.Data.CommandType.StoredProcedure,
                                 clOnnObj.GetSqlParam("@rScreenId", SqlDbType.Int, screenId.ToString()))).FirstOrDefault();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnObject;
        }

        /// <summary>
        /// Reduces the fetched rows to what the menu can show: every row with a non-empty PageURL,
        /// plus each of its ancestors found in the same input, with each MenuID once. Take rows 10
        /// (root, no URL), 11 (parent 10, with URL) and 12 (parent 10, no URL). Only 10 and 11
        /// remain, because a row without a link survives only as an ancestor of a page. A null
        /// input list throws at the Where call.
        /// </summary>
        private List<Menu> PrepareMenuList(List<Menu> menu)
        {
            List<Menu> SortedMenuList = new List<Menu>();
            IOrderedEnumerable<Menu> OrderByMenuList;
            foreach (Menu menuItem in menu.Where(x => !string.IsNullOrEmpty(x.PageURL)))
            {
                // A page whose MenuID is already collected, whether as an earlier page or as
                // someone's ancestor, is not added again. Its ancestors are still walked on the
                // next line, and AddDistinctMenuList drops any that are already present.
                if (!this.IsMenuExistsInList(menuItem, SortedMenuList))
                    SortedMenuList.Add(menuItem);
                // Ancestors are looked up in the full input, including rows without a PageURL, so
                // unlinked parent headings are found. The climb stops at a root (ParentMenuID 0),
                // at a parent id missing from the input, or after eleven ancestors, as traced in
                // GetParentMenu.
                List<Menu> parentMenuList = this.GetParentMenu(menuItem, menu);
                // Ancestors are compared by MenuID against everything collected so far, so a
                // parent shared by several pages is added once. The page row itself above is
                // checked the same way before it is added.
                SortedMenuList.AddRange(this.AddDistinctMenuList(SortedMenuList, parentMenuList));
            }

            // The second OrderBy replaces the first as the primary key, and because LINQ's OrderBy
            // is a stable sort, rows with equal OrderNumber keep the MenuID order from the first
            // pass. Rows (MenuID 7, order 2), (3, 2) and (5, 1) come out as 5, 3, 7, the same as
            // OrderBy(OrderNumber).ThenBy(MenuID).
            OrderByMenuList = SortedMenuList.OrderBy(m => m.MenuID).OrderBy(m => m.OrderNumber);

            // Copying into a new List evaluates the deferred sort once and hands callers a list
            // whose Count and Where can be used repeatedly without re-sorting.
            SortedMenuList = new List<Menu>();
            SortedMenuList.AddRange(OrderByMenuList);

            return SortedMenuList;
        }
        /// <summary>
        /// Get menus from destination list that are not in source list
        /// </summary>
        /// <param name="sourceMenuList">Source list</param>
        /// <param name="destinationMenuList">destination list</param>
        /// <returns>Menus of destination list missing from source list</returns>
        private List<Menu> AddDistinctMenuList(List<Menu> sourceMenuList, List<Menu> destinationMenuList)
        {
            List<Menu> newSourceMenuList = new List<Menu>();
            // Membership is decided by MenuID alone. With source ids {5, 9} and destination ids
            // {9, 2}, only the row with id 2 is returned, and the source list itself is not
            // modified.
            foreach (Menu menuItem in destinationMenuList.Where(x => !sourceMenuList.Exists(y => y.MenuID == x.MenuID)))
            {
                newSourceMenuList.Add(menuItem);
            }
            return newSourceMenuList;
        }
        /// <summary>
        /// Check whether menu exists in list or not
        /// </summary>
        /// <param name="menuItem">Menu item</param>
        /// <param name="menuList">List of menu</param>
        /// <returns>True if item exists in list otherwise false</returns>
        private bool IsMenuExistsInList(Menu menuItem, List<Menu> menuList)
        {
            // Only MenuID is compared, so two rows with the same id but different titles or URLs
            // count as the same menu.
            return menuList.Exists(m => m.MenuID == menuItem.MenuID);
        }

        /// <summary>
        /// In this class only GetParentMenu uses this list, as a depth counter for its recursion.
        /// One entry is added per step up the ancestor chain, and a new empty list replaces it as
        /// each step returns. It stays null until the first parent that itself has a parent is
        /// reached.
        /// </summary>
        public List<Tuple<string, int>>? lsttpl { set; get; }
        /// <summary>
        /// Get list of parent menu of menu item
        /// </summary>
        /// <param name="menuItem">Menu item</param>
        /// <param name="menuList">Lit of menu</param>
        /// <returns>List of menu</returns>
        private List<Menu> GetParentMenu(Menu menuItem, List<Menu> menuList)
        {
            List<Menu> parentMenu = new List<Menu>();
            try
            {
                Menu menu;
                // Find returns the first row whose MenuID equals the item's ParentMenuID, or null
                // when there is none. A root item with ParentMenuID 0 therefore yields nothing,
                // unless some row has MenuID 0.
                menu = menuList.Find(m => m.MenuID == menuItem.ParentMenuID);
                if (menu != null)
                {
                    parentMenu.Add(menu);
                    // A parent whose own ParentMenuID is 0 is a root, so the climb ends there.
                    // Only parents that themselves have a parent lead to another step up.
                    if (menu.ParentMenuID != 0)
                    {

                        // The tuple records the parent's title and the list length before the add.
                        // In this class only the list's Count is read afterwards, to limit the
                        // recursion.
                        string V = menu.MenuTitle;
                        if (lsttpl == null)
                        {
                            lsttpl = new List<Tuple<string, int>>();
                        }
                        int len = lsttpl.Count();

                        Tuple<string, int> tpl = new Tuple<string, int>(V, len);
                        lsttpl.Add(tpl);
                        // The nested call adds to the same shared list before the outer call
                        // resets it, so Count is 1 on the first step up, 2 on the next, and so on.
                        // Recursion continues while Count is at most 10. One outer call therefore
                        // returns at most eleven ancestors, nearest first, and a loop among
                        // ParentMenuID values still ends.
                        if (lsttpl.Count <= 10)
                        {
                            List<Menu> parenetMenu = this.GetParentMenu(menu, menuList);
                            parentMenu.AddRange(parenetMenu);
                        }
                        // Resetting after the nested call returns means that when the outermost
                        // call finishes the list is empty again. The climb for the next page then
                        // starts counting from zero.
                        lsttpl = new List<Tuple<string, int>>();
                    }

                }

            }
            catch (Exception ex)
            {
                // A failure at this level returns the ancestors gathered here so far rather than
                // throwing into PrepareMenuList. Deeper levels catch their own failures the same
                // way.
                Log.Error(ex, ex.Message);
            }
            return parentMenu;
        }
        /// <summary>
        /// Get Main Menu list
        /// </summary>
        /// <param name="menuLst">list of menu.</param>
        /// <returns>Menu list.</returns>
        private List<Menu> GetTopMenuList(List<Menu> menuLst)
        {
            List<Menu> modifiedTopMenu = new List<Menu>();
            Menu subMenu = null;
            // Roots are the rows with ParentMenuID 0, taken in the order PrepareMenuList produced.
            // Each becomes a new Menu with MenuID, TaskId, MenuTitle, ParentMenuID, ScreenTitle,
            // ScreenResourceKey, PageURL and Icon set. Other fields such as OrderNumber keep their
            // Menu defaults. Roots are the only level that receives Icon.
            foreach (Menu menuItem in menuLst.Where(x => x.ParentMenuID == 0))
            {
                subMenu = new Menu();
                subMenu.MenuID = menuItem.MenuID;
                subMenu.TaskId = menuItem.TaskId;
                subMenu.MenuTitle = menuItem.MenuTitle;
                subMenu.ParentMenuID = menuItem.ParentMenuID;
                subMenu.ScreenTitle = menuItem.ScreenTitle;
                subMenu.ScreenResourceKey = menuItem.ScreenResourceKey;
                if (!string.IsNullOrEmpty(menuItem.PageURL))
                    subMenu.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + menuItem.PageURL.Replace("~", "").Replace(".aspx", "");
                else
                    subMenu.PageURL = menuItem.PageURL;
                subMenu.Icon = menuItem.Icon;
                modifiedTopMenu.Add(subMenu);

            }

            return modifiedTopMenu;

        }
        /// <summary>
        /// Get child menu list
        /// </summary>
        /// <param name="menuLst">list of menu</param>
        /// <param name="parentMenuID">parent menu id</param>
        /// <returns>List of menu</returns>
        private List<Menu> GetChildMenuList(List<Menu> menuLst, int parentMenuID)
        {
            List<Menu> modifiedChildMenu = new List<Menu>();

            Menu subMenu = null;

            // Selects direct children of parentMenuID and skips any row that names itself as its
            // own parent. Without that skip, such a row would make the recursion further down call
            // itself with the same id without end. The if inside repeats this filter, so every row
            // that reaches it passes.
            foreach (Menu menuItem in menuLst.Where(menu => menu.ParentMenuID == parentMenuID && menu.MenuID != menu.ParentMenuID))
            {
                if (menuItem.ParentMenuID == parentMenuID && menuItem.MenuID != menuItem.ParentMenuID)
                {

                    // Each child is a fresh copy of the same fields as the roots, except Icon,
                    // which is not copied at this level.
                    subMenu = new Menu();
                    subMenu.MenuID = menuItem.MenuID;
                    subMenu.TaskId = menuItem.TaskId;
                    subMenu.MenuTitle = menuItem.MenuTitle;
                    subMenu.ParentMenuID = menuItem.ParentMenuID;
                    subMenu.ScreenTitle = menuItem.ScreenTitle;
                    subMenu.ScreenResourceKey = menuItem.ScreenResourceKey;
                    // A non-empty stored PageURL only decides that the child gets a link. For the
                    // titles listed next, the stored value is ignored and a fixed route under
                    // /main is used instead.
                    if (!string.IsNullOrEmpty(menuItem.PageURL))
                    {
                        // Titles are compared with exact, case-sensitive equality, so "OPD
                        // Dashboard" would not match "OPD DashBoard" and would take the stored-URL
                        // rewrite further down. Each title in this list has its own branch in the
                        // chain that follows. Group Item Issue is absent here, so a child with
                        // that title keeps its rewritten stored URL.
                        if (subMenu.MenuTitle == "Stock Status" || subMenu.MenuTitle == "Stock Inward" || subMenu.MenuTitle == "Appointment" || subMenu.MenuTitle == "Patient Register" || subMenu.MenuTitle == "Time Slot Master" || subMenu.MenuTitle == "Visiting Doctor Master" || subMenu.MenuTitle == "Visiting Doctor Appointment" || subMenu.MenuTitle == "Time Slot Setup" || subMenu.MenuTitle == "Patient Register Analysis" || subMenu.MenuTitle == "Test Listing" || subMenu.MenuTitle == "Test Listing OPD" || subMenu.MenuTitle == "Test Update" || subMenu.MenuTitle == "Pulmonary Update" || subMenu.MenuTitle == "Audiometry Update" || subMenu.MenuTitle == "Test Analysis" || subMenu.MenuTitle == "Employee Analysis" || subMenu.MenuTitle == "Examination Request" || subMenu.MenuTitle == "Examination All" || subMenu.MenuTitle == "Vital Bulk Update" || subMenu.MenuTitle == "Diagnosis Update" || subMenu.MenuTitle == "Periodic Dashboard" || subMenu.MenuTitle == "Newly Diagnosed" || subMenu.MenuTitle == "General Examination Update" || subMenu.MenuTitle == "Letter Issue" || subMenu.MenuTitle == "Unfit Listing" || subMenu.MenuTitle == "Fitness Certificate" || subMenu.MenuTitle == "Examination Counselling" || subMenu.MenuTitle == "OPD List" || subMenu.MenuTitle == "Request Appointment" || subMenu.MenuTitle == "OPD" || subMenu.MenuTitle == "Criteria Group" || subMenu.MenuTitle == "Search Criteria Group" || subMenu.MenuTitle == "Employee Freeze Status" || subMenu.MenuTitle == "Examination Planning" || subMenu.MenuTitle == "Freeze Periodic List" || subMenu.MenuTitle == "Freeze Periodic All List" || subMenu.MenuTitle == "Test Due" || subMenu.MenuTitle == "Consolidated Cost" || subMenu.MenuTitle == "Import OPD" || subMenu.MenuTitle == "OPD DashBoard" || subMenu.MenuTitle == "Referral List" || subMenu.MenuTitle == "Lipid Profile Update" || subMenu.MenuTitle == "Nursing Listing" || subMenu.MenuTitle == "Pharmacy Queue Listing" || subMenu.MenuTitle == "Pharmacy Issue Return" || subMenu.MenuTitle == "Stock Batch" || subMenu.MenuTitle == "Stock Enquiry" || subMenu.MenuTitle == "Stock Inward Request" || subMenu.MenuTitle == "Stock Inward Return" || subMenu.MenuTitle == "Stock Issue" || subMenu.MenuTitle == "Stock Issue Request" || subMenu.MenuTitle == "Stock Issue Return" || subMenu.MenuTitle == "Stock Issue Bulk" || subMenu.MenuTitle == "Stock Issue Count" || subMenu.MenuTitle == "Other Stock Batch" || subMenu.MenuTitle == "Stock Transfer" || subMenu.MenuTitle == "Stock Transaction" || subMenu.MenuTitle == "Import Stock Item Restrictive" || subMenu.MenuTitle == "Stock Reset" || subMenu.MenuTitle == "Update WAC Cost" || subMenu.MenuTitle == "Stock Discard" || subMenu.MenuTitle == "Other Stock Issue" || subMenu.MenuTitle == "Stock Transfer Request" || subMenu.MenuTitle == "Stock Adjustment" || subMenu.MenuTitle == "Employee Direct Appointment" || subMenu.MenuTitle == "Employee Medical Records" || subMenu.MenuTitle == "My Medical Documents" || subMenu.MenuTitle == "My DashBoard")
                        {
                            if ((subMenu.MenuTitle == "Stock Status"))
                            {
                                // Every fixed route is built the same way: scheme, "://", host and
                                // PathBase of the current request followed by a literal path, so
                                // only the path differs between branches. Since the titles are
                                // distinct exact strings, exactly one branch applies to a matched
                                // title.
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/stockstatus";

                            }
                            else if ((subMenu.MenuTitle == "My DashBoard"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/baseframework/MyDashboard";

                            }
                            else if ((subMenu.MenuTitle == "Stock Inward"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/stockinward";

                            }
                            else if ((subMenu.MenuTitle == "Appointment"))
                            {
                                // Appointment and Patient Register lead to routes under
                                // /main/appointment. The time-slot and visiting-doctor screens
                                // just below go under /main/frontoffice instead.
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/appointment/scheduling";

                            }
                            else if ((subMenu.MenuTitle == "Patient Register"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/appointment/patientregister";

                            }
                            else if ((subMenu.MenuTitle == "Time Slot Master"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/frontoffice/timeslotmaster";

                            }
                            else if ((subMenu.MenuTitle == "Visiting Doctor Master"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/frontoffice/visitingdoctormaster";

                            }
                            else if ((subMenu.MenuTitle == "Visiting Doctor Appointment"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/frontoffice/visitingdoctorappointmentscheduling";

                            }
                            else if ((subMenu.MenuTitle == "Time Slot Setup"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/frontoffice/TimeSlotSetup";

                            }
                            else if ((subMenu.MenuTitle == "Patient Register Analysis"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/frontoffice/patientregisteranalysis";

                            }
                            else if ((subMenu.MenuTitle == "Test Listing"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/servicelisting";

                            }
                            else if ((subMenu.MenuTitle == "Test Listing OPD"))
                            {
                                // Test Listing OPD reuses the servicelisting route with an extra
                                // /q segment, so the two test listing titles reach the same page
                                // path with different endings.
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/servicelisting/q";

                            }
                            else if ((subMenu.MenuTitle == "Pulmonary Update"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/pulmonaryupdate";

                            }
                            else if ((subMenu.MenuTitle == "Audiometry Update"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/audiometryupdate";

                            }
                            else if ((subMenu.MenuTitle == "Test Analysis"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/TestAnalysis";

                            }
                            else if ((subMenu.MenuTitle == "Employee Analysis"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/EmployeeAnalysis";

                            }
                            else if ((subMenu.MenuTitle == "Examination Request"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/ExaminationRequest";

                            }
                            else if ((subMenu.MenuTitle == "Examination All"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/ExaminationAll";

                            }
                            else if ((subMenu.MenuTitle == "Vital Bulk Update"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/VitalBulkUpdate";

                            }
                            else if ((subMenu.MenuTitle == "Diagnosis Update"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/DiagnosisUpdate";

                            }
                            else if ((subMenu.MenuTitle == "Periodic Dashboard"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/PeriodicDashboard";

                            }
                            else if ((subMenu.MenuTitle == "Newly Diagnosed"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/NewlyDiagnosed";

                            }
                            else if ((subMenu.MenuTitle == "General Examination Update"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/GeneralExaminationUpdate";

                            }
                            else if ((subMenu.MenuTitle == "Letter Issue"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/LetterIssue";

                            }
                            else if ((subMenu.MenuTitle == "Unfit Listing"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/UnfitListing";

                            }
                            else if ((subMenu.MenuTitle == "Fitness Certificate"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/FitnessCertificate";

                            }
                            else if ((subMenu.MenuTitle == "Examination Counselling"))
                            {
                                // The route segment is ExaminationCounseling with a single "l",
                                // while the title matched is "Examination Counselling". Matching
                                // depends only on the title text.
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/ExaminationCounseling";

                            }
                            else if ((subMenu.MenuTitle == "OPD"))
                            {
                                // OPD opens OPDQuick and OPD List opens OPD, so for these two
                                // titles the title and the final path segment do not line up.
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/OPDQuick";

                            }
                            else if ((subMenu.MenuTitle == "OPD List"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/OPD";

                            }
                            else if ((subMenu.MenuTitle == "Request Appointment"))
                            {
                                // Request Appointment points to the same EmployeeDirectAppointment
                                // route as the Employee Direct Appointment title further down the
                                // chain.
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/EmployeeDirectAppointment";

                            }
                            else if ((subMenu.MenuTitle == "Criteria Group"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examinationsetup/CriteriaGroup";

                            }
                            else if ((subMenu.MenuTitle == "Search Criteria Group"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examinationsetup/CriteriaGroupSearch";

                            }
                            else if ((subMenu.MenuTitle == "Employee Freeze Status"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/freezeemployeelist";

                            }
                            else if ((subMenu.MenuTitle == "Examination Planning"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/PeriodicSearch";

                            }
                            else if ((subMenu.MenuTitle == "Freeze Periodic List"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/PeriodicFreeze";

                            }
                            else if ((subMenu.MenuTitle == "Freeze Periodic All List"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/PeriodicFreezeAll";

                            }
                            else if ((subMenu.MenuTitle == "Test Due"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/SearchEmployees";

                            }
                            else if ((subMenu.MenuTitle == "Consolidated Cost"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/OPDCostWiseReport";

                            } else if ((subMenu.MenuTitle == "Import OPD"))
                            {
                                // Import OPD and Import Stock Item Restrictive are the two titles
                                // in this chain routed under /main/baseframework/Utilities rather
                                // than under a module folder.
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/baseframework/Utilities/OPDImports";

                            }
                            else if ((subMenu.MenuTitle == "OPD DashBoard"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/OPDDashBoard";

                            }
                            else if ((subMenu.MenuTitle == "Referral List"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/referrallistreportcriteria";

                            }
                            else if ((subMenu.MenuTitle == "Lipid Profile Update"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/LipidProfileUpdate";

                            }
                            else if ((subMenu.MenuTitle == "Test Update"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/TestUpdate";

                            }
                            else if ((subMenu.MenuTitle == "Nursing Listing"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Pharmacy/NursingListing";

                            }
                            else if ((subMenu.MenuTitle == "Pharmacy Issue Return"))
                            {
                                // Pharmacy Issue Return opens StockIssueReturn, while Stock Issue
                                // Return further down opens StockItemIssueReturn, so the two
                                // titles lead to different pages.
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockIssueReturn";

                            }
                            else if ((subMenu.MenuTitle == "Pharmacy Queue Listing"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Pharmacy/PharmacyQueueListing";

                            }
                            else if ((subMenu.MenuTitle == "Stock Batch"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockBatch";

                            }
                            else if ((subMenu.MenuTitle == "Stock Enquiry"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockEnquiry";

                            }
                            else if ((subMenu.MenuTitle == "Stock Inward Request"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockInwardRequest";

                            }
                            else if ((subMenu.MenuTitle == "Stock Inward Return"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockInwardReturn";

                            }
                            else if ((subMenu.MenuTitle == "Stock Issue"))
                            {
                                // Stock Issue and Stock Transfer lead to routes ending in _New,
                                // and Stock Reset leads to StockReset_WithCopyPast. The path
                                // segments are used exactly as written, including their letter
                                // case.
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockIssue_New";

                            }
                            else if ((subMenu.MenuTitle == "Stock Issue Request"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockIssueRequest";

                            }
                            else if ((subMenu.MenuTitle == "Stock Issue Return"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockItemIssueReturn";

                            }
                            else if ((subMenu.MenuTitle == "Stock Issue Bulk"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockIssueBulkAdd";

                            }
                            else if ((subMenu.MenuTitle == "Stock Issue Count"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockIssueCount";

                            }
                            else if ((subMenu.MenuTitle == "Other Stock Batch"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/OtherStockBatch";

                            }
                            else if ((subMenu.MenuTitle == "Stock Transfer"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockTransfer_New";

                            }
                            else if ((subMenu.MenuTitle == "Stock Transaction"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockTransaction";

                            }
                            else if ((subMenu.MenuTitle == "Import Stock Item Restrictive"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/baseframework/Utilities/ImportStockItemResticate";

                            }
                            else if ((subMenu.MenuTitle == "Stock Reset"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockReset_WithCopyPast";

                            }
                            else if ((subMenu.MenuTitle == "Update WAC Cost"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockWacUpdate";

                            }
                            else if ((subMenu.MenuTitle == "Stock Discard"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockDiscard";

                            }
                            else if ((subMenu.MenuTitle == "Other Stock Issue"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/OtherStockIssue";

                            }
                            else if ((subMenu.MenuTitle == "Stock Transfer Request"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockTransferRequest";

                            }
                            else if ((subMenu.MenuTitle == "Stock Adjustment"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockAdjustment";

                            }
                            else if ((subMenu.MenuTitle == "Employee Direct Appointment"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/EmployeeDirectAppointment";

                            }
                            else if ((subMenu.MenuTitle == "Employee Medical Records"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/EmployeeMedicalRecords";

                            }
                            else if ((subMenu.MenuTitle == "My Medical Documents"))
                            {
                                // My Medical Documents is the only title in this chain routed
                                // under /main/clinicalinformation.
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/clinicalinformation/MRO/DocumentSearchEmployee";

                            }

                        }
                        else
                        {
                            subMenu.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + menuItem.PageURL.Replace("~", "").Replace(".aspx", "");
                        }
                    }
                    else
                    {
                        // A child without a PageURL keeps its stored null or empty value and
                        // serves only as a heading for the rows below it.
                        subMenu.PageURL = menuItem.PageURL;
                    }


                    // Recursion descends only when some row in menuLst lists this child as its
                    // parent, so leaf children get no ChildMenuList assignment here. When called
                    // from the menu methods, this nested result for second-level items is later
                    // replaced by GetSubChildMenuList.
                    if (IsParentMenu(menuLst, menuItem.MenuID))
                    {
                        subMenu.ChildMenuList = this.GetChildMenuList(menuLst, menuItem.MenuID);
                    }
                    modifiedChildMenu.Add(subMenu);
                }
            }

            return modifiedChildMenu;

        }
        /// <summary>
        /// Get child menu list
        /// </summary>
        /// <param name="menuLst">list of menu</param>
        /// <param name="parentMenuID">parent menu id</param>
        /// <returns>List of menu</returns>
        private List<Menu> GetSubChildMenuList(List<Menu> menuLst, int parentMenuID)
        {
            List<Menu> modifiedChildMenu = new List<Menu>();

            Menu subMenu = null;

            // Returns direct children of parentMenuID, one level only: there is no recursion, so
            // rows further down never appear in the trees returned by the menu methods.
            foreach (Menu menuItem in menuLst.Where(menu => menu.ParentMenuID == parentMenuID))
            {
                if (menuItem.ParentMenuID == parentMenuID)
                {

                    // Copies the same fields as GetChildMenuList, again without Icon, and leaves
                    // ChildMenuList at its Menu default.
                    subMenu = new Menu();
                    subMenu.MenuID = menuItem.MenuID;
                    subMenu.TaskId = menuItem.TaskId;
                    subMenu.MenuTitle = menuItem.MenuTitle;
                    subMenu.ParentMenuID = menuItem.ParentMenuID;
                    subMenu.ScreenTitle = menuItem.ScreenTitle;
                    subMenu.ScreenResourceKey = menuItem.ScreenResourceKey;
                    if (!string.IsNullOrEmpty(menuItem.PageURL))
                    {
                        // This is the same exact-title list as in GetChildMenuList plus one entry,
                        // Group Item Issue. A title added to only one of the two lists is routed
                        // differently depending on its depth in the menu.
                        if (subMenu.MenuTitle == "Stock Status" || subMenu.MenuTitle == "Stock Inward" || subMenu.MenuTitle == "Appointment" || subMenu.MenuTitle == "Patient Register" || subMenu.MenuTitle == "Time Slot Master" || subMenu.MenuTitle == "Visiting Doctor Master" || subMenu.MenuTitle == "Visiting Doctor Appointment" || subMenu.MenuTitle == "Time Slot Setup" || subMenu.MenuTitle == "Patient Register Analysis" || subMenu.MenuTitle == "Test Listing" || subMenu.MenuTitle == "Test Listing OPD" || subMenu.MenuTitle == "Test Update" || subMenu.MenuTitle == "Pulmonary Update" || subMenu.MenuTitle == "Audiometry Update" || subMenu.MenuTitle == "Test Analysis" || subMenu.MenuTitle == "Employee Analysis" || subMenu.MenuTitle == "Examination Request" || subMenu.MenuTitle == "Examination All" || subMenu.MenuTitle == "Vital Bulk Update" || subMenu.MenuTitle == "Diagnosis Update" || subMenu.MenuTitle == "Periodic Dashboard" || subMenu.MenuTitle == "Newly Diagnosed" || subMenu.MenuTitle == "General Examination Update" || subMenu.MenuTitle == "Letter Issue" || subMenu.MenuTitle == "Unfit Listing" || subMenu.MenuTitle == "Fitness Certificate" || subMenu.MenuTitle == "Examination Counselling" || subMenu.MenuTitle == "OPD List" || subMenu.MenuTitle == "Request Appointment" || subMenu.MenuTitle == "OPD" || subMenu.MenuTitle == "Criteria Group" || subMenu.MenuTitle == "Search Criteria Group" || subMenu.MenuTitle == "Employee Freeze Status" || subMenu.MenuTitle == "Examination Planning" || subMenu.MenuTitle == "Freeze Periodic List" || subMenu.MenuTitle == "Freeze Periodic All List" || subMenu.MenuTitle == "Test Due" || subMenu.MenuTitle == "Consolidated Cost" || subMenu.MenuTitle == "Import OPD" || subMenu.MenuTitle == "OPD DashBoard" || subMenu.MenuTitle == "Referral List" || subMenu.MenuTitle == "Lipid Profile Update" || subMenu.MenuTitle == "Nursing Listing" || subMenu.MenuTitle == "Pharmacy Queue Listing" || subMenu.MenuTitle == "Pharmacy Issue Return" || subMenu.MenuTitle == "Stock Batch" || subMenu.MenuTitle == "Stock Enquiry" || subMenu.MenuTitle == "Stock Inward Request" || subMenu.MenuTitle == "Stock Inward Return" || subMenu.MenuTitle == "Stock Issue" || subMenu.MenuTitle == "Stock Issue Request" || subMenu.MenuTitle == "Stock Issue Return" || subMenu.MenuTitle == "Stock Issue Bulk" || subMenu.MenuTitle == "Stock Issue Count" || subMenu.MenuTitle == "Other Stock Batch" || subMenu.MenuTitle == "Stock Transfer" || subMenu.MenuTitle == "Stock Transaction" || subMenu.MenuTitle == "Import Stock Item Restrictive" || subMenu.MenuTitle == "Stock Reset" || subMenu.MenuTitle == "Update WAC Cost" || subMenu.MenuTitle == "Stock Discard" || subMenu.MenuTitle == "Other Stock Issue" || subMenu.MenuTitle == "Stock Transfer Request" || subMenu.MenuTitle == "Stock Adjustment" || subMenu.MenuTitle == "Employee Direct Appointment" || subMenu.MenuTitle == "Employee Medical Records" || subMenu.MenuTitle == "My Medical Documents" || subMenu.MenuTitle == "Group Item Issue"||subMenu.MenuTitle == "My DashBoard")
                        {
                            if ((subMenu.MenuTitle == "Stock Status"))
                            {
                                // Each branch below produces the same route as the matching branch
                                // in GetChildMenuList, so a path change for one title has to be
                                // made in this chain as well.
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/stockstatus";

                            }
                            else if ((subMenu.MenuTitle == "My DashBoard"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/baseframework/MyDashboard";

                            }
                            else if ((subMenu.MenuTitle == "Stock Inward"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/stockinward";

                            }
                            else if ((subMenu.MenuTitle == "Appointment"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/appointment/scheduling";

                            }
                            else if ((subMenu.MenuTitle == "Patient Register"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/appointment/patientregister";

                            }
                            else if ((subMenu.MenuTitle == "Time Slot Master"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/frontoffice/timeslotmaster";

                            }
                            else if ((subMenu.MenuTitle == "Visiting Doctor Master"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/frontoffice/visitingdoctormaster";

                            }
                            else if ((subMenu.MenuTitle == "Visiting Doctor Appointment"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/frontoffice/visitingdoctorappointmentscheduling";

                            }
                            else if ((subMenu.MenuTitle == "Time Slot Setup"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/frontoffice/TimeSlotSetup";

                            }
                            else if ((subMenu.MenuTitle == "Patient Register Analysis"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/frontoffice/patientregisteranalysis";

                            }
                            else if ((subMenu.MenuTitle == "Test Listing"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/servicelisting";

                            }
                            else if ((subMenu.MenuTitle == "Test Listing OPD"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/servicelisting/q";

                            }
                            else if ((subMenu.MenuTitle == "Pulmonary Update"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/pulmonaryupdate";

                            }
                            else if ((subMenu.MenuTitle == "Audiometry Update"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/audiometryupdate";

                            }
                            else if ((subMenu.MenuTitle == "Test Analysis"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/TestAnalysis";

                            }
                            else if ((subMenu.MenuTitle == "Employee Analysis"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/EmployeeAnalysis";

                            }
                            else if ((subMenu.MenuTitle == "Examination Request"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/ExaminationRequest";

                            }
                            else if ((subMenu.MenuTitle == "Examination All"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/ExaminationAll";

                            }
                            else if ((subMenu.MenuTitle == "Vital Bulk Update"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/VitalBulkUpdate";

                            }
                            else if ((subMenu.MenuTitle == "Diagnosis Update"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/DiagnosisUpdate";

                            }
                            else if ((subMenu.MenuTitle == "Periodic Dashboard"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/PeriodicDashboard";

                            }
                            else if ((subMenu.MenuTitle == "Newly Diagnosed"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/NewlyDiagnosed";

                            }
                            else if ((subMenu.MenuTitle == "General Examination Update"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/GeneralExaminationUpdate";

                            }
                            else if ((subMenu.MenuTitle == "Letter Issue"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/LetterIssue";

                            }
                            else if ((subMenu.MenuTitle == "Unfit Listing"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/UnfitListing";

                            }
                            else if ((subMenu.MenuTitle == "Fitness Certificate"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/FitnessCertificate";

                            }
                            else if ((subMenu.MenuTitle == "Examination Counselling"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/ExaminationCounseling";

                            }
                            else if ((subMenu.MenuTitle == "OPD"))
                            {
                                // As one level up, OPD leads to OPDQuick and OPD List to OPD.
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/OPDQuick";
                            }
                            else if ((subMenu.MenuTitle == "OPD List"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/OPD";

                            }
                            else if ((subMenu.MenuTitle == "Request Appointment"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/EmployeeDirectAppointment";

                            }
                            else if ((subMenu.MenuTitle == "Criteria Group"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examinationsetup/CriteriaGroup";

                            }
                            else if ((subMenu.MenuTitle == "Search Criteria Group"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examinationsetup/CriteriaGroupSearch";

                            }
                            else if ((subMenu.MenuTitle == "Employee Freeze Status"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/freezeemployeelist";

                            }
                            else if ((subMenu.MenuTitle == "Examination Planning"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/PeriodicSearch";

                            }
                            else if ((subMenu.MenuTitle == "Freeze Periodic List"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/PeriodicFreeze";

                            }
                            else if ((subMenu.MenuTitle == "Freeze Periodic All List"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/PeriodicFreezeAll";

                            }
                            else if ((subMenu.MenuTitle == "Test Due"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/SearchEmployees";

                            }
                            else if ((subMenu.MenuTitle == "Consolidated Cost"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/OPDCostWiseReport";

                            } else if ((subMenu.MenuTitle == "Import OPD"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/baseframework/Utilities/OPDImports";

                            }
                            else if ((subMenu.MenuTitle == "OPD DashBoard"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/OPDDashBoard";

                            }
                            else if ((subMenu.MenuTitle == "Referral List"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/referrallistreportcriteria";

                            }
                            else if ((subMenu.MenuTitle == "Lipid Profile Update"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/LipidProfileUpdate";

                            }
                            else if ((subMenu.MenuTitle == "Test Update"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/TestUpdate";

                            }
                            else if ((subMenu.MenuTitle == "Nursing Listing"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Pharmacy/NursingListing";

                            }
                            else if ((subMenu.MenuTitle == "Pharmacy Issue Return"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockIssueReturn";

                            }
                            else if ((subMenu.MenuTitle == "Pharmacy Queue Listing"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Pharmacy/PharmacyQueueListing";

                            }
                            else if ((subMenu.MenuTitle == "Stock Batch"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockBatch";

                            }
                            else if ((subMenu.MenuTitle == "Stock Enquiry"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockEnquiry";

                            }
                            else if ((subMenu.MenuTitle == "Stock Inward Request"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockInwardRequest";

                            }
                            else if ((subMenu.MenuTitle == "Stock Inward Return"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockInwardReturn";

                            }
                            else if ((subMenu.MenuTitle == "Stock Issue"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockIssue_New";

                            }
                            else if ((subMenu.MenuTitle == "Stock Issue Request"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockIssueRequest";

                            }
                            else if ((subMenu.MenuTitle == "Stock Issue Return"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockItemIssueReturn";

                            }
                            else if ((subMenu.MenuTitle == "Stock Issue Bulk"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockIssueBulkAdd";

                            }
                            else if ((subMenu.MenuTitle == "Stock Issue Count"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockIssueCount";

                            }
                            else if ((subMenu.MenuTitle == "Other Stock Batch"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/OtherStockBatch";

                            }
                            else if ((subMenu.MenuTitle == "Stock Transfer"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockTransfer_New";

                            }
                            else if ((subMenu.MenuTitle == "Stock Transaction"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockTransaction";

                            }
                            else if ((subMenu.MenuTitle == "Import Stock Item Restrictive"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/baseframework/Utilities/ImportStockItemResticate";

                            }
                            else if ((subMenu.MenuTitle == "Stock Reset"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockReset_WithCopyPast";

                            }
                            else if ((subMenu.MenuTitle == "Update WAC Cost"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockWacUpdate";

                            }
                            else if ((subMenu.MenuTitle == "Stock Discard"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockDiscard";

                            }
                            else if ((subMenu.MenuTitle == "Other Stock Issue"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/OtherStockIssue";

                            }
                            else if ((subMenu.MenuTitle == "Stock Transfer Request"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockTransferRequest";

                            }
                            else if ((subMenu.MenuTitle == "Stock Adjustment"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockAdjustment";

                            }
                            else if ((subMenu.MenuTitle == "Employee Direct Appointment"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/EmployeeDirectAppointment";

                            }
                            else if ((subMenu.MenuTitle == "Employee Medical Records"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/EmployeeMedicalRecords";

                            }
                            else if ((subMenu.MenuTitle == "My Medical Documents"))
                            {
                                subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/clinicalinformation/MRO/DocumentSearchEmployee";
                            }
                            else if((subMenu.MenuTitle == "Group Item Issue"))
                            {
                                 // Group Item Issue leads to the Procurement GroupItemIssue route.
                                 // This branch exists only at this level and in
                                 // GetPagelistForSuggestion.
                                 subMenu.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/GroupItemIssue";
                            }
                        }
                        else { 
                        // String.Replace removes every "~" and ".aspx" anywhere in the stored
                        // link, not just a leading "~" or a trailing extension. A path segment
                        // that contains ".aspx" therefore loses that text as well.
                        subMenu.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + menuItem.PageURL.Replace("~", "").Replace(".aspx", "");
                               }
                    }
                    else
                    {
                        // A grandchild without a PageURL is returned with that null or empty value
                        // and no link.
                        subMenu.PageURL = menuItem.PageURL;
                    }
                    modifiedChildMenu.Add(subMenu);
                }
            }

            return modifiedChildMenu;

        }
        /// <summary>
        /// Check whether menu id is parent or not
        /// </summary>
        /// <param name="menuLst">menu list</param>
        /// <param name="menuID">menu id</param>
        /// <returns>True if parent otherwise false</returns>
        private bool IsParentMenu(List<Menu> menuLst, int menuID)
        {
            bool ifParent = false;
            // Returns true when at least one row in menuLst names menuID as its ParentMenuID. An
            // empty list, or an id that no row points to, gives false.
            if (menuLst.Where(menu => menu.ParentMenuID == menuID).Count() > 0)
            {
                ifParent = true;
            }
            return ifParent;
        }
        /// <summary>
        /// saves user session id in database after successful login
        /// </summary>
        /// <param name="orgId">organization id</param>
        /// <param name="userID">user id</param>
        /// <param name="sessionID">session id</param>
        public void SaveBrowserSessionIdInUserTable(int orgId, Int64 userID, string sessionID)
        {
            try
            {
                // Writes the session id for one user and organisation through
                // pUserSessionIdModify. Waiting on .Result means the method returns only after the
                // write has finished or failed. The result value is discarded and failures are
                // only logged, so a caller cannot tell whether the row changed. The session id is
                // sent unchanged as NVarChar text.
                _ = clOnnObj.ExecuteDMLSQLAsync("sSecurity.pUserSessionIdModify", System.Data.CommandType.StoredProcedure,
                                  clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                 clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userID.ToString()),
                                  clOnnObj.GetSqlParam("@rSessionId", SqlDbType.NVarChar, sessionID)).Result;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// session stored procedure for configuration list
        /// </summary>
        public Dictionary<string, string> ConfigurationValueList(int OrgId, Int64 UserId, int LocationId, int StoreLocationId)
        {
            // Starts empty, so a failed call still returns an empty dictionary rather than null.
            Dictionary<string, string> memberOptionsList = new Dictionary<string, string>();

            try
            {
                // Each returned row becomes one entry keyed by ItemKey with ItemValue as its
                // value. Enumerable.ToDictionary throws on a repeated or null key. That exception
                // is caught below, so a single duplicated setting name makes the whole method
                // return an empty dictionary.
                memberOptionsList = clOnnObj.ExecuteSQLAsync<CustomDictionary>("[sConfig].[pConfigurationSessionValueGet]",
                                    System.Data.CommandType.StoredProcedure,
                                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                                    clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()),
                                    clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                                    clOnnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId.ToString())).Result.ToDictionary(x => x.ItemKey, x => x.ItemValue);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return memberOptionsList;
        }
        public List<Permissions> GetTaskPermissions(int orgId, Int64 userID)
        {
            List<Permissions> UserList = new List<Permissions>();
            try
            {
                // The multi-role setting is read here through
                // Helper.GetUserConfigurationValueDirect with organisation orgId and user id 0,
                // not through the ConfigurationHelper used by the menu methods.
                LordeFen.Core.Helper helper = new LordeFen.Core.Helper(strConnectionString);
                // The role-wise branch needs three conditions: the setting false, a non-null
                // session profile and UserPermission equal to "N". A null profile falls through to
                // the per-user procedure instead of throwing. The value passes through ToString
                // before Convert.ToBoolean, so it must read as true or false text. Anything else,
                // or a null value, throws and yields an empty list.
                if (Convert.ToBoolean(helper.GetUserConfigurationValueDirect(orgId, Convert.ToInt64(0), "Security.IsAllowLoginWithMultiRole", 0).ToString()) == false && SecuritySession.UserProfile != null && SecuritySession.UserProfile.UserPermission.ToString() == "N")
                {
                    // The session profile's RoleId is the value placed in @rUserId here. This is
                    // the same procedure UserTaskPermissions calls with a role id supplied by its
                    // caller.
                    UserList = clOnnObj.ExecuteSQLAsync<Permissions>("sSecurity.pGetRoleWisePermission",
                               System.Data.CommandType.StoredProcedure,
                               clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                              clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.RoleId.ToString())).Result.ToList();
                }
                else
                {

                    // In the per-user branch the caller's userID fills @rUserId, and the
                    // organisation id is passed unchanged.
                    UserList = clOnnObj.ExecuteSQLAsync<Permissions>("sSecurity.pPermissionGet",
                               System.Data.CommandType.StoredProcedure,
                               clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                              clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userID.ToString())).Result.ToList();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return UserList;
        }

        public List<Permissions> UserTaskPermissions(int orgId, Int64 roleid)
        {
            List<Permissions> UserList = new List<Permissions>();
            try
            {

                // Always uses the role-wise procedure with the roleid argument in @rUserId,
                // ignoring session state and configuration. It returns an empty list when no rows
                // come back or the call fails.
                UserList = clOnnObj.ExecuteSQLAsync<Permissions>("sSecurity.pGetRoleWisePermission",
                           System.Data.CommandType.StoredProcedure,
                           clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                          clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, roleid.ToString())).Result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return UserList;
        }
        public List<Screen> GetAllScreen()
        {
            Screen UserList = new Screen();
            List<Screen> ReturnObject = new List<Screen>();
            try
            {
                // Runs sSecurity.pScreenGet with no parameters and materialises every row into a
                // list. On failure the empty list created above is returned.
                ReturnObject = clOnnObj.ExecuteSQLAsync<Screen>("sSecurity.pScreenGet",
                                  System.Data.CommandType.StoredProcedure).Result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnObject;
        }
        public async Task<List<Menu>> GetPagelistForSuggestion(Int64 userID, string _GetScreenDatasNew)
        {
            List<Menu> ListObject = new List<Menu>();
            try
            {
                // Runs whichever stored procedure name the caller passes in _GetScreenDatasNew,
                // sending only @rUserId, so that procedure must accept that parameter and return
                // rows shaped like Menu. Unlike the tree builders, the rows are not filtered,
                // ordered or copied. PageURL is rewritten on the fetched items themselves, and the
                // flat list is returned.
                var listobj = await clOnnObj.ExecuteSQLAsync<Menu>(_GetScreenDatasNew,
                System.Data.CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userID.ToString()));
                // Rows are handled one at a time, so parents, headings and repeated ids stay in
                // the result exactly as the procedure returned them.
                foreach (var item in listobj)
                {
                    if (!string.IsNullOrEmpty(item.PageURL))
                    {
                        // This title list differs from the one used by the tree builders: it adds
                        // Employee DashBoard and Group Item Issue but lacks My DashBoard. A My
                        // DashBoard row found here therefore gets its stored link rewritten
                        // instead of the MyDashboard route.
                        if (item.MenuTitle == "Stock Status" || item.MenuTitle == "Stock Inward" || item.MenuTitle == "Appointment" || item.MenuTitle == "Patient Register" || item.MenuTitle == "Time Slot Master" || item.MenuTitle == "Visiting Doctor Master" || item.MenuTitle == "Visiting Doctor Appointment" || item.MenuTitle == "Time Slot Setup" || item.MenuTitle == "Patient Register Analysis" || item.MenuTitle == "Test Listing" || item.MenuTitle == "Test Listing OPD" || item.MenuTitle == "Test Update" || item.MenuTitle == "Pulmonary Update" || item.MenuTitle == "Audiometry Update" || item.MenuTitle == "Test Analysis" || item.MenuTitle == "Employee Analysis" || item.MenuTitle == "Examination Request" || item.MenuTitle == "Examination All" || item.MenuTitle == "Vital Bulk Update" || item.MenuTitle == "Diagnosis Update" || item.MenuTitle == "Periodic Dashboard" || item.MenuTitle == "Newly Diagnosed" || item.MenuTitle == "General Examination Update" || item.MenuTitle == "Letter Issue" || item.MenuTitle == "Unfit Listing" || item.MenuTitle == "Fitness Certificate" || item.MenuTitle == "Examination Counselling" || item.MenuTitle == "OPD List" || item.MenuTitle == "Request Appointment" || item.MenuTitle == "OPD" || item.MenuTitle == "Criteria Group" || item.MenuTitle == "Search Criteria Group" || item.MenuTitle == "Employee Freeze Status" || item.MenuTitle == "Examination Planning" || item.MenuTitle == "Freeze Periodic List" || item.MenuTitle == "Freeze Periodic All List" || item.MenuTitle == "Test Due" || item.MenuTitle == "Consolidated Cost" || item.MenuTitle == "Import OPD" || item.MenuTitle == "OPD DashBoard" || item.MenuTitle == "Referral List" || item.MenuTitle == "Lipid Profile Update" || item.MenuTitle == "Nursing Listing" || item.MenuTitle == "Pharmacy Queue Listing" || item.MenuTitle == "Pharmacy Issue Return" || item.MenuTitle == "Stock Batch" || item.MenuTitle == "Stock Enquiry" || item.MenuTitle == "Stock Inward Request" || item.MenuTitle == "Stock Inward Return" || item.MenuTitle == "Stock Issue" || item.MenuTitle == "Stock Issue Request" || item.MenuTitle == "Stock Issue Return" || item.MenuTitle == "Stock Issue Bulk" || item.MenuTitle == "Stock Issue Count" || item.MenuTitle == "Other Stock Batch" || item.MenuTitle == "Stock Transfer" || item.MenuTitle == "Stock Transaction" || item.MenuTitle == "Import Stock Item Restrictive" || item.MenuTitle == "Stock Reset" || item.MenuTitle == "Update WAC Cost" || item.MenuTitle == "Stock Discard" || item.MenuTitle == "Other Stock Issue" || item.MenuTitle == "Stock Transfer Request" || item.MenuTitle == "Stock Adjustment" || item.MenuTitle == "Employee Direct Appointment" || item.MenuTitle == "Employee Medical Records" || item.MenuTitle == "My Medical Documents" || item.MenuTitle == "Employee DashBoard" || item.MenuTitle == "Group Item Issue")
                        {
                            if ((item.MenuTitle == "Stock Status"))
                            {
                                // The routes for titles shared with GetChildMenuList and
                                // GetSubChildMenuList are the same paths. A route change for a
                                // title has to be repeated in all three chains.
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/stockstatus";
                            }
                            else if ((item.MenuTitle == "Stock Inward"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/stockinward";
                            }
                            else if ((item.MenuTitle == "Appointment"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/appointment/scheduling";
                            }
                            else if ((item.MenuTitle == "Patient Register"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/appointment/patientregister";
                            }
                            else if ((item.MenuTitle == "Time Slot Master"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/frontoffice/timeslotmaster";
                            }
                            else if ((item.MenuTitle == "Visiting Doctor Master"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/frontoffice/visitingdoctormaster";
                            }
                            else if ((item.MenuTitle == "Visiting Doctor Appointment"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/frontoffice/visitingdoctorappointmentscheduling";
                            }
                            else if ((item.MenuTitle == "Time Slot Setup"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/frontoffice/TimeSlotSetup";
                            }
                            else if ((item.MenuTitle == "Patient Register Analysis"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/frontoffice/patientregisteranalysis";
                            }

                            else if ((item.MenuTitle == "Test Listing"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/servicelisting";
                            }
                            else if ((item.MenuTitle == "Test Listing OPD"))
                            {
                                // As in the menu trees, Test Listing OPD opens the servicelisting
                                // route with a trailing /q segment.
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/servicelisting/q";

                            }
                            else if ((item.MenuTitle == "Pulmonary Update"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/pulmonaryupdate";
                            }
                            else if ((item.MenuTitle == "Audiometry Update"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/audiometryupdate";
                            }
                            else if ((item.MenuTitle == "Test Analysis"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/TestAnalysis";
                            }
                            else if ((item.MenuTitle == "Employee Analysis"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/EmployeeAnalysis";
                            }
                            else if ((item.MenuTitle == "Examination Request"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/ExaminationRequest";
                            }
                            else if ((item.MenuTitle == "Examination All"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/ExaminationAll";
                            }
                            else if ((item.MenuTitle == "Vital Bulk Update"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/VitalBulkUpdate";
                            }
                            else if ((item.MenuTitle == "Diagnosis Update"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/DiagnosisUpdate";
                            }
                            else if ((item.MenuTitle == "Periodic Dashboard"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/PeriodicDashboard";
                            }
                            else if ((item.MenuTitle == "Newly Diagnosed"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/NewlyDiagnosed";
                            }
                            else if ((item.MenuTitle == "General Examination Update"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/GeneralExaminationUpdate";
                            }
                            else if ((item.MenuTitle == "Letter Issue"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/LetterIssue";
                            }
                            else if ((item.MenuTitle == "Unfit Listing"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/UnfitListing";
                            }
                            else if ((item.MenuTitle == "Fitness Certificate"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/FitnessCertificate";
                            }
                            else if ((item.MenuTitle == "Examination Counselling"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/ExaminationCounseling";
                            }
                            else if ((item.MenuTitle == "OPD"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/OPDQuick";
                            }
                            else if ((item.MenuTitle == "OPD List"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/OPD";
                            }
                            else if ((item.MenuTitle == "Request Appointment"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/EmployeeDirectAppointment";
                            }
                            else if ((item.MenuTitle == "Criteria Group"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examinationsetup/CriteriaGroup";
                            }
                            else if ((item.MenuTitle == "Search Criteria Group"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examinationsetup/CriteriaGroupSearch";
                            }
                            else if ((item.MenuTitle == "Employee Freeze Status"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/freezeemployeelist";
                            }
                            else if ((item.MenuTitle == "Examination Planning"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/PeriodicSearch";
                            }
                            else if ((item.MenuTitle == "Freeze Periodic List"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/PeriodicFreeze";
                            }
                            else if ((item.MenuTitle == "Freeze Periodic All List"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/PeriodicFreezeAll";
                            }
                            else if ((item.MenuTitle == "Test Due"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/SearchEmployees";
                            }
                            else if ((item.MenuTitle == "Consolidated Cost"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/OPDCostWiseReport";
                            }
                            else if ((item.MenuTitle == "Import OPD"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/baseframework/Utilities/OPDImports";
                            }
                            else if ((item.MenuTitle == "OPD DashBoard"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/OPDDashBoard";
                            }
                            else if ((item.MenuTitle == "Referral List"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/referrallistreportcriteria";
                            }
                            else if ((item.MenuTitle == "Lipid Profile Update"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/LipidProfileUpdate";
                            }
                            else if ((item.MenuTitle == "Test Update"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/TestUpdate";
                            }
                            else if ((item.MenuTitle == "Nursing Listing"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Pharmacy/NursingListing";
                            }
                            else if ((item.MenuTitle == "Pharmacy Issue Return"))
                            {
                                // Pharmacy Issue Return and Stock Issue Return lead to different
                                // pages here as well, StockIssueReturn and StockItemIssueReturn.
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockIssueReturn";
                            }
                            else if ((item.MenuTitle == "Pharmacy Queue Listing"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Pharmacy/PharmacyQueueListing";
                            }
                            else if ((item.MenuTitle == "Stock Batch"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockBatch";
                            }
                            else if ((item.MenuTitle == "Stock Enquiry"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockEnquiry";
                            }
                            else if ((item.MenuTitle == "Stock Inward Request"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockInwardRequest";
                            }
                            else if ((item.MenuTitle == "Stock Inward Return"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockInwardReturn";
                            }
                            else if ((item.MenuTitle == "Stock Issue"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockIssue_New";
                            }
                            else if ((item.MenuTitle == "Stock Issue Request"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockIssueRequest";
                            }
                            else if ((item.MenuTitle == "Stock Issue Return"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockItemIssueReturn";
                            }
                            else if ((item.MenuTitle == "Stock Issue Bulk"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockIssueBulkAdd";
                            }
                            else if ((item.MenuTitle == "Stock Issue Count"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockIssueCount";
                            }
                            else if ((item.MenuTitle == "Other Stock Batch"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/OtherStockBatch";
                            }
                            else if ((item.MenuTitle == "Stock Transfer"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockTransfer_New";
                            }
                            else if ((item.MenuTitle == "Stock Transaction"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockTransaction";
                            }
                            else if ((item.MenuTitle == "Import Stock Item Restrictive"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/baseframework/Utilities/ImportStockItemResticate";
                            }
                            else if ((item.MenuTitle == "Stock Reset"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockReset_WithCopyPast";
                            }
                            else if ((item.MenuTitle == "Update WAC Cost"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockWacUpdate";
                            }
                            else if ((item.MenuTitle == "Stock Discard"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockDiscard";
                            }
                            else if ((item.MenuTitle == "Other Stock Issue"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/OtherStockIssue";
                            }
                            else if ((item.MenuTitle == "Stock Transfer Request"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockTransferRequest";
                            }
                            else if ((item.MenuTitle == "Stock Adjustment"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/StockAdjustment";
                            }
                            else if ((item.MenuTitle == "Employee Direct Appointment"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/EmployeeDirectAppointment";
                            }
                            else if ((item.MenuTitle == "Employee Medical Records"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/examination/EmployeeMedicalRecords";
                            }
                            else if ((item.MenuTitle == "My Medical Documents"))
                            {
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/clinicalinformation/MRO/DocumentSearchEmployee";
                            }
                            else if ((item.MenuTitle == "Employee DashBoard"))
                            {
                                // Employee DashBoard is mapped only in this method, to
                                // /main/employee/Dashboard. The menu trees send that title through
                                // the stored-link rewrite instead.
                                item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/employee/Dashboard";
                            }
                            else if ((item.MenuTitle == "Group Item Issue"))
                            {
                                item.PageURL=_context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + "/main/materialmanagement/Procurement/GroupItemIssue";
                            }
                        }
                        else
                        {
                            // Rows with unlisted titles get the same "~" and ".aspx" removal as
                            // the menu trees, prefixed with the current request's scheme, host and
                            // path base.
                            item.PageURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + _context.HttpContext.Request.PathBase + item.PageURL.Replace("~", "").Replace(".aspx", "");
                        }
                    }
                    else
                    {
                        item.PageURL = item.PageURL;
                    }
                }

                // The fetched items, with their rewritten URLs, are copied into the returned list.
                // A failure anywhere above leaves ListObject as the empty list created at the
                // start.
                ListObject = listobj.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ListObject;
        }
    }
}
