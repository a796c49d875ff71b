/*
 * Detailed language record covering identity and localized name, generic flag, four ISO codes,
 * number separators, four quote styles, Microsoft language and version numbers, and named custom
 * properties.
 */
namespace JaldeNia.Languages;

public interface IExtendedLanguageInfo
{
    string Code { get; set; }
    string Name { get; set; }
    string LocalizedName { get; set; }
    bool IsGeneric { get; set; }

    string IsoCode1 { get; set; }
    string IsoCode21 { get; set; }
    string IsoCode22 { get; set; }
    string IsoCode3 { get; set; }

    string ThousandSeparator { get; set; }
    string AlternativeThousandSeparator { get; set; }
    string DecimalSeparator { get; set; }

    ttQuoteStyle QuoteStyleOuter1 { get; set; }
    ttQuoteStyle QuoteStyleInner1 { get; set; }
    ttQuoteStyle QuoteStyleOuter2 { get; set; }
    ttQuoteStyle QuoteStyleInner2 { get; set; }

    int MicrosoftLangId { get; set; }
    int MsoMinVersion { get; set; }
    int MsoMaxVersion { get; set; }

    /// <summary>
    /// Returns an untyped value for a named extra property. The result is nullable, so callers must
    /// handle null.
    /// </summary>
    object? GetCustomProperty(string name);
}
