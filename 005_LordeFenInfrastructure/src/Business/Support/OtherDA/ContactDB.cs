/*
 * Reads and writes contact types and contacts through stored procedures in the sSupport schema.
 * Each public method takes a Contact object and hands its fields to a clConn helper as named,
 * typed parameters. It then awaits the call and catches any exception, logging it through Serilog
 * and returning a default: 0 for the two create-or-update calls and an empty list for the two
 * reads. The write methods return the procedure's scalar result converted to an int. The read
 * methods register an Id name pairing with customMapper before querying. No state is kept between
 * calls except the injected connection settings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Serilog;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.Support.OtherBE;

namespace LordeFen.Infrastructure.Business.Support.OtherDA
{
    public class ContactDB
    {
        /// <summary>
        /// The only field. It is read each time clConnObj is accessed.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public ContactDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read of this property builds a new clConn from the stored settings. So every
        /// clConnObj reference inside one method, including each GetSqlParam call, works on its own
        /// instance.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        #region "Contact Type Master"
        /// <summary>
        /// Sends the contact type's id, title, code, user ids, obsolete flag and org id in one
        /// call; whether a row is inserted or updated is decided inside the procedure. Numeric and
        /// bit values are turned into strings with ToString before GetSqlParam, so a false
        /// IsObsolete is passed as "False".
        /// </summary>
        public async Task<int> CreateOrUpdateContactTypeMaster(Contact ContactTypeMasterData)
        {
            // Stays 0 when the call throws. Callers therefore see 0 both for any failure and for a
            // 0 returned by the procedure.
            int StatusCode = 0;
            string _sSpName = "sSupport.pContactTypeMasterAdd";
            try
            {
                string Result = await clConnObj.ExecuteSQLScalarAsync(_sSpName, CommandType.StoredProcedure,
                                                   clConnObj.GetSqlParam("@rId", SqlDbType.Int, ContactTypeMasterData.ContactTypeId.ToString()),
                                                   clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, ContactTypeMasterData.Title),
                                                   clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, ContactTypeMasterData.Code),
                                                   clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, ContactTypeMasterData.CreatedUserId.ToString()),
                                                   clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, ContactTypeMasterData.UpdatedUserId.ToString()),
                                                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, ContactTypeMasterData.IsObsolete.ToString()),
                                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ContactTypeMasterData.OrgId.ToString())
                                                           );
                // Convert.ToInt32 turns a null string into 0. It throws FormatException on
                // non-numeric text such as "abc", which the catch below logs, leaving StatusCode
                // at 0.
                StatusCode = Convert.ToInt32(Result);

            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so no exception reaches the caller.
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        /// <summary>
        /// Filters contact types by the id, title and code taken from the argument. No other fields
        /// of the Contact are sent.
        /// </summary>
        public async Task<List<Contact>> GetContactTypeMasterList(Contact ContactTypeMasterListData)
        {
            List<Contact> ContactTypeMasterList = new List<Contact>();
            string _sSpName = "sSupport.pContactTypeMasterGet";
            try
            {
                // Pairs the name "Id" with the ContactTypeId property. customMapper receives this
                // pairing for Contact before the query runs.
                Dictionary<string, string> _oDictionary = new Dictionary<string, string>
                {
                    { "Id", "ContactTypeId" }
                };
                this.clConnObj.customMapper<Contact>(_oDictionary);

                IEnumerable<Contact> resultList = await clConnObj.ExecuteSQLAsync<Contact>(_sSpName, CommandType.StoredProcedure,
                                                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, ContactTypeMasterListData.ContactTypeId.ToString()),
                                                        clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, ContactTypeMasterListData.Title),
                                                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, ContactTypeMasterListData.Code)
                                                           );
                // Materialises the rows into a list. If the query throws, the empty list created
                // above is returned instead.
                ContactTypeMasterList = resultList.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ContactTypeMasterList;
        }
        #endregion
        #region "Contact Master"
        /// <summary>
        /// Sends a full contact record as 22 parameters; Code is not among them, unlike in the
        /// contact type write. BirthDate is formatted as yyyy-MM-dd, so its time of day is dropped:
        /// a birth date at 14:30 on a given day is passed as that day only.
        /// </summary>
        public async Task<int> CreateOrUpdateContactMaster(Contact ContactMasterData)
        {
            int StatusCode = 0;
            string _sSpName = "sSupport.pContactMasterAdd";
            try
            {
                string Result = await clConnObj.ExecuteSQLScalarAsync(_sSpName, CommandType.StoredProcedure,
                                                   clConnObj.GetSqlParam("@rId", SqlDbType.Int, ContactMasterData.ContactId.ToString()),
                                                   clConnObj.GetSqlParam("@rContactTypeId", SqlDbType.Int, ContactMasterData.ContactTypeId.ToString()),
                                                   clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, ContactMasterData.Title),
                                                   clConnObj.GetSqlParam("@rStreetOne", SqlDbType.VarChar, ContactMasterData.StreetOne),
                                                   clConnObj.GetSqlParam("@rStreetTwo", SqlDbType.VarChar, ContactMasterData.StreetTwo),
                                                   clConnObj.GetSqlParam("@rStreetThree", SqlDbType.VarChar, ContactMasterData.StreetThree),
                                                   clConnObj.GetSqlParam("@rArea", SqlDbType.VarChar, ContactMasterData.Area),
                                                   clConnObj.GetSqlParam("@rCity", SqlDbType.VarChar, ContactMasterData.City),
                                                   clConnObj.GetSqlParam("@rZipCode", SqlDbType.VarChar, ContactMasterData.ZipCode),
                                                   clConnObj.GetSqlParam("@rState", SqlDbType.VarChar, ContactMasterData.State),
                                                   clConnObj.GetSqlParam("@rCountry", SqlDbType.VarChar, ContactMasterData.Country),
                                                   clConnObj.GetSqlParam("@rEmail", SqlDbType.VarChar, ContactMasterData.Email),
                                                   clConnObj.GetSqlParam("@rWebUrl", SqlDbType.VarChar, ContactMasterData.WebUrl),
                                                   clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, ContactMasterData.Remark),
                                                   clConnObj.GetSqlParam("@rFaxNumber", SqlDbType.VarChar, ContactMasterData.FaxNumber),
                                                   clConnObj.GetSqlParam("@rPhoneNumberMobile", SqlDbType.VarChar, ContactMasterData.PhoneNumberMobile),
                                                   clConnObj.GetSqlParam("@rPhoneNumberOffice", SqlDbType.VarChar, ContactMasterData.PhoneNumberOffice),
                                                   clConnObj.GetSqlParam("@rBirthDate", SqlDbType.DateTime, ContactMasterData.BirthDate.ToString("yyyy-MM-dd")),
                                                   clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, ContactMasterData.CreatedUserId.ToString()),
                                                   clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, ContactMasterData.UpdatedUserId.ToString()),
                                                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, ContactMasterData.IsObsolete.ToString()),
                                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ContactMasterData.OrgId.ToString())
                                                           );
                // Same conversion as in the contact type write: a null result gives 0, and
                // non-numeric text is caught and leaves 0.
                StatusCode = Convert.ToInt32(Result);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        public async Task<List<Contact>> GetContactMasterList(Contact ContactMasterListData)
        {
            List<Contact> ContactMasterList = new List<Contact>();
            string _sSpName = "sSupport.pContactMasterGet";
            try
            {
                // Here "Id" is paired with ContactId rather than ContactTypeId.
                Dictionary<string, string> _oDictionary = new Dictionary<string, string>
                {
                    { "Id", "ContactId" }
                };
                this.clConnObj.customMapper<Contact>(_oDictionary);

                IEnumerable<Contact> resultList = await clConnObj.ExecuteSQLAsync<Contact>(_sSpName, CommandType.StoredProcedure,
                                                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, ContactMasterListData.ContactId.ToString()),
                                                        clConnObj.GetSqlParam("@rContactTypeId", SqlDbType.Int, ContactMasterListData.ContactTypeId.ToString()),
                                                        clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, ContactMasterListData.Title),
                                                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, ContactMasterListData.Code)
                                                           );
                ContactMasterList = resultList.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ContactMasterList;
        }
        #endregion
    }
}
