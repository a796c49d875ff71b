/*
 * Checks how TermAppResourceHelpers.GetLocalizedLanguageName turns a language code into a display
 * name from embedded resources. Hyphenated, three-letter and underscore forms resolve according to
 * the code family and tool, a code that does not match an entry whole returns the fallback, and a
 * null fallback comes back as an empty string.
 */
using Xunit;

namespace TME.Tests
{
    public class TermAppResourceHelpersTests
    {
        [Fact]
        public void LanguageNamesComeFromTheEmbeddedResourcesPerCodeFamily()
        {
            Assert.Equal("Portuguese (Brazil)", TermAppResourceHelpers.GetLocalizedLanguageName("pt-br", true, TermAppCatTool.None, null));
            Assert.Equal("English (United Kingdom)", TermAppResourceHelpers.GetLocalizedLanguageName("eng-gb", false, TermAppCatTool.MemoQ, null));
            Assert.Equal("English (United Kingdom)", TermAppResourceHelpers.GetLocalizedLanguageName("en_gb", false, TermAppCatTool.Memsource, null));
        }

        /// <summary>
        /// "pt" gives the fallback even though "pt-br" resolves, so a prefix is not enough; the
        /// code must match an entry whole, in any case.
        /// </summary>
        [Theory]
        [InlineData("PT-BR", true, TermAppCatTool.None, "fallback", "Portuguese (Brazil)")]
        [InlineData("pt", true, TermAppCatTool.None, "fallback", "fallback")]
        [InlineData("de", false, TermAppCatTool.MemoQ, "fallback", "fallback")]
        [InlineData("ger", false, TermAppCatTool.None, "fallback", "fallback")]
        [InlineData("xx", false, TermAppCatTool.Memsource, null, "")]
        public void CodesMatchWholeAndCaseInsensitivelyElseTheFallback(string code, bool appCode, TermAppCatTool tool, string fallback, string expected)
        {
            Assert.Equal(expected, TermAppResourceHelpers.GetLocalizedLanguageName(code, appCode, tool, fallback));
        }
    }
}
