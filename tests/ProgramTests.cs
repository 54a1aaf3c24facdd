/*
 * Tests a console program that turns .resx files from a back-office folder into TypeScript
 * constant files in a front folder. Each test makes fresh temporary folders, runs the program's
 * entry point with console output captured, and checks the files written and the messages printed.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

public class ProgramTests
{
  static string Run(params string[] args)
  {
    var output = new StringWriter();
    var console = Console.Out;
    // The console is restored in the finally block, so an entry point that throws does not leave
    // later tests writing into this writer.
    Console.SetOut(output);
    try
    {
      // The target is null because the entry point is static, and args is wrapped in an object
      // array so the whole string array is passed as its single parameter.
      Assembly.Load("Program").EntryPoint.Invoke(null, new object[] { args });
    }
    finally
    {
      Console.SetOut(console);
    }
    return output.ToString();
  }

  static string Resx(params string[] entries)
  {
    return "<root>" + string.Concat(entries) + "</root>";
  }

  static string Data(string name, string value)
  {
    return $"<data name=\"{name}\"><value>{value}</value></data>";
  }

  static (string front, string bo) Folders()
  {
    // A random folder name keeps each run from seeing files left by another run.
    var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    var front = Directory.CreateDirectory(Path.Combine(root, "front")).FullName;
    var bo = Directory.CreateDirectory(Path.Combine(root, "bo")).FullName;
    return (front, bo);
  }

  [Fact]
  public void WritesOneTypeScriptFilePerResx()
  {
    var (front, bo) = Folders();
    File.WriteAllText(Path.Combine(bo, "Labels.fr.resx"), Resx(
      Data("Menu.Accueil", "Accueil"),
      Data("Erreur.Message", "L'accès"),
      Data("Erreur.Detail", "Ligne 1\r\nLigne 2"),
      Data("Titre", "Sans point"),
      Data("Menu.Aide.Detail", "Premier"),
      Data("Menu.Aide", "Second")));
    File.WriteAllText(Path.Combine(bo, "Errors.resx"), Resx(Data("Erreur.Deja", @"L\'erreur")));
    File.WriteAllText(Path.Combine(bo, "notes.txt"), "pas un resx");

    var output = Run(front, bo);

    // Labels.fr.resx becomes labelsfr.ts, lowercased and without dots, and notes.txt produces no
    // file.
    Assert.Equal(new[] { "errors.ts", "labelsfr.ts" },
      Directory.GetFiles(front).Select(Path.GetFileName).OrderBy(x => x, StringComparer.Ordinal));
    // The expected text drops the key without a dot (Titre), keeps only two levels of a deeper
    // key, and keeps the first Menu.Aide value over the later one. It also turns CRLF into \n and
    // escapes the quote.
    Assert.Equal(
      "export const labelsfr = {\n  Menu: {\n    Accueil: 'Accueil',\n    Aide: 'Premier',\n  },\n" +
      "  Erreur: {\n    Message: 'L\\'accès',\n    Detail: 'Ligne 1\\nLigne 2',\n  },\n};\n",
      File.ReadAllText(Path.Combine(front, "labelsfr.ts")));
    Assert.Equal("export const errors = {\n  Erreur: {\n    Deja: 'L\\'erreur',\n  },\n};\n",
      File.ReadAllText(Path.Combine(front, "errors.ts")));
    Assert.Equal("Mise à jour terminée.", output.Trim());
  }

  [Fact]
  public void ReportsMissingArgumentsAndMissingFolder()
  {
    var (front, bo) = Folders();

    Assert.Equal("Usage: Program.exe <constantesFrontPath> <constantesBOPath>", Run(front).Trim());
    Assert.StartsWith("Le répertoire spécifié n'existe pas.", Run(front, Path.Combine(bo, "absent")));
    // A missing folder must leave the front folder empty.
    Assert.Empty(Directory.GetFileSystemEntries(front));
  }
}
