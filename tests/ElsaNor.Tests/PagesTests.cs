using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ElsaNor.Services;
using ElsaNor.ViewModels;
using Unity;
using Xamarin.Forms;
using Xunit;

namespace ElsaNor.Tests
{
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
                    var page = (Page)Activator.CreateInstance(pageType);
                    page.BindingContext = App.DependencyContainer.Resolve(viewModelType);
                }
                catch (Exception ex)
                {
                    failures.Add($"{pageType.Name}: {ex.GetBaseException().Message}");
                }
            }

            Assert.True(mapped > 40, $"only {mapped} pages are mapped");
            Assert.True(failures.Count == 0, string.Join("\n", failures));
        }

        [Fact]
        public void SvgColourMapsRewriteFillAndStrokeToTheResourceColour()
        {
            var map = (Dictionary<string, string>)Application.Current.Resources["SvgFillToColorPrimary"];
            var svg = "<path fill=\"#000000\" stroke='#123'/>";

            foreach (var replacement in map)
            {
                svg = Regex.Replace(svg, replacement.Key.Substring("regex:".Length), replacement.Value);
            }

            Assert.Equal("<path fill='#FFA07E4F' stroke='#FFA07E4F'/>", svg);
        }
    }
}
