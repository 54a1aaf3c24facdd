/*
 * Turns every .resx file in one directory into a TypeScript file in another, each exporting one
 * constant object. Main lists the resource files and derives each output path and constant name.
 * MiseAJourConstantes reads the data entries, groups them two levels deep by name, and writes the
 * file, with TransformResult rendering the nested object text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Text.RegularExpressions;

class Program
{
  static void Main(string[] args)
  {
    if (args.Length < 2)
    {
      Console.WriteLine("Usage: Program.exe <constantesFrontPath> <constantesBOPath>");
      return;
    }
    var constantesFrontPath = args[0];
    var constantesBOPath = args[1];

    if (Directory.Exists(constantesBOPath))
    {
      var resxFiles = Directory.GetFiles(constantesBOPath, "*.resx");

      foreach (var resxFilePath in resxFiles)
      {
        // Example: "Messages.Errors.resx" gives "messages.errors.ts", then resourceFileName
        // "messages.errors" and constantName "messageserrors", so front/messageserrors.ts is
        // written.
        var constantesFileName = GetFileName(resxFilePath);
        var constantesFilePath = Path.Combine(constantesFrontPath, constantesFileName);
        var resourceFileName = Path.GetFileNameWithoutExtension(constantesFileName);
        var constantName = resourceFileName.Replace(".", "");
        MiseAJourConstantes(constantesFilePath.Replace(resourceFileName, constantName), resxFilePath, constantName);
      }
    }
    else
    {
      Console.WriteLine("Le répertoire spécifié n'existe pas.");
    }

    Console.WriteLine("Mise à jour terminée.");
  }

  static string GetFileName(string resxFilePath)
  {
    return Path.ChangeExtension(Path.GetFileName(resxFilePath), ".ts").ToLower();
  }

  static void MiseAJourConstantes(string constantesFilePath, string resxFilePath, string constantName)
  {
    // Entry names become dictionary keys, so a repeated name makes ToDictionary throw before any
    // file is written.
    var resourceValueDictionary = XDocument.Load(resxFilePath).Descendants("data")
      .ToDictionary(
        x => x.Attribute("name")?.Value,
        x => x.Element("value")?.Value
      );

    var result = new Dictionary<string, Dictionary<string, string>>();

    foreach (var pair in resourceValueDictionary)
    {
      // A key "Btn.Save" files its value under Btn then Save; segments after the second are
      // ignored and names without a dot are skipped.
      var parts = pair.Key.Split('.');
      if (parts.Length >= 2)
      {
        var level1 = parts[0];
        var level2 = parts[1];
        // Quotes already preceded by a backslash are left alone so they are not escaped twice.
        // Line breaks are escaped, as a single-quoted string literal cannot hold them.
        var value = Regex.Replace(pair.Value, @"(?<!\\)'", @"\'").Replace("\r", @"\r").Replace("\n", @"\n");
        var valueWithQuotes = "'" + value + "'";

        if (!result.ContainsKey(level1))
        {
          result.Add(level1, new Dictionary<string, string> { { level2, valueWithQuotes } });
        }
        else
        {
          // When two keys share both leading segments, the first one read is kept.
          if (!result[level1].ContainsKey(level2))
          {
            result[level1].Add(level2, valueWithQuotes);
          }
        }
      }
    }

    // Any existing file at that path is overwritten in full.
    File.WriteAllText(constantesFilePath,
      $"export const {constantName} = {{{TransformResult(result)}\n}};\n");
  }

  static string TransformResult(Dictionary<string, Dictionary<string, string>> result)
  {
    var transformedString = "";

    foreach (var level1 in result)
    {
      transformedString += $"\n  {level1.Key}: {{";
      foreach (var level2 in level1.Value)
      {
        // Values are already quoted, giving lines such as "    Save: 'It\'s',".
        transformedString += $"\n    {level2.Key}: {level2.Value},";
      }
      transformedString += "\n  },";
    }

    return transformedString;
  }

  static string ConvertToCamelCase(string input)
  {
    if (string.IsNullOrEmpty(input))
      return input;

    // Only the first character changes, so "MyKey" becomes "myKey".
    return char.ToLowerInvariant(input[0]) + input.Substring(1);
  }
}
