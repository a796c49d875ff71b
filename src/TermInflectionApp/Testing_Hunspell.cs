/*
 * Windows Forms tool window that offers three Hunspell-related jobs. Start builds progress steps
 * for each termbase, then runs ProcessTermbases on a background task; for each entry in
 * _testedTermbases, that task reads a CSV termbase, parses it, loads suggestions and writes a
 * tab-separated log. FinishProcessing then reports the outcome on the UI thread. The other two
 * buttons rewrite .dic files directly: one expands prefix flags into separate words, and the other
 * joins several .dic files into one. Both keep one entry per word, merge the flag strings of
 * repeated words, sort ordinally and write the entry count as the first line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using JaldeNia.Morphology.Hunspell;
using JaldeNia.Logging;
using JaldeNia.Threading;
using JaldeNia.Threading.Progress;
using System.Threading.Tasks;

namespace TermInflectionApp
{
	public class Testing_Hunspell : Form
	{
		/// <summary>
		/// Folder that holds the CSV termbases; each TestTermbaseInfo file name is resolved against
		/// it.
		/// </summary>
		const string PATH_MQ_TBS = @"E:\Projects\Hunspell Terminology Modifier\Hunspell Dictionaries\Microsoft terminology dbs\MQ CSV";
		/// <summary>
		/// Folder that receives one log file per tested termbase; existing logs with the same name
		/// are overwritten.
		/// </summary>
		const string PATH_LOGS = @"E:\Projects\Hunspell Terminology Modifier\Hunspell Dictionaries\Microsoft terminology dbs\Testing logs (SCOWL)";

		/// <summary>
		/// Step plan built by OnStartButtonClick, with three weighted steps per termbase.
		/// </summary>
		JaldeNia.Progress.MultiStepProgress _progress;
		/// <summary>
		/// Per-termbase failures as (language code, exception); FinishProcessing shows them in
		/// txtLog when the list is not empty.
		/// </summary>
		List<Tuple<string, Exception>> _exceptions;
		/// <summary>
		/// Termbases visited by a Start run; ConfigureTestedTermbases creates the list empty.
		/// </summary>
		List<TestTermbaseInfo> _testedTermbases;

		private System.ComponentModel.IContainer components;
		private Label label1;
		private Button btnStart;
		private ProgressBar progressBar1;
		private TextBox txtLog;
		private OpenFileDialog openFileDialog1;
		private Button btnJoinDic;
		private Button btnMergePrefixes;

		/// <summary>
		/// Immutable description of one test run: language code, CSV file name under PATH_MQ_TBS
		/// and log file name under PATH_LOGS.
		/// </summary>
		class TestTermbaseInfo
		{
			public TestTermbaseInfo(string langCode, string termbaseFilename, string logFilename)
			{
				MemoqLanguageCode = langCode;
				MemoqCsvTermbaseFileName = termbaseFilename;
				LogFileName = logFilename;
			}

			public string MemoqLanguageCode { get; private set; }
			public string MemoqCsvTermbaseFileName { get; private set; }
			public string LogFileName { get; private set; }
		}

		/// <summary>
		/// One .dic entry split at the first slash into the word and its flag string; AffixList
		/// stays null when the line has no slash.
		/// </summary>
		class DicWordInfo
		{
			public string Word { get; set; }
			public string AffixList { get; set; }

			/// <summary>
			/// Rebuilds the .dic line, so "do" with AffixList "R" gives "do/R", and a null or empty
			/// list gives just "do".
			/// </summary>
			public string GetLineText()
			{
				if (string.IsNullOrEmpty(AffixList))
					return Word;

				return Word + '/' + AffixList;
			}
		}

		/// <summary>
		/// Handlers are attached after InitializeComponent because the buttons exist only after it
		/// has run.
		/// </summary>
		public Testing_Hunspell()
		{
			InitializeComponent();
			ConfigureTestedTermbases();

			btnStart.Click += OnStartButtonClick;
			btnJoinDic.Click += OnJoinDicButtonClick;
			btnMergePrefixes.Click += OnMergePrefixesButtonClick;
		}

		void ConfigureTestedTermbases()
		{
			_testedTermbases = new List<TestTermbaseInfo>();
		}

		/// <summary>
		/// Runs on the background task, one termbase at a time, and reports n of Count after each.
		/// With an empty list it reports nothing and still returns true.
		/// </summary>
		bool ProcessTermbases(IProgress<SimpleProgressInfo> progress)
		{
			var cancellationTokenSource = new System.Threading.CancellationTokenSource();
			int n = 0;

			_exceptions = new List<Tuple<string, Exception>>();

			foreach (var tbInfo in _testedTermbases)
			{
				n++;

				ProcessTestTermbase(tbInfo, cancellationTokenSource);

				if (progress != null)
				{
					progress.Report(new SimpleProgressInfo(n, _testedTermbases.Count));
				}
			}

			return true;
		}

		/// <summary>
		/// Runs one termbase through the manager in a fixed order: read the CSV, parse terms, load
		/// suggestions, and only then list the terms. Output is one line per term that has a
		/// Hunspell suggestion: old term, suggestion pattern and matching mode, separated by tabs.
		/// </summary>
		void ProcessTestTermbase(TestTermbaseInfo termbaseInfo, System.Threading.CancellationTokenSource cancellationTokenSource)
		{
			MemoqCsvTermbaseManager tbManager = new MemoqCsvTermbaseManager();
			tbManager.ProcessCustom = false;
			tbManager.ProcessExact = false;
			tbManager.ProcessFuzzy = false;
			tbManager.SelectedLanguageOptions = new Dictionary<string, LanguageOptions>();
			tbManager.SelectedLanguages = new List<string>() { termbaseInfo.MemoqLanguageCode };
			tbManager.SavePatternsToDatabase = false;
			tbManager.UseMorpher = true;

			tbManager.FilePath = Path.Combine(PATH_MQ_TBS, termbaseInfo.MemoqCsvTermbaseFileName);

			var progressReadingTB = new SimpleProgress<SimpleProgressInfo>(ReportTermbaseReadingProgress);
			tbManager.ReadTb(cancellationTokenSource.Token, progressReadingTB);

			var progressParseTB = new SimpleProgress<SimpleProgressInfo>(ReportTermParsingProgress);
			tbManager.ParseTerms(cancellationTokenSource.Token, progressParseTB);

			var progressGetSuggestions = new SimpleProgress<LoadMorphologyProgressInfo>(ReportLoadSuggestionsProgress);
			tbManager.LoadSuggestions(cancellationTokenSource.Token, progressGetSuggestions, useMorpher: false);

			// FileMode.Create truncates a log left by an earlier run.
			var fullLogFilename = Path.Combine(PATH_LOGS, termbaseInfo.LogFileName);
			using (var fs = File.Open(fullLogFilename, FileMode.Create, FileAccess.Write))
			using (StreamWriter writer = new StreamWriter(fs))
			{
				foreach (var termInfo in tbManager.GetTerms(null, ""))
				{
					// Terms without a Hunspell suggestion produce no log line.
					var sugg = termInfo.GetSuggestion(TermAppSuggestionSource.Hunspell);
					if (sugg != null)
						writer.WriteLine("{0}\t{1}\t{2}", termInfo.OldTerm.Text, sugg.Pattern.Text, sugg.MatchingMode);
				}
			}
		}

		void OnMergePrefixesButtonClick(object sender, EventArgs e)
		{
			char[] whitespaceChars = new char[] { ' ', '\t' };

			// The flag string is handled as one character per flag (string.Replace on keys,
			// per-character merging), so multi-character or numeric flags would be cut apart.
			MessageBox.Show(
				"This command only works with 1-letter affixes. Do not run this on dictionaries that have numeric affixes!",
				Properties.Resources.AppTitle,
				MessageBoxButtons.OK,
				MessageBoxIcon.Exclamation
			);

			openFileDialog1.Multiselect = false;
			openFileDialog1.Filter = "DIC files|*.dic";
			openFileDialog1.FileName = "";
			openFileDialog1.DereferenceLinks = true;
			var dr = openFileDialog1.ShowDialog();
			if (dr != DialogResult.OK)
				return;

			string dicPath = openFileDialog1.FileName;
			// The .aff file must sit next to the .dic file with the same base name, for example
			// en.dic pairs with en.aff.
			string affPath = Path.Combine(Path.GetDirectoryName(dicPath), Path.GetFileNameWithoutExtension(dicPath) + ".aff");

			if (!File.Exists(dicPath) || !File.Exists(affPath))
			{
				MessageBox.Show(
					"DIC or AFF files do not exist.",
					Properties.Resources.AppTitle,
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation
				);
				return;
			}

			HunspellReader reader = new HunspellReader(dicPath, affPath);
			HunspellMorphingEngine me = reader.Read();
			if (me == null)
				return;

			// Only prefix rules are expanded; suffix flags stay in the flag string untouched.
			var prefixes = me.Affixes.Where(a => !a.IsSuffix).ToList();

			var wordsProcessed = new HashSet<string>(StringComparer.Ordinal); // local store of words we have already processed
			var wordsInResult = new Dictionary<string, DicWordInfo>(StringComparer.Ordinal); // whole updated DIC file content without the first (word count) line
			var lstResultInOrder = new List<DicWordInfo>(); // same as wordsInResult, but in the proper order

			// The .dic file is decoded with the code page the reader took from the .aff file; a
			// code of 0 stops the command.
			int encodingCode = reader.EncodingCode;
			if (encodingCode == 0)
				throw new InvalidOperationException();

			using (var f = File.OpenRead(dicPath))
			using (var sr = new StreamReader(f, Encoding.GetEncoding(encodingCode), true, 128))
			{
				string sLine;
				bool firstLine = true;
				while ((sLine = sr.ReadLine()) != null)
				{
					// Lines are trimmed first, so indented comments and blank lines with spaces
					// are also skipped.
					sLine = sLine.Trim();

					// ignore empty lines
					// ignore commented lines
					if (sLine.Length == 0 || sLine[0] == '#')
						continue;

					// ignore first line (word count?)
					if (firstLine)
					{
						firstLine = false;
						continue;
					}

					// Anything after the first space or tab is dropped, so only "word/flags" is
					// kept and written back.
					int iWhitespace = sLine.IndexOfAny(whitespaceChars);
					if (iWhitespace >= 0)
						sLine = sLine.Substring(0, iWhitespace);

					// Ignore word if it was already processed (has a duplicate).
					// Due to changes in the word (adding prefixes), we might override a longer version of this word, which will distort the affix list.
					// To resolve this we add the original word to the result list instead of any of its duplicates.
					if (wordsProcessed.Contains(sLine))
						continue;

					// Deduplication works on the whole "word/flags" text, so the same word with
					// other flags passes here and is merged later.
					wordsProcessed.Add(sLine);

					// create word info object and get affixes
					int iSlashPos = sLine.IndexOf('/');
					DicWordInfo currInfo;
					if (iSlashPos >= 0)
					{
						currInfo = new DicWordInfo()
						{
							Word = sLine.Substring(0, iSlashPos),
							AffixList = sLine.Substring(iSlashPos + 1)
						};
					}
					else
						currInfo = new DicWordInfo() { Word = sLine };

					// apply the affix codes recursively until nothing more can be changed, preparing the words for this iteration
					List<DicWordInfo> lstWordsForProcessing = new List<DicWordInfo>();
					lstWordsForProcessing.Add(currInfo);

					// Each prefix flag on the entry is removed from its flag string and applied to
					// the original word. Every matching variant adds a new word whose flag string
					// has all prefix keys removed, so prefixes are never stacked. For example,
					// "do/AR" with prefix A, nothing stripped and addition "re" yields "do/R" and
					// "redo/R". A second pass finds no prefix keys left, so ready stays false and
					// the loop ends.
					if (!string.IsNullOrEmpty(currInfo.AffixList))
					{
						bool ready;
						do
						{
							ready = false;

							int n;
							DicWordInfo w;

							// Count is re-read on every iteration, so words appended during this
							// pass are visited in the same pass, but they carry no prefix flags
							// and take no further prefix.
							for (n = 0; n < lstWordsForProcessing.Count; n++)
							{
								w = lstWordsForProcessing[n];

								foreach (var a in prefixes)
								{
									if (w.AffixList.IndexOf(a.Key, StringComparison.Ordinal) < 0)
										continue;

									w.AffixList = w.AffixList.Replace(a.Key, "");

									foreach (var v in a.GetVariants())
									{
										if (!v.TestCondition(w.Word, isSuffixOperation: false))
											continue;

										string modified = w.Word;
										// The strip length comes from StrippedSubstring, but the
										// characters are taken from the word itself, so the
										// StartsWith check holds whenever the part is not empty.
										string strippedPart = modified.Substring(0, v.StrippedSubstring.Length);
										if (strippedPart.Length > 0 && modified.StartsWith(strippedPart))
											modified = modified.Substring(strippedPart.Length);

										modified = v.Addition + modified;

										var wMod = new DicWordInfo()
										{
											Word = modified,
											AffixList = prefixes.Aggregate(w.AffixList, (s, p) => s.Replace(p.Key, ""))
										};
										lstWordsForProcessing.Add(wMod);
										ready = true;
									}
								}
							}
						} while (ready);
					}

					// inject new words into the result collection
					foreach (var wfp in lstWordsForProcessing)
					{
						// Add words from first line to result.
						// If we find the same one again, we ignore it, because at least its affix list will contain the prefix-added equivalents.

						DicWordInfo ewInResult;
						// A word already in the result, whether it came from the file or from a
						// prefix expansion, keeps its first position, and its flags are unioned
						// with the new ones.
						if (wordsInResult.TryGetValue(wfp.Word, out ewInResult))
						{
							if (!string.IsNullOrEmpty(wfp.AffixList))
								ewInResult.AffixList = GetMergedAffixList(ewInResult, wfp);
						}
						else
						{
							wordsInResult.Add(wfp.Word, wfp);
							lstResultInOrder.Add(wfp);
						}
					}
				}
			}

			// Order the lines and recalculate line count (we have not included our first line in the collection).
			// Dont forget the first line (word count).
			lstResultInOrder.Sort(delegate (DicWordInfo w1, DicWordInfo w2)
			{
				return string.CompareOrdinal(w1.Word, w2.Word);
			});

			// Output goes next to the input as <name>_updated.dic; an existing file of that name
			// is replaced.
			string resultDicFilename = Path.Combine(Path.GetDirectoryName(dicPath), Path.GetFileNameWithoutExtension(dicPath) + "_updated.dic");
			if (File.Exists(resultDicFilename))
				File.Delete(resultDicFilename);

			var resultLinesFromDic = new List<string>();
			// The first line is the recounted number of entries after expansion and deduplication,
			// not the count read from the input.
			resultLinesFromDic.Add(lstResultInOrder.Count.ToString());
			resultLinesFromDic.AddRange(lstResultInOrder.Select(w => w.GetLineText()));
			File.WriteAllLines(resultDicFilename, resultLinesFromDic, Encoding.GetEncoding(encodingCode));
		}

		/// <summary>
		/// Joins the selected .dic files in selection order. The first line of each file is skipped
		/// as its count line, empty lines are skipped, and identical raw lines are dropped across
		/// all files. Repeated words get their flag strings merged. Unlike the prefix command,
		/// lines are not trimmed and comment lines are not skipped.
		/// </summary>
		void OnJoinDicButtonClick(object sender, EventArgs eventArgs)
		{
			openFileDialog1.Multiselect = true;
			openFileDialog1.Filter = "DIC files|*.dic";
			openFileDialog1.FileName = "";
			openFileDialog1.DereferenceLinks = true;
			var dr = openFileDialog1.ShowDialog();
			if (dr != DialogResult.OK)
				return;

			var dicPaths = openFileDialog1.FileNames;
			if (dicPaths.Length == 0)
				return;

			var wordsProcessed = new HashSet<string>(StringComparer.Ordinal);				// local store of words we have already processed
			var wordsInResult = new Dictionary<string, DicWordInfo>(StringComparer.Ordinal);	// whole updated DIC file content without the first (word count) line
			var lstResultInOrder = new List<DicWordInfo>();									// same as wordsInResult, but in the proper order

			Encoding resultEncoding = null;
			foreach (var dicPath in dicPaths)
			{
				Encoding dicEncoding = GetDicEncoding(dicPath);
				// Only the first selected file sets the output encoding; other files are still
				// read with their own encoding.
				if (dicPath == dicPaths[0])
					resultEncoding = dicEncoding;
				// Without a detected encoding, ReadAllLines uses its default UTF-8 decoding with
				// byte-order-mark detection.
				var lines = dicEncoding != null ? File.ReadAllLines(dicPath, dicEncoding) : File.ReadAllLines(dicPath);
				for (int i = 0; i < lines.Length; i++)
				{
					if (i == 0)
						continue;

					// Add all words, plus ignore word if it was already processed (has a duplicate).
					string sLine = lines[i];
					if (sLine == string.Empty)
						continue;

					if (wordsProcessed.Contains(sLine))
						continue;

					wordsProcessed.Add(sLine);

					// create bulk info object
					DicWordInfo currInfo;
					var ipSlash = sLine.IndexOf('/');
					if (ipSlash == -1)
						currInfo = new DicWordInfo() { Word = sLine };
					else
					{
						currInfo = new DicWordInfo()
						{
							Word = sLine.Substring(0, ipSlash),
							AffixList = sLine.Substring(ipSlash + 1)
						};
					}

					// inject new words into the result collection
					// Add words from first line to result.
					// If we find the same one again, we ignore it, because at least its affix list will contain the prefix-added equivalents.

					DicWordInfo ewInResult;
					if (wordsInResult.TryGetValue(currInfo.Word, out ewInResult))
					{
						if (!string.IsNullOrEmpty(currInfo.AffixList))
							ewInResult.AffixList = GetMergedAffixList(ewInResult, currInfo);
					}
					else
					{
						wordsInResult.Add(currInfo.Word, currInfo);
						lstResultInOrder.Add(currInfo);
					}
				}
			}

			// Order the lines and recalculate line count (we have not included our first line in the collection).
			// Dont forget the first line (word count).
			lstResultInOrder.Sort(delegate (DicWordInfo w1, DicWordInfo w2)
			{
				return string.CompareOrdinal(w1.Word, w2.Word);
			});

			// The joined file is written as joined-dictionary.dic in the folder of the first
			// selected file, replacing any earlier result.
			string resultDicFilename = Path.Combine(Path.GetDirectoryName(dicPaths[0]), "joined-dictionary.dic");
			if (File.Exists(resultDicFilename))
				File.Delete(resultDicFilename);

			var resultLinesFromDic = new List<string>();
			resultLinesFromDic.Add(lstResultInOrder.Count.ToString());
			resultLinesFromDic.AddRange(lstResultInOrder.Select(w => w.GetLineText()));
			// The result keeps the encoding declared in the first file's .aff file. Without an
			// encoding argument, WriteAllLines writes UTF-8 without a byte order mark.
			if (resultEncoding != null)
				File.WriteAllLines(resultDicFilename, resultLinesFromDic, resultEncoding);
			else
				File.WriteAllLines(resultDicFilename, resultLinesFromDic);
		}

		/// <summary>
		/// Returns null when the .aff file is missing or no encoding code is found, and callers
		/// fall back to the default encoding.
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
		/// Unions two flag strings character by character and keeps the first list's order: "AB"
		/// and "BC" give "ABC". An empty or null side returns the other side unchanged.
		/// </summary>
		string GetMergedAffixList(DicWordInfo w1, DicWordInfo w2)
		{
			string affList1 = w1.AffixList ?? string.Empty;
			string affList2 = w2.AffixList ?? string.Empty;

			if (affList1 == string.Empty)
				return affList2;
				
			if (affList2 == string.Empty)
				return affList1;

			foreach (var ch in affList2)
			{
				if (!affList1.Contains(ch))
					affList1 += ch;
			}

			return affList1;
		}

		/// <summary>
		/// Each termbase gets an equal share of 100 percent, split 5/10/85 between reading, parsing
		/// and suggestions; with four termbases the steps weigh 1.25, 2.5 and 21.25. The work runs
		/// as a long-running task, and its continuation is bound to the UI synchronization context
		/// so FinishProcessing can touch controls.
		/// </summary>
		void OnStartButtonClick(object sender, EventArgs eventArgs)
		{
			_exceptions = new List<Tuple<string, Exception>>();
			txtLog.Text = "";

			_progress = new JaldeNia.Progress.MultiStepProgress();

			for (int i = 0; i < _testedTermbases.Count; i++)
			{
				_progress.AddStep(new JaldeNia.Progress.ProgressStep()
				{
					Key = String.Format("read tb {0}", i + 1),
					NotificationSize = 1,
					PercentOfTotal = 0.05 * (100F / (float)_testedTermbases.Count)
				});

				_progress.AddStep(new JaldeNia.Progress.ProgressStep()
				{
					Key = String.Format("parse tb {0}", i + 1),
					NotificationSize = 1,
					PercentOfTotal = 0.1 * (100F / (float)_testedTermbases.Count)
				});

				_progress.AddStep(new JaldeNia.Progress.ProgressStep()
				{
					Key = String.Format("load suggestions tb {0}", i + 1),
					NotificationSize = 1,
					PercentOfTotal = 0.85 * (100F / (float)_testedTermbases.Count)
				});
			}

			var reporter = new SimpleProgress<SimpleProgressInfo>(ReportTermbaseProcessingProgress);
			var taskItems = new Task<bool>(() => ProcessTermbases(reporter), TaskCreationOptions.LongRunning);
			taskItems.ContinueWith(FinishProcessing, TaskScheduler.FromCurrentSynchronizationContext());
			taskItems.Start(TaskScheduler.Current);
		}

		/// <summary>
		/// Checks the outcome in order: a fault is flattened, logged and handed to the global
		/// handler; a cancellation shows a notice; otherwise _exceptions decides between an error
		/// list in txtLog and a success message.
		/// </summary>
		void FinishProcessing(Task<bool> previousTask)
		{
			if (previousTask.IsFaulted)
			{
				AggregateException aggregateException = previousTask.Exception.Flatten();
				LogWriter.Instance.WriteToLog(aggregateException.ToString(), LogLevel.Error);
				AppExceptionHandler.HandleException(aggregateException);
				return;
			}

			if (previousTask.IsCanceled)
			{
				MessageBox.Show("Operation cancelled.", Properties.Resources.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			if (_exceptions.Count > 0)
			{
				MessageBox.Show(String.Format("Some ({0}) termbases were processed with errors. See log below.", _exceptions.Count), Properties.Resources.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

				foreach (Tuple<string, Exception> tuple in _exceptions)
				{
					txtLog.Text = txtLog.Text + String.Format("@Error processing termbase for code '{0}': {1}", tuple.Item1, tuple.Item2.ToString()) + Environment.NewLine;
					txtLog.Text = txtLog.Text + new String('=', 100) + Environment.NewLine;
				}
			}
			else
			{
				MessageBox.Show("Operation finished successfully.", Properties.Resources.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		void ReportTermbaseReadingProgress(SimpleProgressInfo info)
		{
		}

		/// <summary>
		/// Maps the termbase counter straight onto the bar, so the bar advances one unit per
		/// finished termbase.
		/// </summary>
		void ReportTermbaseProcessingProgress(SimpleProgressInfo info)
		{
			progressBar1.Maximum = info.Total;
			progressBar1.Value = info.Value;
		}

		void ReportTermParsingProgress(SimpleProgressInfo info)
		{
		}

		/// <summary>
		/// Every event returns early, so suggestion-loading progress is received but not shown.
		/// </summary>
		void ReportLoadSuggestionsProgress(LoadMorphologyProgressInfo info)
		{
			if (info.Event == LoadMorphologyProgressEvent.None)
				return;

			if (info.Event == LoadMorphologyProgressEvent.TermInIgnoreList)
				return;

			if (info.Event == LoadMorphologyProgressEvent.TermSkipped)
				return;

			if (info.Event == LoadMorphologyProgressEvent.ProcessingTerm)
				return;
		}

		/// <summary>
		/// Disposes the designer container only on explicit disposal, then lets the base form
		/// release its own resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates and lays out the controls; button click handlers are not wired here but in the
		/// constructor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.btnStart = new System.Windows.Forms.Button();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.txtLog = new System.Windows.Forms.TextBox();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.btnJoinDic = new System.Windows.Forms.Button();
			this.btnMergePrefixes = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(363, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Generates inflections for all terms in specific termbases and creates log files.";
			// 
			// btnStart
			// 
			this.btnStart.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnStart.Location = new System.Drawing.Point(602, 274);
			this.btnStart.Name = "btnStart";
			this.btnStart.Size = new System.Drawing.Size(109, 23);
			this.btnStart.TabIndex = 5;
			this.btnStart.Text = "Start";
			this.btnStart.UseVisualStyleBackColor = true;
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(15, 39);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(696, 23);
			this.progressBar1.TabIndex = 1;
			// 
			// txtLog
			// 
			this.txtLog.Location = new System.Drawing.Point(13, 69);
			this.txtLog.Multiline = true;
			this.txtLog.Name = "txtLog";
			this.txtLog.Size = new System.Drawing.Size(698, 199);
			this.txtLog.TabIndex = 2;
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.FileName = "openFileDialog1";
			// 
			// btnJoinDic
			// 
			this.btnJoinDic.Location = new System.Drawing.Point(15, 275);
			this.btnJoinDic.Name = "btnJoinDic";
			this.btnJoinDic.Size = new System.Drawing.Size(155, 23);
			this.btnJoinDic.TabIndex = 3;
			this.btnJoinDic.Text = "Join DIC files (EN)...";
			this.btnJoinDic.UseVisualStyleBackColor = true;
			// 
			// btnMergePrefixes
			// 
			this.btnMergePrefixes.Location = new System.Drawing.Point(176, 275);
			this.btnMergePrefixes.Name = "btnMergePrefixes";
			this.btnMergePrefixes.Size = new System.Drawing.Size(199, 23);
			this.btnMergePrefixes.TabIndex = 4;
			this.btnMergePrefixes.Text = "Merge prefixes into DIC (EN)...";
			this.btnMergePrefixes.UseVisualStyleBackColor = true;
			// 
			// Testing_Hunspell
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(723, 309);
			this.Controls.Add(this.btnMergePrefixes);
			this.Controls.Add(this.btnJoinDic);
			this.Controls.Add(this.txtLog);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.btnStart);
			this.Controls.Add(this.label1);
			this.Name = "Testing_Hunspell";
			this.Text = "Testing_Hunspell";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
