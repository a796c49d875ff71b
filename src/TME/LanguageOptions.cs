/*
 * Holds the morphology settings of one language and converts them to and from configuration text.
 * Assigning LanguageCode resets every option to that language's defaults through the static
 * GetDefault helpers. It must therefore be assigned before options are set directly or through
 * SetProperty, or those values are overwritten. GetConfigFileString writes one Name=value line per
 * option, and SetProperty reads one such pair back. The engine flags travel as '+'-joined names
 * through MorphologyEngineToString and MorphologyEngineFromString.
 */
using System;
using System.Linq;
using JaldeNia.Morphology;
using JaldeNia.Strings;

namespace TME
{
  /// <summary>Morphology-related options for a single language.</summary>
  public class LanguageOptions
  {
    /// <summary>
    /// Combination of MorphologyEngine flags. SetDefaults writes it directly, while the
    /// MorphologyEngines setter filters it.
    /// </summary>
    private MorphologyEngine _engines;
    private bool _noExactHunspell = true;
    private bool _acronymMorphing;
    private bool _noApplySuggestions;
    private string _langCode = string.Empty;

    /// <summary>
    /// Language codes for which the MorphologyEngines setter keeps the Morpher flag; matched
    /// case-insensitively.
    /// </summary>
    private static readonly string[] _morpherLangs = new string[] { "ru", "uk", "kk" };

    /// <summary>Displayed in Configuration file wherever it is supposed to be None.</summary>
    private const string EngineNone = "None";
    // NOTE: The MorphologyEngineFromString and MorphologyEngineToString methods rely on the term
    // morphology engine identifiers defined here. Both methods assume that these identafiers are
    // culture-invariant!
    /// <summary>Displayed in Configuration file wherever the Morpher engine is needed.</summary>
    public const string EngineMorpher = "Morpher";
    /// <summary>Displayed in Configuration file wherever the Hunspell engine is needed.</summary>
    public const string EngineHunspell = "Hunspell";
    /// <summary>Displayed in Configuration file wherever the OpenAI engine is needed.</summary>
    public const string EngineOpenAi = "OpenAI";


    
    /// <summary>Specifies whether acronym morphing is enabled.
    /// </summary>
    public bool AcronymMorphing
    {
      get
      {
        return _acronymMorphing;
      }

      set
      {
        _acronymMorphing = value;
      }
    }

    /// <summary>Gets or sets selected morphology engines as a combination of values from the
    /// <see cref="MorphologyEngine"/> enumeration.</summary>
    public MorphologyEngine MorphologyEngines
    {
      get
      {
        return _engines;
      }
      set
      {
        // Morpher is dropped when the current language is not in _morpherLangs. For example, with
        // LanguageCode "de", assigning Hunspell|Morpher stores only Hunspell. While _langCode is
        // null, the flag is kept.
        if ((value & MorphologyEngine.Morpher) == MorphologyEngine.Morpher)
        {
          if (_langCode != null && !_morpherLangs.Contains(_langCode, StringComparer.OrdinalIgnoreCase))
          {
            value &= ~MorphologyEngine.Morpher;
          }
        }

        _engines = value;
      }
    }

    /// <summary>Gets or sets the language code.</summary>
    public string LanguageCode
    {
      get
      {
        return _langCode ?? string.Empty;
      }
      set
      {
        _langCode = value;
        // Overwrites the engines and every flag with language defaults, so earlier per-option
        // changes are lost.
        SetDefaults();
      }
    }

    /// <summary>Specifies whether Hunspell should not find exact matches for a language.
    /// </summary>
    public bool NoExactHunspell
    {
      get
      {
        return _noExactHunspell;
      }
      set
      {
        _noExactHunspell = value;
      }
    }

    public bool NoApplySuggestions
    {
      get
      {
        return _noApplySuggestions;
      }
      set
      {
        _noApplySuggestions = value;
      }
    }

    /// <summary>Returns <b>true</b> if the specified lanauge is supported by the Morpher engine.
    /// </summary>
    public static bool IsMorpherLanguage(string langCode)
    {
      return langCode != null && _morpherLangs.Contains(langCode, StringComparer.OrdinalIgnoreCase);
    }

    public static bool IsMorpherLanguageDefault(string langCode)
    {
      // Only Russian is selected by default:
      return string.Equals(langCode, "ru", StringComparison.OrdinalIgnoreCase);
    }

    public static MorphologyEngine GetDefaultMorphologyEngines(string langCode)
    {
      if (!AppHelpers.IsMorphologyEnabledLanguageCode(langCode))
      {
        return MorphologyEngine.OpenAI;
      }

      // The switch is case-sensitive, so "RU" falls to the default branch and gets no Morpher.
      // "kk" also takes the default branch.
      switch (langCode)
      {
        case "ru":
          return MorphologyEngine.Hunspell | MorphologyEngine.Morpher | MorphologyEngine.OpenAI;
        case "uk":
          return MorphologyEngine.Hunspell | MorphologyEngine.OpenAI;
        default:
          return MorphologyEngine.Hunspell | MorphologyEngine.OpenAI;
      }
    }

    public static bool GetDefaultAcronymMorphing(string langCode)
    {
      // Ordinal, case-sensitive comparison: only exactly "en" enables acronym morphing.
      if (langCode == "en")
      {
        return true;
      }
      return false;
    }

