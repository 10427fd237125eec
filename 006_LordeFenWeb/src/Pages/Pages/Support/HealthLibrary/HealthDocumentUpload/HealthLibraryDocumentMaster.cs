/*
 * Supplies the upload page with org-scoped dropdown data and moves staged files into document
 * storage. Each binder creates a HealthLibraryDB, sets the session org id and maps rows to
 * SelectListItems by Title and Id, returning an empty list on failure. UploadFile copies every
 * file of a staging folder to a local folder, a configured drive or an Azure blob path. It records
 * each file through HealthDocumentDetailsSave under the given document id, deletes the staging
 * folder and reports the outcome as an Id/Tempvalue dictionary. GetHealthDetailsDocument reads one
 * stored file row back.
 */
using LordeFen.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.Azure;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.RetryPolicies;
using System.Data;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Support.HealthLibrary.HealthDocumentUpload
{
  public class HealthLibraryDocumentMaster
  {
    #region Create Connection String     
    public readonly IOptions<ConnectionStrings> strConnectionString;
    public readonly IHttpContextAccessor _httpContextAccessor;
    public readonly IWebHostEnvironment Environment;
    #endregion
    public readonly string DocumentPath;
    public readonly string StorageConnection;
    public readonly string UploadConfiguration;
    public static readonly string _sTableName = "sHealth.tHealthLibrarySubCategoryMaster";

    public HealthLibraryDocumentMaster(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IWebHostEnvironment _env, IConfiguration configuration)
    {
      try
      {
        _httpContextAccessor = httpContextAccessor;
        strConnectionString = _strConnectionString;
        Environment = _env;
        // Both values come from the appSettings section; DocumentPath is the base folder for the
        // Different Drive option.
        StorageConnection = configuration["appSettings:StorageConnection"];
        DocumentPath = configuration["appSettings:DocumentPath"];
        UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
      }
      catch (Exception ex)
      {
        Log.Error(ex, ex.Message);
      }
    }

    #region Create Connection Object   
    /// <summary>
    /// Returns a new clConn on each access; GetHealthDetailsDocument uses it three times, so it
    /// works with three instances.
    /// </summary>
    public clConn ClConn
    {
      get
      {
        return new clConn(strConnectionString);
      }
    }


    #endregion

    /// <summary>
    /// Maps each category row to Text = Title and Value = Id; a null result, no rows or an
    /// exception all give an empty list, so the dropdown renders empty instead of failing the page.
    /// </summary>
    public async Task<List<SelectListItem>> BindddlHealthLibraryCategory()
    {
      List<SelectListItem> ddlcategory = new List<SelectListItem>();
      try
      {
        HealthLibraryDB healthLibraryDB = new HealthLibraryDB(strConnectionString);
        HealthLibraryMaster healthLibraryMaster = new HealthLibraryMaster();

        healthLibraryMaster.OrgId = (int)Int16.Parse(SecuritySession.UserProfile.OrgId.ToString());


        var getResult = await healthLibraryDB.GetHealthLibraryCategoryMasterListForOPD(healthLibraryMaster);
        if (getResult != null && getResult.Count > 0)
        {
          foreach (var item in getResult)
          {
            ddlcategory.Add(new SelectListItem
            {
              Text = item.Title,
              Value = item.Id.ToString(),
            });
          }
        }

      }
      catch (Exception ex)
      {
        Log.Error(ex, ex.Message);
      }
      return ddlcategory;
    }

    /// <summary>
    /// Same mapping for types, which are read for the session org through
    /// GetHealthLibraryTypeMasterList.
    /// </summary>
    public async Task<List<SelectListItem>> BindddlHealthLibraryType()
    {
      List<SelectListItem> ddlType = new List<SelectListItem>();
      try
      {
        HealthLibraryDB healthLibraryDB = new HealthLibraryDB(strConnectionString);
        HealthLibraryMaster healthLibraryMaster = new HealthLibraryMaster();

        healthLibraryMaster.OrgId = (int)Int16.Parse(SecuritySession.UserProfile.OrgId.ToString());


        var getResult = await healthLibraryDB.GetHealthLibraryTypeMasterList(healthLibraryMaster);
        if (getResult != null && getResult.Count > 0)
        {
          foreach (var item in getResult)
          {
            ddlType.Add(new SelectListItem
            {
              Text = item.Title,
              Value = item.Id.ToString(),
            });
          }
        }

      }
      catch (Exception ex)
      {
        Log.Error(ex, ex.Message);
      }
      return ddlType;
    }
    /// <summary>
    /// File types are read without a filter; the page compares the chosen Id with 1 and 2, where 2
    /// means a URL document.
    /// </summary>
    public async Task<List<SelectListItem>> BindddlHealthLibraryFileType()
    {
      List<SelectListItem> ddlFileType = new List<SelectListItem>();
      try
      {
        HealthLibraryDB healthLibraryDB = new HealthLibraryDB(strConnectionString);
        HealthLibraryMaster healthLibraryMaster = new HealthLibraryMaster();

        healthLibraryMaster.OrgId = (int)Int16.Parse(SecuritySession.UserProfile.OrgId.ToString());


        var getResult = await healthLibraryDB.HealthLibraryFileTypeMasterList();
        if (getResult != null && getResult.Count > 0)
        {
          foreach (var item in getResult)
          {
            ddlFileType.Add(new SelectListItem
            {
              Text = item.Title,
              Value = item.Id.ToString(),
            });
          }
        }

      }
      catch (Exception ex)
      {
        Log.Error(ex, ex.Message);
      }
      return ddlFileType;
    }
    /// <summary>
    /// Tags for the session org; the page later joins the selected tag ids into one string.
    /// </summary>
    public async Task<List<SelectListItem>> BindddlHealthLibraryTag()
    {
      List<SelectListItem> ddlTag = new List<SelectListItem>();
      try
      {
        HealthLibraryDB healthLibraryDB = new HealthLibraryDB(strConnectionString);
        HealthLibraryMaster healthLibraryMaster = new HealthLibraryMaster();

        healthLibraryMaster.OrgId = (int)Int16.Parse(SecuritySession.UserProfile.OrgId.ToString());


        var getResult = await healthLibraryDB.HealthLibraryTagMasterListForOPD(healthLibraryMaster);
        if (getResult != null && getResult.Count > 0)
        {
          foreach (var item in getResult)
          {
            ddlTag.Add(new SelectListItem
            {
              Text = item.Title,
              Value = item.Id.ToString(),
            });
          }
        }

      }
      catch (Exception ex)
      {
        Log.Error(ex, ex.Message);
      }
      return ddlTag;
    }

    /// <summary>
    /// Returns Id "1" with a success text or Id "2" with an error text; an empty path returns File
    /// Not Found without touching the disk.
    /// </summary>
    public async Task<Dictionary<string, string>> UploadFile(string filePath, int healthDocumentId)
    {
      int HealthDocumentID = healthDocumentId;
      if (filePath != "")
      {
        // Takes only the files directly inside the staging folder, not those in subfolders.
        var filePaths = Directory.GetFiles(filePath);
        // Read again with a null-safe conversion, so a missing value is handled like Local Drive.
        string ConfigurationVal = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString();
        try
        {
          HealthLibraryDB DataAccessObject = new HealthLibraryDB(strConnectionString);
          string documentDir = "";
          // Local and different-drive storage share one copy loop and differ only in the base
          // folder.
          if (ConfigurationVal == null || ConfigurationVal == "Local Drive" || ConfigurationVal == "Different Drive")
          {
            foreach (var file in filePaths)
            {
              string filePath1 = file.ToString();
              string fileName = Path.GetFileName(filePath1);
              string fileext = Path.GetExtension(filePath1).Replace(".", "");
              if (ConfigurationVal == null || ConfigurationVal == "Local Drive")
              {
                // Local files go under the web root, e.g. OrgId 12 gives
                // WebRootPath/Content/12/HealthLibraryFiles/; Different Drive builds
                // DocumentPath/12/HealthLibraryFiles/ instead.
                documentDir = this.Environment.WebRootPath + "/Content/";
              }
              else
              {
                documentDir = DocumentPath + "/";
              }
              documentDir += SecuritySession.UserProfile.OrgId.ToString();
              // The org folder and the HealthLibraryFiles folder are created on first use; both
              // branches append the separator, so the final path is the same either way.
              if (!Directory.Exists(documentDir))
              {
                Directory.CreateDirectory(documentDir);
                documentDir += "/";
              }
              else
                documentDir += "/";


              documentDir += "HealthLibraryFiles";
              if (!Directory.Exists(documentDir))
              {
                Directory.CreateDirectory(documentDir);
                documentDir += "/";
              }
              else
              {
                documentDir += "/";
              }
              // File.Copy fails when the target exists, so a clashing name gets an underscore and
              // a 32-character hex Guid before its extension, e.g. report.pdf becomes
              // report_<guid>.pdf.
              if (System.IO.File.Exists(documentDir + fileName))
              {
                fileName = Path.GetFileNameWithoutExtension(fileName) + "_" + Guid.NewGuid().ToString("N") + Path.GetExtension(fileName);
              }
              System.IO.File.Copy(filePath1, documentDir + fileName);

              // The saved stored-type id matches the page's mapping, 2 for Different Drive and 1
              // for local; the extension is saved without its dot, e.g. pdf.
              var FileStoredType = ConfigurationVal == "Different Drive" ? 2 : 1;
              var healthDocumentDetails = await DataAccessObject.HealthDocumentDetailsSave(fileName, healthDocumentId, FileStoredType, fileext);
            }
          }
          else if (ConfigurationVal == "Azure")
          {
            // Blob uploads use the connection string held by Startup, and the container is created
            // if missing before the loop starts.
            CloudStorageAccount storageAccount = CloudStorageAccount.Parse(Startup.StorageConnection);
            CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
            CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
            container.CreateIfNotExists();
            foreach (var file in filePaths)
            {
              string fileName = Path.GetFileName(file);
              string fileext = Path.GetExtension(file).Replace(".", "");
              // The blob path mirrors the local layout, e.g.
              // Content/12/HealthLibraryFiles/report.pdf, and the detail row is saved with
              // stored-type id 3.
              string UploadFilePath = "Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/HealthLibraryFiles/" + fileName;

              // The file is wrapped as a FormFile so AzureStorageProvider can upload it; the using
              // block closes the stream before the detail row is saved.
              using (FileStream stream = System.IO.File.Open(file, FileMode.Open))
              {
                var fileUpload = new FormFile(stream, 0, stream.Length, null, Path.GetFileName(file));
                await AzureStorageProvider.UploadFile(fileUpload, UploadFilePath);
              }
              var healthDocumentDetails = await DataAccessObject.HealthDocumentDetailsSave(fileName, healthDocumentId, 3, fileext);
            }

          }
          // On success the staging folder is deleted with its contents, with its path resolved
          // against the process's current directory.
          if (Directory.Exists(Directory.GetCurrentDirectory() + "/" + filePath))
          {
            Directory.Delete(Directory.GetCurrentDirectory() + "/" + filePath, true);
          }
          var Output = new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", "File Uploaded Successfully" } };
          return Output;
        }
        catch (Exception ex)
        {
          Log.Error(ex.ToString());
          // On failure the path is checked as given rather than against the current directory, and
          // the folder is deleted with its contents.
          if (Directory.Exists(filePath))
          {
            Directory.Delete(filePath, true);
          }
          var Output = new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error in Uploading file" } };
          return Output;
        }
      }
      else
      {
        return (new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "File Not Found" } });
      }
    }
    /// <summary>
    /// Reads the file name, parent document id and creator of one detail row matched by id and
    /// configuration type; returns null when no row matches or the query throws.
    /// </summary>
    public async Task<HealthDocuments> GetHealthDetailsDocument(int docId, int confId)
    {
      try
      {
        string query = "select FileName,HealthDocumentId,CreatedUserId from [sHealth].[tHealthDocumentDetails] where id = @rId and ConfigurationTypeId = @rConfigurationTypeId";

        var getdata = await ClConn.ExecuteSQLAsync<HealthDocuments>(query, CommandType.Text, new SqlParameter[] {
          ClConn.GetSqlParam("@rId", SqlDbType.Int, docId.ToString()),
          ClConn.GetSqlParam("@rConfigurationTypeId", SqlDbType.Int, confId.ToString()),
        });
        return getdata.FirstOrDefault();
      }
      catch (Exception ex)
      {
        Log.Error(ex, ex.Message);
        return null;
      }
    }

  }
}
