/*
 * Request and reply shapes for password recovery and login validation. ForgotPasswordIn gathers a
 * request's identity, contact, password, OTP and flag values. The Out types return a status code
 * and message, and some also return a username, a mobile OTP or a unique id.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class ForgotPasswordIn
    {
        /// <summary>
        /// Each property reads and writes its own private field with no checks, so it behaves like
        /// an auto-property and accepts null or empty strings as given.
        /// </summary>
        private long _CreatedUserId;

        public long CreatedUserId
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

        private string _EmailId;

        public string EmailId
        {
            get { return _EmailId; }
            set { _EmailId = value; }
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

        /// <summary>
        /// Flag is an int that reads 0 until set.
        /// </summary>
        private int _Flag;

        public int Flag
        {
            get { return _Flag; }
            set { _Flag = value; }
        }

        /// <summary>
        /// UniqueId has the same name and type as the property on UserValidateOTPOut, so a value
        /// read from one can be assigned to the other without conversion.
        /// </summary>
        private string _UniqueId;

        public string UniqueId
        {
            get { return _UniqueId; }
            set { _UniqueId = value; }
        }

    }

    public class UserValidateOut
    {        
        public string MobileOTP { get; set; }
        public string Username { get; set; }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }
    /// <summary>
    /// Matches UserValidateOut except that it has no MobileOTP, so a reply of this type carries no
    /// OTP value.
    /// </summary>
    public class UserValidateOutForMob
    {
        public string Username { get; set; }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }

    public class UserValidateOTPOut
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public string UniqueId { get; set; }
    }

    public class ChangePasswordOut
    {        
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }




}
