/*
 * A Windows Forms tool that runs three jobs on Hunspell data. Start builds weighted progress
 * steps, then runs each configured termbase on a background task through a termbase manager that
 * reads, parses and loads morphology suggestions, writing one tab-separated log per termbase; a
 * continuation on the UI thread reports the outcome. Join DIC merges several .dic files into one,
 * and Merge prefixes expands the prefix flags of one .dic into separate words using its matching
 * .aff file. Both dictionary jobs parse entries into DicWordInfo, combine the flags of repeated
 * words with GetMergedAffixList, and write a count line followed by entries sorted by ordinal
 * order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using JaldeNia.Logging;
using JaldeNia.Morphology;
using JaldeNia.Morphology.Hunspell;
using JaldeNia.Progress;
using JaldeNia.Threading.Progress;

namespace TME
{
	public partial class Testing_Hunspell : Form
	{
		#region * Private inner classes *

		/// <summary>
		/// Describes one termbase to test: the language passed to the manager, the CSV file name
		/// resolved under the termbase folder, and the log file name resolved under the log folder.
		/// </summary>
		private class TestTermbaseInfo
		{
			#region * Construction *

			public TestTermbaseInfo(string langCode, string termbaseFilename, string logFilename)
			{
				MemoqLanguageCode = langCode;
				MemoqCsvTermbaseFileName = termbaseFilename;
				LogFileName = logFilename;
			}

			#endregion

			#region * Public properties *

			public string MemoqLanguageCode { get; private set; }
			public string MemoqCsvTermbaseFileName { get; private set; }
			public string LogFileName { get; private set; }

			#endregion
		}

		/// <summary>
		/// One .dic entry, split at the first '/' into the word and its flag string.
		/// </summary>
		private class DicWordInfo
		{
			#region * Public properties *

			public string Word { get; set; }
			public string AffixList { get; set; }

			#endregion

			#region * Public functions *

			/// <summary>
			/// Rebuilds the .dic line from the split parts, so "walk" with flags "AB" gives
			/// "walk/AB", and a null or empty flag string gives the bare word.
			/// </summary>
			public string GetLineText()
			{
				if (string.IsNullOrEmpty(AffixList))
					return Word;

				return Word + "/" + AffixList;
			}

			#endregion
		}

		#endregion

		#region * Private constants *

		/// <summary>
		/// Root folders: termbase file names are combined with the first and log file names with
		/// the second.
		/// </summary>
		private const string PATH_MQ_TBS = @"E:\Projects\Hunspell Terminology Modifier\Hunspell Dictionaries\Microsoft terminology dbs\MQ CSV";
		private const string PATH_LOGS = @"E:\Projects\Hunspell Terminology Modifier\Hunspell Dictionaries\Microsoft terminology dbs\Testing logs (SCOWL)";

		#endregion

		#region * Private fields *

		private MultiStepProgress _progress;
		private List<Tuple<string, Exception>> _exceptions;
		private List<TestTermbaseInfo> _testedTermbases;

		#endregion

		#region * Construction *

		public Testing_Hunspell()
		{
			InitializeComponent();
			ConfigureTestedTermbases();

			btnStart.Click += OnStartButtonClick;
			btnJoinDic.Click += OnJoinDicButtonClick;
			btnMergePrefixes.Click += OnMergePrefixesButtonClick;
		}

		#endregion

		#region * Private functions *

		/// <summary>
		/// The list starts empty; its entries drive both the progress steps built on Start and the
		/// processing loop.
		/// </summary>
		private void ConfigureTestedTermbases()
		{
			_testedTermbases = new List<Testing_Hunspell.TestTermbaseInfo>();
		}

		/// <summary>
		/// Runs on the background task; after each termbase it reports a count against the total,
		/// so the third of four termbases reports 3 of 4.
		/// </summary>
		private bool ProcessTermbases(IProgress<SimpleProgressInfo> progress)
		{
			var cancellationTokenSource = new CancellationTokenSource();
			int counter = 0;

			_exceptions = new List<Tuple<string, Exception>>();
			foreach (TestTermbaseInfo tbInfo in _testedTermbases)
			{
				counter++;

				ProcessTestTermbase(tbInfo, cancellationTokenSource);

				if (progress != null)
					progress.Report(new SimpleProgressInfo(counter, _testedTermbases.Count));
			}

			return true;
		}

		/// <summary>
		/// The manager steps run in order: ReadTb, then ParseTerms on what was read, then
		/// LoadSuggestions on the parsed terms; only after that do the terms carry suggestions to
		/// log.
		/// </summary>
		private void ProcessTestTermbase(TestTermbaseInfo termbaseInfo, CancellationTokenSource cancellationTokenSource)
		{
			MemoqCsvTermbaseManager manager = new MemoqCsvTermbaseManager();

			manager.ProcessCustom = false;
			manager.ProcessExact = false;
			manager.ProcessFuzzy = false;
			manager.SelectedLanguageOptions = new Dictionary<string, LanguageOptions>();
			manager.SelectedLanguages = new List<string>(new[] { termbaseInfo.MemoqLanguageCode });
			manager.SavePatternsToDatabase = false;
			manager.UseMorpher = true;
			manager.FilePath = Path.Combine(PATH_MQ_TBS, termbaseInfo.MemoqCsvTermbaseFileName);

			var readTbProgress = new Progress<SimpleProgressInfo>(ReportTermbaseReadingProgress);
			manager.ReadTb(cancellationTokenSource.Token, readTbProgress);

			var parseTermsProgress = new Progress<SimpleProgressInfo>(ReportTermParsingProgress);
			manager.ParseTerms(cancellationTokenSource.Token, parseTermsProgress);

			var loadSugProgress = new Progress<LoadMorphologyProgressInfo>(ReportLoadSuggestionsProgress);
			manager.LoadSuggestions(cancellationTokenSource.Token, loadSugProgress, false);

			// FileMode.Create overwrites a log left by an earlier run.
			using (FileStream fs = File.Open(Path.Combine(PATH_LOGS, termbaseInfo.LogFileName), FileMode.Create, FileAccess.Write))
			using (StreamWriter sw = new StreamWriter(fs))
			{
				foreach (TermbaseManagerTermInfo tbTerm in manager.GetTerms(null, ""))
				{
					// Only terms with a Hunspell suggestion produce a line: the old term text, the
					// suggested pattern and its matching mode, separated by tabs.
					TermbaseManagerSuggestion suggestion = tbTerm.GetSuggestion(TermAppSuggestionSource.Hunspell);
					if (suggestion != null)
					{
						sw.WriteLine("{0}\t{1}\t{2}", tbTerm.OldTerm.Text, suggestion.Pattern.Text, suggestion.MatchingMode);
					}
				}
			}
		}

		private void OnMergePrefixesButtonClick(object sender, EventArgs e)
		{
			char[] delims = new[] { ' ', '\t' };

			// Flags are matched and removed below with substring search and Replace on the flag
			// string, so one character per flag is assumed.
			MessageBox.Show("This command only works with 1-letter affixes. Do not run this on dictionaries that have numeric affixes!",
							Properties.Resources.AppTitle,
							MessageBoxButtons.OK,
							MessageBoxIcon.Warning);

			openFileDialog1.Multiselect = false;
			openFileDialog1.Filter = "DIC files|*.dic";
			openFileDialog1.FileName = "";
			openFileDialog1.DereferenceLinks = true;

			if (openFileDialog1.ShowDialog() != DialogResult.OK)
				return;

			string dicPath = openFileDialog1.FileName;
			// The .aff file must sit next to the .dic file and share its base name.
			string affPath = Path.Combine(Path.GetDirectoryName(dicPath), Path.GetFileNameWithoutExtension(dicPath) + ".aff");

			if ((File.Exists(dicPath) == false) || (File.Exists(affPath) == false))
			{
				MessageBox.Show("DIC or AFF files do not exist.", Properties.Resources.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			var reader = new HunspellReader(dicPath, affPath);
			var hunspell = reader.Read();
			if (hunspell == null)
				return;

			// Only prefix affixes are expanded; suffix flags stay on the words.
			List<HunspellAffix> prefixes = hunspell.Affixes.Where(a => a.IsSuffix == false).ToList();

			HashSet<string> uniqueWordChecker = new HashSet<string>(StringComparer.Ordinal);
			Dictionary<string, DicWordInfo> words = new Dictionary<string, DicWordInfo>(StringComparer.Ordinal);
			List<DicWordInfo> orderedWords = new List<DicWordInfo>();

			int encCode = reader.EncodingCode;
			if (encCode == 0)
				throw new InvalidOperationException();

			{
				// The .dic file is read in the encoding the reader took from the .aff file, with
				// byte order mark detection on.
				using (FileStream fs = File.OpenRead(dicPath))
				using (StreamReader sr = new StreamReader(fs, Encoding.GetEncoding(encCode), true, 128))
				{
					string line;
					bool firstLine = true;

					while ((line = sr.ReadLine()) != null)
					{
						line = line.Trim();
						// Blank lines and lines starting with '#' are skipped before the first
						// remaining line is treated as the word count.
						if (line.Length == 0 || line[0] == '#')
							continue;

						if (firstLine)
						{
							// Skip the line with count
							firstLine = false;
							continue;
						}

						// Anything after the first space or tab is dropped, keeping only the word
						// and its flags.
						int fieldEndIndex = line.IndexOfAny(delims);
						if (fieldEndIndex >= 0)
							line = line.Substring(0, fieldEndIndex);

						// Skips only lines that are exactly equal; the same word with other flags
						// is merged further down.
						if (uniqueWordChecker.Contains(line))
							continue;

						uniqueWordChecker.Add(line); // To speed up things a bit

						// Parse word line
						DicWordInfo wordInfo;
						int idx = line.IndexOf('/');

						if (idx >= 0)
						{
							wordInfo = new Testing_Hunspell.DicWordInfo
							{
								Word = line.Substring(0, idx),
								AffixList = line.Substring(idx + 1)
							};
						}
						else
						{
							wordInfo = new Testing_Hunspell.DicWordInfo
							{
								Word = line,
							};
						}

						// Generate words from prefixes first
						List<Testing_Hunspell.DicWordInfo> generateWords = new List<Testing_Hunspell.DicWordInfo>();
						generateWords.Add(wordInfo);

						if (string.IsNullOrEmpty(wordInfo.AffixList) == false)
						{
							bool mergedAffix;

							// In the first pass every prefix key is removed from each word's
							// flags, so a second pass finds no prefix keys, leaves mergedAffix
							// false and ends the loop.
							do
							{
								mergedAffix = false;

								for (int i = 0; i < generateWords.Count; i++)
								{
									Testing_Hunspell.DicWordInfo w = generateWords[i];

									foreach (var pref in prefixes)
									{
										if (w.AffixList.IndexOf(pref.Key, StringComparison.Ordinal) >= 0)
										{
											w.AffixList = w.AffixList.Replace(pref.Key, "");

											// Test the word in the prefix
											foreach (HunspellAffixVariant v in pref.GetVariants())
											{
												// For each variant whose condition holds for the
												// word, the first characters, as many as the
												// stripped substring is long, are cut off and the
												// addition is prepended.
												if (v.TestCondition(w.Word, false))
												{
													string baseWord = w.Word;
													string prefix = baseWord.Substring(0, v.StrippedSubstring.Length);

													if (prefix.Length > 0 && baseWord.StartsWith(prefix))
														baseWord = baseWord.Substring(prefix.Length);

													baseWord = v.Addition + baseWord;

													// The new word keeps the flags left after every
													// prefix key is removed. For example, "do/AB" with
													// prefix A adding "re" and no stripping yields
													// "redo/B", while "do" keeps "B".
													Testing_Hunspell.DicWordInfo affixedWord = new Testing_Hunspell.DicWordInfo
													{
														Word = baseWord,
														AffixList = prefixes.Aggregate(w.AffixList, (s, p) => s.Replace(p.Key, ""))
													};

													// The for loop reads Count on each step, so words
													// added here are visited in the same pass, but they
													// carry no prefix flags and take no further prefix.
													generateWords.Add(affixedWord);
													mergedAffix = true;
												}
											}
										}
									}
								}
							} while (mergedAffix);
						}

						// Add found words
						foreach (Testing_Hunspell.DicWordInfo newWord in generateWords)
						{
							// Check if the word exists
							Testing_Hunspell.DicWordInfo existingWord;
							// A word seen before, from another line or from a prefix expansion,
							// keeps its first entry and gains the new flags.
							if (words.TryGetValue(newWord.Word, out existingWord))
							{
								// Merge the affixes
								if (string.IsNullOrEmpty(newWord.AffixList) == false)
									existingWord.AffixList = GetMergedAffixList(existingWord, newWord);
							}
							else
							{
								words.Add(newWord.Word, newWord);
								orderedWords.Add(newWord);
							}
						}
					}
				}
			}

			// Sort and save dictionary
			orderedWords.Sort((w1, w2) => string.CompareOrdinal(w1.Word, w2.Word));

			// The result is written next to the source as "<name>_updated.dic", in the encoding of
			// the source, replacing an existing file.
			string newPath = Path.Combine(Path.GetDirectoryName(dicPath),
										  Path.GetFileNameWithoutExtension(dicPath) + "_updated.dic");

			if (File.Exists(newPath))
				File.Delete(newPath);

			List<string> lines = new List<string>();
			// The first line of a .dic file holds the number of entries, here counted after
			// duplicates were merged.
			lines.Add(orderedWords.Count.ToString());
			lines.AddRange(orderedWords.Select(w => w.GetLineText()));

			File.WriteAllLines(newPath, lines, Encoding.GetEncoding(encCode));
		}

		private void OnJoinDicButtonClick(object sender, EventArgs eventArgs)
		{
			openFileDialog1.Multiselect = true;
			openFileDialog1.Filter = "DIC files|*.dic";
			openFileDialog1.FileName = "";
			openFileDialog1.DereferenceLinks = true;

			if (openFileDialog1.ShowDialog() != DialogResult.OK)
				return;

			string[] files = openFileDialog1.FileNames;
			if (files.Length == 0)
				return; // Shouldn't happen :-)

			HashSet<string> uniqueWordChecker = new HashSet<string>(StringComparer.Ordinal);
			Dictionary<string, DicWordInfo> words = new Dictionary<string, DicWordInfo>(StringComparer.Ordinal);
			List<DicWordInfo> orderedWords = new List<DicWordInfo>();

			Encoding resultEncoding = null;
			foreach (string path in files)
			{
				// Each file is read in the encoding detected from its own .aff file; the first
				// file's encoding is kept for the output.
				Encoding dicEncoding = GetDicEncoding(path);
				if (path == files[0])
					resultEncoding = dicEncoding;
				// Without a detected encoding, ReadAllLines falls back to UTF-8 with byte order
				// mark detection.
				string[] lines = dicEncoding != null ? File.ReadAllLines(path, dicEncoding) : File.ReadAllLines(path);

				for (int i = 0; i < lines.Length; i++)
				{
					// Skip the number of words, we are going to count it later
					if (i == 0)
						continue;

					string line = lines[i];

					// Skip unneeded lines
					if (line == string.Empty)
						continue;

					// Skip exact double words
					if (uniqueWordChecker.Contains(line))
						continue;

					uniqueWordChecker.Add(line); // I know ... it doesn't find all dupes ... but hope to speed it up a bit

					// Parse word into single format
					DicWordInfo wordInfo;
					// Lines are not trimmed here, so everything after the first '/', including any
					// tab-separated fields, becomes the flag string.
					int idx = line.IndexOf('/');
					if (idx == -1)
					{
						wordInfo = new Testing_Hunspell.DicWordInfo() { Word = line };
					}
					else
					{
						wordInfo = new Testing_Hunspell.DicWordInfo()
						{
							Word = line.Substring(0, idx),
							AffixList = line.Substring(idx + 1)
						};
					}

					// Check if the entry exists
					DicWordInfo existingWord;
					// Words repeated across files keep a single entry whose flags are the union of
					// all flag strings.
					if (words.TryGetValue(wordInfo.Word, out existingWord))
					{
						// Merge the affixes
						if (string.IsNullOrEmpty(wordInfo.AffixList) == false)
							existingWord.AffixList = GetMergedAffixList(existingWord, wordInfo);
					}
					else
					{
						words.Add(wordInfo.Word, wordInfo);
						orderedWords.Add(wordInfo);
					}
				}
			}

			orderedWords.Sort((w1, w2) => string.CompareOrdinal(w1.Word, w2.Word));

			// The joined file goes into the folder of the first selected file under a fixed name,
			// replacing an existing file.
			string newPath = Path.Combine(Path.GetDirectoryName(files[0]),
										  "joined-dictionary.dic");

			if (File.Exists(newPath))
				File.Delete(newPath);

			List<string> fileLines = new List<string>();
			fileLines.Add(orderedWords.Count.ToString());
			fileLines.AddRange(orderedWords.Select(w => w.GetLineText()));

			// The result keeps the encoding declared in the first file's .aff file. Without an
			// encoding argument, WriteAllLines writes UTF-8 without a byte order mark.
			if (resultEncoding != null)
				File.WriteAllLines(newPath, fileLines, resultEncoding);
			else
				File.WriteAllLines(newPath, fileLines);
		}

		/// <summary>
		/// Returns null when the .aff file is missing or DetectEncodingCode gives 0, which makes
		/// callers use the default encoding.
		/// </summary>
		private Encoding GetDicEncoding(string dicPath)
		{
			string affPath = Path.Combine(Path.GetDirectoryName(dicPath), Path.GetFileNameWithoutExtension(dicPath) + ".aff");
			if (!File.Exists(affPath))
				return null;

			// Only the .aff file's SET line is needed, not the whole dictionary.
			int encodingCode = HunspellReader.DetectEncodingCode(File.ReadAllBytes(affPath));
			return encodingCode == 0 ? null : Encoding.GetEncoding(encodingCode);
		}

		/// <summary>
		/// Builds a character-level union that keeps the order of the first list and appends unseen
		/// characters of the second, so "AB" and "BC" give "ABC"; null counts as empty.
		/// </summary>
		private string GetMergedAffixList(DicWordInfo w1, DicWordInfo w2)
		{
			string aff1 = w1.AffixList ?? string.Empty;
			string aff2 = w2.AffixList ?? string.Empty;

			if (aff1 == string.Empty)
				return aff2;

			if (aff2 == string.Empty)
				return aff1;

			foreach (char c in aff2)
			{
				if (!aff1.Contains(c))
					aff1 += c;
			}

			return aff1;
		}

		/// <summary>
		/// Every termbase gets three progress steps weighted 5%, 10% and 85% of its share. With
		/// four termbases each share is 25, giving 1.25, 2.5 and 21.25.
		/// </summary>
		private void OnStartButtonClick(object sender, EventArgs eventArgs)
		{
			_exceptions = new List<Tuple<string, Exception>>();

			txtLog.Text = "";

			// Generate multi-step progress
			_progress = new MultiStepProgress();
			for (int i = 0; i < _testedTermbases.Count; i++)
			{
				// Step 0 - Reading CSV
				_progress.AddStep(new ProgressStep
				{
					Key = string.Format("read tb {0}", i + 1),
					NotificationSize = 1,
					PercentOfTotal = 0.05 * (100f / _testedTermbases.Count),
				});

				// Step 1 - Parsing terms
				_progress.AddStep(new ProgressStep
				{
					Key = string.Format("parse tb {0}", i + 1),
					NotificationSize = 1,
					PercentOfTotal = 0.1 * (100f / _testedTermbases.Count),
				});

				// Step 2 - Load suggestions 
				_progress.AddStep(new ProgressStep
				{
					Key = string.Format("load suggestions tb {0}", i + 1),
					NotificationSize = 1,
					PercentOfTotal = 0.85 * (100f / _testedTermbases.Count),
				});
			}

			// Created on the UI thread, this Progress posts each report back to it, so the handler
			// can set the progress bar safely.
			IProgress<SimpleProgressInfo> reporter = new Progress<SimpleProgressInfo>(ReportTermbaseProcessingProgress);

			// LongRunning keeps the termbase loop off the UI thread; the continuation uses the UI
			// context captured here, so this handler has to run on the UI thread.
			Task<bool> processTask = new Task<bool>(() => ProcessTermbases(reporter), TaskCreationOptions.LongRunning);
			processTask.ContinueWith(FinishProcessing, TaskScheduler.FromCurrentSynchronizationContext());
			processTask.Start(TaskScheduler.Current);
		}

		/// <summary>
		/// Runs on the UI thread after the task ends; a fault is flattened, logged and passed to
		/// the app handler, otherwise entries in _exceptions are listed in the log box as code and
		/// exception pairs.
		/// </summary>
		private void FinishProcessing(Task<bool> previousTask)
		{
			if (previousTask.IsFaulted)
			{
				AggregateException ex = previousTask.Exception.Flatten();

				LogWriter.Instance.WriteToLog(ex.ToString(), LogLevel.Error);
				AppExceptionHandler.HandleException(ex);
			}
			else if (previousTask.IsCanceled)
			{
				MessageBox.Show("Operation cancelled.", Properties.Resources.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else
			{
				if (_exceptions.Count > 0)
				{
					MessageBox.Show(string.Format("Some ({0}) termbases were processed with errors. See log below.", _exceptions.Count),
									Properties.Resources.AppTitle,
									MessageBoxButtons.OK,
									MessageBoxIcon.Information);

					foreach (var item in _exceptions)
					{
						txtLog.Text += string.Format("@Error processing termbase for code '{0}': {1}", item.Item1, item.Item2) + Environment.NewLine +
									   new string('=', 100) + Environment.NewLine;
					}
				}
				else
				{
					MessageBox.Show("Operation finished successfully.", Properties.Resources.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
		}

		/// <remarks>
		/// This code can be executed on any thread.
		/// </remarks>
		private void ReportTermbaseReadingProgress(SimpleProgressInfo info)
		{
		}

		private void ReportTermbaseProcessingProgress(SimpleProgressInfo info)
		{
			// Maximum is set before Value so the new value is never above the bar's range, which
			// would throw.
			progressBar1.Maximum = info.Total;
			progressBar1.Value = info.Value;
		}

		/// <remarks>
		/// This code can be executed on any thread.
		/// </remarks>
		private void ReportTermParsingProgress(SimpleProgressInfo info)
		{
		}

		/// <remarks>
		/// This code can be executed on any thread.
		/// </remarks>
		private void ReportLoadSuggestionsProgress(LoadMorphologyProgressInfo info)
		{
			switch (info.Event)
			{
				case LoadMorphologyProgressEvent.TermInIgnoreList:
				case LoadMorphologyProgressEvent.TermSkipped:
				case LoadMorphologyProgressEvent.ProcessingTerm:
					break;
				case LoadMorphologyProgressEvent.Progress:
					break;
			}
		}

		#endregion
	}
}
