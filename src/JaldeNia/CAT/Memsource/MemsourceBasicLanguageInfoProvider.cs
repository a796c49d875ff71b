/*
 * Loads Memsource language info from an XML resource embedded in this assembly, and can optionally
 * record a mapped provider.
 */
using System.Reflection;
using JaldeNia.Languages;

namespace JaldeNia.CAT.Memsource
{
  public class MemsourceBasicLanguageInfoProvider : CatBasicLanguageInfoProvider
  {
    private const string _xmlResourceName = "memsource-languages.xml";

    public MemsourceBasicLanguageInfoProvider() : base()
    {
      ReadFromXmlResource(_xmlResourceName, GetType().Assembly);
    }

    /// <summary>
    /// Chains to the parameterless constructor, so the resource is read before the mapped provider
    /// is set.
    /// </summary>
    public MemsourceBasicLanguageInfoProvider(IBasicLanguageInfoProvider mappedProvider) : this()
    {
      MappedLanguageInfoProvider = mappedProvider;
    }
  }
}
