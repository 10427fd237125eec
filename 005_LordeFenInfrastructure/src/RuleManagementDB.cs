/*
 * Manages JSON rule files in wwwroot/ContentTemplates/Rules under the application base directory:
 * it lists, reads, saves, creates and deletes them. Every file name goes through GetRuleFilePath,
 * which keeps only the bare file name and appends .json. Each method that writes or removes a file
 * then calls _ruleProvider.Reload() so the rule provider sees the change.
 */
using System.Text;
using Newtonsoft.Json.Linq;
using LordeFen.Infrastructure.Business.RuleValidation;

public class RuleManagementDB
{
    private readonly IRuleEngineProvider _ruleProvider;

    /// <summary>
    /// The path is recomputed on every access from AppContext.BaseDirectory.
    /// </summary>
    private string RuleFolder =>
        Path.Combine(
            AppContext.BaseDirectory,
            "wwwroot",
            "ContentTemplates",
            "Rules"
        );

    public RuleManagementDB(
        IRuleEngineProvider ruleProvider)
    {
        _ruleProvider = ruleProvider;

        // The folder is created up front, so GetRuleFiles can list it before any rule file exists.
        if (!Directory.Exists(RuleFolder))
        {
            Directory.CreateDirectory(RuleFolder);
        }
    }

    private string GetRuleFilePath(string fileName)
    {
        if (string.IsNullOrWhiteSpace(fileName))
        {
            throw new Exception("File name is required.");
        }

        // Any directory part is dropped, so every path lands directly inside RuleFolder. For
        // example, "../x/rules" becomes "rules" and then "rules.json".
        fileName = Path.GetFileName(fileName);

        if (!fileName.EndsWith(
                ".json",
                StringComparison.OrdinalIgnoreCase))
        {
            // The check ignores case, so "A.JSON" is kept as it is, while "A" becomes "A.json".
            fileName += ".json";
        }

        return Path.Combine(
            RuleFolder,
            fileName
        );
    }

    public List<RuleFileInfo> GetRuleFiles()
    {
        // Only top-level *.json files are listed, ordered by name. LastModified is local time.
        return Directory
            .GetFiles(
                RuleFolder,
                "*.json"
            )
            .Select(x => new RuleFileInfo
            {
                FileName =
                    Path.GetFileName(x),

                LastModified =
                    System.IO.File.GetLastWriteTime(x),

                FileSize =
                    new FileInfo(x).Length
            })
            .OrderBy(x => x.FileName)
            .ToList();
    }

    public string LoadRuleFile(string fileName)
    {
        string path =
            GetRuleFilePath(fileName);

        if (!File.Exists(path))
        {
            throw new Exception(
                "Rule file not found."
            );
        }

        return File.ReadAllText(
            path,
            Encoding.UTF8);
    }

    public void SaveRuleFile(
        string fileName,
        string json)
    {
        // Parsing only validates. Invalid JSON throws before the file is touched, and the text
        // written is the caller's string unchanged. A missing file is simply created.
        JToken.Parse(json);

        File.WriteAllText(
            GetRuleFilePath(fileName),
            json,
            Encoding.UTF8
        );

        _ruleProvider.Reload();
    }

    public void CreateRuleFile(
        string fileName)
    {
        string path =
            GetRuleFilePath(fileName);

        if (File.Exists(path))
        {
            throw new Exception(
                "Rule file already exists."
            );
        }

        // A new rule file starts as an empty JSON array.
        File.WriteAllText(
            path,
            "[]",
            Encoding.UTF8
        );

        _ruleProvider.Reload();
    }

    public void DeleteRuleFile(
        string fileName)
    {
        string path =
            GetRuleFilePath(fileName);

        if (!File.Exists(path))
        {
            throw new Exception(
                "Rule file not found."
            );
        }

        File.Delete(path);

        _ruleProvider.Reload();
    }
}
