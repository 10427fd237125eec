/*
 * Extension methods on legacy Azure blob references: one issues a short-lived shared access
 * signature URL for a single blob, and the other updates the blob's Cache-Control header on the
 * service.
 */
using Microsoft.Azure.Storage.Blob;
using LordeFen.Web;

namespace LordeFen.Web
{
    public static class StorageSASTokenGenerator
    {
        /// <summary>
        /// Expiry comes from Startup.StorageTokenExpiryTime in seconds, and an unparsable or zero
        /// value becomes 30; for example, "120" gives a link valid for two minutes from now in UTC.
        /// actionType is matched case-sensitively, so "write" or any unknown value gets Read
        /// permission only.
        /// </summary>
        public static string GenerateSASToken(this CloudBlockBlob blob, string actionType = "Read")
        {
            SharedAccessBlobPolicy adHocSAS = new SharedAccessBlobPolicy();
            double storageTokenExpiryTime;
            double.TryParse(Startup.StorageTokenExpiryTime, out storageTokenExpiryTime);
            storageTokenExpiryTime = storageTokenExpiryTime == 0 ? 30 : storageTokenExpiryTime;
            // When the SAS will expire, given in seconds after issue (30 by default)
            adHocSAS.SharedAccessExpiryTime = DateTime.UtcNow.AddSeconds(storageTokenExpiryTime);
            switch (actionType)
            {
                case ("Write"):
                    adHocSAS.Permissions = SharedAccessBlobPermissions.Create | SharedAccessBlobPermissions.Write;
                    break;
                case ("Read"):
                    adHocSAS.Permissions = SharedAccessBlobPermissions.Read ;
                    break;
                case ("Delete"):
                    adHocSAS.Permissions = SharedAccessBlobPermissions.Delete;
                    break;
                default:
                    adHocSAS.Permissions = SharedAccessBlobPermissions.Read;
                    break;

            }
            


            // Create SAS Token and return complete token with reference
            var sasBlobToken = $"{blob.Uri.AbsoluteUri}{blob.GetSharedAccessSignature(adHocSAS)}";
            // The result is the blob's absolute URI with the signature query string appended,
            // usable directly as a link.
            return sasBlobToken;

        }

        /// <summary>
        /// Sets the property on the local reference, then SetProperties sends the blob's properties
        /// to the service in a synchronous call.
        /// </summary>
        public static void SetCacheControl(this CloudBlob blob, string value)
        {
            blob.Properties.CacheControl = value;
            blob.SetProperties();
        }

    }
}
