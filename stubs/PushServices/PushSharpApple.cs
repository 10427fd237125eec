// Stands in for PushSharp.Apple (PushSharp is not served): APNs cannot be reached from here, so the
// broker fails every queued notification through its failure event and the feedback service reports no tokens.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace PushSharp.Apple
{
    public class ApnsConfiguration
    {
        public enum ApnsServerEnvironment
        {
            Sandbox,
            Production
        }

        /// <summary>
        /// Only keeps the path and password; PushSharp's constructor reads the certificate file,
        /// which this stub never opens.
        /// </summary>
        public ApnsConfiguration(ApnsServerEnvironment serverEnvironment, string certificateFile, string certificateFilePwd)
        {
            ServerEnvironment = serverEnvironment;
            CertificateFile = certificateFile;
            CertificateFilePwd = certificateFilePwd;
        }

        public ApnsServerEnvironment ServerEnvironment { get; }
        public string CertificateFile { get; }
        public string CertificateFilePwd { get; }
    }

    public class ApnsNotification
    {
        private static int nextIdentifier;

        public ApnsNotification()
        {
            Identifier = System.Threading.Interlocked.Increment(ref nextIdentifier);
        }

        public int Identifier { get; }
        public string DeviceToken { get; set; }
        public JObject Payload { get; set; }
    }

    public enum ApnsNotificationErrorStatusCode
    {
        NoErrors = 0,
        ProcessingError = 1,
        ConnectionError = 254,
        Unknown = 255
    }

    public class ApnsNotificationException : Exception
    {
        public ApnsNotificationException(ApnsNotificationErrorStatusCode errorStatusCode, ApnsNotification notification, Exception innerException)
            : base("Apns notification error: '" + errorStatusCode + "'", innerException)
        {
            ErrorStatusCode = errorStatusCode;
            Notification = notification;
        }

        public ApnsNotification Notification { get; }
        public ApnsNotificationErrorStatusCode ErrorStatusCode { get; }
    }

    public delegate void NotificationFailureDelegate(ApnsNotification notification, AggregateException exception);
    public delegate void NotificationSuccessDelegate(ApnsNotification notification);

    public class ApnsServiceBroker
    {
        private readonly List<ApnsNotification> queue = new List<ApnsNotification>();
        private bool started;

        public ApnsServiceBroker(ApnsConfiguration configuration)
        {
            Configuration = configuration;
        }

        public ApnsConfiguration Configuration { get; }

        public event NotificationFailureDelegate OnNotificationFailed;
        public event NotificationSuccessDelegate OnNotificationSucceeded;

        public void Start()
        {
            started = true;
        }

        public void QueueNotification(ApnsNotification notification)
        {
            if (!started)
                throw new InvalidOperationException("The broker is not started.");
            lock (queue)
                queue.Add(notification);
        }

        /// <summary>
        /// Sends nothing: each queued notification fails with ConnectionError and
        /// OnNotificationSucceeded never fires, unlike PushSharp, which delivers them to APNs.
        /// </summary>
        public void Stop()
        {
            List<ApnsNotification> pending;
            lock (queue)
            {
                pending = new List<ApnsNotification>(queue);
                queue.Clear();
            }
            foreach (var notification in pending)
            {
                var inner = new InvalidOperationException("No APNs connection is available to this program.");
                OnNotificationFailed?.Invoke(notification, new AggregateException(
                    new ApnsNotificationException(ApnsNotificationErrorStatusCode.ConnectionError, notification, inner)));
            }
            started = false;
        }
    }

    public delegate void FeedbackReceivedDelegate(string deviceToken, DateTime timestamp);

    public class FeedbackService
    {
        public FeedbackService(ApnsConfiguration configuration)
        {
            Configuration = configuration;
        }

        public ApnsConfiguration Configuration { get; }

        public event FeedbackReceivedDelegate FeedbackReceived;

        /// <summary>
        /// Empty, so FeedbackReceived never fires; PushSharp's Check polls the APNs feedback
        /// service and raises it for each expired token.
        /// </summary>
        public void Check()
        {
        }
    }
}
