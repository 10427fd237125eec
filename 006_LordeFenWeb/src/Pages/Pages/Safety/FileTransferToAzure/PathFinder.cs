using System;
using System.IO;

namespace LordeFen.Web.Pages.Pages.Safety.FileTransferToAzure
{
    public class PathFinder
    {
        public string GetLordeFenAppWebRootPath()
        {
            // Get the application base directory
            string currentDirectory = AppContext.BaseDirectory;

            // Define the target folder name
            string targetFolder = Path.Combine("LordeFen.Web", "wwwroot", "Content");

            // Traverse up the directory tree until we find the LordeFen.Web directory
            string searchDirectory = currentDirectory;

            // This stays true unless the base directory itself is missing. In practice the loop
            // ends by finding the target or reaching the root.
            while (Directory.Exists(searchDirectory))
            {
                // Combine the current directory with the target folder to check existence
                string fullTargetPath = Path.Combine(searchDirectory, targetFolder);

                // For example, from a base of /app/bin/Debug, it tests
                // /app/bin/Debug/LordeFen.Web/wwwroot/Content, then
                // /app/bin/LordeFen.Web/wwwroot/Content, and so on upward.
                if (Directory.Exists(fullTargetPath))
                {
                    return Path.GetFullPath(fullTargetPath); // Return the full path once found
                }

                // Move up one directory level
                var parentDirectory = Directory.GetParent(searchDirectory)?.FullName;
                if (parentDirectory == null)
                {
                    break; // Reached a file system root level, no need to search further
                }
                searchDirectory = parentDirectory;
            }

            // Throw an exception if the target directory is not found
            throw new DirectoryNotFoundException($"The directory '{targetFolder}' was not found in the system.");
        }

    }

}
