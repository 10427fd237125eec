using System;
using System.Data;
using LordeFen.Core.Framework.UtilityBE;

namespace com.blogdns.mobi1
{
  [System.Diagnostics.DebuggerStepThrough()]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
  public class ServiceSoapClient : System.ServiceModel.ClientBase<ServiceSoap>, ServiceSoap
  {

    public ServiceSoapClient(EndpointConfiguration endpointConfiguration) : 
        base(ServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), ServiceSoapClient.GetEndpointAddress(endpointConfiguration))
    {
      this.Endpoint.Name = endpointConfiguration.ToString();
    }
    
    public ServiceSoapClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
        base(ServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress))
    {
      this.Endpoint.Name = endpointConfiguration.ToString();
    }
    
    public ServiceSoapClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
        base(ServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress)
    {
      this.Endpoint.Name = endpointConfiguration.ToString();
    }
    
    public ServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
        base(binding, remoteAddress)
    {
    }
    
    public System.Threading.Tasks.Task<string> SendSMSAsync(System.Data.DataSet DS, string Username, string Password, string SenderID)
    {
      return base.Channel.SendSMSAsync(DS, Username, Password, SenderID);
    }
    
    public System.Threading.Tasks.Task<string> SendSMS_MIDAsync(System.Data.DataSet DS, string Username, string Password, string SenderID)
    {
      return base.Channel.SendSMS_MIDAsync(DS, Username, Password, SenderID);
    }
    
    public System.Threading.Tasks.Task<string> SendSMS_LANGAsync(System.Data.DataSet DS, string Username, string Password, string SenderID)
    {
      return base.Channel.SendSMS_LANGAsync(DS, Username, Password, SenderID);
    }
    
    public virtual System.Threading.Tasks.Task OpenAsync()
    {
      return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
    }
    
    public virtual System.Threading.Tasks.Task CloseAsync()
    {
      return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
    }
    
    private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration)
    {
      if ((endpointConfiguration == EndpointConfiguration.ServiceSoap))
      {
        System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
        result.MaxBufferSize = int.MaxValue;
        result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
        result.MaxReceivedMessageSize = 2147483647;
        result.AllowCookies = true;
        return result;
      }
      if ((endpointConfiguration == EndpointConfiguration.ServiceSoap12))
      {
        System.ServiceModel.Channels.CustomBinding result = new System.ServiceModel.Channels.CustomBinding();
        System.ServiceModel.Channels.TextMessageEncodingBindingElement textBindingElement = new System.ServiceModel.Channels.TextMessageEncodingBindingElement();
        textBindingElement.MessageVersion = System.ServiceModel.Channels.MessageVersion.CreateVersion(System.ServiceModel.EnvelopeVersion.Soap12, System.ServiceModel.Channels.AddressingVersion.None);
        result.Elements.Add(textBindingElement);
        System.ServiceModel.Channels.HttpTransportBindingElement httpBindingElement = new System.ServiceModel.Channels.HttpTransportBindingElement();
        httpBindingElement.AllowCookies = true;
        httpBindingElement.MaxBufferSize = int.MaxValue;
        httpBindingElement.MaxReceivedMessageSize = 2147483647;
        result.Elements.Add(httpBindingElement);
        return result;
      }
      throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
    }
    
    private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration)
    {
      if ((endpointConfiguration == EndpointConfiguration.ServiceSoap))
      {
        return new System.ServiceModel.EndpointAddress("http://sms-gateway.example/webservicetest/service.asmx");
      }
      if ((endpointConfiguration == EndpointConfiguration.ServiceSoap12))
      {
        return new System.ServiceModel.EndpointAddress("http://sms-gateway.example/webservicetest/service.asmx");
      }
      throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
    }
    
    public enum EndpointConfiguration
    {
      
      ServiceSoap,
      
      ServiceSoap12,
    }
  }
}
