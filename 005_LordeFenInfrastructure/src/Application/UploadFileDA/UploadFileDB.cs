/*
 * Reads and updates uploaded-file records through stored procedures in the sCommon schema, keyed
 * by source id, source type and organisation. Each method builds a fresh clConn and sends its
 * values as text parameters. Any exception is logged through Serilog rather than thrown. Each
 * method then maps the outcome to a fixed fallback: null for an empty list, -1 for a non-positive
 * result from add or delete, and 0 for a failed count.
 */
using LordeFen.Core;
using LordeFen.Core.Application.UploadFileBE;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Serilog;
using System.Data;
using static LordeFen.Core.Common.clConn;

namespace LordeFen.Infrastructure.Application.UploadFileDA
{
    public class UploadFileDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public UploadFileDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Procedure names are sent as command text with CommandType.StoredProcedure.
        /// </summary>
        const string _UploadedFilePathget = "[sCommon].[pUploadedFilePathget]";
        const string _FilePathget = "[sCommon].[pFilePathget]";
        const string _FilePathDelete = "[sCommon].[pFilePathDelete]";
        const string _FileCountGet = "[sCommon].[pFileCountGet]";
        /// <summary>
        /// Returns the matching rows as a list. It returns null, not an empty list, when there are
        /// no rows or the query failed, so callers must test for null.
        /// </summary>
        public async Task<List<UploadFile>> GetUploadFile(UploadFile UploadFileData)
        {
            List<UploadFile> UploadFileDataList = new List<UploadFile>();
            try
            {
                var TableData = await clConnObj.ExecuteSQLAsync<UploadFile>(_UploadedFilePathget, CommandType.StoredProcedure, new SqlParameter[]
                {
                     clConnObj.GetSqlParam("@rSourceId",SqlDbType.BigInt,UploadFileData.SourceId.ToString()),
                     clConnObj.GetSqlParam("@rSourceTypeId",SqlDbType.Int,UploadFileData.SourceTypeId.ToString()),
                     clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,UploadFileData.OrgId.ToString())
                }
               );

                UploadFileDataList = TableData.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            if (UploadFileDataList.Count > 0)
            {
                return UploadFileDataList;
            }
            return null;
        }

        public async Task<string> GetFilePathGet(int SourceTypeId,int OrgId)
        {
            string FilePath = string.Empty;
            try
            {
                 FilePath = Convert.ToString(await clConnObj.ExecuteSQLScalarAsync(_FilePathget, CommandType.StoredProcedure, new SqlParameter[]
                {
                     clConnObj.GetSqlParam("@rSourceId",SqlDbType.Int,SourceTypeId.ToString()),                    
                     clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,OrgId.ToString())
                }
               ));


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            if (FilePath!=null)
            {
                return FilePath;
            }
            return null;
        }

        /// <summary>
        /// Converts the scalar to int and returns it only when it is positive. Zero, a negative
        /// value, null or any exception gives -1. For example, "42" returns 42, while empty text
        /// throws a FormatException, leaves Result at 0 and returns -1.
        /// </summary>
        public async Task<int> FilePathAdd(UploadFile UploadFileData)
        {
            int Result = 0;
          
            try
            {
                var addFile = await clConnObj.ExecuteSQLScalarAsync(_UploadedFilePathget, CommandType.StoredProcedure, new SqlParameter[]
                {
                     clConnObj.GetSqlParam("@rSourceId",SqlDbType.BigInt,UploadFileData.SourceId.ToString()),
                     clConnObj.GetSqlParam("@rSourceTypeId",SqlDbType.Int,UploadFileData.SourceTypeId.ToString()),
                     clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,UploadFileData.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rFileName",SqlDbType.NVarChar,UploadFileData.FileName)
                }
               );

                Result = Convert.ToInt32(addFile);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            if (Result > 0)
            {
                return Result;
            }
            return -1;
        }

        /// <summary>
        /// Deletes by file id and follows the same rule as FilePathAdd: a positive scalar is
        /// returned, and anything else, including an exception, gives -1.
        /// </summary>
        public async Task<int> FilePathDelete(long FileId)
        {
            int Result = 0;
            try
            {
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_FilePathDelete, CommandType.StoredProcedure, new SqlParameter[]
                {
                     clConnObj.GetSqlParam("@rId",SqlDbType.BigInt,FileId.ToString()),                    
                }
               ));


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            if (Result > 0)
            {
                return Result;
            }
            return -1;
        }

        /// <summary>
        /// Returns the scalar as an int. A null scalar and any caught exception both give 0, so a
        /// return of 0 can mean either no files or an error.
        /// </summary>
        public async Task<int> FileCountGet(UploadFile UploadFileData)
        {
            int TotalFile = 0;
            try
            {
                var TableData = await clConnObj.ExecuteSQLScalarAsync( _FileCountGet, CommandType.StoredProcedure, new SqlParameter[]
                {
                     clConnObj.GetSqlParam("@rSourceId",SqlDbType.BigInt,UploadFileData.SourceId.ToString()),
                     clConnObj.GetSqlParam("@rSourceTypeId",SqlDbType.Int,UploadFileData.SourceTypeId.ToString()),
                     clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,UploadFileData.OrgId.ToString())
                }
               );

                TotalFile = Convert.ToInt32(TableData);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return TotalFile;
        }
    }
}
