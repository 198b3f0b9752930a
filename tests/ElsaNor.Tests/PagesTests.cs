/*
 * Checks the app's wiring rather than scripted screens. It verifies that mapped pages build and
 * bind to their view models, that resource keys found in the source are defined, and that the SVG
 * colour map rewrites colours. The tests share an AppFixture from the App collection. The first
 * test resolves the mapper through that fixture and the view models through
 * App.DependencyContainer; the others read Application.Current.Resources.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ElsaNor.Services;
using ElsaNor.ViewModels;
using Unity;
using Xamarin.Forms;
using Xunit;

namespace ElsaNor.Tests
{
    /// <summary>
    /// xUnit gives every class in the App collection the same AppFixture instance and does not run
    /// them in parallel with each other.
    /// </summary>
    [Collection("App")]
    public class PagesTests
    {
        private readonly AppFixture _app;

        public PagesTests(AppFixture app) => _app = app;

        [Fact]
        public void EveryMappedPageBuildsWithItsViewModel()
        {
            var mapper = _app.Resolve<ViewModelMapper>();
            var failures = new List<string>();
            var mapped = 0;
            // Scans the view model assembly for concrete BaseViewModel subclasses. Those without a
            // page mapping throw KeyNotFoundException and are skipped rather than failed.
            foreach (var viewModelType in typeof(BaseViewModel).Assembly.GetTypes().Where(t => typeof(BaseViewModel).IsAssignableFrom(t) && !t.IsAbstract))
            {
                Type pageType;
                try
                {
                    pageType = mapper.GetPageTypeForViewModel(viewModelType);
                }
                catch (KeyNotFoundException)
                {
                    continue;
                }
                mapped++;
                try
                {
                    // Builds each page with its parameterless constructor and binds a view model
                    // resolved from the container. Any failure is recorded with its innermost
                    // message and the loop goes on, so one run lists every broken page.
                    var page = (Page)Activator.CreateInstance(pageType);
                    page.BindingContext = App.DependencyContainer.Resolve(viewModelType);
                }
                catch (Exception ex)
                {
                    failures.Add($"{pageType.Name}: {ex.GetBaseException().Message}");
                }
            }

            // The count keeps the test from passing with nothing checked, for example if the
            // mapper found no pages at all.
            Assert.True(mapped > 40, $"only {mapped} pages are mapped");
            Assert.True(failures.Count == 0, string.Join("\n", failures));
        }

        [Fact]
        public void EveryResourceKeyTheAppLooksUpIsDefined()
        {
            // Climbs five directories from the test output folder and enters ElsaNor to reach the
            // app project.
            var project = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../ElsaNor"));
            // Collects paths from the csproj's Remove attributes, split on ';' and made absolute,
            // so files left out of the build are not scanned. A value containing '*' does not
            // match the pattern.
            var leftOut = Regex.Matches(File.ReadAllText(Path.Combine(project, "ElsaNor.csproj")), "Remove=\"([^\"*]+)\"")
                .SelectMany(m => m.Groups[1].Value.Split(';')).Select(path => Path.GetFullPath(Path.Combine(project, path))).ToHashSet();
            var files = Directory.GetFiles(Path.Combine(project, "src"), "*.*", SearchOption.AllDirectories)
                .Where(f => (f.EndsWith(".xaml") || f.EndsWith(".cs")) && !leftOut.Contains(f)).Select(File.ReadAllText).ToList();
            // A key counts as used when it appears in {StaticResource Key} or {StaticResource
            // ResourceKey=Key}. It also counts when it is a string literal passed to a
            // Find...Resource..., FindStyle or GetResource<T> call, or used in a Resources[...]
            // index.
            var used = files.SelectMany(text => Regex.Matches(text, "{StaticResource (?:ResourceKey=)?([^}\\s]+)}|(?:Find\\w*Resource\\w*\\(|FindStyle\\(|GetResource<\\w+>\\(|Resources\\[)\"([^\"]+)\"")
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value)).ToHashSet();
            // A key counts as defined by x:Key, Resources.Add("key" or Resources["key"] = value.
            // The [^=] stops a comparison such as Resources["Accent"] == x from counting as a
            // definition.
            var definedInPages = files.SelectMany(text => Regex.Matches(text, "x:Key=\"([^\"]+)\"|Resources\\.Add\\(\\s*\"([^\"]+)\"|Resources\\[\"([^\"]+)\"\\]\\s*=[^=]")
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value)).ToHashSet();

            // MainTemplate must be among the used keys, which shows the scan reached the source;
            // an empty scan would otherwise pass.
            Assert.Contains("MainTemplate", used);
            // A used key passes when any scanned file defines it or the running app's resources
            // hold it.
            var missing = used.Where(key => !definedInPages.Contains(key) && !Application.Current.Resources.ContainsKey(key)).ToList();

            Assert.True(missing.Count == 0, string.Join(", ", missing));
        }

        [Fact]
        public void SvgColourMapsRewriteFillAndStrokeToTheResourceColour()
        {
            // The resource maps patterns, each prefixed with regex:, to their replacements.
            var map = (Dictionary<string, string>)Application.Current.Resources["SvgFillToColorPrimary"];
            var svg = "<path fill=\"#000000\" stroke='#123'/>";

            foreach (var replacement in map)
            {
                // Strips the prefix and applies each pattern in the dictionary's order. The sample
                // covers a double-quoted six-digit fill and a single-quoted three-digit stroke,
                // and both must end as the same single-quoted colour.
                svg = Regex.Replace(svg, replacement.Key.Substring("regex:".Length), replacement.Value);
            }

            Assert.Equal("<path fill='#FFA07E4F' stroke='#FFA07E4F'/>", svg);
        }
    }
}
