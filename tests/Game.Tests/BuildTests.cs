/*
 * Scans every .cs file in the src folder beside the repository's Assets folder, outside obj and
 * bin, and checks that each name following class, struct, interface or enum, once // comments are
 * stripped, matches a type name in the game assembly with any generic `n suffix removed.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class BuildTests
{
    [Fact]
    public void EveryTypeDeclaredUnderSrcIsInTheGameAssembly()
    {
        var src = Path.GetDirectoryName(TestEnv.RepoAssets) + "/src";
        var built = typeof(GameInit).Assembly.GetTypes().Select(t => t.Name.Split('`')[0]).ToHashSet();
        var declared = Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories)
            .Where(f => !f.Contains("/obj/") && !f.Contains("/bin/"))
            .SelectMany(f => Regex.Matches(Regex.Replace(File.ReadAllText(f), @"//.*", ""), @"\b(?:class|struct|interface|enum)\s+(\w+)").Select(m => m.Groups[1].Value))
            .Distinct().ToList();

        // The floor of 150 makes a scan that finds few or no files fail instead of passing.
        Assert.True(declared.Count > 150);
        Assert.DoesNotContain(declared, n => !built.Contains(n));
    }
}
