/*
 * Wraps the clinic master data layer for the web pages: listing, fetching, saving and deleting
 * clinics and their doctor details, looking up areas by prefix, and turning a filtered clinic list
 * into a tab-separated export. Most methods delegate to ClinicMasterDB, log any exception through
 * Serilog and return null, 0 or an empty result instead of throwing. SaveClinicMaster and
 * GetAreaList take the organisation (and, for saving, the location) from the session profile. The
 * export expects a DataSet shaped like the one GetFilteredClinicMasterList returns.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.SessionHelper;
using System.Data;
using System.Text;

namespace LordeFen.Web.Pages.Pages.Common.Master.ClinicMaster
{
    public class CommonClinicMaster
    {
        /// <summary>
        /// Connection settings shared by every data object this class creates; both properties
        /// below pass it on.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CommonClinicMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read builds a new ClinicMasterDB, so every call gets its own instance and none is
        /// kept between calls.
        /// </summary>
        public ClinicMasterDB clinicMasterDB => new ClinicMasterDB(strConnectionString);

        /// <summary>
        /// Also built fresh on each read, so GetAreaList creates several clConn instances within
        /// one statement.
        /// </summary>
        public clConn clConn => new clConn(strConnectionString);

        public async Task<List<LordeFen.Core.Application.MasterBE.ClinicMaster>> GetClinicMasterList(LordeFen.Core.Application.MasterBE.ClinicMaster clinicMaster)
        {
            try
            {
                return await clinicMasterDB.GetAllClinics(clinicMaster);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Runs the same query as the list method and keeps only the first clinic: null when none
        /// match, and also null when the lookup throws, because the exception is caught and logged.
        /// </summary>
        public async Task<Core.Application.MasterBE.ClinicMaster> GetClinicMaster(Core.Application.MasterBE.ClinicMaster clinicMaster)
        {
            try
            {
                var allClinics = await clinicMasterDB.GetAllClinics(clinicMaster);
                return allClinics.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Returns an Id/TempData pair for the page, with "1" for success and "2" for a duplicate,
        /// or null when the save fails or returns an unmatched value.
        /// </summary>
        public async Task<Dictionary<string, string>> SaveClinicMaster(LordeFen.Core.Application.MasterBE.ClinicMaster clinicMaster)
        {
            try
            {
                Dictionary<string, string> jsonData = new Dictionary<string, string>();

                // Any OrgId or LocationId set by the caller is replaced with the session user's
                // values, and the passed object itself is changed.
                clinicMaster.OrgId = SecuritySession.UserProfile.OrgId;
                clinicMaster.LocationId = SecuritySession.UserProfile.LocationId;

                int res = await clinicMasterDB.SaveClinic(clinicMaster);

                // -1 and -2 are the duplicate signals from SaveClinic; each is checked before the
                // success branch.
                if (res == -1)
                {
                    return new Dictionary<string, string>
                    {
                        {"Id","2" },
                        {"TempData","Code Already Exists" }
                    };
                }
                if (res == -2)
                {
                    return new Dictionary<string, string>
                    {
                        { "Id","2" },
                        { "TempData","Name Already Exists" }
                    };
                }

                // Zero, and negative values other than -1 and -2, skip every branch and end at the
                // final return null.
                if (res > 0)
                {
                    // A positive result other than 1 is passed on as the clinic id for the doctor
                    // rows. For example, res = 15 inserts DoctorDetails under 15, while res = 1
                    // inserts none.
                    if (res != 1)
                    {
                        await clinicMasterDB.InsertDoctorDetailsBulk(res, clinicMaster.DoctorDetails);
                    }
                    // The caller's Id, not res, decides between update and create: Id 0 logs
                    // "Save" and reports created; any other Id logs "Update" with that Id.
                    if (clinicMaster.Id != 0)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                            27, "Update", 0, "Id - " + clinicMaster.Id.ToString(), 3, 2023);

                        return new Dictionary<string, string>
                        {
                            {"Id","1" },
                            {"TempData","Updated Successfully" }
                        };
                    }
                    else
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                            27, "Save", 0, "", 3, 2023);

                        return new Dictionary<string, string>
                        {
                            {"Id","1" },
                            {"TempData","Created Successfully" }
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return null;
        }

        public class AreaEntity
        {
            public int Id { get; set; }
            public string Title { get; set; }
        }

        /// <summary>
        /// The dynamic argument needs a prefixText string and a numeric count. Unlike the other
        /// methods, this one has no try block, so query errors reach the caller.
        /// </summary>
        public async Task<List<AreaEntity>> GetAreaList(dynamic data)
        {
            // A prefix containing "%%" returns null without querying.
            if (((string)data.prefixText).Contains("%%"))
            {
                ((string)data.prefixText).Replace("%%", "%");
                return null;
            }

            if (data.count < 10)
            {
                data.count = 10;
            }

            // The trimmed prefix and the session user's organisation are the only parameters sent
            // to the stored procedure.
            List<AreaEntity> result = (await clConn
                .ExecuteSQLAsync<AreaEntity>(
                    "sClinic.pClinicAreaGet",
                    CommandType.StoredProcedure,
                    clConn.GetSqlParam("@rDescription", SqlDbType.NVarChar, ((string)data.prefixText).Trim()),
                    clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()))).ToList();

            return result;
        }

        /// <summary>
        /// Returns what DeleteRecord reports, or 0 when it throws.
        /// </summary>
        public async Task<int> DeleteClinicMaster(int orgId, int id)
        {
            int count = 0;
            try
            {
                count = await clinicMasterDB.DeleteRecord(orgId, id);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return count;
        }

        /// <summary>
        /// On failure this returns the empty DataSet made above, which has no tables; the export
        /// method then fails on Tables[0] and returns an empty array.
        /// </summary>
        public DataSet GetFilteredClinicMasterList(LordeFen.Core.Application.MasterBE.ClinicMaster clinicMaster)
        {
            DataSet ds = new DataSet();
            try
            {
                // Every value is passed as a string to GetSqlParam, including the id numbers and
                // the bit flag.
                ds = clConn.getDataSet("sCommon.pClinicMasterGet", new SqlParameter[]
                {
                    clConn.GetSqlParam("@rId",SqlDbType.Int,clinicMaster.Id.ToString()),
                    clConn.GetSqlParam("@rCode",SqlDbType.NVarChar,clinicMaster.Code),
                    clConn.GetSqlParam("@rDescription",SqlDbType.NVarChar,clinicMaster.Title),
                    clConn.GetSqlParam("@rIsAbsolute",SqlDbType.Bit,false.ToString()),
                    clConn.GetSqlParam("@rOrgId",SqlDbType.Int,clinicMaster.OrgId.ToString()),
                    clConn.GetSqlParam("@rLocationId",SqlDbType.Int,clinicMaster.LocationId.ToString())
                });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Builds UTF-16 text: one header line, then one tab-separated line per row, each cell
        /// followed by a tab and each line by CRLF. Any exception gives a zero-length array.
        /// </summary>
        public byte[] GetByteData_FromDataSet_ForExport(DataSet ds)
        {
            try
            {
                string excelData = "";
                string txtData = "";
                byte[] FileData = null;

                // Only columns with these names are written. Their order in a row follows the
                // DataSet's columns, while the header follows the title array.
                string[] escepExport = { "Code", "Title", "MobilePhoneNumber", "DoctorName" };
                string[] escepExportTitle = { "Clinic Code", "Clinic Name", "Phone Number", "Contact Person" };
                for (int i = 0; i < escepExportTitle.Length; i++)
                {
                    txtData = txtData + Convert.ToString(escepExportTitle[i]) + "\t";
                }
                excelData = excelData + txtData + "\r\n";

                // A cell whose first character is one of these has all leading characters from
                // this set removed, whatever order they come in. For example, "-@x" becomes "x".
                string[] escCharacter = { "=", "-", "@", "%", "|", "+" };

                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    txtData = "";
                    for (int j = 0; j < ds.Tables[0].Columns.Count; j++)
                    {
                        if (escepExport.Contains(Convert.ToString(ds.Tables[0].Columns[j].ColumnName)))
                        {
                            string column = ds.Tables[0].Columns[j].ColumnName;
                            string data = ds.Tables[0].Rows[i][column].ToString();
                            if (!string.IsNullOrEmpty(data))
                            {
                                string first = data.Substring(0, 1);
                                // The first character can match at most one entry, so the trim and
                                // write-back happen at most once per cell.
                                for (int f = 0; f < escCharacter.Length; f++)
                                {
                                    if (first == escCharacter[f])
                                    {
                                        string value = data;
                                        value = value.TrimStart(string.Concat(escCharacter).ToCharArray());
                                        // The stripped value is written back into the caller's
                                        // DataSet, and the write happens before the cell is read
                                        // for output. Every leading formula character goes: "=SUM(A1)"
                                        // exports as "SUM(A1)", and "==1" exports as "1".
                                        ds.Tables[0].Rows[i][column] = value;
                                    }
                                }
                            }

                            // This reads the cell after any write-back above, so the trimmed value
                            // is the one exported; CRLF pairs inside a cell are removed so they
                            // cannot split the line.
                            txtData = txtData + Convert.ToString(ds.Tables[0].Rows[i][j].ToString().Replace("\r\n", "")) + "\t";

                        }
                    }
                    // A row with none of the listed columns produces an empty line, which is left
                    // out.
                    if (LordeFen.Core.Common.Common.CheckNullString(txtData) != "")
                    {
                        excelData = excelData + txtData + "\r\n";
                    }
                }

                if (LordeFen.Core.Common.Common.CheckNullString(excelData) != "")
                {
                    // Encoding.Unicode produces little-endian UTF-16, and GetBytes adds no byte
                    // order mark.
                    FileData = Encoding.Unicode.GetBytes(excelData);
                }

                return FileData;
            }
            catch (Exception ex)
            { Serilog.Log.Error(ex.ToString()); return Encoding.Unicode.GetBytes(""); }
        }


        /// <summary>
        /// Passes the id string straight to the data layer and returns null when that call throws.
        /// </summary>
        public async Task<List<LordeFen.Core.Application.MasterBE.DoctorDetailBE>> GetClinicDetailById(string id)
        {
            try
            {
                return await clinicMasterDB.GetAllClinicsDetails(id);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return null;
        }
        /// <summary>
        /// Returns 0 when the delete throws; otherwise it returns whatever count the data layer
        /// reports.
        /// </summary>
        public async Task<int> DeleteClinicDetailById(string id)
        {
            
            try
            {
                return await clinicMasterDB.DeleteClinicDetailRecord(id);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// Upserts the clinic's DoctorDetails under the given id and returns the data layer's
        /// string result, or null on error.
        /// </summary>
        public async Task<string> updateDoctorDetails(string id , LordeFen.Core.Application.MasterBE.ClinicMaster clinicMaster)
        {
            try
            {
                return await clinicMasterDB.UpsertDoctorDetailsBulk(id, clinicMaster.DoctorDetails);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }
    }
}
