/*
 * Manages which locations belong to a department. Reading merges two stored procedure calls into
 * one DepartmentLocation: the first supplies the department and its selected locations, the second
 * the locations offered as available. Adding and modifying serialise the selected locations into
 * one XML string through GetXmlForLocationDetails and send it as a single parameter. Removal goes
 * through a generic record-remove procedure given an id, a field name and a table name. Every
 * method logs exceptions with Serilog and rethrows them.
 */
using Microsoft.Data.SqlClient;
using System.Data;
using Microsoft.Extensions.Options;
using Serilog;
using LordeFen.Core.Common;
using LordeFen.Core.Business.FinancialManagementBE;
using System.Text;
using System.Xml;

namespace LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA
{
    public class DepartmentLocationDB
    {
        /// <summary>
        /// Connection string options, passed to each clConn that clConnObj builds.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        public DepartmentLocationDB(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Every access returns a new clConn built from the stored options.
        /// </summary>
        public clConn clConnObj
        {
            get
            {

                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Builds one DepartmentLocation from two calls: the first fills the department fields and
        /// the selected locations, the second the available locations. Department fields come from
        /// the first row; every row of each result set adds a location.
        /// </summary>
        public async Task<DepartmentLocation> GetAllAvailableLocationDetailsForDept(int orgId, string Code)
        {
            var DepartmentLocationFormat = new DepartmentLocation();
            DataSet Data = new DataSet();
            try
            {
                Data = await clConnObj.getDataSetAsync("[sAssetManagement].[pDepartmentLocationGet]", CommandType.StoredProcedure, new SqlParameter[] {
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                      clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, Code),
                                    });

                // Both collections are created before any row is read, so a department with no
                // rows yields empty collections rather than null ones.
                DepartmentLocationFormat.SelectedLocations = new List<Location>();
                DepartmentLocationFormat.AvailableLocations = new Dictionary<int, Location>();
                // The guard covers a null data set, no tables and zero rows. In those cases Id,
                // DepartmentId, code and name keep their default values.
                if (Data != null && Data.Tables.Count > 0 && Data.Tables[0] != null && Data.Tables[0].Rows.Count > 0)
                {
                    // Values pass through ToString and then Convert.ToInt32, so a DBNull column
                    // becomes an empty string and throws FormatException, which the catch logs and
                    // rethrows.
                    DepartmentLocationFormat.Id = Convert.ToInt32(Data.Tables[0].Rows[0]["Id"].ToString());
                    DepartmentLocationFormat.DepartmentId = Convert.ToInt32(Data.Tables[0].Rows[0]["DeptId"].ToString());
                    DepartmentLocationFormat.DepartmentCode = Data.Tables[0].Rows[0]["DeptCode"].ToString();
                    DepartmentLocationFormat.DepartmentName = Data.Tables[0].Rows[0]["DeptName"].ToString();

                    // Each row of this set repeats the department columns; only the location
                    // columns are read per row.
                    foreach (DataRow row in Data.Tables[0].Rows)
                    {
                        Location selectedLocation = new Location();
                        selectedLocation.Id = Convert.ToInt32(row["LocationId"].ToString());
                        selectedLocation.Code = row["LocationCode"].ToString();
                        selectedLocation.Title = row["LocationTitle"].ToString();
                        DepartmentLocationFormat.SelectedLocations.Add(selectedLocation);
                    }
                }

                // Data is reassigned to the second call's result, and that call runs even when the
                // first returned nothing.
                Data = await clConnObj.getDataSetAsync("[sAssetManagement].[pLocationIdsForDeptGet]", CommandType.StoredProcedure, new SqlParameter[] {
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                            clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, Code),
                        });
                if (Data != null && Data.Tables.Count > 0 && Data.Tables[0] != null && Data.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in Data.Tables[0].Rows)
                    {
                        Location availableLocation = new Location();

                        availableLocation.Id = Convert.ToInt32(row["LocationId"].ToString());
                        availableLocation.Code = row["LocationCode"].ToString();
                        availableLocation.Title = row["LocationTitle"].ToString();
                        // DepartmentName is overwritten on every row. When this set has rows, the
                        // name ends up as the last row's DeptName, replacing the value from the
                        // first call.
                        DepartmentLocationFormat.DepartmentName = row["DeptName"].ToString();
                        // Dictionary.Add keys each location by its id. A LocationId repeated in
                        // this result set throws ArgumentException, which is logged and rethrown.
                        DepartmentLocationFormat.AvailableLocations.Add(availableLocation.Id, availableLocation);
                    }
                }
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return DepartmentLocationFormat;
        }
        /// <summary>
        /// Searches through the procedure named below by code and title, mapping the rows into
        /// Location objects.
        /// </summary>
        public async Task<List<Location>> GetSearchLocationCodeDetailsForDept(string Code, string Title)
        {
            var findPageData = new List<Location>();
            try
            {

                findPageData = (await clConnObj.ExecuteSQLAsync<Location>("sLaboratory.pTestCodeForProfileGet", CommandType.StoredProcedure, new SqlParameter[] {
                     clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, Code),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, Title),
                 })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return findPageData;
        }
        /// <summary>
        /// Inserts the links for a department, sending the org, department, creator and selected
        /// locations as XML. SelectedLocations must not be null, because the XML builder enumerates
        /// it while the parameter array is built, inside the try.
        /// </summary>
        public async Task<int> AddDeptLocations(DepartmentLocation DepartmentLocationFormat)
        {
            var result = 0;
            try
            {

                result = int.Parse(await clConnObj.ExecuteSQLScalarAsync("[sAssetManagement].[pDepartmentLocationAdd]", CommandType.StoredProcedure, new SqlParameter[] {
                                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DepartmentLocationFormat.OrgId.ToString()),
                                     clConnObj.GetSqlParam("@rDeptId", SqlDbType.Int, DepartmentLocationFormat.DepartmentId.ToString()),
                                      clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt,DepartmentLocationFormat.CreatedBy.ToString()),
                                      clConnObj.GetSqlParam("@rLocationXml", SqlDbType.VarChar,GetXmlForLocationDetails(DepartmentLocationFormat.SelectedLocations)),
                                }));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return result;
        }
        /// <summary>
        /// Builds the XML with a Root element holding one Location element per item, each carrying
        /// a LocationId attribute. For example, ids 3 and 7 give two Location children with
        /// LocationId values 3 and 7 in that order. An empty list gives an empty Root element.
        /// </summary>
        private string GetXmlForLocationDetails(IEnumerable<Location> LocationDetailList)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode docNode = doc.CreateNode(XmlNodeType.Element, "Root", "");
            var sb = new StringBuilder();
            XmlNode idNode = null;

