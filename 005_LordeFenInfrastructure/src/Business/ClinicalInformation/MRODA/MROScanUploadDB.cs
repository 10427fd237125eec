/*
 * Stores and fetches scanned images for a registration through two stored procedures, building a
 * new clConn each time one is needed. Both methods log exceptions and swallow them rather than
 * passing them to the caller.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Data; using Microsoft.Data.SqlClient;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.MRODA
{
    public class MROScanUploadDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public MROScanUploadDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Saves one scanned image and returns the procedure's scalar result as an int. It returns
        /// 0 when the call or the conversion throws, which includes a null Title failing at its
        /// ToString.
        /// </summary>
        public async Task<int> InsertMROScanImage(MROScanUpload MROScanUploadData)
        {
            int Result = 0;
            try
            {
                // The title is sent in the procedure's remarks parameter.
                var result = await clConnObj.ExecuteSQLScalarAsync("sMro.pScannedImagesAdd", CommandType.StoredProcedure,
                                new SqlParameter[]
                                {
                                    clConnObj.GetSqlParam("@rRegistrationId", SqlDbType.Int, MROScanUploadData.RegistrationId.ToString()),
                                    clConnObj.GetSqlParam("@rRemarks", SqlDbType.NVarChar, MROScanUploadData.Title.ToString()),
                                    new SqlParameter("@rPicture", SqlDbType.VarBinary) { Value = MROScanUploadData.PictureByte },
                                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.NVarChar, MROScanUploadData.PictureByte.ToString())
                                });
                Result = Convert.ToInt32(result);

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return Result;
        }

        public async Task GetScannedImages(int PicturID, int RegistrationId)
        {
            try
            {
                var result = await clConnObj.ExecuteSQLScalarAsync("sMro.pScannedImagesGet", CommandType.StoredProcedure,
                                new SqlParameter[]
                                {
                                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, PicturID.ToString()),
                                    clConnObj.GetSqlParam("@rRegistrationId", SqlDbType.Int, RegistrationId.ToString())
                                });
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
        }
    }
}
