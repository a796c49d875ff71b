/*
 * Reads language data from a resource embedded in the assembly at construction; the overload runs
 * that read first, then attaches a mapped provider.
 */
using System.Reflection;
using JaldeNia.Languages;

namespace JaldeNia.CAT.MemoQ
{
    public class MemoqBasicLanguageInfoProvider : CatBasicLanguageInfoProvider
    {
        private const string _xmlResourceName = "memoq-languages.xml";

        public MemoqBasicLanguageInfoProvider()
        {
            // GetType() returns the runtime type, so a subclass defined elsewhere reads the
            // resource from its own assembly.
            ReadFromXmlResource(_xmlResourceName, GetType().Assembly);
        }

        public MemoqBasicLanguageInfoProvider(IBasicLanguageInfoProvider mappedProvider) : this()
        {
            MappedLanguageInfoProvider = mappedProvider;
        }
    }
}