            // Elements are appended in enumeration order, so the XML follows the list's order, and
            // repeated ids produce repeated elements.
            foreach (Location x in LocationDetailList)
            {
                idNode = doc.CreateNode(XmlNodeType.Element, "Location", "");
                idNode.Attributes.Append(doc.CreateAttribute("LocationId"));
                idNode.Attributes["LocationId"].Value = x.Id.ToString();
                docNode.AppendChild(idNode);

            }

            // Root is attached to the document only after the loop, so InnerXml holds a single
            // root element containing every Location.
            doc.AppendChild(docNode);
            return doc.InnerXml;
        }
        /// <summary>
        /// Replaces the location set of the existing link row given by Id. Only Id, the updater and
        /// the XML are sent; the org and department are not.
        /// </summary>
        public async Task<int> ModifyDeptLocations(DepartmentLocation DepartmentLocationFormat)
        {
            var result = 0;
            try
            {

                result = int.Parse(await clConnObj.ExecuteSQLScalarAsync("[sAssetManagement].[pDepartmentLocationModify]", CommandType.StoredProcedure, new SqlParameter[] {
                                 clConnObj.GetSqlParam("@rId", SqlDbType.Int, DepartmentLocationFormat.Id.ToString()),
                                      clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.Int,DepartmentLocationFormat.UpdatedBy.ToString()),
                                      clConnObj.GetSqlParam("@rLocationXml", SqlDbType.VarChar,GetXmlForLocationDetails(DepartmentLocationFormat.SelectedLocations))
                                }));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return result;
        }
        public async Task<int> DeptMaster_RecordRemove(int Id, long UpdatedUserId)
        {
            var result = 0;
            try
            {

                result = int.Parse(await clConnObj.ExecuteSQLScalarAsync("[sCommon].[pRecordRemove]", CommandType.StoredProcedure, new SqlParameter[] {
                                 clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString()),
                                    clConnObj.GetSqlParam("@rRaiseError", SqlDbType.Int, "0"),
                                    clConnObj.GetSqlParam("@rFieldName", SqlDbType.VarChar, "OrganizationDepartmentId"),
                                    clConnObj.GetSqlParam("@rTableName", SqlDbType.VarChar, "sAssetManagement.tDepartmentLocation")
                        }));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return result;
        }
    }
}
