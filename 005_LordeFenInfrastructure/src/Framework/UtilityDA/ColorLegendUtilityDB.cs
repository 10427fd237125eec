/*
 * Fetches the color legend items for one organisation and screen from a stored procedure. Before
 * the query it registers a column-to-property pairing with clConn, then maps every returned row
 * onto ColorLegendUtility. Failures are logged through Serilog, and an empty list is returned.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using System.Data;
using LordeFen.Core;

namespace LordeFen.Infrastructure.Framework.UtilityDA
{
    public class ColorLegendUtilityDB
    {

        private readonly IOptions<ConnectionStrings> strConnectionString;
        private const string _GetColorLegendList = "sConfig.pSettingColorLegendValueGet";
        public ColorLegendUtilityDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Method to call SP sConfig.pSettingColorLegendValueGet
        /// </summary>
        /// <param name="orgId">Organization ID</param>
        /// <param name="ScreenId">Screen ID which legend information is required</param>
        /// <returns>List of Color Legend Item Data For Required Screen</returns>
        public async Task<List<ColorLegendUtility>> GetColorLegendControlList(int orgId, int ScreenId)
        {
            // Returned unchanged when anything in the try block throws.
            List<ColorLegendUtility> ColorLegendUtilityDataList = new List<ColorLegendUtility>();
            try
            {
                // Pairs the name Title with ItemTitle for the mapping handed to customMapper.
                Dictionary<string, string> colorLegend = new Dictionary<string, string>
                {
                    {"Title", "ItemTitle" }
                };

                // Each clConnObj read builds a new clConn, so this call and the query below run on
                // separate instances. The mapping is registered before any rows are read.
                clConnObj.customMapper<ColorLegendUtility>(colorLegend);

                // Both ids are sent as Int. All returned rows are kept, in the order the procedure
                // gives them.
                ColorLegendUtilityDataList = (await clConnObj.ExecuteSQLAsync<ColorLegendUtility>(_GetColorLegendList, CommandType.StoredProcedure,
                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                   clConnObj.GetSqlParam("@rScreenId", SqlDbType.Int, ScreenId.ToString())
                                   )).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ColorLegendUtilityDataList;
        }
    }
}
