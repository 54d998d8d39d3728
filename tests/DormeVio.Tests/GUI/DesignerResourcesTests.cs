/*
 * Finds the repository root by climbing from the test assembly's folder, then collects every C#
 * file under src/GUI and src/DormeVio whose text builds a ComponentResourceManager from a typeof,
 * and runs one theory case for each. Each case turns the typeof argument into a resource base
 * name, qualifying a bare class name with the file's first namespace. It loads that set from the
 * DormeVio assembly and checks that every resources.GetObject call in the file reads a value that
 * is present and has the type the call casts it to.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using Xunit;

namespace DormeVio.Tests.GUI
{
    /// <summary>
    /// A screen's designer code reads its images, icons and lists from the resources of its class
    /// (ComponentResourceManager, "&lt;Namespace&gt;.&lt;Class&gt;.resources"); a set or a name the product
    /// assembly lacks throws MissingManifestResourceException and the screen does not open.
    /// </summary>
    public class DesignerResourcesTests
    {
        /// <summary>
        /// Computed once, when the class is first used, and shared by the case list and every case.
        /// </summary>
        private static readonly string Root = FindRoot();

        private static string FindRoot()
        {
            var dir = Path.GetDirectoryName(typeof(DesignerResourcesTests).Assembly.Location);
            // Climbs one folder at a time; GetDirectoryName returns null above the drive root,
            // which ends the loop.
            while (dir != null && !Directory.Exists(Path.Combine(dir, "src", "GUI")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        public static IEnumerable<object[]> DesignerFiles()
        {
            return new[] { Path.Combine("src", "GUI"), Path.Combine("src", "DormeVio") }
                .SelectMany(folder => Directory.GetFiles(Path.Combine(Root, folder), "*.cs", SearchOption.AllDirectories))
                .Where(file => File.ReadAllText(file).Contains("ComponentResourceManager(typeof("))
                .Select(file => new object[] { file.Substring(Root.Length + 1) });
        }

        [Theory]
        [MemberData(nameof(DesignerFiles))]
        public void Every_resource_the_designer_code_reads_is_in_the_product(string file)
        {
            var text = File.ReadAllText(Path.Combine(Root, file));
            var type = Regex.Match(text, @"ComponentResourceManager\(typeof\(([\w.]+)\)\)").Groups[1].Value;
            // Example: typeof(Foo) in a file whose namespace is GUI.MAT gives "GUI.MAT.Foo", while
            // typeof(GUI.MAT.Foo) is used as it stands. Only the first namespace line counts.
            var baseName = type.Contains(".") ? type
                : Regex.Match(text, @"^\s*namespace\s+([\w.]+)", RegexOptions.Multiline).Groups[1].Value + "." + type;
            var resources = new ResourceManager(baseName, Assembly.Load("DormeVio"));

            // ApplyResources reads the whole set; it must be there even when it names nothing.
            Assert.NotNull(resources.GetResourceSet(CultureInfo.InvariantCulture, true, true));
            // Group 1 is the cast type, which may carry one generic argument, and group 2 is the
            // resource name; the optional "(" also accepts a call wrapped in parentheses after the
            // cast.
            var reads = Regex.Matches(text, @"\(([\w.]+(?:<[\w.]+>)?)\)\(?resources\.GetObject\(""([^""]+)""\)");
            // Every GetObject call must be matched by the cast pattern, so a call written another
            // way fails here instead of going unchecked.
            Assert.Equal(Regex.Matches(text, @"resources\.GetObject\(").Count, reads.Count);
            foreach (Match read in reads)
            {
                var value = resources.GetObject(read.Groups[2].Value, CultureInfo.InvariantCulture);
                // Drops a trailing generic argument and the namespace, so "System.Drawing.Icon"
                // becomes "Icon" and "List<string>" becomes "List".
                var cast = Regex.Replace(read.Groups[1].Value, @"<.*>$", "").Split('.').Last();
                Assert.True(value != null && IsA(value.GetType(), cast), baseName + ": " + read.Groups[2].Value + " is no " + read.Groups[1].Value);
            }
        }

        private static bool IsA(Type type, string name)
        {
            // Compares simple names up the base-type chain and cuts the arity after the backtick,
            // so List`1 matches "List"; interfaces are never checked.
            for (; type != null; type = type.BaseType)
                if (type.Name.Split('`')[0] == name)
                    return true;
            return false;
        }
    }
}