    public static bool GetDefaultNoApplySuggestions(string langCode)
    {
      if (langCode == "nl" || langCode == "cy")
      {
        return true;
      }
      return false;
    }

    public static bool GetDefaultNoExactHunspell(string langCode)
    {
      if (!AppHelpers.IsMorphologyEnabledLanguageCode(langCode))
      {
        return false;
      }

      // The Morpher languages ru, uk and kk get false; other morphology-enabled languages get
      // true.
      if (langCode == "ru" || langCode == "uk"
        || langCode == "kk")
      {
        return false;
      }
      return true;
    }

    public void SetProperty(string propName, string propValue)
    {
      // propName must not be null. Names are matched case-insensitively after trimming, and
      // unknown names are ignored.
      string propNameLwr = propName.Trim().ToLowerInvariant();
      switch (propNameLwr)
      {
        case "engine":
          // The setter filters Morpher against the current language, so LanguageCode must already
          // be set for this to keep or drop Morpher correctly.
          MorphologyEngines = MorphologyEngineFromString(propValue);
          break;
        case "acronymmorphing":
          AcronymMorphing = StringHelpers.StringToBool(propValue);
          break;
        case "noapplysuggestions":
          NoApplySuggestions = StringHelpers.StringToBool(propValue);
          break;
        case "noexacthunspell":
          NoExactHunspell = StringHelpers.StringToBool(propValue);
          break;
      }
    }

    public string GetConfigFileString()
    {
      string result = string.Empty;
      result += "Engine=" + MorphologyEngineToString(_engines, "+", false);
      result += Environment.NewLine;
      result += "AcronymMorphing=" + StringHelpers.BoolToString_English(_acronymMorphing);
      result += Environment.NewLine;
      result += "NoApplySuggestions=" + StringHelpers.BoolToString_English(_noApplySuggestions);
      // The NoExactHunspell line is written only for morphology-enabled languages. For others the
      // value keeps whatever SetDefaults gave it, which is false.
      if (AppHelpers.IsMorphologyEnabledLanguageCode(_langCode))
      {
        result += Environment.NewLine;
        result += "NoExactHunspell=" + StringHelpers.BoolToString_English(_noExactHunspell);
      }

      return result;
    }

    /// <summary>
    /// Flags are always emitted in the order OpenAI, Morpher, Hunspell. For example,
    /// Hunspell|OpenAI with "+" gives "OpenAI+Hunspell". With no flags the result is "None", or the
    /// localized resource text when isLocalized is true.
    /// </summary>
    public static string MorphologyEngineToString(MorphologyEngine engine, string valueSeparator = "+", bool isLocalized = false)
    {
      string result = string.Empty;
      if ((engine & MorphologyEngine.OpenAI) == MorphologyEngine.OpenAI)
      {
        result += (result != string.Empty ? valueSeparator : "") + EngineOpenAi;
      }
      if ((engine & MorphologyEngine.Morpher) == MorphologyEngine.Morpher)
      {
        result += (result != string.Empty ? valueSeparator : "") + EngineMorpher;
      }
      if ((engine & MorphologyEngine.Hunspell) == MorphologyEngine.Hunspell)
      {
        result += (result != string.Empty ? valueSeparator : "") + EngineHunspell;
      }

      if (result == string.Empty)
      {
        if (!isLocalized)
        {
          return EngineNone;
        }
        else
        {
          return Properties.Resources.LanguageOptionsSelector_Engine_None;
        }
      }
      return result;
    }

    public static MorphologyEngine MorphologyEngineFromString(string text)
    {
      MorphologyEngine result = MorphologyEngine.None;
      // text must not be null. Tokens are trimmed and compared case-insensitively, so "hunspell +
      // OpenAI" yields Hunspell|OpenAI. Unknown tokens, including "None", add nothing, and
      // duplicates are harmless because flags are OR-ed.
      string[] splitEngines = text.Split('+');
      foreach (string engine in splitEngines)
      {
        string cleanEngine = engine.Trim();
        if (string.Equals(cleanEngine, EngineOpenAi, StringComparison.OrdinalIgnoreCase))
        {
          result |= MorphologyEngine.OpenAI;
        }
        else if (string.Equals(cleanEngine, EngineMorpher, StringComparison.OrdinalIgnoreCase))
        {
          result |= MorphologyEngine.Morpher;
        }
        else if (string.Equals(cleanEngine, EngineHunspell, StringComparison.OrdinalIgnoreCase))
        {
          result |= MorphologyEngine.Hunspell;
        }
      }
      return result;
    }

    private void SetDefaults()
    {
      // A null or empty code leaves all current values untouched.
      if (!string.IsNullOrEmpty(_langCode))
      {
        _engines = GetDefaultMorphologyEngines(_langCode);
        _acronymMorphing = GetDefaultAcronymMorphing(_langCode);
        _noApplySuggestions = GetDefaultNoApplySuggestions(_langCode);

        if (AppHelpers.IsMorphologyEnabledLanguageCode(_langCode))
        {
          _noExactHunspell = GetDefaultNoExactHunspell(_langCode);
        }
        else
        {
          _noExactHunspell = false;
        }
      }
    }
  }
}
