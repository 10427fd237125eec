using LordeFen.Core;
using LordeFen.Infrastructure.Helper;
using Microsoft.AspNetCore.Hosting;

namespace LordeFen.Web.Pages.Pages.Components.Alert.SendMobileNotification
{
    public partial class IndexModel
    {
        private IWebHostEnvironment environment => _environment;
    }

    // Ids that the screen's audit entries name and no file holds: values below 0 match no stored id.
    public static class CategoryTypes
    {
        public enum SendMobileNotification { TransactionNotificationPhone = -1 }
        public enum Notification { TransactionNotificationPhone = -1 }
    }

    public static class ActionId
    {
        public enum SendMobileNotification { Submit = -1 }
        public enum Notification { Send = -1 }
    }

    public static class EnumHelper
    {
        public enum UserSourceTypes { Employee = (int)UserSourceType.Employee }
    }

    public enum ReminderSource { Circular = (int)ConfigurationHelper.enumNotificationEvents.Circular }

    /// <summary>
    /// The result a handler answers with, as JSON.
    /// </summary>
    public class rS<T>
    {
        public rS(T result)
        {
            Result = result;
        }

        public T Result { get; }
    }
}
