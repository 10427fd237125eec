using System.Data;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace LordeFen.Core.Common
{
    public partial class Common
    {
        /// <summary>
        /// The screen behind a menu, read through sSecurity.pScreenByMenuIdGet (as
        /// SecurityCommonFunctionsDB.GetScreenByMenuId does) with the connection the running
        /// program registered; 0 outside a request or when no screen matches.
        /// </summary>
        public static int GetScreenIdFromMenuId(int menuId)
        {
            var connectionStrings = new HttpContextAccessor().HttpContext?.RequestServices.GetService<IOptions<ConnectionStrings>>();
            if (connectionStrings == null)
            {
                return 0;
            }
            var conn = new clConn(connectionStrings);
            var screen = conn.ExecuteSQLAsync<Screen>("sSecurity.pScreenByMenuIdGet", CommandType.StoredProcedure,
                conn.GetSqlParam("@rMenuId", SqlDbType.Int, menuId.ToString()),
                conn.GetSqlParam("@rScreenId", SqlDbType.Int, "0")).Result.FirstOrDefault();
            return screen?.ScreenId ?? 0;
        }
    }
}
