using System;
using CaltaNor;
using Xunit;

namespace CaltaNor.Tests
{
    // The viewer window is WPF and cannot open under Mono; these cover the checks in front of it.
    public class TeldaTorTests
    {
        [Fact]
        public void SetLanguageRefusesAnUndefinedLanguage()
        {
            var viewer = new TeldaTor();
            viewer.SetLanguage(Lang.Slovak);
            Assert.Throws<ArgumentOutOfRangeException>(() => viewer.SetLanguage((Lang)3));
        }

        [Fact]
        public void ShowImageFileRefusesNoFileName()
        {
            Assert.Throws<ArgumentNullException>(() => new TeldaTor().ShowImageFile(null, 0, true));
        }
    }
}
