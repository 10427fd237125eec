/*
 * Serves vaccination data for employees: lookup lists of vaccines and vaccine types, an employee's
 * vaccination records, saving records, and storing or removing certificate files on disk. Database
 * work goes through a clConn created afresh on each clOnnObj access, using inline queries or
 * stored procedures. The file methods build a folder of the form
 * AbsolutePath/Content/{OrgId}/VaccinationCertificate/{EmployeeId}, and every caller-supplied or
 * stored file name passes through ResolveFileInFolder before the disk is touched. AbsolutePath is
 * static, so the value read by the most recent constructor applies to all instances. Each method
 * logs and swallows exceptions, returning an empty list, 0 or a null tuple instead.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Portal.Portal.Service
{
    public class VaccinationService
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Static with a private setter: every construction overwrites it from
        /// appSettings:AbsolutePath, and it is the root of every certificate path built below.
        /// </summary>
        public static string AbsolutePath { get; private set; }
        public VaccinationService(IOptions<ConnectionStrings> strConnectionString,
            IOptions<AppSettings> appSetting, IWebHostEnvironment _environment, IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            AbsolutePath = configuration["appSettings:AbsolutePath"];
        }
        /// <summary>
        /// Returns a new clConn per access; nothing is cached between queries.
        /// </summary>
        public clConn clOnnObj
        {
            get { return new clConn(_strConnectionString); }
        }

        /// <summary>
        /// Lists Id and Title of the org's non-obsolete vaccines, ordered by Title. Returns an
        /// empty list when the query yields null or throws.
        /// </summary>
        public async Task<List<LordeFen.Core.Business.FrontOfficeBE.CommonIDTitle<int, string>>> GetVaccinationMasterList(LordeFen.Portal.Portal.Entity.VaccinationEntity entity)
        {
            List<LordeFen.Core.Business.FrontOfficeBE.CommonIDTitle<int, string>> List = new List<LordeFen.Core.Business.FrontOfficeBE.CommonIDTitle<int, string>>();

            try
            {
                string Sql = "Select Id,Title from sSupport.tVaccineMaster where OrgId=@rOrgId and IsObsolete=@rIsObsolete order by Title";
                var result = await clOnnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(Sql, CommandType.Text, new SqlParameter[]
                {
                     clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, entity.OrgId)
                    , clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),

                });
                // The result is materialised only when it is non-null; otherwise the empty list
                // created above is returned.
                if (result != null)
                {
                    List = result.ToList();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return List;
        }

        /// <summary>
        /// Works like GetVaccinationMasterList but keeps only the types under
        /// entity.VaccineMasterId, again excluding obsolete rows and ordering by Title.
        /// </summary>
        public async Task<List<LordeFen.Core.Business.FrontOfficeBE.CommonIDTitle<int, string>>> GetVaccineTypeMasterList(LordeFen.Portal.Portal.Entity.VaccinationEntity entity)
        {
            List<LordeFen.Core.Business.FrontOfficeBE.CommonIDTitle<int, string>> List = new List<LordeFen.Core.Business.FrontOfficeBE.CommonIDTitle<int, string>>();

            try
            {
                string Sql = "Select Id,Title from sSupport.tVaccineTypeMaster where OrgId=@rOrgId and IsObsolete=@rIsObsolete and VaccineMasterId=@rVaccineMasterId order by Title";
                var result = await clOnnObj.ExecuteSQLAsync<LordeFen.Core.Business.FrontOfficeBE.CommonIDTitle<int, string>>(Sql, CommandType.Text, new SqlParameter[]
                {
                     clOnnObj.GetSqlParam("@rVaccineMasterId", SqlDbType.Int, entity.VaccineMasterId)
                     ,clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, entity.OrgId)
                    , clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),

                });
                if (result != null)
                {
                    List = result.ToList();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return List;
        }

        /// <summary>
        /// Fetches vaccination records through pMobEmployeeVaccineGet, filtered by employee,
        /// vaccine, vaccine type and org. An empty list can mean no rows, a null result or a logged
        /// exception, and callers cannot tell these apart.
        /// </summary>
        public async Task<List<EmployeeVaccineOut>> EmployeeVaccineGet(GetEmployeeVaccineIn entity)
        {
            List<EmployeeVaccineOut> EmployeeVaccineListOut = new List<EmployeeVaccineOut>();

            try
            {

                var result = await clOnnObj.ExecuteSQLAsync<EmployeeVaccineOut>("[sSupport].[pMobEmployeeVaccineGet]", CommandType.StoredProcedure, new SqlParameter[]
               {
                    clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, entity.EmployeeId.ToString()),
                   clOnnObj.GetSqlParam("@rVaccineId", SqlDbType.Int, entity.VaccineId),
                   clOnnObj.GetSqlParam("@rVaccineTypeId", SqlDbType.Int, entity.VaccineTypeId),
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, entity.OrgId)
               });
                if (result != null)
                {
                    EmployeeVaccineListOut = result.ToList();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return EmployeeVaccineListOut;

        }

        /// <summary>
        /// Saves a record through pMobEmployeeVaccineAddOrUpdate and returns its scalar as an int.
        /// The result is 0 both when the procedure yields null and when anything throws, including
        /// a FormatException from non-numeric output.
        /// </summary>
        public async Task<int> EmployeeVaccineAddOrUpdate(EmployeeVaccineIn entity)
        {
            int Result = 0;
            try
            {
                // VaccineDate is sent as a yyyy-MM-dd string, so any time part is dropped, and a
                // null FileName is sent as an empty string.
                string Res = await clOnnObj.ExecuteSQLScalarAsync("[sSupport].[pMobEmployeeVaccineAddOrUpdate]", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, entity.EmployeeId.ToString()),
                     clOnnObj.GetSqlParam("@rVaccineId", SqlDbType.Int, entity.VaccineId),
                    clOnnObj.GetSqlParam("@rVaccineTypeId", SqlDbType.Int, entity.VaccineTypeId),
                    clOnnObj.GetSqlParam("@rVaccineDate", SqlDbType.DateTime, entity.VaccineDate.ToString("yyyy-MM-dd")),
                    clOnnObj.GetSqlParam("@rVaccineDoseId", SqlDbType.Int, entity.VaccineDoseId),
                     clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, entity.StoreLocationId),
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, entity.OrgId),
                  clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, entity.UserId.ToString()),
                  clOnnObj.GetSqlParam("@rType", SqlDbType.Int, entity.Type.ToString()),

                   clOnnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, entity.FileName??""),


                });

                Result = Convert.ToInt32(Res);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return Result;

        }
        /// <summary>
        /// Writes the uploaded certificate stream to the employee's folder without touching the
        /// database and returns a (success, message) pair. Returns null when EmployeeId is not
        /// positive, or when an exception occurs, for example when a null FileName fails at Trim.
        /// </summary>
        public async Task<Tuple<bool, string>> UploadDocument(EmployeeVaccineIn employeeVaccineIn)
        {

            Tuple<bool, string> Result = null;

            try
            {
                if (employeeVaccineIn.EmployeeId > 0)
                {

                    // The folder is created before the name and extension are checked, so it
                    // exists even when the upload is then rejected.
                    string SubPath = @"/Content/" + employeeVaccineIn.OrgId.ToString() + @"/" + "VaccinationCertificate/" + employeeVaccineIn.EmployeeId.ToString() + "";
                    DirectoryInfo di = new DirectoryInfo(AbsolutePath + SubPath);
                    if (!di.Exists)
                    {
                        di.Create();
                    }

                    // Resolves the name against the same folder built from OrgId and EmployeeId.
                    // Null means the name is empty or would land outside that folder.
                    string FilePath = ResolveFileInFolder(AbsolutePath + "/" + "Content/" + employeeVaccineIn.OrgId.ToString() + @"/" + "VaccinationCertificate/" + employeeVaccineIn.EmployeeId.ToString(), employeeVaccineIn.FileName);
                    // Takes the extension without its dot and compares it lower-cased below, so
                    // "Scan.PDF" gives "PDF" and is accepted as pdf. Allowed here: jpg, jpeg, pdf,
                    // doc, xls and xlsx.
                    string ImageExt = Path.GetExtension(employeeVaccineIn.FileName.Trim()).TrimStart('.');

                    if (FilePath == null)
                    {
                        Result = new Tuple<bool, string>(false, "Invalid file name");
                    }
                    else if (ImageExt.ToLower() == "jpg" || ImageExt.ToLower() == "jpeg" || ImageExt.ToLower() == "pdf" || ImageExt.ToLower() == "doc"
                            || ImageExt.ToLower() == "xls" || ImageExt.ToLower() == "xlsx")
                    {
                        // FileMode.Create replaces an existing file of the same name.
                        using (FileStream stream = new FileStream(FilePath, FileMode.Create))
                        {
                            await employeeVaccineIn.VaccineCertificateIn.CopyToAsync(stream);
                            Result = new Tuple<bool, string>(true, "Uploaded Successfully");
                        }
                    }
                    else
                    {
                        Result = new Tuple<bool, string>(false, "FileName format should be in .jpg, .jpeg, .pdf, .doc, .xls, .xlsx");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return Result;

        }

        /// <summary>
        /// Removes the stored certificate for a vaccine log entry and then clears it through
        /// pVaccineLogDocumentDelete. Returns null when EmployeeId is not positive or on exception;
        /// otherwise returns a (success, message) pair.
        /// </summary>
        public async Task<Tuple<bool, string>> DeleteUploadedVaccinationCertificate(EmployeeVaccineIn employeeVaccineIn)
        {
            Tuple<bool, string> Result = null;

            try
            {

                if (employeeVaccineIn.EmployeeId > 0)
                {
                    string FileName = string.Empty;

                    // If a log row matches Id, StoreLocationId and OrgId, returns that row's
                    // FileName, empty when NULL; otherwise returns the literal 'None'. A single
                    // scalar therefore distinguishes a missing row from a missing file.
                    string Sql = @" if exists (select 1 from sSupport.tVaccineLog where Id = @rVaccineLogId and StoreLocationId=@rStoreLocationId and OrgId=@rOrgId) 
                                    begin 
                                    select ISNULL(FileName,'') as FileName from sSupport.tVaccineLog where Id = @rVaccineLogId and StoreLocationId=@rStoreLocationId and OrgId=@rOrgId 
                                    end 
                                else select 'None'";
                    FileName = await clOnnObj.ExecuteSQLScalarAsync(Sql, CommandType.Text,
                                                                      new SqlParameter[] {
                                                 clOnnObj.GetSqlParam("@rVaccineLogId", SqlDbType.Int, employeeVaccineIn.VaccineLogId),
                                                  clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, employeeVaccineIn.StoreLocationId),
                                                                          clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, employeeVaccineIn.OrgId),
                                                                      });
                    // A missing row ends the method here, before any file or procedure work.
                    if (FileName == "None")
                    {
                        Result = new Tuple<bool, string>(false, "Record not found to delete file");
                        return Result;
                    }

                    string SubPath = @"/Content/" + employeeVaccineIn.OrgId.ToString() + @"/" + "VaccinationCertificate/" + employeeVaccineIn.EmployeeId.ToString() + "";
                    DirectoryInfo di = new DirectoryInfo(AbsolutePath + SubPath);

                    // An empty stored name resolves to null, so no file is touched but the
                    // procedure still runs. The file is deleted before the procedure call, so it
                    // is already gone if the procedure then fails.
                    string ExistingFilePath = ResolveFileInFolder(di.FullName, FileName);
                    if (ExistingFilePath != null && File.Exists(ExistingFilePath))
                    {
                        File.Delete(ExistingFilePath);
                    }

                    var response = Convert.ToInt32(await clOnnObj.ExecuteSQLScalarAsync("[sSupport].[pVaccineLogDocumentDelete]", CommandType.StoredProcedure,
                                                                      new SqlParameter[] {
                                                 clOnnObj.GetSqlParam("@rVaccineLogId", SqlDbType.Int, employeeVaccineIn.VaccineLogId),
                                                  clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, employeeVaccineIn.StoreLocationId),
                                                                          clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, employeeVaccineIn.OrgId),
                                                                 clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, employeeVaccineIn.UserId.ToString()),
                                                                      }));


                    // Any positive result counts as deleted and -101 maps to record not found;
                    // anything else, including 0, is reported as a deletion error.
                    if (response > 0)
                    {
                        Result = new Tuple<bool, string>(true, "Deleted Successfully");
                    }
                    else if (response == -101)
                    {
                        Result = new Tuple<bool, string>(false, "Record not found to delete file");
                    }
                    else
                    {
                        Result = new Tuple<bool, string>(false, "Error on file deletion");
                    }

                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return Result;
        }

        /// <summary>
        /// Attaches a certificate to an existing vaccine log row. It validates the extension,
        /// resolves the target path, updates the row's FileName and Type, and only then writes the
        /// file. Returns null when VaccineLogId or EmployeeId is not positive, or on exception.
        /// </summary>
        public async Task<Tuple<bool, string>> UploadVaccinationCertificate(EmployeeVaccineIn employeeVaccineIn)
        {
            Tuple<bool, string> Result = null;

            try
            {
                string ImageExt = Path.GetExtension(employeeVaccineIn.FileName.Trim()).TrimStart('.');

                // This list differs from UploadDocument's: png is allowed here, while doc, xls and
                // xlsx are not.
                if (ImageExt.ToLower() == "jpg" || ImageExt.ToLower() == "jpeg" || ImageExt.ToLower() == "pdf" || ImageExt.ToLower() == "png")
                {
                    if (employeeVaccineIn.VaccineLogId > 0 && employeeVaccineIn.EmployeeId > 0)
                    {
                        string FilePath = ResolveFileInFolder(AbsolutePath + "/" + "Content/" + employeeVaccineIn.OrgId.ToString() + @"/" + "VaccinationCertificate/" + employeeVaccineIn.EmployeeId.ToString(), employeeVaccineIn.FileName);
                        // Returns before any database change, so an unusable name leaves the row
                        // untouched.
                        if (FilePath == null)
                        {
                            return new Tuple<bool, string>(false, "Invalid file name");
                        }

                        string response = string.Empty;

                        // Updates only when a row matches Id, StoreLocationId and OrgId and
                        // answers 1 or 0 as the scalar. The update time comes from
                        // sCommon.fGetDate on the server.
                        string Sql = " IF exists (select 1 from sSupport.tVaccineLog where Id = @rVaccineLogId and StoreLocationId=@rStoreLocationId and OrgId=@rOrgId) " +
                                     " begin " +

                                     " update sSupport.tVaccineLog set   FileName = @rFileName, Type = @rType,UpdatedUserId=@rUserId,UpdatedDateTime =  sCommon.fGetDate() " +

                                     " where Id = @rVaccineLogId and StoreLocationId=@rStoreLocationId and OrgId=@rOrgId " +
                                     " select 1 " +
                                     " end " +
                                     " else select 0";
                        response = await clOnnObj.ExecuteSQLScalarAsync(Sql, CommandType.Text, new SqlParameter[]
                                    {
                                    clOnnObj.GetSqlParam("@rFileName", SqlDbType.NVarChar, employeeVaccineIn.FileName),
                                    clOnnObj.GetSqlParam("@rType", SqlDbType.Int, employeeVaccineIn.Type),
                                    clOnnObj.GetSqlParam("@rVaccineLogId", SqlDbType.Int, employeeVaccineIn.VaccineLogId),
                                    clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, employeeVaccineIn.UserId.ToString()),
                                    clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, employeeVaccineIn.StoreLocationId),
                                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, employeeVaccineIn.OrgId),
                                    });

                        // The scalar is compared as text: "0" means no matching row and "1" means
                        // the row was updated. Anything else is reported as an upload error.
                        if (response == "0")
                        {
                            Result = new Tuple<bool, string>(false, "Record not found to upload file");
                        }
                        else if (response == "1")
                        {
                            // The row already holds the new FileName at this point. If creating
                            // the folder or writing the file throws, the catch returns null while
                            // the database refers to the new name.
                            string SubPath = @"/Content/" + employeeVaccineIn.OrgId.ToString() + @"/" + "VaccinationCertificate/" + employeeVaccineIn.EmployeeId.ToString() + "";

                            DirectoryInfo di = new DirectoryInfo(AbsolutePath + SubPath);
                            if (!di.Exists)
                            {
                                di.Create();
                            }

                            using (FileStream stream = new FileStream(FilePath, FileMode.Create))
                            {
                                await employeeVaccineIn.VaccineCertificateIn.CopyToAsync(stream);
                                Result = new Tuple<bool, string>(true, "Uploaded Successfully");
                            }
                        }
                        else
                        {
                            Result = new Tuple<bool, string>(false, "Error on file upload");
                        }

                    }
                }
                else
                {
                    Result = new Tuple<bool, string>(false, "please upload valid file format should be in .jpg, .jpeg, .pdf, .png");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return Result;

        }

        /// <summary>
        /// Returns the full path of fileName inside folder, or null when the name is empty or
        /// resolves outside it. The base ends in exactly one separator, so a sibling such as
        /// .../420 cannot pass a prefix test for .../42. Example: folder
        /// /root/Content/7/VaccinationCertificate/42 with "cert.pdf" gives .../42/cert.pdf, while
        /// "../41/cert.pdf" normalises to .../41/cert.pdf, which does not start with .../42/, so
        /// the result is null. An absolute fileName replaces the base in Path.Combine and is
        /// rejected unless it lies inside the folder.
        /// </summary>
        private static string ResolveFileInFolder(string folder, string fileName)
        {
            string basePath = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(basePath, fileName ?? string.Empty));
            // Equal lengths mean the combined path is the folder itself, as with a null or empty
            // name.
            if (!fullPath.StartsWith(basePath, StringComparison.Ordinal) || fullPath.Length == basePath.Length)
            {
                return null;
            }
            return fullPath;
        }

        /// <summary>
        /// Lists the employee's vaccinations via pMyVaccineListGet, bounded by FromDate and ToDate
        /// sent as yyyy-MM-dd strings, so any time part is dropped. Returns an empty list on a null
        /// result or a logged exception.
        /// </summary>
        public async Task<List<MyVaccineIn>> GetMyVaccinationMasterList(MyVaccineIn vaccination)
        {
            List<MyVaccineIn> EmployeeVaccineListOut = new List<MyVaccineIn>();

            try
            {

                var result = await clOnnObj.ExecuteSQLAsync<MyVaccineIn>("[sSupport].[pMyVaccineListGet]", CommandType.StoredProcedure, new SqlParameter[]
               {
                    clOnnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, vaccination.EmployeeId.ToString()),
                   clOnnObj.GetSqlParam("@rVaccineId", SqlDbType.Int, vaccination.VaccineId),
                   clOnnObj.GetSqlParam("@rVaccineTypeDetailId", SqlDbType.Int, vaccination.VaccineTypeDetailId),
                    clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, vaccination.IsObsolete.ToString()),
                    clOnnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, vaccination.FromDate.ToString("yyyy-MM-dd")),
                    clOnnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, vaccination.ToDate.ToString("yyyy-MM-dd")),
                     clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, vaccination.StoreLocationId),
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, vaccination.OrgId)
               });
                if (result != null)
                {
                    EmployeeVaccineListOut = result.ToList();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return EmployeeVaccineListOut;

        }

    }
}
