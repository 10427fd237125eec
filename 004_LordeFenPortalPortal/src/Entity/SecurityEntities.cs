/*
 * Request and response shapes for user registration and the steps around it. RegisterUser gathers
 * organisation, creator, contact details, username, password, OTP and a Flag into one object, each
 * stored in a private backing field behind a plain getter and setter. Several small outputs
 * (RegisterNewUserOut, ValidateOTPOut, ConfigurationOut, SaveUserDetailOut) share the StatusCode
 * and StatusMessage pair and differ by at most one extra field. RegisterUserOut combines the
 * returned OTP and username with a Flag, a Message, a bool Result and an int Res.
 */
using System;

namespace LordeFen.Portal.Portal.Entity
{
    public class RegisterUser
    {
        /// <summary>
        /// The accessors do no validation, so null or empty strings and zero ids pass through
        /// unchanged to whatever reads this object.
        /// </summary>
        private Int64 _CreatedUserId;
        public Int64 CreatedUserId
        {
            get { return _CreatedUserId; }
            set { _CreatedUserId = value; }
        }

        private int _OrgId;
        public int OrgId
        {
            get { return _OrgId; }
            set { _OrgId = value; }
        }
        private int _SendSingupOTPOn;
        public int SendSingupOTPOn
        {
            get { return _SendSingupOTPOn; }
            set { _SendSingupOTPOn = value; }
        }
        private string _EmailId;
        public string EmailId
        {
            get { return _EmailId; }
            set { _EmailId = value; }
        }
        private string _EmployeeCode;
        public string EmployeeCode
        {
            get { return _EmployeeCode; }
            set { _EmployeeCode = value; }
        }
       
        private string _Username;
        public string Username
        {
            get { return _Username; }
            set { _Username = value; }
        }
        private string _MobileNumber;
        public string MobileNumber
        {
            get { return _MobileNumber; }
            set { _MobileNumber = value; }
        }

        private string _Password;
        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }

        private string _OTP;
        public string OTP
        {
            get { return _OTP; }
            set { _OTP = value; }
        }

        private int _Flag;
        public int Flag
        {
            get { return _Flag; }
            set { _Flag = value; }
        }
    }

    /// <summary>
    /// Returns the OTP as MobileOTP next to the status fields.
    /// </summary>
    public class RegisterNewUserOut
    {
        public string MobileOTP { get; set; }

        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }
    public class ValidateOTPOut
    {       
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }

    }
    public class ConfigurationOut
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public string Username { get; set; }
    }
    public class SaveUserDetailOut    
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }
    /// <summary>
    /// Mixes the backing-field style with two auto-properties; Result is a bool and Res an int,
    /// defaulting to false and 0 when unset.
    /// </summary>
    public class RegisterUserOut
    {
        private string _MobileOTP;
        public string MobileOTP
        {
            get { return _MobileOTP; }
            set { _MobileOTP = value; }
        }

        private string _UserName;
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }

        private int _Flag;
        public int Flag
        {
            get { return _Flag; }
            set { _Flag = value; }
        }
        private string _Message;
        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }

        private bool _Result;
        public bool Result
        {
            get { return _Result; }
            set { _Result = value; }
        }

        private int _Res;
        public int Res
        {
            get { return _Res; }
            set { _Res = value; }
        }


        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }
    /// <summary>
    /// Declares no members.
    /// </summary>
    public class Security
    {
    }
}
