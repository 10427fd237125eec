/*
 * Wraps blob operations on one Azure Storage container. Each public method parses the connection
 * string in Startup.StorageConnection, builds a new blob client and container reference, and works
 * on a single blob path. Every method catches any exception, logs it through Serilog and returns
 * false or an empty string instead of rethrowing. GetAzureFile hands the blob to the
 * GenerateSASToken extension to build a read link. MoveFileAsync copies on the server and deletes
 * the source only after the copy reports success.
 */
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
 
using Serilog;
using System.Net;
using Microsoft.Extensions.Configuration;
using LordeFen.Web;

namespace LordeFen.Web
{
    /// <summary>
    /// Every operation targets the container "lordefencontainer" and creates it first if it is
    /// absent.
    /// </summary>
    public static class AzureStorageProvider
    {

        /// <summary>
        /// Holds the configuration passed to Initialize and stays null until Initialize runs.
        /// </summary>
        private static IConfiguration _configuration;

        /// <summary>
        /// Set only by Initialize, from the appSettings:StorageConnection key; the blob methods
        /// below read Startup.StorageConnection rather than this property.
        /// </summary>
        public static string StorageConnection { get; private set; }
        
        public static void Initialize(IConfiguration Configuration)
        {
            _configuration = Configuration;
            StorageConnection = _configuration["appSettings:StorageConnection"];
        }

        /// <summary>
        /// Returns true both when the blob was deleted and when no blob existed at filePath; false
        /// means an exception was thrown and logged.
        /// </summary>
        public static bool DeleteFile(string filePath)
        {
            try
            {
                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(Startup.StorageConnection);

                // Enable TLS 1.2 before any operation
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;


                // Retrieve a reference to a container.
                CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
                CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");

                // Create the container if it doesn't already exist.
                container.CreateIfNotExists();

                // Retrieve reference to the blob.
                CloudBlockBlob blockBlob = container.GetBlockBlobReference(filePath);

                // Checking first keeps a missing blob from raising a not-found error, so an absent
                // path still counts as success.
                if (blockBlob.Exists())
                {
                    blockBlob.Delete();
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Does not check that the blob exists; it returns the blob URI with a read-only SAS
        /// appended, or an empty string only when an exception occurred.
        /// </summary>
        public static string GetAzureFile(string filePath)
        {
            try
            {
                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(Startup.StorageConnection);

                // Retrieve a reference to a container.
                CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
                CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
                
                // Create the container if it doesn't already exist.
                container.CreateIfNotExists();

                // Retrieve reference to the blob.
                CloudBlockBlob blockBlob = container.GetBlockBlobReference(filePath);

                return blockBlob.GenerateSASToken();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns true once the whole form file stream has been uploaded under filePath and false
        /// after a logged exception; the using block disposes the stream either way.
        /// </summary>
        public static async Task<bool> UploadFile(IFormFile formFile, string filePath)
        {
            try
            {
                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(Startup.StorageConnection);

                // Retrieve a reference to a container.
                CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
                CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");

                // Create the container if it doesn't already exist.
                container.CreateIfNotExists();

                // Retrieve reference to the blob.
                CloudBlockBlob blockBlob = container.GetBlockBlobReference(filePath);
                using (var stream = formFile.OpenReadStream())
                {
                    await blockBlob.UploadFromStreamAsync(stream);
                }

                // Awaiting Task.FromResult only yields the bool and adds no asynchronous work.
                return await Task.FromResult(true);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return await Task.FromResult(false);
            };
        }

        /// <summary>
        /// Performs a move inside the one container as a server-side copy followed by deleting the
        /// source. Returns false when the source blob is absent, when the copy ends in any state
        /// other than Success, or after a logged exception, and in those cases the source is left
        /// in place.
        /// </summary>
        public static async Task<bool> MoveFileAsync(string sourcePath, string destinationPath)
        {
            try
            {
                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(Startup.StorageConnection);
                CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
                CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");

                // Create the container if it doesn't already exist.
                await container.CreateIfNotExistsAsync();



                // Retrieve references to the source and destination blobs.
                CloudBlockBlob sourceBlob = container.GetBlockBlobReference(sourcePath);
                CloudBlockBlob destinationBlob = container.GetBlockBlobReference(destinationPath);
                Boolean blobexists = await sourceBlob.ExistsAsync();

                if (blobexists)
                {
                    await destinationBlob.StartCopyAsync(sourceBlob);

                    // The destination reference's CopyState only changes when FetchAttributesAsync
                    // reloads it, so the loop re-fetches every 500 ms until the copy is no longer
                    // Pending.
                    while (destinationBlob.CopyState.Status == CopyStatus.Pending)
                    {
                        await Task.Delay(500);
                        await destinationBlob.FetchAttributesAsync();
                    }

                    // A Failed or Aborted copy falls through to return false without deleting the
                    // source.
                    if (destinationBlob.CopyState.Status == CopyStatus.Success)
                    {
                        // Source file to Delete if it exists
                        await sourceBlob.DeleteIfExistsAsync();
                        return true;
                    }
                       

                }

                return false;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return false;
            }
        }
    }
}
