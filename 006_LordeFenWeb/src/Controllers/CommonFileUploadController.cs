using System;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc;
using Serilog;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using System.Web;
using Microsoft.Extensions.Options;
using System.IO;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.AspNetCore.Hosting;
using LordeFen.Core;
using Microsoft.AspNetCore.Http;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.SqlClient;
using System.ComponentModel.DataAnnotations;
using System.Security.AccessControl;

namespace LordeFen.Web.Controllers
{
    [ApiExplorerSettings(IgnoreApi = true)]
    [Route("[controller]/[action]")]
    public class CommonFileUploadController : Controller
    {
        public IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public IHttpContextAccessor httpContextAccessor;
        public IWebHostEnvironment Environment;
        public IConfiguration configuration { get; set; }
        public CommonFileUploadController(IHttpContextAccessor _httpContextAccessor, IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IWebHostEnvironment _env, IConfiguration _configuration)
        {
            httpContextAccessor = _httpContextAccessor;
            Environment = _env;
            configuration = _configuration;
            if (httpContextAccessor.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(httpContextAccessor.HttpContext.Request.Headers["OrgId"]), _configuration);
            }
            else
            {
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _configuration);
            }
        }

        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public async Task ProcessRequest()
        {
            var context = httpContextAccessor.HttpContext;

            string strPath = Directory.GetCurrentDirectory() + "/wwwroot/Content/";
            var postedFile = context.Request.Form.Files[0];

            string filename = postedFile.FileName;
            string Extension = System.IO.Path.GetExtension(filename).Replace(".", "");
            if (Common.ValidateDefaultExtension(filename))
            {
                filename = "File_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                if (!(Directory.Exists(strPath + SecuritySession.UserProfile.OrgId)))
                {
                    Directory.CreateDirectory(strPath + SecuritySession.UserProfile.OrgId);
                    strPath = strPath + SecuritySession.UserProfile.OrgId + "/";
                }
                else
                    strPath = strPath + SecuritySession.UserProfile.OrgId + "/";


                bool validFile = false;
                if (SecuritySession.UserProfile != null)
                {
                    if (Common.ValidateExcel(filename))
                    {
                        if (SecuritySession.UserProfile.CurrentScreenId == 20377)
                        {
                            validFile = true;
                            filename = "GeneralExaminationUpdate_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 9043)
                        {
                            validFile = true;
                            filename = "TestUpdate_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 9001)
                        {
                            validFile = true;
                            filename = "ImportEmployee_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20512)
                        {
                            validFile = true;
                            filename = "EmployeeHistory_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20456)
                        {
                            validFile = true;
                            filename = "ImportEmployeeDynamic_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20295)
                        {
                            validFile = true;
                            filename = "ImportDependent_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20688)
                        {
                            validFile = true;
                            filename = "ImportBulkEmployee_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20509)
                        {
                            validFile = true;
                            filename = "ImportAllContractEmployees_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 9040)
                        {
                            validFile = true;
                            filename = "ImportStockItem_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20516)
                        {
                            validFile = true;
                            filename = "ImportNew_StockItem_Import_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20374)
                        {
                            validFile = true;
                            filename = "ImportStockItemRestrictive_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20236)
                        {
                            validFile = true;
                            filename = "ImportTestUpdateExaminationAll_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20320)
                        {
                            validFile = true;
                            filename = "ImportLocation_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20335)
                        {
                            validFile = true;
                            filename = "ImportUsers_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20352)
                        {
                            validFile = true;
                            filename = "ImportAssets_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20337)
                        {
                            validFile = true;
                            filename = "ImportFirstAid_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20240)
                        {
                            validFile = true;
                            filename = "ImportMasterData_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 9084)
                        {
                            validFile = true;
                            filename = "EmployeeDataUpdate_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20383)
                        {
                            validFile = true;
                            filename = "VitalBulkUpdate_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 9033)
                        {
                            validFile = true;
                            filename = "PeriodicFreeze_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 9063)
                        {
                            validFile = true;
                            filename = "PulmonaryUpdate_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 9064)
                        {
                            validFile = true;
                            filename = "AudiometryUpdate_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20415)
                        {
                            validFile = true;
                            filename = "ImportCenteen_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20418)
                        {
                            validFile = true;
                            filename = "ImportPantry_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 9027)
                        {
                            validFile = true;
                            filename = "DiagnosisUpdate_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20455)
                        {
                            validFile = true;
                            filename = "SendMobileNotification_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20490)
                        {
                            validFile = true;
                            filename = "ImportHospital_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20498)
                        {
                            validFile = true;
                            filename = "ImportPreJOIN_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20470)
                        {
                            validFile = true;
                            filename = "ImportStockItemDynamic_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20273 || SecuritySession.UserProfile.CurrentScreenId == 20423)
                        {
                            validFile = true;
                            strPath = strPath + "/TempStockInword_New";
                            if (!(Directory.Exists(strPath)))
                            {
                                Directory.CreateDirectory(strPath);
                                strPath = strPath + "/";
                            }
                            else
                                strPath = strPath + "/";
                            filename = "StockInward_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 272)
                        {
                            validFile = true;
                            strPath = strPath + "/TempStockInword";
                            if (!(Directory.Exists(strPath)))
                            {
                                Directory.CreateDirectory(strPath);
                                strPath = strPath + "/";
                            }
                            else
                                strPath = strPath + "/";
                            filename = "StockInwardBulk_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20313)
                        {
                            validFile = true;
                            strPath = strPath + "/TempStockIssue_New";
                            if (!(Directory.Exists(strPath)))
                            {
                                Directory.CreateDirectory(strPath);
                                strPath = strPath + "/";
                            }
                            else
                                strPath = strPath + "/";
                            filename = "StockIssueNew_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20438)
                        {
                            validFile = true;
                            strPath = strPath + "/TempStockIssue_New";
                            if (!(Directory.Exists(strPath)))
                            {
                                Directory.CreateDirectory(strPath);
                                strPath = strPath + "/";
                            }
                            else
                                strPath = strPath + "/";
                            filename = "WacUpdate_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20315)
                        {
                            validFile = true;
                            strPath = strPath + "/TempStockTranfer_New";
                            if (!(Directory.Exists(strPath)))
                            {
                                Directory.CreateDirectory(strPath);
                                strPath = strPath + "/";
                            }
                            else
                                strPath = strPath + "/";
                            filename = "StockTranferNew_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 206)
                        {
                            validFile = true;
                            strPath = strPath + "/TempStockAdjustment";
                            if (!(Directory.Exists(strPath)))
                            {
                                Directory.CreateDirectory(strPath);
                                strPath = strPath + "/";
                            }
                            else
                                strPath = strPath + "/";
                            filename = "StockAdjustment_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }

                    }
                    if (Common.ValidateExtension(filename))
                    {
                        if (SecuritySession.UserProfile.CurrentScreenId == 20553)
                        {
                            validFile = true;
                            strPath = strPath + "/DocumentManagement";
                            if (!(Directory.Exists(strPath)))
                            {
                                Directory.CreateDirectory(strPath);
                                strPath = strPath + "/";
                            }
                            else
                                strPath = strPath + "/";
                            filename = "" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 9088)
                        {
                            validFile = true;
                            filename = "HealthCounselling_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20554) // Document Management
                        {
                            validFile = true;
                            var len = context.Request.Form.Files.Count;
                            strPath = strPath + "/DocumentManagement";
                            if (!(Directory.Exists(strPath)))
                            {
                                Directory.CreateDirectory(strPath);
                                strPath = strPath + "/";
                            }
                            else
                                strPath = strPath + "/";

                            var r1 = RandomString();
                            strPath = strPath + r1;
                            if (!(Directory.Exists(strPath)))
                            {
                                Directory.CreateDirectory(strPath);
                                strPath = strPath + "/";
                            }
                            else
                                strPath = strPath + "/";

                            for (int i = 0; i < len; i++)
                            {
                                postedFile = context.Request.Form.Files[i];
                                filename = postedFile.FileName;
                                string Extensions = System.IO.Path.GetExtension(filename).ToLower();

                                Stream mystream = postedFile.OpenReadStream();
                                string targetFile = strPath + "DocumentManagement_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Extensions.ToString();

                                if (Extensions == ".jpg" || Extensions == ".png" || Extensions == ".jpeg")
                                {
                                    GenerateImage(mystream, targetFile);
                                    {
                                        if (!context.Response.HasStarted)
                                            context.Response.StatusCode = 200;
                                        await context.Response.WriteAsync("File Upload Successfull");
                                    }
                                }
                                else
                                {
                                    using (var stream = new FileStream(targetFile, FileMode.Create))
                                    {
                                        await postedFile.CopyToAsync(stream);
                                    }
                                }
                            }
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20205)
                        {
                            validFile = true;
                            if (context.Session.GetString("UploadFor") == "TempEmployeePhotos")
                            {
                                strPath = "/wwwroot/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/TempEmployeePhotos";
                                if (!Directory.Exists(strPath))
                                    Directory.CreateDirectory(Directory.GetCurrentDirectory() + strPath);
                            }
                            else if (context.Session.GetString("UploadFor") == "TempEmployeeSign")
                            {
                                strPath = "/wwwroot/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/TempEmployeeSign";
                                if (!Directory.Exists(strPath))
                                    Directory.CreateDirectory(Directory.GetCurrentDirectory() + strPath);
                            }
                            else if (context.Session.GetString("UploadFor") == "TempEmployeecertificate")
                            {
                                strPath = "/wwwroot/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/TempEmployeecertificate";
                                if (!Directory.Exists(strPath))
                                    Directory.CreateDirectory(Directory.GetCurrentDirectory() + strPath);
                            }

                            var len = context.Request.Form.Files.Count;
                            int finalValueJPGorPNG = 0;
                            string targetFile = "";
                            for (int i = 0; i < len; i++)
                            {

                                postedFile = context.Request.Form.Files[i];
                                filename = postedFile.FileName;
                                string fileext = (System.IO.Path.GetExtension(filename).ToLower());
                                string FileName = Path.GetFileNameWithoutExtension(filename);

                                if (!Regex.IsMatch(FileName, @"^[a-zA-Z0-9\s.\?\,\'\;\:\!\-]+$"))
                                {
                                    context.Session.SetString("ImagePath", "");
                                    context.Response.StatusCode = 201;
                                    await context.Response.WriteAsync("File Name Should not Contain Special Characters");
                                    return;
                                }


                                if (System.IO.File.Exists(strPath + "/" + FileName + ".jpg") || System.IO.File.Exists(strPath + "/" + FileName + ".png"))
                                {
                                    System.IO.File.Delete(strPath + "/" + FileName + ".jpg");
                                    System.IO.File.Delete(strPath + "/" + FileName + ".png");
                                }

                                Stream mystream = postedFile.OpenReadStream();
                                mystream.Position = 0;

                                targetFile = Directory.GetCurrentDirectory() + strPath + "/" + FileName + fileext.ToString();
                                if (context.Session.GetString("UploadFor") != "TempEmployeecertificate")
                                {
                                    GenerateImage(mystream, targetFile);
                                    finalValueJPGorPNG = 1;
                                }
                                else
                                {
                                    using (var stream = new FileStream(targetFile, FileMode.Create))
                                    {
                                        await postedFile.CopyToAsync(stream);
                                    }
                                }
                            }

                            if (finalValueJPGorPNG == 1)
                            {
                                context.Response.StatusCode = 200;
                                await context.Response.WriteAsync("File Upload Successfully");
                                context.Session.SetString("ImagePath", targetFile);
                            }
                            return;
                        }

                        if (context.Session.GetString("UploadFor") != null && context.Session.GetString("UploadFor") == "LoginBG")
                        {
                            validFile = true;
                            strPath = "/wwwroot/ContentTemplates/Brand/login";
                            if (!Directory.Exists(strPath))
                                Directory.CreateDirectory(Directory.GetCurrentDirectory() + strPath);
                            filename = "LoginBG.jpg";
                            Stream mystream = postedFile.OpenReadStream();
                            mystream.Position = 0;
                            string targetFile = Directory.GetCurrentDirectory() + strPath + "/" + filename;
                            if (System.IO.File.Exists(targetFile))
                            {
                                System.IO.File.Delete(targetFile);
                            }

                            GenerateImage(mystream, targetFile);
                            context.Response.StatusCode = 200;
                            await context.Response.WriteAsync("File Upload Successfull");
                            context.Session.SetString("ImagePath", targetFile);
                        }
                        else if (context.Session.GetString("UploadFor") != null && context.Session.GetString("UploadFor") == "OrgLogo")
                        {
                            validFile = true;
                            strPath = "/wwwroot/ContentTemplates/Brand/login";
                            if (!Directory.Exists(strPath))
                                Directory.CreateDirectory(Directory.GetCurrentDirectory() + strPath);
                            filename = "OrgLogo.jpg";
                            Stream mystream = postedFile.OpenReadStream();
                            mystream.Position = 0;
                            string targetFile = Directory.GetCurrentDirectory() + strPath + "/" + filename;
                            if (System.IO.File.Exists(targetFile))
                            {
                                System.IO.File.Delete(targetFile);
                            }

                            GenerateImage(mystream, targetFile);
                            context.Response.StatusCode = 200;
                            await context.Response.WriteAsync("File Upload Successfull");
                            context.Session.SetString("ImagePath", targetFile);
                        }


                        if (context.Session.GetString("UploadFor") == "EmployeeDocs")
                        {
                            validFile = true;
                            if (!Directory.Exists(strPath + "/HistoryData"))
                            {
                                Directory.CreateDirectory(strPath + "/HistoryData");
                                strPath = strPath + "/HistoryData";
                            }
                            else
                                strPath = strPath + "/HistoryData";

                            if (!Directory.Exists(strPath + "/" + ExaminationSession.ExaminationDetail.MainTypeName))
                            {
                                Directory.CreateDirectory(strPath + "/" + ExaminationSession.ExaminationDetail.MainTypeName);
                                strPath = strPath + "/" + ExaminationSession.ExaminationDetail.MainTypeName;
                            }
                            else
                                strPath = strPath + "/" + ExaminationSession.ExaminationDetail.MainTypeName;

                            if (!Directory.Exists(strPath + "/" + ExaminationSession.ExaminationDetail.SetupId))
                            {
                                Directory.CreateDirectory(strPath + "/" + ExaminationSession.ExaminationDetail.SetupId);
                                strPath = strPath + "/" + ExaminationSession.ExaminationDetail.SetupId;
                            }
                            else
                                strPath = strPath + "/" + ExaminationSession.ExaminationDetail.SetupId;

                            if (!Directory.Exists(strPath + "/" + ExaminationSession.ExaminationDetail.ParticipantCode))
                            {
                                Directory.CreateDirectory(strPath + "/" + ExaminationSession.ExaminationDetail.ParticipantCode);
                            }
                            strPath = "/Content/" + SecuritySession.UserProfile.OrgId + "/HistoryData/" + ExaminationSession.ExaminationDetail.MainTypeName + "/" + ExaminationSession.ExaminationDetail.SetupId + "/" + ExaminationSession.ExaminationDetail.ParticipantCode + "/";
                            string Extensions = System.IO.Path.GetExtension(filename).ToLower();

                            filename = "Examinationdoc_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Extensions.ToString();
                            clConnObj.ExecuteNonQuerySQL("prc_saveHistoryDatas",
                                   clConnObj.GetSqlParam("@maintypeid", System.Data.SqlDbType.Int, ExaminationSession.ExaminationDetail.MainTypeId.ToString()),
                                   clConnObj.GetSqlParam("@setupid", System.Data.SqlDbType.Int, ExaminationSession.ExaminationDetail.SetupId.ToString()),
                                   clConnObj.GetSqlParam("@empid", System.Data.SqlDbType.BigInt, ExaminationSession.ExaminationDetail.ParticipantSourceId.ToString()),
                                   clConnObj.GetSqlParam("@name", System.Data.SqlDbType.VarChar, filename));
                            context.Session.SetString("FileName", filename);



                            using (var stream = new FileStream(Directory.GetCurrentDirectory() + "/wwwroot" + strPath + filename, FileMode.Create))
                            {
                                await postedFile.CopyToAsync(stream);
                            }
                        }
                    }
                    if (validFile)
                    {

                        if (SecuritySession.UserProfile.CurrentScreenId != 20205 && context.Session.GetString("UploadFor") == null && SecuritySession.UserProfile.CurrentScreenId != 20554)
                        {
                            string fileExtension = System.IO.Path.GetExtension(filename).ToLower();
                            filename = "Examinationphoto_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + fileExtension.ToString();
                            context.Session.SetString("FileName", filename);
                            using (var stream = new FileStream(strPath + filename, FileMode.Create))
                            {
                                await postedFile.CopyToAsync(stream);
                            }
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20554)      // Document Management
                        {
                            var len = context.Request.Form.Files.Count;

                            for (int i = 0; i < len; i++)
                            {
                                string Extension1 = context.Request.Form.Files[i].FileName;
                                string docExtension = (System.IO.Path.GetExtension(Extension1).ToLower());

                                postedFile = context.Request.Form.Files[i];
                                Extension1 = "DataUpdate_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + docExtension.ToString();
                                if (docExtension == ".jpg" || docExtension == ".png" || docExtension == ".jpeg")
                                {
                                    using (var stream = new FileStream(strPath + Extension1, FileMode.Create))
                                    {
                                        await postedFile.CopyToAsync(stream);
                                    }
                                }
                            }

                            context.Session.SetString("FilePath", strPath);
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20205)
                        {
                            var len = context.Request.Form.Files.Count;
                            for (int i = 0; i < len; i++)
                            {
                                string fileext = System.IO.Path.GetExtension(postedFile.FileName).ToLower();
                                postedFile = context.Request.Form.Files[i];
                                filename = "File_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + fileext.ToString();
                                using (var stream = new FileStream(Directory.GetCurrentDirectory() + strPath + "/" + filename, FileMode.Create))
                                {
                                    await postedFile.CopyToAsync(stream);
                                }
                            }
                        }

                        else if (context.Session.GetString("UploadFor") != null && context.Session.GetString("UploadFor") == "LoginBG")
                        {
                            using (var stream = new FileStream(Directory.GetCurrentDirectory() + strPath + "/" + filename, FileMode.Create))
                            {
                                await postedFile.CopyToAsync(stream);
                            }
                        }
                        else if (context.Session.GetString("UploadFor") != null && context.Session.GetString("UploadFor") == "OrgLogo")
                        {
                            using (var stream = new FileStream(Directory.GetCurrentDirectory() + strPath + "/" + filename, FileMode.Create))
                            {
                                await postedFile.CopyToAsync(stream);
                            }
                        }
                    }
                }
                else
                {
                    await context.Response.WriteAsync("Session not created yet");
                }
                if (validFile)
                {
                    await context.Response.WriteAsync("File Upload Successfull");
                }
                else
                {
                    await context.Response.WriteAsync("Not a valid file");
                }
            }
            else
            {
                await context.Response.WriteAsync("Not a valid file");
            }
        }
        public JsonResult ProcessFileRequest()
        {
            var context = httpContextAccessor.HttpContext;

            string strPath = Directory.GetCurrentDirectory() + "/wwwroot/Content/SFiles/";
            var postedFile = context.Request.Form.Files[0];
            string filename = postedFile.FileName;
            string Extension = System.IO.Path.GetExtension(filename).Replace(".", "");

            if (!Directory.Exists(strPath))
            {
                Directory.CreateDirectory(strPath);
            }

            if (SecuritySession.UserProfile != null && Common.ValidateDefaultExtension(filename))
            {
                filename = "SignalrFile" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + "." + Extension.ToString();
                context.Session.SetString("FileName", filename);
                using (var fileStreams = new FileStream(strPath + filename, FileMode.Create))
                {
                    postedFile.CopyTo(fileStreams);
                }
            }
            return new JsonResult(new ad<string>(filename));
        }

        public void GenerateImage(Stream sourcePath, string targetPath)
        {
            try
            {
                using (var image = System.Drawing.Image.FromStream(sourcePath))
                {
                    System.Drawing.Bitmap objBitmap = new System.Drawing.Bitmap(sourcePath);
                    System.Drawing.Graphics Graphic = System.Drawing.Graphics.FromImage(objBitmap);

                    Graphic.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    Graphic.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    Graphic.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                    Graphic.DrawImage(image, new System.Drawing.Rectangle());
                    objBitmap.Save(targetPath, image.RawFormat);
                }
            }
            catch
            {
                GenerateImage_OriginalFormate(sourcePath, targetPath);
            }
        }

        public void GenerateImage_OriginalFormate(Stream sourcePath, string targetPath)
        {
            try
            {
                using (var image = System.Drawing.Image.FromStream(sourcePath))
                {
                    image.Save(targetPath, image.RawFormat);
                }
            }
            catch (Exception Excep)
            {
                Log.Error(Excep.ToString());
                throw;
            }

        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }

        public async System.Threading.Tasks.Task UploadProcessRequest()
        {
            var context = httpContextAccessor.HttpContext;
            context.Response.ContentType = "text/plain";
            var RWhole = context.Request.Query["ASPSESSID"].ToString() == null || context.Request.Query["ASPSESSID"].ToString() == "" ? "" : context.Request.Query["ASPSESSID"].ToString();
            string type = RWhole;
            if (type != null && type != "")
                type = (type != null && type != "") ? type.Split('?')[0] : "";
            else
                type = "";
            try
            {
                string tempPath = "";
                List<string> validExtensions = new List<string>();
                validExtensions.Add(".bmp");
                validExtensions.Add(".gif");
                validExtensions.Add(".jpeg");
                validExtensions.Add(".jpg");
                validExtensions.Add(".png");
                validExtensions.Add(".pdf");
                validExtensions.Add(".pptx");
                validExtensions.Add(".ppt");
                validExtensions.Add(".xlsx");
                validExtensions.Add(".xls");
                validExtensions.Add(".docx");
                validExtensions.Add(".doc");
                validExtensions.Add(".txt");
                validExtensions.Add(".csv");

                var postedFile = context.Request.Form.Files[0];

                if (Common.ValidateDefaultExtension(postedFile.FileName))
                {
                    if (type != "")
                    {
                        var UserType = int.Parse(type.Split(',')[0]);
                        var UserScreenId = int.Parse(type.Split(',')[1]);

                        if (UserScreenId == 9009)
                        {
                            if (context.Session.GetString("UploadFor") == "EmployeeDocs")
                            {
                                tempPath = "/Content/" + UserType + "/EmployeeDocs/" + ExaminationSession.ExaminationDetail.ParticipantSourceId;
                            }
                            else if (context.Session.GetString("UploadFor") == "Acuity")
                            {
                                tempPath = "/Content/" + UserType + "/Acuity";
                            }
                            else if (context.Session.GetString("UploadFor") == "Angiography")
                            {
                                tempPath = "/Content/" + UserType + "/Angiography";
                            }
                            else if (context.Session.GetString("UploadFor") == "Blood Group")
                            {
                                tempPath = "/Content/" + UserType + "/BloodGroup";
                            }
                            else if (context.Session.GetString("UploadFor") == "CBC")
                            {
                                tempPath = "/Content/" + UserType + "/CBC";
                            }
                            else if (context.Session.GetString("UploadFor") == "Collagen Profile")
                            {
                                tempPath = "/Content/" + UserType + "/CollagenProfile";
                            }
                            else if (context.Session.GetString("UploadFor") == "Color Vision")
                            {
                                tempPath = "/Content/" + UserType + "/ColorVision";
                            }
                            else if (context.Session.GetString("UploadFor") == "Depth Perception")
                            {
                                tempPath = "/Content/" + UserType + "/DepthPerception";
                            }
                            else if (context.Session.GetString("UploadFor") == "Diabetic Profile")
                            {
                                tempPath = "/Content/" + UserType + "/DiabeticProfile";
                            }
                            else if (context.Session.GetString("UploadFor") == "ECG")
                            {
                                tempPath = "/Content/" + UserType + "/ECG";
                            }
                            else if (context.Session.GetString("UploadFor") == "Echo")
                            {
                                tempPath = "/Content/" + UserType + "/Echo";
                            }
                            else if (context.Session.GetString("UploadFor") == "ESR")
                            {
                                tempPath = "/Content/" + UserType + "/ESR";
                            }
                            else if (context.Session.GetString("UploadFor") == "Fundus")
                            {
                                tempPath = "/Content/" + UserType + "/Fundus";
                            }
                            else if (context.Session.GetString("UploadFor") == "Hepatic Profile")
                            {
                                tempPath = "/Content/" + UserType + "/HepaticProfile";
                            }
                            else if (context.Session.GetString("UploadFor") == "HIV")
                            {
                                tempPath = "/Content/" + UserType + "/HIV";
                            }
                            else if (context.Session.GetString("UploadFor") == "Lipid Profile")
                            {
                                tempPath = "/Content/" + UserType + "/LipidProfile";
                            }
                            else if (context.Session.GetString("UploadFor") == "Mammography")
                            {
                                tempPath = "/Content/" + UserType + "/Mammography";
                            }
                            else if (context.Session.GetString("UploadFor") == "PSA")
                            {
                                tempPath = "/Content/" + UserType + "/PSA";
                            }
                            else if (context.Session.GetString("UploadFor") == "Renal Profile")
                            {
                                tempPath = "/Content/" + UserType + "/RenalProfile";
                            }
                            else if (context.Session.GetString("UploadFor") == "Sonography")
                            {
                                tempPath = "/Content/" + UserType + "/Sonography";
                            }
                            else if (context.Session.GetString("UploadFor") == "Stool Test")
                            {
                                tempPath = "/Content/" + UserType + "/StoolTest";
                            }
                            else if (context.Session.GetString("UploadFor") == "Thyroid Profile")
                            {
                                tempPath = "/Content/" + UserType + "/ThyroidProfile";
                            }
                            else if (context.Session.GetString("UploadFor") == "TMT")
                            {
                                tempPath = "/Content/" + UserType + "/TMT";
                            }
                            else if (context.Session.GetString("UploadFor") == "Urine Test")
                            {
                                tempPath = "/Content/" + UserType + "/UrineTest";
                            }
                            else if (context.Session.GetString("UploadFor") == "VDRL")
                            {
                                tempPath = "/Content/" + UserType + "/VDRL";
                            }
                            else if (context.Session.GetString("UploadFor") == "Widal")
                            {
                                tempPath = "/Content/" + UserType + "/Widal";
                            }
                            else if (context.Session.GetString("UploadFor") == "X-Ray")
                            {
                                tempPath = "/Content/" + UserType + "/XRay";
                            }
                        }
                        else if (UserScreenId == 9001)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == 20295)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == 20335)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == 20352)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == 20220)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == 20337)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == 9033)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == 9010)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == 9040)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == 20516)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == 20374)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == 20236)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == 9084)
                        {
                            tempPath = "/Content/" + UserType + "/TempEmployeeDataUpdate";
                        }
                        else if (UserScreenId == 20086)
                        {
                            tempPath = "/Content/" + UserType + "/Circular";
                        }
                        else if (UserScreenId == 20234)
                        {
                            tempPath = "/Content/" + UserType + "/Other";
                        }
                        else if (UserScreenId == 20379)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == 20205)
                        {
                            if (context.Session.GetString("UploadFor") == "TempEmployeePhotos")
                            {
                                tempPath = "/Content/" + UserType + "/TempEmployeePhotos";
                            }
                            else if (context.Session.GetString("UploadFor") == "TempEmployeeSign")
                            {
                                tempPath = "/Content/" + UserType + "/TempEmployeeSign";
                            }
                        }
                        else if (UserScreenId == 20240)
                        {
                            tempPath = "/Content/" + UserType + "/ImportData";
                        }
                        else if (UserScreenId == 272)
                        {
                            tempPath = "/Content/" + UserType + "/TempStockInword/";
                        }
                        else if (UserScreenId == 20273)
                        {
                            tempPath = "/Content/" + UserType + "/TempStockInword_New/";
                        }
                        else if (UserScreenId == 20313)
                        {
                            tempPath = "/Content/" + UserType + "/TempStockInssue_New/";
                        }
                        else if (UserScreenId == 20320)
                        {
                            tempPath = "/Content/" + UserType;
                        }
                        else if (UserScreenId == 206)
                        {
                            tempPath = "/Content/" + UserType + "/TempStockAdjustment/";
                        }

                        string myPath = Environment.WebRootPath + tempPath;

                        string filename = System.IO.Path.GetFileName(postedFile.FileName);
                        string Extension = System.IO.Path.GetExtension(filename);
                        string renamefile = string.Empty;
                        decimal fileSize = postedFile.Length / (1024 * 1024);
                        if (UserScreenId == 9009 || (UserScreenId == 9001 && Extension.ToLower() == ".xls")
                            || (UserScreenId == 20335 && Extension.ToLower() == ".xls") || (UserScreenId == 20352 && Extension.ToLower() == ".xls")
                            || (UserScreenId == 20295 && Extension.ToLower() == ".xls") || (UserScreenId == 20337 && Extension.ToLower() == ".xls")
                            || (UserScreenId == 9010 && Extension.ToLower() == ".xls") || (UserScreenId == 9040 && Extension.ToLower() == ".xls")
                            || (UserScreenId == 20516 && Extension.ToLower() == ".xls") || (UserScreenId == 20374 && Extension.ToLower() == ".xls")
                            || UserScreenId == 20236 || (UserScreenId == 20240 && Extension.ToLower() == ".xls")
                            || (UserScreenId == 9033 && Extension.ToLower() == ".xls") || (UserScreenId == 20220 && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx"))
                            || UserScreenId == 20086 || UserScreenId == 20234
                            || (UserScreenId == 20205 && (Extension.ToLower() == ".png" || Extension.ToLower() == ".jpg"))
                            || (UserScreenId == 9084 && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx"))
                            || (UserScreenId == 272 && Extension.ToLower() == ".xls") || (UserScreenId == 20273 && Extension.ToLower() == ".xls")
                            || (UserScreenId == 20313 && Extension.ToLower() == ".xls") || UserScreenId == 20320
                            || (UserScreenId == 206 && Extension.ToLower() == ".xls")
                            || (UserScreenId == 20379 && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx"))
                            )
                        {
                            if (!Directory.Exists(myPath))
                            {
                                Directory.CreateDirectory(myPath);
                                DirectoryInfo dInfo = new DirectoryInfo(myPath);
                                DirectorySecurity dSecurity = dInfo.GetAccessControl();
                                dSecurity.AddAccessRule(new FileSystemAccessRule(System.Security.Principal.WindowsIdentity.GetCurrent().Name, FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow));
                                dInfo.SetAccessControl(dSecurity);

                            }
                            if (Extension.ToLower() == ".jpg" || Extension.ToLower() == ".jpeg" || Extension.ToLower() == ".png" || Extension.ToLower() == ".gif")
                            {
                                if (context.Session.GetString("UploadFor") != null && context.Session.GetString("UploadFor") == "LoginBG")
                                {
                                    renamefile = "LoginBG" + System.IO.Path.GetExtension(filename);
                                    var mystream = postedFile.OpenReadStream();
                                    mystream.Position = 0;
                                    string targetFile = myPath + "/" + renamefile;
                                    GenerateImage(mystream, targetFile);
                                    context.Response.StatusCode = 200;
                                    await context.Response.WriteAsync(targetFile);
                                    context.Session.SetString("ImagePath", tempPath + "/" + renamefile);

                                }
                                else if (context.Session.GetString("UploadFor") != null && context.Session.GetString("UploadFor") == "OrgLogo")
                                {
                                    renamefile = "OrgLogo" + System.IO.Path.GetExtension(filename);
                                    var mystream = postedFile.OpenReadStream();
                                    mystream.Position = 0;
                                    string targetFile = myPath + "/" + renamefile;
                                    GenerateImage(mystream, targetFile);
                                    context.Response.StatusCode = 200;
                                    await context.Response.WriteAsync(targetFile);
                                    context.Session.SetString("ImagePath", tempPath + "/" + renamefile);
                                }
                                else
                                {
                                    if (UserScreenId == 20205)
                                    {
                                        string FileName = System.IO.Path.GetFileNameWithoutExtension(filename);

                                        if (System.IO.File.Exists(myPath + "/" + FileName + ".jpg") || System.IO.File.Exists(myPath + "/" + FileName + ".png"))
                                        {
                                            System.IO.File.Delete(myPath + "/" + FileName + ".jpg");
                                            System.IO.File.Delete(myPath + "/" + FileName + ".png");
                                        }
                                        else
                                        {
                                            System.IO.File.Delete(myPath + "/" + FileName + ".jpg");
                                        }
                                    }

                                    renamefile = filename;
                                    var mystream = postedFile.OpenReadStream();
                                    mystream.Position = 0;
                                    string targetFile = myPath + "/" + renamefile;
                                    GenerateImage(mystream, targetFile);
                                    context.Response.StatusCode = 200;
                                    await context.Response.WriteAsync(targetFile);
                                    context.Session.SetString("ImagePath", tempPath + "/" + renamefile);
                                }
                            }
                            else if (UserScreenId == 9001 || UserScreenId == 20335 || UserScreenId == 20352 || UserScreenId == 20295 || UserScreenId == 20337
                                || UserScreenId == 9010 || UserScreenId == 9040 || UserScreenId == 20516 || UserScreenId == 20374 || UserScreenId == 20236
                                || UserScreenId == 20220 || UserScreenId == 9084 || UserScreenId == 20240 || UserScreenId == 272 || UserScreenId == 20273
                                || UserScreenId == 20313 || UserScreenId == 20320 || UserScreenId == 206 || UserScreenId == 20379)
                            {

                                if (UserScreenId == 9001)
                                {
                                    renamefile = "Import_Employees" + Extension;
                                }
                                if (UserScreenId == 20295)
                                {
                                    renamefile = "Import_Dependent_Template" + Extension;
                                }
                                if (UserScreenId == 20335)
                                {
                                    renamefile = "User" + Extension;
                                }
                                if (UserScreenId == 20352)
                                {
                                    renamefile = "Assetimport" + Extension;
                                }
                                if (UserScreenId == 20337)
                                {
                                    renamefile = "ImportFirstAidMaster" + Extension;
                                }
                                else if (UserScreenId == 9010)
                                {
                                    renamefile = "ImportAudiometryData.xls";
                                }
                                else if (UserScreenId == 9040)
                                {
                                    renamefile = "StockItems" + Extension;
                                }
                                else if (UserScreenId == 20516)
                                {
                                    renamefile = "New_StockItem_Import" + Extension;
                                }
                                else if (UserScreenId == 20374)
                                {
                                    renamefile = "StockItemsForResticate" + Extension;
                                }
                                else if (UserScreenId == 9084)
                                {
                                    renamefile = "EmployeeDataUpdate_Import_Template.xls";
                                }
                                else if (UserScreenId == 20236)
                                {
                                    if (System.IO.File.Exists(myPath + "/" + "TestUpdate" + Extension))
                                    {
                                        System.IO.File.Delete(myPath + "/" + "TestUpdate" + Extension);
                                    }
                                    renamefile = "TestUpdate" + Extension;
                                }
                                else if (UserScreenId == 20220)
                                {
                                    renamefile = "Send_Alert_Template.xls";
                                }
                                else if (UserScreenId == 20240)
                                {
                                    renamefile = "Master_data.xls";
                                }
                                else if (UserScreenId == 272)
                                {
                                    renamefile = "StockInword.xls";
                                }
                                else if (UserScreenId == 20273)
                                {
                                    renamefile = "StockInword_New.xls";
                                }
                                else if (UserScreenId == 20313)
                                {
                                    renamefile = "StockIssue_New.xls";
                                }
                                if (UserScreenId == 20320)
                                {
                                    renamefile = "Location" + Extension;
                                }
                                else if (UserScreenId == 206)
                                {
                                    renamefile = "StockAdjustment.xls";
                                }
                                else if (UserScreenId == 20379)
                                {
                                    renamefile = "ImportExamination_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(postedFile.FileName);
                                }
                                using (var stream = new FileStream(myPath + "/" + renamefile, FileMode.Create))
                                {
                                    await postedFile.CopyToAsync(stream);
                                }
                                context.Response.StatusCode = 200;
                                await context.Response.WriteAsync(tempPath + "/" + renamefile);
                                context.Session.SetString("ImagePath", tempPath + "/" + renamefile);
                            }
                            else
                            {
                                using (var stream = new FileStream(myPath + "/" + filename, FileMode.Create))
                                {
                                    postedFile.CopyTo(stream);
                                }
                                context.Response.StatusCode = 200;
                                await context.Response.WriteAsync(tempPath + "/" + filename);
                                context.Session.SetString("ImagePath", tempPath + "/" + filename);
                            }
                        }
                        else
                        {
                            await context.Response.WriteAsync("session not created");
                        }
                    }
                    else if (SecuritySession.UserProfile != null)
                    {
                        if (SecuritySession.UserProfile.CurrentScreenId == 9009)
                        {
                            if (context.Session.GetString("UploadFor") == "EmployeeDocs")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/EmployeeDocs/" + ExaminationSession.ExaminationDetail.ParticipantSourceId.ToString();
                            }
                            else if (context.Session.GetString("UploadFor") == "Acuity")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/Acuity";
                            }
                            else if (context.Session.GetString("UploadFor") == "Angiography")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/Angiography";
                            }
                            else if (context.Session.GetString("UploadFor") == "Blood Group")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/BloodGroup";
                            }
                            else if (context.Session.GetString("UploadFor") == "CBC")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/CBC";
                            }
                            else if (context.Session.GetString("UploadFor") == "Collagen Profile")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/CollagenProfile";
                            }
                            else if (context.Session.GetString("UploadFor") == "Color Vision")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/ColorVision";
                            }
                            else if (context.Session.GetString("UploadFor") == "Depth Perception")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/DepthPerception";
                            }
                            else if (context.Session.GetString("UploadFor") == "Diabetic Profile")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/DiabeticProfile";
                            }
                            else if (context.Session.GetString("UploadFor") == "ECG")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/ECG";
                            }
                            else if (context.Session.GetString("UploadFor") == "Echo")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/Echo";
                            }
                            else if (context.Session.GetString("UploadFor") == "ESR")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/ESR";
                            }
                            else if (context.Session.GetString("UploadFor") == "Fundus")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/Fundus";
                            }
                            else if (context.Session.GetString("UploadFor") == "Hepatic Profile")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/HepaticProfile";
                            }
                            else if (context.Session.GetString("UploadFor") == "HIV")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/HIV";
                            }
                            else if (context.Session.GetString("UploadFor") == "Lipid Profile")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/LipidProfile";
                            }
                            else if (context.Session.GetString("UploadFor") == "Mammography")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/Mammography";
                            }
                            else if (context.Session.GetString("UploadFor") == "PSA")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/PSA";
                            }
                            else if (context.Session.GetString("UploadFor") == "Renal Profile")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/RenalProfile";
                            }
                            else if (context.Session.GetString("UploadFor") == "Sonography")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/Sonography";
                            }
                            else if (context.Session.GetString("UploadFor") == "Stool Test")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/StoolTest";
                            }
                            else if (context.Session.GetString("UploadFor") == "Thyroid Profile")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/ThyroidProfile";
                            }
                            else if (context.Session.GetString("UploadFor") == "TMT")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/TMT";
                            }
                            else if (context.Session.GetString("UploadFor") == "Urine Test")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/UrineTest";
                            }
                            else if (context.Session.GetString("UploadFor") == "VDRL")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/VDRL";
                            }
                            else if (context.Session.GetString("UploadFor") == "Widal")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/Widal";
                            }
                            else if (context.Session.GetString("UploadFor") == "X-Ray")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/XRay";
                            }
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 9001)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20335)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20352)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20337)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20295)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 9033)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 9010)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 9040)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20516)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20374)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20236)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 9084)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/TempEmployeeDataUpdate";
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20377)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20383)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 9088)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 9043)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 9063)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 9064)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20220)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20086)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/Circular";
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20234)
                        {
                            tempPath = "/ContentTemplates/Brand/login";
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20205)
                        {
                            if (context.Session.GetString("UploadFor") == "TempEmployeePhotos")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/TempEmployeePhotos";
                            }
                            else if (context.Session.GetString("UploadFor") == "TempEmployeeSign")
                            {
                                tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/TempEmployeeSign";
                            }
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20240)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/ImportData";
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 272)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/TempStockInword/";
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20273)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/TempStockInword_New/";
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20313)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/TempStockIssue_New/";
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20320)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20379)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 206)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/TempStockAdjustment/";
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20700)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20741)
                        {
                            tempPath = "/Content/" + SecuritySession.UserProfile.OrgId.ToString();
                        }

                        string myPath = Environment.WebRootPath + tempPath;

                        string renamefile = System.IO.Path.GetFileName(postedFile.FileName);
                        string Extension = System.IO.Path.GetExtension(renamefile);
                        string filename = string.Empty;
                        decimal fileSize = postedFile.Length / (1024 * 1024);
                        if (SecuritySession.UserProfile.CurrentScreenId == 9009 || (SecuritySession.UserProfile.CurrentScreenId == 9001 && Extension.ToLower() == ".xls")
                            || (SecuritySession.UserProfile.CurrentScreenId == 20295 && Extension.ToLower() == ".xls") || (SecuritySession.UserProfile.CurrentScreenId == 20335 && Extension.ToLower() == ".xls")
                            || (SecuritySession.UserProfile.CurrentScreenId == 20352 && Extension.ToLower() == ".xls") || (SecuritySession.UserProfile.CurrentScreenId == 20337 && Extension.ToLower() == ".xls")
                            || (SecuritySession.UserProfile.CurrentScreenId == 20320 && Extension.ToLower() == ".xls") || (SecuritySession.UserProfile.CurrentScreenId == 9010 && Extension.ToLower() == ".xls")
                            || (SecuritySession.UserProfile.CurrentScreenId == 9040 && Extension.ToLower() == ".xls") || (SecuritySession.UserProfile.CurrentScreenId == 20516 && Extension.ToLower() == ".xls")
                            || (SecuritySession.UserProfile.CurrentScreenId == 20374 && Extension.ToLower() == ".xls") || (SecuritySession.UserProfile.CurrentScreenId == 20236 && Extension.ToLower() == ".xls")
                            || (SecuritySession.UserProfile.CurrentScreenId == 20240 && Extension.ToLower() == ".xls")
                            || (SecuritySession.UserProfile.CurrentScreenId == 9033 && Extension.ToLower() == ".xls") || (SecuritySession.UserProfile.CurrentScreenId == 20220 && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx"))
                            || SecuritySession.UserProfile.CurrentScreenId == 20086 || SecuritySession.UserProfile.CurrentScreenId == 20234
                            || (SecuritySession.UserProfile.CurrentScreenId == 20205 && (Extension.ToLower() == ".png" || Extension.ToLower() == ".jpg"))
                            || (SecuritySession.UserProfile.CurrentScreenId == 9084 && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx")) //Employee Dynamic Update
                             || (SecuritySession.UserProfile.CurrentScreenId == 20377 && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx"))
                             || (SecuritySession.UserProfile.CurrentScreenId == 9043 && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx"))
                             || (SecuritySession.UserProfile.CurrentScreenId == 20383 && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx"))
                             //Health Connect, Pulmo ,Audio Import
                             || (SecuritySession.UserProfile.CurrentScreenId == 9088 && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx"))
                             || (SecuritySession.UserProfile.CurrentScreenId == 9063 && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx"))
                             || (SecuritySession.UserProfile.CurrentScreenId == 9064 && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx"))

                               //Stock Inword, Stock Issue and Stock Adjustment
                               || (SecuritySession.UserProfile.CurrentScreenId == 272 && Extension.ToLower() == ".xls") || (SecuritySession.UserProfile.CurrentScreenId == 20273 && Extension.ToLower() == ".xls")
                            || (SecuritySession.UserProfile.CurrentScreenId == 20295 && Extension.ToLower() == ".xls") || (SecuritySession.UserProfile.CurrentScreenId == 20313 && Extension.ToLower() == ".xls")
                            || (SecuritySession.UserProfile.CurrentScreenId == 206 && Extension.ToLower() == ".xls")
                            || (SecuritySession.UserProfile.CurrentScreenId == 20379 && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx"))
                            || (SecuritySession.UserProfile.CurrentScreenId == 20700 && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx"))
                            || (SecuritySession.UserProfile.CurrentScreenId == 20741 && (Extension.ToLower() == ".xls" || Extension.ToLower() == ".xlsx"))
                            )
                        {
                            if (!Directory.Exists(myPath))
                            {
                                Directory.CreateDirectory(myPath);
                                DirectoryInfo dInfo = new DirectoryInfo(myPath);
                                DirectorySecurity dSecurity = dInfo.GetAccessControl();
                                dSecurity.AddAccessRule(new FileSystemAccessRule(System.Security.Principal.WindowsIdentity.GetCurrent().Name, FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow));
                                dInfo.SetAccessControl(dSecurity);

                            }
                            if (Extension.ToLower() == ".jpg" || Extension.ToLower() == ".jpeg" || Extension.ToLower() == ".png" || Extension.ToLower() == ".gif")
                            {
                                if (context.Session.GetString("UploadFor") != null && context.Session.GetString("UploadFor") == "LoginBG")
                                {
                                    filename = "LoginBG" + System.IO.Path.GetExtension(renamefile);
                                    var mystream = postedFile.OpenReadStream();
                                    mystream.Position = 0;
                                    string targetFile = myPath + "/" + filename;
                                    GenerateImage(mystream, targetFile);
                                    context.Response.StatusCode = 200;
                                    await context.Response.WriteAsync(targetFile);
                                    context.Session.SetString("ImagePath", tempPath + "/" + filename);

                                }
                                else if (context.Session.GetString("UploadFor") != null && context.Session.GetString("UploadFor") == "OrgLogo")
                                {
                                    filename = "OrgLogo" + System.IO.Path.GetExtension(renamefile);
                                    var mystream = postedFile.OpenReadStream();
                                    mystream.Position = 0;
                                    string targetFile = myPath + "/" + filename;
                                    GenerateImage(mystream, targetFile);
                                    context.Response.StatusCode = 200;
                                    await context.Response.WriteAsync(targetFile);
                                    context.Session.SetString("ImagePath", tempPath + "/" + filename);
                                }
                                else
                                {
                                    if (SecuritySession.UserProfile.CurrentScreenId == 20205)
                                    {
                                        string FileName = System.IO.Path.GetFileNameWithoutExtension(renamefile);

                                        if (System.IO.File.Exists(myPath + "/" + FileName + ".jpg") || System.IO.File.Exists(myPath + "/" + FileName + ".png"))
                                        {
                                            System.IO.File.Delete(myPath + "/" + FileName + ".jpg");
                                            System.IO.File.Delete(myPath + "/" + FileName + ".png");
                                        }
                                    }

                                    filename = renamefile;
                                    var mystream = postedFile.OpenReadStream();
                                    mystream.Position = 0;
                                    string targetFile = myPath + "/" + filename;
                                    GenerateImage(mystream, targetFile);
                                    context.Response.StatusCode = 200;
                                    await context.Response.WriteAsync(targetFile);
                                    context.Session.SetString("ImagePath", tempPath + "/" + filename);
                                }
                            }
                            else if (SecuritySession.UserProfile.CurrentScreenId == 9001 || SecuritySession.UserProfile.CurrentScreenId == 20295 || SecuritySession.UserProfile.CurrentScreenId == 9010
                                || SecuritySession.UserProfile.CurrentScreenId == 20337 || SecuritySession.UserProfile.CurrentScreenId == 20352 || SecuritySession.UserProfile.CurrentScreenId == 20335
                                || SecuritySession.UserProfile.CurrentScreenId == 9040 || SecuritySession.UserProfile.CurrentScreenId == 20516 || SecuritySession.UserProfile.CurrentScreenId == 20374
                                || SecuritySession.UserProfile.CurrentScreenId == 20236 || SecuritySession.UserProfile.CurrentScreenId == 20220 || SecuritySession.UserProfile.CurrentScreenId == 9084
                                || SecuritySession.UserProfile.CurrentScreenId == 20377 || SecuritySession.UserProfile.CurrentScreenId == 9043 || SecuritySession.UserProfile.CurrentScreenId == 20383
                                || SecuritySession.UserProfile.CurrentScreenId == 9088 || SecuritySession.UserProfile.CurrentScreenId == 9063 || SecuritySession.UserProfile.CurrentScreenId == 9064
                                || SecuritySession.UserProfile.CurrentScreenId == 20240 || SecuritySession.UserProfile.CurrentScreenId == 272 || SecuritySession.UserProfile.CurrentScreenId == 20273
                                || SecuritySession.UserProfile.CurrentScreenId == 20313 || SecuritySession.UserProfile.CurrentScreenId == 20320 || SecuritySession.UserProfile.CurrentScreenId == 206
                                || SecuritySession.UserProfile.CurrentScreenId == 20379 || SecuritySession.UserProfile.CurrentScreenId == 20700 || SecuritySession.UserProfile.CurrentScreenId == 20741)
                            {

                                if (SecuritySession.UserProfile.CurrentScreenId == 9001)
                                {
                                    filename = "Import_Employees" + Extension;
                                }
                                if (SecuritySession.UserProfile.CurrentScreenId == 20335)
                                {
                                    filename = "User" + Extension;
                                }
                                if (SecuritySession.UserProfile.CurrentScreenId == 20352)
                                {
                                    filename = "Assetimport" + Extension;
                                }
                                if (SecuritySession.UserProfile.CurrentScreenId == 20337)
                                {
                                    filename = "ImportFirstAidMaster" + Extension;
                                }
                                if (SecuritySession.UserProfile.CurrentScreenId == 20295)
                                {
                                    filename = "Import_Dependent_Template" + Extension;
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == 9010)
                                {
                                    filename = "ImportAudiometryData.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == 9040)
                                {
                                    filename = "StockItems" + Extension;
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == 20516)
                                {
                                    filename = "New_StockItem_Import" + Extension;
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == 20374)
                                {
                                    filename = "StockItemsForResticate" + Extension;
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == 9084)
                                {
                                    filename = "EmployeeDataUpdate_Import_Template.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == 20377)
                                {
                                    if (System.IO.File.Exists(myPath + "/" + "GeneralTemplate.xls"))
                                    {
                                        System.IO.File.Delete(myPath + "/" + "GeneralTemplate.xls");
                                    }
                                    filename = "GeneralTemplate.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == 20383)
                                {
                                    if (System.IO.File.Exists(myPath + "/" + "VitalUpdate.xls"))
                                    {
                                        System.IO.File.Delete(myPath + "/" + "VitalUpdate.xls");
                                    }
                                    filename = "VitalUpdate.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == 9088)
                                {
                                    if (System.IO.File.Exists(myPath + "/" + "HealthConnect.xls"))
                                    {
                                        System.IO.File.Delete(myPath + "/" + "HealthConnect.xls");
                                    }
                                    filename = "HealthConnect.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == 9043)
                                {
                                    if (System.IO.File.Exists(myPath + "/" + "TestUpdate.xls"))
                                    {
                                        System.IO.File.Delete(myPath + "/" + "TestUpdate.xls");
                                    }
                                    filename = "TestUpdate.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == 9063)
                                {
                                    if (System.IO.File.Exists(myPath + "/" + "PulmonaryUpdate.xls"))
                                    {
                                        System.IO.File.Delete(myPath + "/" + "PulmonaryUpdate.xls");
                                    }
                                    filename = "PulmonaryUpdate.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == 9064)
                                {
                                    if (System.IO.File.Exists(myPath + "/" + "AudiometryUpdate.xls"))
                                    {
                                        System.IO.File.Delete(myPath + "/" + "AudiometryUpdate.xls");
                                    }
                                    filename = "AudiometryUpdate.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == 20236)
                                {
                                    if (System.IO.File.Exists(myPath + "/" + "TestUpdate" + Extension))
                                    {
                                        System.IO.File.Delete(myPath + "/" + "TestUpdate" + Extension);
                                    }
                                    filename = "TestUpdate" + Extension;
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == 20220)
                                {
                                    filename = "Send_Alert_Template.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == 20240)
                                {
                                    filename = "Master_data.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == 272)
                                {
                                    filename = "StockInword.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == 20273)
                                {
                                    filename = "StockInward_New.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == 20313)
                                {
                                    filename = "StockIssue_New.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == 20320)
                                {
                                    filename = "Location" + Extension;
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == 206)
                                {
                                    filename = "StockAdjustment.xls";
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == 20379)
                                {
                                    filename = "ImportExamination_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(postedFile.FileName);
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == 20700)
                                {
                                    filename = "ImportOCR_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(postedFile.FileName);
                                }
                                else if (SecuritySession.UserProfile.CurrentScreenId == 20741)
                                {
                                    filename = "ImportOCR_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(postedFile.FileName);
                                }
                                using (var stream = new FileStream(myPath + "/" + filename, FileMode.Create))
                                {
                                    await postedFile.CopyToAsync(stream);
                                }
                                context.Response.StatusCode = 200;
                                await context.Response.WriteAsync(tempPath + "/" + filename);
                                context.Session.SetString("ImagePath", tempPath + "/" + filename);
                            }
                            else
                            {
                                using (var stream = new FileStream(myPath + "/" + renamefile, FileMode.Create))
                                {
                                    postedFile.CopyTo(stream);
                                }
                                context.Response.StatusCode = 200;
                                await context.Response.WriteAsync(tempPath + "/" + renamefile);
                                context.Session.SetString("ImagePath", tempPath + "/" + renamefile);
                            }
                        }
                        else if (SecuritySession.UserProfile.CurrentScreenId == 20205)
                        {
                            TempData["ErrorMessage"] = "Please Select Proper Formate Photo.";
                        }
                        else
                        {
                            await context.Response.WriteAsync("session not created");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }

        public static string RandomString()
        {
            return new string(Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", 5)
              .Select(s => s[System.Security.Cryptography.RandomNumberGenerator.GetInt32(s.Length)]).ToArray());
        }
    }
}
