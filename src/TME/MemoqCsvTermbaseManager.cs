/*
 * Loads a memoQ CSV flat termbase, turns the term alternatives of the selected languages into term
 * records, and writes the accepted changes back to a CSV file. ReadTb must run first because it
 * creates _termbase. ParseTerms then builds the term list and Write then applies it, and both
 * depend on that termbase object. The three Process flags decide which matching modes are offered
 * and processed. Selected language codes are mapped to application codes through a lookup table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using JaldeNia.CAT;
using JaldeNia.CAT.FlatTermbases;
using JaldeNia.CAT.MemoQ;
using JaldeNia.Globalization.WordBreaker;
using JaldeNia.Languages;
using JaldeNia.Morphology;
using JaldeNia.Strings;
using JaldeNia.Threading.Progress;

namespace TME
{
  public class MemoqCsvTermbaseManager : TermbaseManagerBase
  {
    #region fields

    private bool _processCustom;
    private bool _processFuzzy;
    private bool _processExact;

    private MemoqCsvFlatTb _termbase;
    /// <summary>
    /// Created anew on each ParseTerms call, using a word breaker that treats apostrophes and
    /// hyphens as intra-word characters.
    /// </summary>
    private TermTextReader _termTextReader;
    /// <summary>
    /// Case-insensitive map from a selected language code to its application language code. It
    /// stays null until InitSelectedLanguagesToTermAppLanguagesLookupTable runs with languages set.
    /// </summary>
    private Dictionary<string, string> _termAppLanguageCodeLookupTable;

    #endregion fields

    #region ctor

    public MemoqCsvTermbaseManager()
    {
      CatTool = TermAppCatTool.MemoQ;
    }

    #endregion ctor

    #region properties

    /// <summary>Specifies whether to process <see cref="FlatTbMatchingMode.Custom"/> terms.</summary>
    public bool ProcessCustom
    {
      get
      {
        return _processCustom;
      }
      set
      {
        _processCustom = value;
      }
    }

    /// <summary>Specifies whether to process <see cref="FlatTbMatchingMode.Prefix"/> terms.</summary>
    public bool ProcessFuzzy
    {
      get
      {
        return _processFuzzy;
      }
      set
      {
        _processFuzzy = value;
      }
    }

    /// <summary>Specifies whether to process <see cref="FlatTbMatchingMode.NoPrefix"/> terms.</summary>
    public bool ProcessExact
    {
      get
      {
        return _processExact;
      }
      set
      {
        _processExact = value;
      }
    }

    #endregion properties

    #region Overridden methods

    public override bool ReadTb(CancellationToken ct, IProgress<SimpleProgressInfo> progress)
    {
      _termbase = new MemoqCsvFlatTb();
      // Replaces any previously loaded termbase, so terms parsed earlier refer to the old object.
      return _termbase.Read(FilePath);
    }

    public override bool ParseTerms(CancellationToken ct, IProgress<SimpleProgressInfo> progress)
    {
      if (_termInfos != null)
      {
        _termInfos.Clear();
      }
      else
      {
        _termInfos = new List<TermbaseManagerTermInfo>();
      }
      if (_uniqueTermLanguages != null)
      {
        _uniqueTermLanguages.Clear();
      }
      if (_uniqueInitialMatchingModes != null)
      {
        _uniqueInitialMatchingModes.Clear();
      }

      ct.ThrowIfCancellationRequested();

      // An empty result means none of the selected languages exist in the termbase, which is
      // reported as an error rather than producing an empty list.
      IList<Tuple<string, Int32>> langLevels = GetLanguageLevelIndexArray();
      if (langLevels.Count == 0)
      {
        throw new TermbaseManagerException(Properties.Resources.Error_TermbaseProcessing_NoSupportedLanguages);
      }

      WordBreaker wb = new WordBreaker(WordBreakOptions.ApostropheIsIWB | WordBreakOptions.HyphenMinusIsIWB |
        WordBreakOptions.UseFuzzySymbols | WordBreakOptions.SpaceIsThousandSeparator);
      GenericTermWordSplitter wsp = new GenericTermWordSplitter();
      _termTextReader = new TermTextReader(wb, wsp);

      Int32 counter = 0;
      Int32 total = _termbase.Entries.Count;
      Int32 reportIterNumber = 10;

      foreach (FlatTbEntry eu in _termbase.Entries)
      {
        ct.ThrowIfCancellationRequested();
        counter++;

        for (int i = 0; i < langLevels.Count; i++)
        {
          FlatTbEntryLanguageLevel lev = eu.GetLanguageLevel(langLevels[i].Item2);
          if (lev != null)
          {
            foreach (var tei in lev.TermAlternatives)
            {
              if (!string.IsNullOrEmpty(tei.Text))
              {
                // Only the first text returned by the reader is kept. Texts that yield nothing are
                // skipped.
                var termTexts = _termTextReader.Read(tei.Text);
                if (termTexts.Count > 0)
                {
                  TermbaseManagerTermInfo term = new TermbaseManagerTermInfo();
                  term.TbTerm = tei;
                  term.NewTerm = term.OldTerm = termTexts[0];
                  // Old and new values start equal, and the term's original matching mode is taken
                  // from the termbase entry.
                  term.NewMatchingMode = term.OldMatchingMode = tei.MatchingMode;
                  term.NewTermSource = TermAppSuggestionSource.None;
                  term.Index = 0;
                  term.Language = langLevels[i].Item1;
                  AddTerm(term);
                }
              }
            }
          }
        }

        // Reports after entries 1, 11, 21 and so on, which limits progress traffic. The final
        // report after the loop always signals completion, even for an empty termbase (0 of 0).
        if (counter % reportIterNumber == 1 && progress != null)
        {
          progress.Report(new SimpleProgressInfo(counter, total));
        }
      }

      if (progress != null)
      {
        progress.Report(new SimpleProgressInfo(total, total));
      }
      return true;
    }

    public override bool CanStartProcessing()
    {
      return base.CanStartProcessing();
    }

    public override bool Write(string filePath, Dictionary<int, bool> updateSettings)
    {
      if (updateSettings == null)
      {
        throw new ArgumentNullException("updateSettings");
      }
      if (_termbase == null)
      {
        throw new InvalidOperationException("Attempting to save to the termbase without first reading from it.");
      }
      if (_termInfos == null)
      {
        return false;
      }

      bool isUpdateInitiated = false;
      bool isTermUpd;
      foreach (TermbaseManagerTermInfo term in _termInfos)
      {
        if (term.IsUpdated)
        {
          // Only terms that are both updated and mapped to true by their Id in updateSettings are
          // copied back. A missing Id counts as not accepted.
          if (updateSettings.TryGetValue(term.Id, out isTermUpd))
          {
            if (isTermUpd)
            {
              term.TbTerm.Text = term.NewTerm.Text;
              term.TbTerm.MatchingMode = term.NewMatchingMode;
              isUpdateInitiated = true;
            }
          }
        }
      }
      if (isUpdateInitiated)
      {
        // Keeps the separator that was read and forces the original columns, so the written file
        // has the same layout as the source.
        _termbase.WriteSeparator = _termbase.ReadSeparator;
        _termbase.ForceWriteOriginalColumns = true;
        bool result = _termbase.Write(filePath);
        if (result)
        {
          try
          {
            // A failure while storing patterns is only logged. The return value still reflects
            // whether the file was written.
            WritePatternsToDatabase(updateSettings);
          }
          catch (Exception ex)
          {
            JaldeNia.Logging.LogWriter.Instance.WriteToLog(ex.ToString(), JaldeNia.Logging.LogLevel.Error);
          }
        }
        return result;
      }
      else
      {
        // When no term was accepted, this throws instead of returning false, so callers must
        // handle the exception.
        throw new TermbaseManagerException("The termbase file does not need to be updated.");
      }
    }

    public override IEnumerable<FlatTbMatchingMode> GetTermInitialMatchingModes()
    {
      // Filters the base list. For example, {None, Prefix, Custom} with only ProcessCustom set
      // becomes {None, Custom}.
      IEnumerable<FlatTbMatchingMode> initModes = base.GetTermInitialMatchingModes();
      List<FlatTbMatchingMode> newModes = new List<FlatTbMatchingMode>();
      if (initModes == null)
      {
        return newModes;
      }
      foreach (var mode in initModes)
      {
        // None is always kept, and the other modes are kept only when their matching Process
        // flag is set. IsProcessableMatchingMode must follow the same rules.
        if (mode == FlatTbMatchingMode.None)
        {
          newModes.Add(mode);
        }
        else if (mode == FlatTbMatchingMode.Custom && ProcessCustom)
        {
          newModes.Add(mode);
        }
        else if (mode == FlatTbMatchingMode.NoPrefix && ProcessExact)
        {
          newModes.Add(mode);
        }
        else if (mode == FlatTbMatchingMode.Prefix && ProcessFuzzy)
        {
          newModes.Add(mode);
        }
      }
      return newModes;
    }

    protected override string GetTermAppLanguageCode(string langCode)
    {
      if (_termAppLanguageCodeLookupTable == null)
      {
        // An empty string means the table is not built yet or the language has no application
        // code.
        return string.Empty;
      }
      string result;
      if (_termAppLanguageCodeLookupTable.TryGetValue(langCode, out result))
      {
        return result;
      }
      return string.Empty;
    }

    protected override void InitSelectedLanguagesToTermAppLanguagesLookupTable()
    {
      if (_languages == null)
      {
        return;
      }
      MemoqBasicLanguageInfoProvider mqStdLangInfoProv = new MemoqBasicLanguageInfoProvider(new TermAppLanguageInfoProvider());
      _termAppLanguageCodeLookupTable = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
      foreach (string langCode in _languages)
      {
        // Languages for which the provider returns no info are left out, so GetTermAppLanguageCode
        // returns an empty string for them.
        IBasicLanguageInfo stdInfo = mqStdLangInfoProv.GetInfo(langCode);
        if (stdInfo != null)
        {
          _termAppLanguageCodeLookupTable[langCode] = stdInfo.Code;
        }
      }
    }

    protected override bool IsProcessableMatchingMode(FlatTbMatchingMode matchingMode)
    {
      if (matchingMode == FlatTbMatchingMode.None)
      {
        return true;
      }
      else if (matchingMode == FlatTbMatchingMode.Custom)
      {
        return ProcessCustom;
      }
      else if (matchingMode == FlatTbMatchingMode.NoPrefix)
      {
        return ProcessExact;
      }
      else if (matchingMode == FlatTbMatchingMode.Prefix)
      {
        return ProcessFuzzy;
      }
      // Modes other than the four named here are treated as processable.
      return true;
    }

    protected override FlatTbMatchingMode CorrectMatchingMode(FlatTbMatchingMode matchingMode)
    {
      // Matching modes pass through unchanged for this termbase type.
      return matchingMode;
    }

    #endregion Overridden methods

    #region Private methods

    /// <summary>Returns a new array of chosen languages (the languages which the user selected for processing) in
    /// the order they are listed in the termbase.</summary>
    private IList<Tuple<string, Int32>> GetLanguageLevelIndexArray()
    {
      if (_termbase == null)
      {
        throw new InvalidOperationException("Termbase is NULL");
      }
      Dictionary<string, Int32> tbLanguageLevels = _termbase.LanguageLevelIndex;
      List<string> selectedLanguages = SelectedLanguages;

      // Keep only the selected languages that the termbase contains:
      if (selectedLanguages.Count > 0)
      {
        // The result follows the order of SelectedLanguages. For example, selected {en, de, fr}
        // with termbase levels en→0 and fr→2 gives [(en,0), (fr,2)], and de is dropped.
        List<Tuple<string, Int32>> result = new List<Tuple<string, Int32>>(selectedLanguages.Count);
        Int32 index;
        foreach (string selectedLang in selectedLanguages)
        {
          if (tbLanguageLevels.TryGetValue(selectedLang, out index))
          {
            result.Add(new Tuple<string, Int32>(selectedLang, index));
          }
        }
        return result;
      }
      else
      {
        return new List<Tuple<string, Int32>>();
      }
    }


    #endregion private methods
  }
}
