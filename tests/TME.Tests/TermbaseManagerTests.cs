/*
 * Runs each termbase manager through a whole project. A project reads, parses and loads morphology
 * suggestions from a seeded pattern database, the acronym rules, Hunspell, or the OpenAI and
 * Morpher services, then updates a term, writes it, and reads the file again. The tests call
 * CanStartProcessing, ReadTb, ParseTerms, LoadSuggestions, GetTerms, UpdateTerm and Write in that
 * order. The Hunspell projects run in a second AppDomain, shared through HostDomain.
 * RunInHostDomain passes each project method's name there by domain data and brings any failure
 * back as text. The last tests check which selected languages let processing start and get
 * suggestions.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using JaldeNia.CAT.FlatTermbases;
using JaldeNia.Globalization.WordBreaker;
using JaldeNia.Languages;
using JaldeNia.Morphology;
using JaldeNia.Morphology.Morpher;
using JaldeNia.Office.Excel;
using Xunit;

namespace TME.Tests
{
    public class TermbaseManagerTests
    {
        // AppHelpers.GetHunspellPath looks for Dictionaries beside the entry assembly. The Hunspell
        // runs go through a domain whose entry assembly is a small host program in a folder of its
        // own, so that they use the small test dictionary written there.
        private static readonly Lazy<AppDomain> HostDomain = new Lazy<AppDomain>(CreateHostDomain);

        /// <summary>
        /// The host folder has a GUID in its name, so each test run gets a fresh one. The domain
        /// loads the test and program assemblies from the test folder through ApplicationBase, but
        /// its entry assembly becomes host.exe once ExecuteAssembly has run the empty Main, so
        /// Dictionaries is looked for in the host folder.
        /// </summary>
        private static AppDomain CreateHostDomain()
        {
            string dir = Path.Combine(Path.GetTempPath(), "tme-host-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "Dictionaries"));
            string exe = WriteHostProgram(Path.Combine(dir, "host.exe"));

            // A small Polish dictionary: three case endings for two nouns.
            File.WriteAllText(Path.Combine(dir, "Dictionaries", "pl_PL.aff"), "SET UTF-8\nSFX A Y 3\nSFX A 0 u .\nSFX A 0 em .\nSFX A 0 y .\n");
            // The first line of the .dic is its word count. The /A flag gives both words the
            // suffixes of the .aff, so forms such as domu or kotem are known.
            File.WriteAllText(Path.Combine(dir, "Dictionaries", "pl_PL.dic"), "2\ndom/A\nkot/A\n");

            AppDomain domain = AppDomain.CreateDomain("TermbaseManagerTests", null,
                new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            domain.ExecuteAssembly(exe);
            return domain;
        }

        /// <summary>
        /// Writes a program whose Main does nothing; a domain that runs it has it as its entry
        /// assembly.
        /// </summary>
        internal static string WriteHostProgram(string exe)
        {
            // GenerateExecutable writes an exe with a Main to OutputAssembly. Asserting that
            // Errors is empty makes a compile failure show its errors instead of failing later at
            // ExecuteAssembly.
            CompilerResults built = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters { GenerateExecutable = true, OutputAssembly = exe }, "class P { static void Main() {} }");
            Assert.Empty(built.Errors);
            return exe;
        }

        /// <summary>Runs the named static method of this class in the host domain.</summary>
        private static void RunInHostDomain(string testMethod)
        {
            // The domain is created on the first call and shared by every project test. The error
            // slot is reset before each run so that an earlier failure is not reported again.
            AppDomain domain = HostDomain.Value;
            domain.SetData("test", testMethod);
            domain.SetData("error", null);
            // The callback is a static method, so no object has to cross into the other domain.
            domain.DoCallBack(RunNamedTest);
            // Assertion exceptions do not cross domains, so the failure comes back as text.
            string error = (string)domain.GetData("error");
            if (error != null)
            {
                throw new Xunit.Sdk.XunitException(error);
            }
        }

        private static void RunNamedTest()
        {
            try
            {
                // The project methods are private and static, which is why NonPublic and Static
                // are searched. They take no arguments.
                typeof(TermbaseManagerTests).GetMethod((string)AppDomain.CurrentDomain.GetData("test"),
                    System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, null);
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                // Invoke wraps whatever the test threw, so InnerException is the assertion itself,
                // and its ToString keeps the message and stack trace.
                AppDomain.CurrentDomain.SetData("error", ex.InnerException.ToString());
            }
        }

        private static string TempPath(string extension)
        {
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + extension);
        }

        private static TermText Read(string text)
        {
            // The reader parses pattern text such as "hous|e" into the TermText that UpdateTerm
            // takes; the first parsed term is used.
            var reader = new TermTextReader(new WordBreaker(WordBreakOptions.ApostropheIsIWB | WordBreakOptions.HyphenMinusIsIWB |
                WordBreakOptions.UseFuzzySymbols | WordBreakOptions.SpaceIsThousandSeparator), new GenericTermWordSplitter());
            return reader.Read(text)[0];
        }

        private static Dictionary<string, LanguageOptions> Options()
        {
            // Keys ignore case. A new dictionary is built on each call, so managers do not share
            // option objects.
            return new Dictionary<string, LanguageOptions>(StringComparer.OrdinalIgnoreCase)
            {
                { "en", new LanguageOptions { LanguageCode = "en", MorphologyEngines = MorphologyEngine.Hunspell, AcronymMorphing = false } },
                { "pl", new LanguageOptions { LanguageCode = "pl", MorphologyEngines = MorphologyEngine.Hunspell } },
            };
        }

        /// <summary>
        /// One project: read, parse, load suggestions from a seeded pattern database, the
        /// acronym rules and Hunspell, update one term, write; then the next project on the
        /// written file gets the approved pattern from the database.
        /// </summary>
        private static void RunProject(Func<string, TermbaseManagerBase> createManager, string filePath, TermAppCatTool tool, FlatTbMatchingMode patternMode)
        {
            string db = TempPath(".db");
            var patterns = new SavedMorphologyPatterns { DatabasePath = db };
            // The English pattern is saved with the project's mode, while the Polish one is stored
            // in capitals. The lowercase kot therefore only gets the Polish pattern as a fuzzy
            // database match, cased like the term ("kot|").
            Assert.True(patterns.SaveMorphologyPattern(null, "table", "tabl|e", "en", false, tool, patternMode));
            Assert.True(patterns.SaveMorphologyPattern(null, "KOT", "KOT|", "pl", true, tool, FlatTbMatchingMode.HalfPrefix));

            TermbaseManagerBase manager = createManager(filePath);
            // The database path is set before reading, so LoadSuggestions can query it.
            manager.SetMorphologyPatternDatabaseOptions(db);
            Assert.True(manager.CanStartProcessing());
            Assert.True(manager.ReadTb(CancellationToken.None, null));
            Assert.True(manager.ParseTerms(CancellationToken.None, null));
            Assert.Equal(LoadMorphologySuggestionsResult.Success, manager.LoadSuggestions(CancellationToken.None, null));

            List<TermbaseManagerTermInfo> terms = manager.GetTerms(null).ToList();
            // Terms come entry by entry, each with its English term and then its Polish one, so
            // table, kot and house are at indices 2, 3 and 4.
            Assert.Equal(new[] { "NATO", "dom", "table", "kot", "house", "stół" }, terms.Select(t => t.OldTerm.Text));
            TermbaseManagerTermInfo table = terms[2], kot = terms[3], house = terms[4];
            Assert.Equal("tabl|e", table.GetSuggestion(TermAppSuggestionSource.Database).Pattern.Text);
            Assert.Equal("kot|", kot.GetSuggestion(TermAppSuggestionSource.DatabaseFuzzy).Pattern.Text);
            Assert.NotNull(kot.GetSuggestion(TermAppSuggestionSource.Hunspell));
            // dom and kot get Hunspell suggestions from the dictionary in the host folder. NATO's
            // only suggestion comes from the acronym rules.
            Assert.NotNull(terms[1].GetSuggestion(TermAppSuggestionSource.Hunspell));
            Assert.Equal(TermAppSuggestionSource.Acronym, terms[0].GetAllSuggestions().Single().Source);
            // house starts with no suggestion, so the update below is the only source of its
            // pattern.
            Assert.Equal(0, house.GetSuggestionCount());

            manager.UpdateTerm(house.Id, Read("hous|e"), patternMode);
            manager.SavePatternsToDatabase = true;
            // Only the id passed here is written. With SavePatternsToDatabase set, Write also
            // stores house's pattern, which the lookup below must then find with the same mode.
            Assert.True(manager.Write(filePath, new Dictionary<int, bool> { { house.Id, true } }));

            SavedMorphologyPatterns.SavedMorphologyPattern saved = patterns.FindBestMorphologyPattern(null, "house", "en", false, tool);
            Assert.Equal("hous|e", saved.Pattern);
            Assert.Equal(patternMode, saved.MatchingMode);

            // A second manager reads the written file. It must see every term as before except
            // house, which now holds "hous|e" and the project's mode, and it now gets that pattern
            // as a database suggestion.
            TermbaseManagerBase next = createManager(filePath);
            next.SetMorphologyPatternDatabaseOptions(db);
            Assert.True(next.ReadTb(CancellationToken.None, null));
            Assert.True(next.ParseTerms(CancellationToken.None, null));
            Assert.Equal(LoadMorphologySuggestionsResult.Success, next.LoadSuggestions(CancellationToken.None, null));
            List<TermbaseManagerTermInfo> nextTerms = next.GetTerms(null).ToList();
            Assert.Equal(terms.Select(t => t == house ? "hous|e" : t.OldTerm.Text), nextTerms.Select(t => t.OldTerm.Text));
            Assert.Equal(terms.Select(t => t == house ? patternMode : t.OldMatchingMode), nextTerms.Select(t => t.OldMatchingMode));
            Assert.Equal("hous|e", nextTerms[4].GetSuggestion(TermAppSuggestionSource.Database).Pattern.Text);
        }

        private static void MemoqCsvProject()
        {
            string path = TempPath(".csv");
            File.WriteAllLines(path, new[]
            {
                "Entry_ID;English;Term_Info;Polish;Term_Info",
                "1;NATO;\"CasePermissive;HalfPrefix\";dom;\"CasePermissive;HalfPrefix\"",
                "2;table;\"CasePermissive;HalfPrefix\";kot;\"CasePermissive;HalfPrefix\"",
                "3;house;\"CasePermissive;HalfPrefix\";stół;\"CasePermissive;NoPrefix\"",
            }, Encoding.UTF8);
            // The header names English and Polish map to the codes eng and pol selected here.
            // UseMorpher is false, so no Morpher service is contacted.
            RunProject(p => new MemoqCsvTermbaseManager
            {
                ProcessCustom = true,
                SelectedLanguages = new List<string> { "eng", "pol" },
                SelectedLanguageOptions = Options(),
                FilePath = p,
                UseMorpher = false,
            }, path, TermAppCatTool.MemoQ, FlatTbMatchingMode.Custom);
            // In house's Term_Info the mode is now written as Custom in place of HalfPrefix, and
            // the Polish term's row fields are left as read.
            Assert.Contains("3;hous|e;\"CasePermissive;Custom\";stół;\"CasePermissive;NoPrefix\"", File.ReadAllLines(path));
        }

        private static void SaveSheet(string path, string sheet, params object[][] rows)
        {
            var data = new ExcelData();
            for (int c = 0; c < rows[0].Length; c++)
            {
                data.AddColumn(c + 1, c);
            }
            for (int r = 0; r < rows.Length; r++)
            {
                data.AddRow(r + 1, rows[r]);
            }
            // Unlike the helper in the format tests, this always writes a new workbook.
            Assert.True(data.SaveToFile(path, sheet, false));
        }

        private static void MemoqExcelProject()
        {
            string path = TempPath(".xlsx");
            SaveSheet(path, "Terms",
                new object[] { "English", "Polish" },
                new object[] { "NATO", "dom" },
                new object[] { "table", "kot" },
                new object[] { "house", "stół" });
            // The sheet has no ID column; the 1-based mappings give column 1 to en and column 2 to
            // pl.
            RunProject(p => new MemoqExcelTermbaseManager
            {
                FirstRowHasColumnNames = true,
                ColumnLanguageMappings = new List<ColumnLanguageMapping>
                {
                    new ColumnLanguageMapping { ColumnIndex = 1, LanguageCode = "en" },
                    new ColumnLanguageMapping { ColumnIndex = 2, LanguageCode = "pl" },
                },
                SelectedLanguages = new List<string> { "en", "pl" },
                SelectedLanguageOptions = Options(),
                FilePath = p,
                UseMorpher = false,
            }, path, TermAppCatTool.MemoQ, FlatTbMatchingMode.Custom);
        }

        private static void MemsourceExcelProject()
        {
            string path = TempPath(".xlsx");
            SaveSheet(path, "Glossary",
                new object[] { "cid", "en", "exact", "pl", "exact" },
                new object[] { 1.0, "NATO", false, "dom", false },
                new object[] { 2.0, "table", false, "kot", false },
                new object[] { 3.0, "house", false, "stół", true });
            // For Memsource the project's mode is HalfPrefix, and it must come back from the
            // re-read exact columns.
            RunProject(p => new MemsourceExcelTermbaseManager
            {
                SelectedLanguages = new List<string> { "en", "pl" },
                SelectedLanguageOptions = Options(),
                FilePath = p,
                UseMorpher = false,
            }, path, TermAppCatTool.Memsource, FlatTbMatchingMode.HalfPrefix);
        }

        [Fact]
        public void MemoqCsvProjectReadsSuggestsUpdatesAndWritesWithPatternsSaved()
        {
            // Each fact only forwards to the host domain, because the Hunspell dictionary is found
            // only there.
            RunInHostDomain(nameof(MemoqCsvProject));
        }

        [Fact]
        public void MemoqExcelProjectReadsSuggestsUpdatesAndWritesWithPatternsSaved()
        {
            RunInHostDomain(nameof(MemoqExcelProject));
        }

        [Fact]
        public void MemsourceExcelProjectReadsSuggestsUpdatesAndWritesWithPatternsSaved()
        {
            RunInHostDomain(nameof(MemsourceExcelProject));
        }

        [Fact]
        public void SplitMemoqExcelPieceAfterTheDelimiterGetsOpenAiAndMorpherPatternsAndIsWrittenBackAsRead()
        {
            // The settings live on a shared AppProperties instance, so the key is kept to be set
            // back afterwards. The Morpher address is taken from the OpenAI one by swapping the
            // "openai/v1/" path segment for "morpher/".
            string key = AppProperties.Instance.OpenAiApiKey;
            AppProperties.Instance.OpenAiApiKey = OpenAiStandIn.AcceptedKey;
            AppProperties.Instance.OpenAiServiceAddress = OpenAiStandIn.Address;
            AppProperties.Instance.MorpherServiceAddress = OpenAiStandIn.Address.Replace("openai/v1/", "morpher/");
            try
            {
                string path = TempPath(".xlsx");
                // Each cell holds two terms, and TermSeparator ";" splits them into pieces. Only
                // ru is selected, so only the Russian pieces get suggestions.
                SaveSheet(path, "Terms", new object[] { "English", "Russian" }, new object[] { "house; building", "дом; здание" });
                var manager = new MemoqExcelTermbaseManager
                {
                    FirstRowHasColumnNames = true,
                    TermSeparator = ";",
                    ColumnLanguageMappings = new List<ColumnLanguageMapping>
                    {
                        new ColumnLanguageMapping { ColumnIndex = 1, LanguageCode = "en" },
                        new ColumnLanguageMapping { ColumnIndex = 2, LanguageCode = "ru" },
                    },
                    SelectedLanguages = new List<string> { "ru" },
                    SelectedLanguageOptions = new Dictionary<string, LanguageOptions>(StringComparer.OrdinalIgnoreCase)
                    {
                        { "ru", new LanguageOptions { LanguageCode = "ru", MorphologyEngines = MorphologyEngine.OpenAI | MorphologyEngine.Morpher } },
                    },
                    FilePath = path,
                    UseMorpher = true,
                    MorpherUser = MorpherUser.GetAnonymousUser(),
                };
                manager.SetMorpherOptions(TempPath(".db"), false, false);
                Assert.True(manager.ReadTb(CancellationToken.None, null));
                Assert.True(manager.ParseTerms(CancellationToken.None, null));
                Assert.Equal(LoadMorphologySuggestionsResult.Success, manager.LoadSuggestions(CancellationToken.None, null));

                TermbaseManagerTermInfo building = manager.GetTerms(null).Last();
                // The last term is the piece after the separator. It keeps the space that follows
                // ";", so both patterns start with a space.
                Assert.Equal(" здани|е", building.GetSuggestion(TermAppSuggestionSource.OpenAI).Pattern.Text);
                TermbaseManagerSuggestion morpher = building.GetSuggestion(TermAppSuggestionSource.Morpher);
                Assert.Equal(" здани|е", morpher.Pattern.Text);

                manager.UpdateTerm(building.Id, morpher.Pattern, morpher.MatchingMode);
                // The cell is rebuilt from its pieces with the separator and the space kept, so
                // only the edited piece gains its pattern. The first piece comes back as "дом*".
                Assert.True(manager.Write(path, new Dictionary<int, bool> { { building.Id, true } }));
                var written = new ExcelData();
                Assert.True(written.CreateFromFile(path, "Terms", -1));
                Assert.Equal("дом*; здани|е", written.Rows[1].CellValues[1]);
            }
            finally
            {
                AppProperties.Instance.OpenAiApiKey = key;
            }
        }

        /// <summary>
        /// SelectedLanguages is left unset here, and Options has only en and pl, not the file's eng
        /// or ger.
        /// </summary>
        private static MemoqCsvTermbaseManager CsvManager(params string[] entries)
        {
            string path = TempPath(".csv");
            File.WriteAllLines(path, new[] { "Entry_ID;English;Term_Info;German;Term_Info" }.Concat(entries), Encoding.UTF8);
            return new MemoqCsvTermbaseManager { FilePath = path, UseMorpher = false, SelectedLanguageOptions = Options() };
        }

        [Fact]
        public void CanStartProcessingRefusesAProjectWithNoLanguages()
        {
            MemoqCsvTermbaseManager manager = CsvManager("1;house;\"CasePermissive;HalfPrefix\";Haus;\"CasePermissive;HalfPrefix\"");
            // A null list, an empty list and a one-language list are tried in turn; only the last
            // may start.
            Assert.False(manager.CanStartProcessing());

            manager.SelectedLanguages = new List<string>();
            Assert.False(manager.CanStartProcessing());

            manager.SelectedLanguages = new List<string> { "eng" };
            Assert.True(manager.CanStartProcessing());
        }

        [Fact]
        public void ATermWhoseLanguageHasNoProgramCodeGetsNoSuggestionsAndTheOthersGoOn()
        {
            MemoqCsvTermbaseManager manager = CsvManager(
                "1;house;\"CasePermissive;HalfPrefix\";Haus;\"CasePermissive;HalfPrefix\"",
                "2;NATO;\"CasePermissive;HalfPrefix\";NATO;\"CasePermissive;HalfPrefix\"");
            manager.SelectedLanguages = new List<string> { "eng" };
            // A language added to the selected list after it was handed over has no program
            // language code: its terms are parsed but no engine is set up for them.
            manager.SelectedLanguages.Add("ger");
            Assert.True(manager.ReadTb(CancellationToken.None, null));
            Assert.True(manager.ParseTerms(CancellationToken.None, null));

            Assert.Equal(LoadMorphologySuggestionsResult.Success, manager.LoadSuggestions(CancellationToken.None, null));

            List<TermbaseManagerTermInfo> terms = manager.GetTerms(null).ToList();
            // Terms are ordered by entry and then by language: house and Haus, then NATO and NATO.
            Assert.Equal(new[] { "eng", "ger", "eng", "ger" }, terms.Select(t => t.Language));
            // Neither German term gets a suggestion. The German NATO keeps its own text as
            // NewTerm, while the English NATO's new term is taken from the acronym rule.
            Assert.Equal(0, terms[1].GetSuggestionCount());
            Assert.Equal(0, terms[3].GetSuggestionCount());
            Assert.Equal("NATO", terms[3].NewTerm.Text);
            Assert.Equal(TermAppSuggestionSource.Acronym, terms[2].NewTermSource);
        }
    }
}
