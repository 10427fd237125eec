/*
 * WCF contract for an SMS gateway. Each operation sends a DataSet of messages with account name,
 * password and sender id, and awaits a string reply.
 */
namespace com.blogdns.mobi1
{
    /// <summary>
    /// The SMS gateway's SOAP contract that ServiceSoapClient calls.
    /// </summary>
    [System.ServiceModel.ServiceContract(ConfigurationName = "com.blogdns.mobi1.ServiceSoap")]
    public interface ServiceSoap
    {
        /// <summary>
        /// Action sets the SOAP action header the gateway dispatches on. ReplyAction "*" accepts a
        /// reply of any action.
        /// </summary>
        [System.ServiceModel.OperationContract(Action = "http://mobi1.blogdns.com/SendSMS", ReplyAction = "*")]
        System.Threading.Tasks.Task<string> SendSMSAsync(System.Data.DataSet DS, string Username, string Password, string SenderID);

        /// <summary>
        /// Same signature as SendSMSAsync. Only the SOAP action differs, so the gateway alone
        /// decides how the three behave.
        /// </summary>
        [System.ServiceModel.OperationContract(Action = "http://mobi1.blogdns.com/SendSMS_MID", ReplyAction = "*")]
        System.Threading.Tasks.Task<string> SendSMS_MIDAsync(System.Data.DataSet DS, string Username, string Password, string SenderID);

        [System.ServiceModel.OperationContract(Action = "http://mobi1.blogdns.com/SendSMS_LANG", ReplyAction = "*")]
        System.Threading.Tasks.Task<string> SendSMS_LANGAsync(System.Data.DataSet DS, string Username, string Password, string SenderID);
    }
}
