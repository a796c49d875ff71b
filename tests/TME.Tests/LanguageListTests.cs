/*
 * Checks that the program's own language list covers every language of the two CAT-tool language
 * providers, and that it recognises spreadsheet column headers as languages.
 */
using System.Linq;
using JaldeNia.CAT.MemoQ;
using JaldeNia.CAT.Memsource;
using JaldeNia.Languages;
using Xunit;

namespace TME.Tests
{
    public class LanguageListTests
    {
        [Fact]
        public void EveryCatLanguageMapsToAProgramLanguage()
        {
            // Wrapping a provider in the program's list must not drop entries, so equal counts
            // mean each CAT language found a program language.
            Assert.Equal(new MemoqBasicLanguageInfoProvider().GetAll().Count(),
                         new MemoqBasicLanguageInfoProvider(new TermAppLanguageInfoProvider()).GetAll().Count());
            Assert.Equal(new MemsourceBasicLanguageInfoProvider().GetAll().Count(),
                         new MemsourceBasicLanguageInfoProvider(new TermAppLanguageInfoProvider()).GetAll().Count());
            Assert.Equal("pt-br", new MemsourceBasicLanguageInfoProvider().GetMappingCode("pt_BR"));
            Assert.Equal("en", new MemoqBasicLanguageInfoProvider(new TermAppLanguageInfoProvider()).GetInfo("eng-GB").Code);
        }

        [Theory]
        [InlineData("German", true, "de")]
        [InlineData("de", false, "de")]
        [InlineData("PT-BR", false, "pt-br")]
        [InlineData("Portuguese_Brazil", true, "pt-br")]
        [InlineData("English (United States)", true, "en")]
        [InlineData("Klingon", true, null)]
        public void ExcelColumnHeadersAreRecognisedAsProgramLanguages(string header, bool fuzzy, string code)
        {
            IBasicLanguageInfoProvider provider = new TermAppLanguageInfoProvider();
            // A fuzzy search accepts names such as "Portuguese_Brazil", and an exact search
            // accepts codes in any case. When nothing matches, ?. turns the result into null.
            Assert.Equal(code, provider.FindSingle(header, fuzzy, ttBasicLanguageSearchFields.All)?.Code);
        }
    }
}
