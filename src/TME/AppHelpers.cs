/*
 * Gathers the term editor's static helpers: shell launches of product pages and the manual,
 * file-type checks by extension, localized message boxes for termbase import error codes,
 * dictionary and database locations, and the marker logic that places "|" and "*" in term word
 * components for the two TermAppCatTool targets. The marker methods walk TermText.Words and copy
 * words whose IsProcessable is false unchanged. They rebuild each part's Text, then the word's
 * Text, then the term's Text, so each stays the concatenation of the level below.
 * TermTextMorphologyInfo arrays are read by word index and, for multi-part words, by part index,
 * so they must line up with term.Words.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using JaldeNia.CAT;
using JaldeNia.CAT.FlatTermbases;
using JaldeNia.CAT.Memsource;
using JaldeNia.CAT.MemoQ;
using JaldeNia.Logging;
using JaldeNia.Morphology;
using JaldeNia.Strings;

namespace TME
{
	public static class AppHelpers
	{
		/// <summary>
		/// Marker characters shared by every pattern method. A trailing hyphen or en dash is a
		/// frozen end that never counts toward the variable suffix. "|" marks where the variable
		/// part of a component starts, and "*" is appended after a component.
		/// </summary>
		public const char HyphenMinus = '-';
		public const char EnDash = '–';
		public const char Pipe = '|';
		public const char Star = '*';

		/// <summary>
		/// Display names used as titles.
		/// </summary>
		public const string MemoqTitle = "memoQ";
		public const string MemsourceTitle = "Memsource Cloud";
		public const string DefaultNamespace = "TermInflectionApp";
		public const string ProductId = "TME_v1";

		/// <summary>
		/// These addresses go straight to Process.Start, which lets the shell open them in the
		/// default handler; CHECKVERSION_URL keeps a {0} slot that CheckUpdates fills.
		/// </summary>
		public const string PRODUCT_URL = @"http://www.tooldeveloper.example/products/tme";
		public const string CHECKVERSION_URL = "http://www.tooldeveloper.example/checkversion/termeditor-{0}";
		public const string PRODUCT_SUPPORT_LINK = @"http://www.tooldeveloper.example/support#Ticket";
		public const string PRODUCT_SUPPORT_EMAIL_TEXT = @"support@tooldeveloper.example";
		public const string PRODUCT_LICENSE_URL = @"http://www.tooldeveloper.example/products/tme/license-agreement";
		public const string PRODUCT_REFERENCE_URL = @"http://www.tooldeveloper.example/products/tme";
		public const string PRODUCT_REFERENCE_FILENAME = @"Term Morphology Editor Manual.pdf";
		public const string PRODUCT_PURCHASE_URL = @"http://www.tooldeveloper.example/buy#TME";

		public static void OpenProductDocumentation()
		{
			// The manual is looked up beside the entry assembly, not in the working directory, so
			// it is found wherever the program is started from.
			string docPath = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), PRODUCT_REFERENCE_FILENAME);
			// A missing manual only produces a warning box and a return, so Process.Start is never
			// reached with a path that does not exist.
			if (!File.Exists(docPath))
			{
				System.Windows.Forms.MessageBox.Show(string.Format(Properties.Resources.Help_Message_DocumentationFileNotFound, PRODUCT_REFERENCE_FILENAME),
					Properties.Resources.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			Process.Start(docPath);
		}

		public static void CheckUpdates()
		{
			// The trimmed product version fills the {0} slot of CHECKVERSION_URL, giving one
			// address per released version.
			string updateUrl = string.Format(CHECKVERSION_URL, Application.ProductVersion.Trim());
			Process.Start(updateUrl);
		}

		/// <summary>
		/// The version of the running program (the assembly version), e.g. "1.0.0.0".
		/// </summary>
		public static string GetVersionString()
		{
			return typeof(AppHelpers).Assembly.GetName().Version.ToString();
		}

		public static void OpenProductWebsite()
		{
			Process.Start(PRODUCT_URL);
		}

		public static void OpenProductLicense()
		{
			Process.Start(PRODUCT_LICENSE_URL);
		}

		public static void OpenProductPurchasePage()
		{
			Process.Start(PRODUCT_PURCHASE_URL);
		}

		public static void SendSupportEmail()
		{
			Process.Start(PRODUCT_SUPPORT_LINK);
		}

		public static bool IsExcelFile(string filePath, bool acceptXls = true)
		{
			// Null or empty paths are not Excel files and never reach Path.GetExtension.
			if (string.IsNullOrEmpty(filePath))
				return false;

			string extension = Path.GetExtension(filePath);
			// GetExtension returns "" when there is no extension and ".xlsx" otherwise; the guard
			// strips the dot only when there is one, so "Book.XLSX" yields "XLSX" and "data"
			// yields "".
			if (extension.Length > 0)
				extension = extension.Substring(1);

			// Both branches ignore case, so "Book.XLSX" passes either way. "Old.xls" passes only
			// while acceptXls is true.
			if (acceptXls)
			{
				string[] extensions = { "xls", "xlsx" };
				return extensions.Contains(extension, StringComparer.OrdinalIgnoreCase);
			}
			else
				return string.Equals("xlsx", extension, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Gives every control under <paramref name="root"/> that shows <see cref="Cursors.Hand"/> the
		/// system's own hand cursor: on Windows, WinForms draws an old hand cursor of its own. On other
		/// systems Cursors.Hand already is the system cursor, and nothing is changed.
		/// </summary>
		public static void FixControlCursor(Control root)
		{
			if (root == null)
				throw new ArgumentNullException(nameof(root));
			if (Environment.OSVersion.Platform != PlatformID.Win32NT)
				return;

			// With a zero instance handle LoadCursor loads a predefined system cursor by its id. A
			// zero result means the load failed, and every control keeps its current cursor.
			IntPtr handle = LoadCursor(IntPtr.Zero, IDC_HAND);
			if (handle == IntPtr.Zero)
				return;

			SetHandCursor(root, new Cursor(handle));
		}

		private static void SetHandCursor(Control control, Cursor hand)
		{
			// This compares against the shared Cursors.Hand object, then recurses depth-first
			// through all descendants. Controls added or given that cursor later are not touched.
			if (control.Cursor == Cursors.Hand)
				control.Cursor = hand;
			foreach (Control child in control.Controls)
				SetHandCursor(child, hand);
		}

		/// <summary>
		/// Resource id that FixControlCursor passes to LoadCursor.
		/// </summary>
		private const int IDC_HAND = 32649;

		[System.Runtime.InteropServices.DllImport("user32.dll")]
		private static extern IntPtr LoadCursor(IntPtr hInstance, int lpCursorName);

		public static bool IsCsvFile(string filePath)
		{
			// Same extension handling as IsExcelFile. Both ".csv" and ".txt" count as CSV, in any
			// letter case.
			if (string.IsNullOrEmpty(filePath))
				return false;

			string extension = Path.GetExtension(filePath);
			if (extension.Length > 0)
				extension = extension.Substring(1);

			return string.Equals("csv", extension, StringComparison.OrdinalIgnoreCase) || string.Equals("txt", extension, StringComparison.OrdinalIgnoreCase);
		}

		public static void HandleMemsourceException(MemsourceExcelFlatTbException ex, string filePath)
		{
			// A null exception shows nothing, so callers can pass a caught value through without
			// checking it.
			if (ex == null)
				return;

			string errorMessage = null;
			// Some codes show the exception's own message, because it already carries the details.
			// The others map to a localized resource, and FileDoesNotExist formats filePath into
			// it. Any code not listed, including ones added later, falls back to ex.Message.
			switch (ex.Code)
			{
				case MemsourceExcelFlatTbErrorCode.IncorrectLanguageLevelStructure:
					errorMessage = ex.Message;
					break;
				case MemsourceExcelFlatTbErrorCode.TermMissing:
					errorMessage = Properties.Resources.MemsourceError_ZeroTermColumns;
					break;
				case MemsourceExcelFlatTbErrorCode.InvalidFileStructure:
					errorMessage = ex.Message;
					break;
				case MemsourceExcelFlatTbErrorCode.FileDoesNotExist:
					errorMessage = string.Format(Properties.Resources.MemsourceError_FileDoesNotExist, filePath);
					break;
				case MemsourceExcelFlatTbErrorCode.InvalidFirstWorksheet:
					errorMessage = Properties.Resources.MemsourceError_InvalidFirstWorksheet;
					break;
				case MemsourceExcelFlatTbErrorCode.NoWorksheets:
					errorMessage = Properties.Resources.MemsourceError_NoWorksheets;
					break;
				case MemsourceExcelFlatTbErrorCode.TooFewColumns:
					errorMessage = Properties.Resources.MemsourceError_TooFewColumns;
					break;
				case MemsourceExcelFlatTbErrorCode.TooFewRows:
					errorMessage = Properties.Resources.MemsourceError_TooFewRows;
					break;
				case MemsourceExcelFlatTbErrorCode.TooFewLanguages:
					errorMessage = Properties.Resources.MemsourceError_TooFewLanguages;
					break;
				case MemsourceExcelFlatTbErrorCode.ExactColumnMissing:
					errorMessage = Properties.Resources.MemsourceError_ExactColumnMissing;
					break;
				case MemsourceExcelFlatTbErrorCode.IncorrectLanguageCode:
					errorMessage = ex.Message;
					break;
				default:
					errorMessage = ex.Message;
					break;
			}

			MessageBox.Show(errorMessage, Properties.Resources.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static void HandleMemoqException(MemoqCsvFlatTbException ex, string filePath)
		{
			if (ex == null)
				return;

			string errorMessage = null;
			// The same mapping for the CSV import: FileDoesNotExist formats filePath into its
			// message, the other listed codes use fixed resources, and unlisted codes show
			// ex.Message.
			switch (ex.Code)
			{
				case MemoqCsvFlatTbErrorCode.FileDoesNotExist:
					errorMessage = string.Format(Properties.Resources.MemoqError_FileDoesNotExist, filePath);
					break;
				case MemoqCsvFlatTbErrorCode.EntryIdMissing:
					errorMessage = Properties.Resources.MemoqError_IncorrectStructure_EntryId;
					break;
				case MemoqCsvFlatTbErrorCode.FileEmpty:
					errorMessage = Properties.Resources.MemoqError_FileEmpty;
					break;
				case MemoqCsvFlatTbErrorCode.IncorrectCsvColumnCount:
					errorMessage = Properties.Resources.MemoqError_IncorrectCsvColumnCount;
					break;
				case MemoqCsvFlatTbErrorCode.IncorrectCsvStructure:
					errorMessage = Properties.Resources.MemoqError_IncorrectColumnOrder;
					break;
				case MemoqCsvFlatTbErrorCode.IncorrectLanguageLevelStructure:
					errorMessage = Properties.Resources.MemoqError_IncorrectLanguageLevelStructure;
					break;
				case MemoqCsvFlatTbErrorCode.NoEntryRows:
					errorMessage = Properties.Resources.MemoqError_NoEntryRows;
					break;
				case MemoqCsvFlatTbErrorCode.TermInfoMissing:
					errorMessage = Properties.Resources.MemoqError_IncorrectStructure_TermInfo;
					break;
				case MemoqCsvFlatTbErrorCode.TermMissing:
					errorMessage = Properties.Resources.MemoqError_ZeroTermColumns;
					break;
				default:
					errorMessage = ex.Message;
					break;
			}

			MessageBox.Show(errorMessage, Properties.Resources.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static string GetHunspellPath()
		{
			// The Dictionaries folder beside the entry assembly pairs with the base names from
			// GetHunspellDictionaryBaseName.
			return Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), @"Dictionaries");
		}

		/// <summary>
		/// The code is lowercased first, so "PT-BR" and "pt-br" match. The accepted set is the same
		/// 23 codes that GetHunspellDictionaryBaseName maps, so checking here first keeps that
		/// method from throwing ArgumentException.
		/// </summary>
		public static bool IsMorphologyEnabledLanguageCode(string appLanguageCode)
		{
			if (appLanguageCode == null)
				throw new ArgumentNullException("appLanguageCode");

			switch (appLanguageCode.ToLowerInvariant())
			{
				case "bg":
				case "cs":
				case "cy":
				case "es":
				case "et":
				case "fr":
				case "hr":
				case "it":
				case "ka":
				case "kk":
				case "lt":
				case "lv":
				case "nl":
				case "pl":
				case "pt-br":
				case "pt-pt":
				case "ro":
				case "ru":
				case "sk":
				case "sl":
				case "sq":
				case "tr":
				case "uk":
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Each supported code maps to a language_REGION base name. "tr" keeps no region part, and
		/// any code outside the list throws instead of returning a default.
		/// </summary>
		public static string GetHunspellDictionaryBaseName(string appLanguageCode)
		{
			if (appLanguageCode == null)
				throw new ArgumentNullException("appLanguageCode");

			switch (appLanguageCode.ToLowerInvariant())
			{
				case "ru":
					return "ru_RU";
				case "uk":
					return "uk_UA";
				case "cs":
					return "cs_CZ";
				case "pl":
					return "pl_PL";

				case "bg":
					return "bg_BG";
				case "cy":
					return "cy_GB";
				case "es":
					return "es_ES";
				case "et":
					return "et_EE";
				case "fr":
					return "fr_FR";
				case "hr":
					return "hr_HR";
				case "it":
					return "it_IT";
				case "lt":
					return "lt_LT";
				case "lv":
					return "lv_LV";
				case "nl":
					return "nl_NL";
				case "pt-br":
					return "pt_BR";
				case "pt-pt":
					return "pt_PT";
				case "ro":
					return "ro_RO";
				case "sk":
					return "sk_SK";
				case "sl":
					return "sl_SI";
				case "sq":
					return "sq_AL";
				case "tr":
					return "tr";
				case "ka":
					return "ka_GE";
				case "kk":
					return "kk_KZ";

				default:
					throw new ArgumentException(string.Format("Language '{0}' is not supported.", appLanguageCode));
			}
		}

		public static bool IsMorpherLanguage(string appLanguageCode)
		{
			// Only "ru", "uk" and "kk" pass, in any case. A null code gives false, because
			// string.Equals accepts null.
			return
				string.Equals(appLanguageCode, "ru", StringComparison.OrdinalIgnoreCase) ||
				string.Equals(appLanguageCode, "uk", StringComparison.OrdinalIgnoreCase) ||
				string.Equals(appLanguageCode, "kk", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Gets the morphology pattern DB path, either in the program directory or in the user's application data directory.
		/// </summary>
		public static string GetMorphologyPatternDbPath()
		{
			// Each database name below is resolved through GetUserAppFilePath, so all three follow
			// the same storage setting.
			return GetUserAppFilePath("savedpatterns.db");
		}

		public static string GetMorpherDbPath()
		{
			return GetUserAppFilePath("morpher.db");
		}

		public static string GetOpenAiDbPath()
		{
			return GetUserAppFilePath("openai.db");
		}

		/// <summary>
		/// The location depends on AppProperties.StoreDatabaseFilesInProgramDirectory, which is
		/// read on every call, so a changed setting applies to the next lookup. Only the filename
		/// is checked here.
		/// </summary>
		private static string GetUserAppFilePath(string filename)
		{
			if (string.IsNullOrEmpty(filename))
				throw new ArgumentNullException("filename");

			bool storeFilesInProgramDirectory = AppProperties.Instance.StoreDatabaseFilesInProgramDirectory;
			if (!storeFilesInProgramDirectory)
			{
				string path = string.Empty;
				try
				{
					// Any exception from GetUserFilePath, such as a failure to create the folder,
					// is logged and turned into an empty path. Callers must therefore treat "" as
					// no location.
					path = AppHelpers.GetUserFilePath(string.Empty, filename);
				}
				catch (Exception ex)
				{
					LogWriter.Instance.WriteToLog(string.Format("Error in call to GetUserFilePath: {0}", ex.Message), LogLevel.Error);
				}
				return path;
			}
			else
			{
				// With program-directory storage the file sits beside the entry assembly, and no
				// folder is created.
				return Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), filename);
			}
		}

		public static string GetUserFilePath(string extraPath, string fileName)
		{
			if (string.IsNullOrWhiteSpace(fileName))
				throw new ArgumentNullException("fileName");

			/* We'll use Path.Combine instead of Path.DirectorySeparatorChar to combine paths; usually forward slashes instead of backslashes will work 
			 * equally for relative paths, but some operations will fail if we pass forward slashes.
			 * 
			 * Assume the current path is C:\Users\{username}\AppData\Roaming and our product is named "Nicely made in Romania", we'll create the resulting path
			 * C:\Users\{username}\AppData\Roaming\Nicely made in Romania and the extraPath "settings".
			 * If any directories in the path already exist, we do not need to create them.
			 * 
			 * The final result would be C:\Users\{username}\AppData\Roaming\Nicely made in Romania\settings.
			 */
			var currentUserDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			// When the roaming application-data folder does not exist, the method returns ""
			// instead of creating it, and GetUserAppFilePath passes that "" on.
			if (!Directory.Exists(currentUserDirectory))
			{
				return string.Empty;
			}
			// The extra path is trimmed and joined with a backslash inside the Combine argument.
			// GetUserFilePath(" settings ", "a.db") gives <AppData>\Term Morphology
			// Editor\settings\a.db, and an empty or blank extraPath gives <AppData>\Term
			// Morphology Editor\a.db.
			var newDirectory = Path.Combine(currentUserDirectory, "Term Morphology Editor" + (string.IsNullOrWhiteSpace(extraPath) ? string.Empty : @"\" + extraPath.Trim()));
			// CreateDirectory also creates missing parent folders, so a nested extraPath needs no
			// separate steps.
			if (!Directory.Exists(newDirectory))
			{
				Directory.CreateDirectory(newDirectory);
			}

			// "Combine" can merge paths, so if there is already a filename at the end of it, it will overwrite the old filename.
			return Path.Combine(newDirectory, fileName);
		}

		public static FlatTbMatchingMode GetTermMatchingMode(TermText term, TermAppCatTool catTool, FlatTbMatchingMode overridingMatchingMode)
		{
			// A term with no words counts as HalfPrefix, before any override is considered.
			if (term == null || term.Words == null || term.Words.Length == 0)
				return FlatTbMatchingMode.HalfPrefix;

			// The override takes precedence over the term in two cases: NoPrefix for both tools,
			// and Prefix only for the MemoQ target. Every other combination defers to the term's
			// own markers through TermText.GetMatchingMode. GetMorphologyEditorInfo uses the same
			// early returns.
			if (overridingMatchingMode == FlatTbMatchingMode.NoPrefix)
				return overridingMatchingMode;

			if ((catTool == TermAppCatTool.MemoQ) && (overridingMatchingMode == FlatTbMatchingMode.Prefix))
				return overridingMatchingMode;

			return term.GetMatchingMode(catTool);
		}

		/// <summary>
		/// Moves a "|" that sits too close to the start of a word component, so that the fixed part
		/// keeps the minimum length the target tool allows. Parts are changed in place, and word
		/// and term texts are rebuilt only when something moved.
		/// </summary>
		public static void FixPipePositions(TermText termText, TermAppCatTool catTool)
		{
			if (!Enum.IsDefined(typeof(TermAppCatTool), catTool))
				throw new ArgumentOutOfRangeException("catTool");

			if (termText.Words == null || termText.Words.Length == 0)
				return;

			// A term without any "|" is left untouched without walking its words.
			if (termText.Text.IndexOf(AppHelpers.Pipe) == -1)
				return;

			string[] ignorableSymbols;
			// For MemoQ both markers are ignored when measuring a component, and for Memsource
			// only "|" is. Any other defined tool value throws here rather than getting a default
			// rule.
			if (catTool == TermAppCatTool.MemoQ)
			{
				ignorableSymbols = new string[] { "|", "*" };
			}
			else if (catTool == TermAppCatTool.Memsource)
			{
				ignorableSymbols = new string[] { "|" };
			}
			else
			{
				throw new ArgumentOutOfRangeException("catTool");
			}

			string newTerm = string.Empty;
			bool updatedTerm = false;

			foreach (var word in termText.Words)
			{
				if (!word.IsProcessable)
				{
					// Non-processable words are carried into the rebuilt term as they are, so the
					// term text stays complete.
					newTerm += word.Text;
					continue;
				}

				string newWord = string.Empty;
				bool updatedWord = false;
				for (int i = 0; i < word.Parts.Length; i++)
				{
					int pipePosition = word.Parts[i].Text.IndexOf(AppHelpers.Pipe);
					if (pipePosition == -1)
					{
						newWord += word.Parts[i].Text;
					}
					else
					{
						// All marker characters are stripped before measuring, so "|" and "*"
						// never count toward the component's length.
						string wordPartWithoutSpecialCharacters = word.Parts[i].Text;
						for (int j = 0; j < ignorableSymbols.Length; j++)
						{
							wordPartWithoutSpecialCharacters = wordPartWithoutSpecialCharacters.Replace(ignorableSymbols[j], string.Empty);
						}
						int wordPartTextLength = wordPartWithoutSpecialCharacters.Length;
						if (wordPartTextLength > 0)
						{
							// A trailing hyphen or en dash is not counted either, because it
							// belongs to the frozen end and never to the inflecting part.
							var lastCharacter = wordPartWithoutSpecialCharacters[wordPartWithoutSpecialCharacters.Length - 1];
							if (lastCharacter == AppHelpers.HyphenMinus || lastCharacter == AppHelpers.EnDash)
							{
								wordPartTextLength--;
							}
						}
						int minimumCharactersInPrefix = 2;
						int maximumPercentCharactersInVariableSuffix;
						if (catTool == TermAppCatTool.MemoQ)
						{
							// MemoQ lets longer components vary more: 75 percent above three
							// characters, otherwise 50. Memsource always allows 50 percent.
							maximumPercentCharactersInVariableSuffix = (wordPartTextLength > 3) ? 75 : 50;
						}
						else
						{
							maximumPercentCharactersInVariableSuffix = 50;
						}
						// Worked example for Memsource "d|omov": the measured length is 5, the
						// suffix may be trunc(0.5*5)=2 characters, so the fixed part needs
						// max(5-2, 2)=3 characters. The pipe at index 1 is too early and moves to
						// give "dom|ov". For MemoQ the same part gets trunc(0.75*5)=3 and a
						// minimum of 2, so it becomes "do|mov".
						int maximumCharactersInVariableSuffix = (int)Math.Truncate(maximumPercentCharactersInVariableSuffix * 0.01 * wordPartTextLength);
						int minimumInflectedFormCharacters = Math.Max(wordPartTextLength - maximumCharactersInVariableSuffix, minimumCharactersInPrefix);
						// A pipe at or after the minimum is already valid and is copied unchanged
						// in the else branch.
						if (pipePosition < minimumInflectedFormCharacters)
						{
							// Every pipe in the part is removed before one is reinserted, so a
							// part never ends up with two.
							var newPart = word.Parts[i].Text.Replace(AppHelpers.Pipe.ToString(), string.Empty);
							if (catTool == TermAppCatTool.MemoQ)
							{
								int textLength = newPart.Length;
								// When the part is long enough, the pipe goes at the minimum index
								// unless a "*" already stands there. When the part is too short to
								// hold a suffix, MemoQ gets a trailing "*" instead, unless the
								// part already ends in "*", a hyphen or an en dash.
								if (minimumInflectedFormCharacters < textLength)
								{
									if (newPart[minimumInflectedFormCharacters] != AppHelpers.Star)
										newPart = newPart.Insert(minimumInflectedFormCharacters, AppHelpers.Pipe.ToString());
								}
								else
								{
									char lastNewPartChar = newPart[textLength - 1];
									if (lastNewPartChar != AppHelpers.Star && lastNewPartChar != AppHelpers.HyphenMinus && lastNewPartChar != AppHelpers.EnDash)
										newPart += AppHelpers.Star.ToString();
								}
							}
							else
							{
								// For Memsource the pipe is reinserted only when there is text
								// after the minimum index. Otherwise the part is left with no
								// marker at all.
								if (minimumInflectedFormCharacters < newPart.Length)
									newPart = newPart.Insert(minimumInflectedFormCharacters, AppHelpers.Pipe.ToString());
							}
							// The part's Text is updated as well as the rebuilt word, so Parts and
							// Text stay in step for later callers.
							word.Parts[i].Text = newPart;
							newWord += newPart;
							updatedWord = true;
						}
						else
						{
							newWord += word.Parts[i].Text;
						}
					}
				}
				if (updatedWord)
				{
					word.Text = newWord;
					updatedTerm = true;
				}
				newTerm += newWord;
			}

			// The term text is replaced only when some word changed, so an unchanged term keeps
			// its exact original string.
			if (updatedTerm)
				termText.Text = newTerm;
		}

		public static void GetMorphologyEditorInfo(
			string wordComponentText,
			FlatTbMatchingMode overridingMatchingMode, TermAppCatTool catTool, bool isLastWordComponent,
			out string displayText, out int variablePartStart, out int frozenPartStart,
			out int minFixedPartCharacterLength, out int maxVariablePartPercentLength)
		{
			// Works out what the morphology editor shows for one word component. displayText is
			// the component without markers. variablePartStart is the display index where the
			// variable part starts, or -1. frozenPartStart is the index of a trailing hyphen or en
			// dash, or -1. The two remaining outputs are the limits that apply: at least 2 fixed
			// characters and a maximum variable percentage.
			if (string.IsNullOrEmpty(wordComponentText))
				throw new ArgumentNullException("wordComponentText");

			if (!Enum.IsDefined(typeof(FlatTbMatchingMode), overridingMatchingMode))
				throw new ArgumentOutOfRangeException("overridingMatchingMode");

			if (!Enum.IsDefined(typeof(TermAppCatTool), catTool))
				throw new ArgumentOutOfRangeException("catTool");

			char[] specialSymbols;
			if (catTool == TermAppCatTool.Memsource)
			{
				specialSymbols = new char[] { AppHelpers.Pipe };
				// Memsource text has only "|" removed, so a literal "*" stays visible. MemoQ
				// removes both markers.
				displayText = wordComponentText.Replace(AppHelpers.Pipe.ToString(), string.Empty);
			}
			else
			{
				specialSymbols = new char[] { AppHelpers.Pipe, AppHelpers.Star };
				displayText = wordComponentText.Replace(AppHelpers.Pipe.ToString(), string.Empty).Replace(AppHelpers.Star.ToString(), string.Empty);
			}

			variablePartStart = -1;
			frozenPartStart = -1;
			minFixedPartCharacterLength = 2;
			if (catTool == TermAppCatTool.MemoQ)
			{
				maxVariablePartPercentLength = (displayText.Length > 3) ? 75 : 50;
			}
			else
			{
				maxVariablePartPercentLength = 50;
			}

			// The frozen end is found before the early returns, so NoPrefix and Prefix callers
			// still learn where a trailing hyphen sits.
			if (displayText != string.Empty)
			{
				var lastCharacter = displayText[displayText.Length - 1];
				if (lastCharacter == AppHelpers.HyphenMinus || lastCharacter == AppHelpers.EnDash)
					frozenPartStart = displayText.Length - 1;
			}

			if (overridingMatchingMode == FlatTbMatchingMode.NoPrefix)
				return;

			if ((catTool == TermAppCatTool.MemoQ) && (overridingMatchingMode == FlatTbMatchingMode.Prefix))
				return;

			// An empty display text, for example a component made only of markers, has no variable
			// part.
			if (displayText == string.Empty)
				return;

			// The first marker's index in the raw text equals its display index, because no marker
			// comes before it.
			int firstSpecialSymbolIndex = wordComponentText.IndexOfAny(specialSymbols);
			if (firstSpecialSymbolIndex >= 0)
			{
				// Without a marker, Memsource always gets a variable start, at the frozen end or
				// at the end of the text. MemoQ gets one only for the last component in HalfPrefix
				// mode. Otherwise the start stays -1.
				variablePartStart = firstSpecialSymbolIndex;
			}
			else if (catTool == TermAppCatTool.Memsource)
			{
				// With Memsource, perfect matches require a "|", so this is obligatory.
				variablePartStart = (frozenPartStart == -1) ? displayText.Length : frozenPartStart;
			}
			else if (isLastWordComponent && (catTool == TermAppCatTool.MemoQ) && (overridingMatchingMode == FlatTbMatchingMode.HalfPrefix))
			{
				// With memoQ, a "*" must be present after the last word component.
				variablePartStart = (frozenPartStart == -1) ? displayText.Length : frozenPartStart;
			}

			// Worked example for Memsource "d|omov": the measured length is 5, the variable part
			// may span ceil(0.5*5)=3 characters, so the fixed part must reach index 5-3=2. The
			// marker at 1 is then raised to 2. The floor of 2 also holds when the percentage would
			// allow a shorter fixed part.
			int maximumCharactersInVariablePart = (int)Math.Ceiling(maxVariablePartPercentLength * 0.01 * ((frozenPartStart == -1) ? displayText.Length : frozenPartStart));
			int fixedPartMinimumBeginningIndex = ((frozenPartStart == -1) ? displayText.Length : frozenPartStart) - maximumCharactersInVariablePart;
			if (fixedPartMinimumBeginningIndex < 2)
				fixedPartMinimumBeginningIndex = 2;

			// The clamps run in order: no start stays -1, a start past the frozen end moves onto
			// it, a start past the text moves to its end, and a start too close to the beginning
			// moves up to the minimum.
			if (variablePartStart < 0)
			{
				variablePartStart = -1;
			}
			else if ((frozenPartStart >= 0) && (variablePartStart >= frozenPartStart))
			{
				variablePartStart = frozenPartStart;
			}
			else if (variablePartStart > displayText.Length)
			{
				variablePartStart = displayText.Length;
			}
			else if (variablePartStart < fixedPartMinimumBeginningIndex)
			{
				variablePartStart = fixedPartMinimumBeginningIndex;
			}
			// A one-character component can never have a variable part, whatever the rules above
			// produced.
			if (displayText.Length == 1)
				variablePartStart = -1;

			// A component with no frozen end returns with -1. A frozen index beyond the text is
			// pulled back to its length.
			if (frozenPartStart < 0)
			{
				frozenPartStart = -1;
				return;
			}
			else if (frozenPartStart > displayText.Length)
			{
				frozenPartStart = displayText.Length;
			}
		}

		public static string GetTermMorphologyEditorTip(TermText term, TermTextMorphologyInfo termInfo, out DetailsIconType detailsIconType)
		{
			// Builds the whole-term tooltip in one of three shapes: ready-made TermForms one per
			// line, the inflections of a term with a single component, or numbered lines per
			// component. detailsIconType is None for an empty tip, Details for a normal tip and
			// DetailsWithExclamation when any component is flagged.
			detailsIconType = DetailsIconType.None;

			if (term == null || term.Words == null || term.Words.Length == 0)
				return string.Empty;

			if (termInfo == null)
				return string.Empty;

			// When TermForms is set it decides the tip alone, even if it is empty. Word-level data
			// is then not consulted.
			if (termInfo.TermForms != null)
			{
				string tooltip = string.Join(Environment.NewLine, termInfo.TermForms);
				if (tooltip != string.Empty)
				{
					detailsIconType = DetailsIconType.Details;
					return Properties.Resources.MorphologyTips_TermEditor_TermInflections + Environment.NewLine + tooltip;
				}
				return string.Empty;
			}

			if (termInfo.WordForms == null || termInfo.WordComponentForms == null)
				return string.Empty;

			string separator = ", ";
			string secondAndNextLineSeparator = "," + Environment.NewLine + "   ";
			int approximateLineLength = 100;

			// This pass counts processable components and collects the text of non-processable
			// words. Text before the first processable word becomes the prefix, and any later text
			// becomes the suffix, so a single-component tip can show full term forms.
			int termLength = 0;
			int lastInflectedWord = -1;
			string wordFormPrefix = string.Empty;
			string wordFormSuffix = string.Empty;
			for (int i = 0; i < term.Words.Length; i++)
			{
				if (term.Words[i].IsProcessable)
				{
					termLength += term.Words[i].Parts.Length;
					lastInflectedWord = i;
				}
				else if (lastInflectedWord == -1)
				{
					wordFormPrefix += term.Words[i].Text;
				}
				else
				{
					wordFormSuffix += term.Words[i].Text;
				}
			}

			if (termLength == 1)
			{
				// Displayed: (term forms of the only word component in the term)
				if (termInfo.WordForms[lastInflectedWord] != null)
				{
					// Each form of the single component is wrapped in the surrounding text, then
					// joined with ", " and wrapped near 100 characters. Continuation lines start
					// with three spaces.
					var wordForms = termInfo.WordForms[lastInflectedWord].Select(wordform => wordFormPrefix + wordform + wordFormSuffix);
					string tooltip = StringHelpers.WordWrappedJoin(wordForms, separator, approximateLineLength, secondAndNextLineSeparator);
					if (tooltip != string.Empty)
					{
						detailsIconType = DetailsIconType.Details;
						return Properties.Resources.MorphologyTips_TermEditor_TermInflections + Environment.NewLine + tooltip;
					}
				}
				return string.Empty;
			}

			if (termLength == 0)
			{
				return string.Empty;
			}

			// Multi-component tips number the components from 1 across the whole term and put each
			// on its own line.
			StringBuilder sb = new StringBuilder();

			bool firstWordComponent = true;
			int wordComponentCount = 0;
			for (int i = 0; i < term.Words.Length; i++)
			{
				if (term.Words[i].IsProcessable)
				{
					// Words split into several parts read WordComponentForms[i][j]. Single-part
					// words read WordForms[i]. WordComponentProblemFlags is always indexed by
					// [word][part], with part 0 for single-part words.
					if (term.Words[i].Parts.Length > 1)
					{
						for (int j = 0; j < term.Words[i].Parts.Length; j++)
						{
							wordComponentCount++;
							string wordComponentForms = StringHelpers.WordWrappedJoin(termInfo.WordComponentForms[i][j], separator, approximateLineLength, secondAndNextLineSeparator);
							if (wordComponentForms != string.Empty)
								wordComponentForms = string.Format("{0,2}: {1}", wordComponentCount, wordComponentForms);
							else
								wordComponentForms = string.Format("{0,2}: {1}", wordComponentCount, term.Words[i].Parts[j].Text);

							if (termInfo.WordComponentProblemFlags[i][j] != MorphologyTermWordProblemFlags.NoProblems)
							{
								// A flagged component gets " [!]", and the icon is raised to
								// DetailsWithExclamation. Later components cannot lower it again.
								wordComponentForms += " [!]";
								detailsIconType = DetailsIconType.DetailsWithExclamation;
							}

							if (!firstWordComponent)
							{
								sb.AppendLine();
							}
							else
								firstWordComponent = false;
							sb.Append(wordComponentForms);
						}
					}
					else
					{
						wordComponentCount++;
						// Displayed: "i: term forms" or, e.g., "5: term forms [!]"
						string wordComponentForms = StringHelpers.WordWrappedJoin(termInfo.WordForms[i], separator, approximateLineLength, secondAndNextLineSeparator);
						if (wordComponentForms == string.Empty)
							wordComponentForms = string.Format("{0,2}: {1}", wordComponentCount, term.Words[i].Text); // if there are no inflections, use the "pattern" with the wildcards shown
						else
							wordComponentForms = string.Format("{0,2}: {1}", wordComponentCount, wordComponentForms);

						if (termInfo.WordComponentProblemFlags[i][0] != MorphologyTermWordProblemFlags.NoProblems)
						{
							wordComponentForms += " [!]";
							detailsIconType = DetailsIconType.DetailsWithExclamation;
						}

						if (!firstWordComponent)
						{
							sb.AppendLine();
						}
						else
							firstWordComponent = false;
						sb.Append(wordComponentForms);
					}
				}
			}
			string tooltip2 = sb.ToString();
			if (tooltip2 != string.Empty)
			{
				// The icon is raised to Details only if no flagged component already set the
				// exclamation icon.
				if (detailsIconType == DetailsIconType.None)
					detailsIconType = DetailsIconType.Details;

				return Properties.Resources.MorphologyTips_TermEditor_WordInflections + Environment.NewLine + tooltip2;
			}

			return string.Empty;
		}

		public static string GetWordMorphologyEditorTip(
			TermText term, TermTextMorphologyInfo termInfo, int displayWordIndex,
			out DetailsIconType detailsIconType)
		{
			// Builds the tooltip for one component chosen by displayWordIndex, which counts
			// processable components from 0 across the whole term. For a one-part word followed by
			// a two-part word, index 0 is the first word and indexes 1 and 2 are the two parts.
			// The forms are listed one per line, without the wrapping used by
			// GetTermMorphologyEditorTip.
			detailsIconType = DetailsIconType.None;

			if (term == null || term.Words == null || term.Words.Length == 0)
				return string.Empty;

			if (termInfo == null)
				return string.Empty;

			if (displayWordIndex < 0)
				throw new ArgumentOutOfRangeException("displayWordIndex");

			int wordComponentCount = -1;
			int selectedWord = -1;
			int selectedWordPart = -1;
			// The loop keeps counting after a match. It checks every component, but the selection
			// cannot change once made, because each count is reached once.
			for (int i = 0; i < term.Words.Length; i++)
			{
				if (term.Words[i].IsProcessable)
				{
					for (int j = 0; j < term.Words[i].Parts.Length; j++)
					{
						wordComponentCount++;
						if (displayWordIndex == wordComponentCount)
						{
							selectedWord = i;
							selectedWordPart = j;
						}
					}
				}
			}
			if (selectedWord == -1) // "displayWordIndex" is larger than the count of non-special word components
				return string.Empty;

			if (term.Words[selectedWord].Parts.Length > 1)
			{
				// The bounds checks keep a short or stale TermTextMorphologyInfo from throwing. An
				// empty list of forms leaves the tip empty, with the icon still None.
				if (termInfo.WordComponentForms != null &&
					selectedWord < termInfo.WordComponentForms.Length && selectedWordPart < termInfo.WordComponentForms[selectedWord].Length)
				{
					string tooltip = string.Join(Environment.NewLine, termInfo.WordComponentForms[selectedWord][selectedWordPart]);
					if (tooltip != string.Empty)
					{
						// A flagged component keeps its forms but gets a blank line and a warning
						// text below them.
						if (termInfo.WordComponentProblemFlags[selectedWord][selectedWordPart] != MorphologyTermWordProblemFlags.NoProblems)
						{
							tooltip += Environment.NewLine + Environment.NewLine + Properties.Resources.MorphologyTips_WordEditor_Warning;
							detailsIconType = DetailsIconType.DetailsWithExclamation;
						}
						else
						{
							detailsIconType = DetailsIconType.Details;
						}
						return Properties.Resources.MorphologyTips_WordEditor_WordInflections + Environment.NewLine + tooltip;
					}
				}
			}
			else
			{
				if ((termInfo.WordForms != null) &&
					(selectedWord < termInfo.WordForms.Length) && (termInfo.WordForms[selectedWord] != null))
				{
					string tooltip = string.Join(Environment.NewLine, termInfo.WordForms[selectedWord]);
					if (tooltip != string.Empty)
					{
						if (termInfo.WordComponentProblemFlags[selectedWord][0] != MorphologyTermWordProblemFlags.NoProblems)
						{
							tooltip += Environment.NewLine + Environment.NewLine + Properties.Resources.MorphologyTips_WordEditor_Warning;
							detailsIconType = DetailsIconType.DetailsWithExclamation;
						}
						else
						{
							detailsIconType = DetailsIconType.Details;
						}
						return Properties.Resources.MorphologyTips_WordEditor_WordInflections + Environment.NewLine + tooltip;
					}
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Gets the pattern of the term for the requested CAT tool.
		/// </summary>
		/// <returns><c>False</c> if creating a pattern was not possible.</returns>
		public static bool GetTransformedPattern(TermText term, TermAppCatTool toolFrom, TermAppCatTool toolTo, FlatTbMatchingMode matchingMode, out string newPattern, out FlatTbMatchingMode newMatchingMode)
		{
			// Converts a term's marked pattern from one tool's conventions to the other's and
			// reports the matching mode the result needs. It returns false only for an empty term
			// or for Prefix mode between different tools.
			if (term == null)
				throw new ArgumentNullException("term");

			if (!Enum.IsDefined(typeof(TermAppCatTool), toolFrom))
				throw new ArgumentOutOfRangeException("toolFrom");
			if (!Enum.IsDefined(typeof(TermAppCatTool), toolTo))
				throw new ArgumentOutOfRangeException("toolTo");

			if (!Enum.IsDefined(typeof(FlatTbMatchingMode), matchingMode))
				throw new ArgumentOutOfRangeException("matchingMode");

			newPattern = string.Empty;
			newMatchingMode = matchingMode;

			if (term.Words == null || term.Words.Length == 0)
				return false;

			// The same tool on both sides, or NoPrefix, needs no conversion, and the text is
			// returned as it is.
			if (toolFrom == toolTo)
			{
				newPattern = term.Text;
				return true;
			}

			if ((matchingMode == FlatTbMatchingMode.Prefix))
				return false;

			if (matchingMode == FlatTbMatchingMode.NoPrefix)
			{
				newPattern = term.Text;
				return true;
			}

			int totalWordCount = 0;
			int totalWordPartCount = 0;
			bool customMode = false;

			// Per component, converting to Memsource removes the trailing "*" or "|" and drops a
			// marker before a final hyphen. Converting to MemoQ turns "dom" into "dom*", "dom|"
			// into "dom*", "dom-" into "dom|-" and "dom*-" into "dom|-". A "|" inside a part, as
			// in "do|m", is kept either way.
			foreach (var word in term.Words)
			{
				if (!word.IsProcessable)
				{
					newPattern += word.Text;
				}
				else
				{
					totalWordCount++;
					string newWord = string.Empty;
					for (int i = 0; i < word.Parts.Length; i++)
					{
						totalWordPartCount++;
						string wordPart = word.Parts[i].Text;
						int lastCharIndex = wordPart.Length - 1;
						// An empty part contributes nothing and does not change the counts already
						// taken.
						if (lastCharIndex == -1)
							continue;

						char lastChar = wordPart[lastCharIndex];
						if ((lastChar == HyphenMinus) || (lastChar == EnDash))
						{
							// A lone hyphen, or a marker followed by a hyphen with nothing before
							// it, is copied as it is. There is no fixed part to keep.
							if (lastCharIndex == 0)
							{
								newWord += wordPart;
								continue;
							}
							else
							{
								lastCharIndex--;
								lastChar = wordPart[lastCharIndex];
								if ((lastChar == Pipe) || (lastChar == Star))
								{
									if (lastCharIndex == 0)
									{
										newWord += wordPart;
										continue;
									}
									else if (toolTo == TermAppCatTool.Memsource)
									{
										// remove the symbol before the hyphen
										newWord += wordPart.Substring(0, lastCharIndex) + wordPart[lastCharIndex + 1];
										continue;
									}
									else
									{
										// replace the symbol before the hyphen with "|"
										newWord += wordPart.Substring(0, lastCharIndex) + AppHelpers.Pipe + wordPart[lastCharIndex + 1]; // +1 = hyphen minus
										continue;
									}
								}
							}
						}
						else if (lastChar == Star)
						{
							if (toolTo == TermAppCatTool.Memsource)
							{
								// remove the trailing "*"
								newWord += wordPart.Substring(0, lastCharIndex);
							}
							else
							{
								// keep the trailing "*"
								customMode = true;
								newWord += wordPart;
							}
							continue;
						}

						// Parts ending in a hyphen with no marker before it continue here, and the
						// pipe rules below handle them.
						int pipeCharIndex = wordPart.IndexOf(AppHelpers.Pipe);
						if (pipeCharIndex == -1)
						{
							if (toolTo == TermAppCatTool.Memsource)
							{
								newWord += wordPart;
							}
							else
							{
								lastChar = wordPart[wordPart.Length - 1];
								if ((lastChar == HyphenMinus) || (lastChar == EnDash))
								{
									if (wordPart.Length == 1)
										newWord += wordPart;
									else
									{
										newWord = newWord + wordPart.Substring(0, wordPart.Length - 1) + Pipe + lastChar;
									}
								}
								else
								{
									// Any "*" kept or added for MemoQ sets customMode, so the
									// result is at least Custom unless the single-word case below
									// applies.
									customMode = true;
									newWord += wordPart + "*";
								}
							}
						}
						else if (pipeCharIndex == wordPart.Length - 1)
						{
							if (toolTo == TermAppCatTool.Memsource)
							{
								newWord += wordPart.Substring(0, pipeCharIndex);
							}
							else
							{
								customMode = true;
								newWord += wordPart.Substring(0, pipeCharIndex) + "*";
							}
						}
						else // wordPart contains the prefix mark "|", but not at the end
						{
							newWord += wordPart;
						}
					}
					newPattern += newWord;
				}
			}

			// A "|" anywhere in the result means Custom. Otherwise the mode passed in is returned
			// unchanged.
			bool specialSymbolsPresentInNewPattern = newPattern.IndexOf(AppHelpers.Pipe) >= 0;
			if (specialSymbolsPresentInNewPattern || customMode)
			{
				// Example: the Memsource term "dom", one word with one part, becomes "dom*" above.
				// Because it has no pipe and goes to MemoQ, it ends as "dom" in HalfPrefix mode
				// instead of Custom.
				if (!specialSymbolsPresentInNewPattern && (toolTo == TermAppCatTool.MemoQ) && (totalWordCount == 1) && (totalWordPartCount == 1))
				{
					// Special case: Memsource has no HalfPrefix setting, so a special one-word term is used to denote that mode
					// If the final pattern does not have a single "|", and we're moving to memoQ, exactly one word, which must be the only word component in the term, must be present.
					newMatchingMode = FlatTbMatchingMode.HalfPrefix; // If the two other conditions hold, this mode is possible in memoQ.
					newPattern = newPattern.Substring(0, newPattern.Length - 1); // Remove the star (as this is the HalfPrefix mode).
				}
				else
				{
					newMatchingMode = FlatTbMatchingMode.Custom;
				}
			}

			return true;
		}

		public static void AddSpecialSymbols(TermText term, TermAppCatTool catTool, TermTextMorphologyInfo termInfo, out FlatTbMatchingMode matchingMode, bool useAcronymMorphing = false, bool noExact = false)
		{
			// Adds markers to every component from its known inflections and rewrites the term in
			// place. The resulting mode is NoPrefix when every component stays exact, Custom when
			// any component needed a marker, and HalfPrefix otherwise.
			if (term == null)
				throw new ArgumentNullException("term");
			if (termInfo == null)
				throw new ArgumentNullException("termInfo");

			matchingMode = FlatTbMatchingMode.HalfPrefix;

			// The total number of processable components lets the loop tell which component is the
			// last one in the term.
			int termLength = 0;
			for (int k = 0; k < term.Words.Length; k++)
			{
				if (term.Words[k].IsProcessable)
				{
					termLength += term.Words[k].Parts.Length;
				}
			}

			bool exactUntilNow = true;
			int wordComponentCount = -1;
			string newTerm = string.Empty;
			for (int i = 0; i < term.Words.Length; i++)
			{
				if (!term.Words[i].IsProcessable)
				{
					newTerm += term.Words[i].Text;
				}
				else
				{
					FlatTbMatchingMode specialCaseMatchingMode;
					bool isLastWordComponent;

					string newWord = string.Empty;
					for (int j = 0; j < term.Words[i].Parts.Length; j++)
					{
						wordComponentCount++;
						// isLastWordComponent and exactUntilNow are passed down, because MemoQ may
						// leave the final component without "*" only if all earlier components
						// stayed exact.
						isLastWordComponent = wordComponentCount == termLength - 1;
						List<string> inflections;
						if (term.Words[i].Parts.Length > 1)
						{
							// The inflection source follows the same indexing as the tooltips:
							// WordComponentForms[i][j] for multi-part words and WordForms[i] for
							// single-part words.
							inflections = termInfo.WordComponentForms[i][j];
						}
						else
						{
							inflections = termInfo.WordForms[i];
						}
						string newWordPart = AddSpecialSymbols(term.Words[i].Parts[j].Text, inflections, catTool, isLastWordComponent, exactUntilNow, out specialCaseMatchingMode, useAcronymMorphing, noExact);

						term.Words[i].Parts[j].Text = newWordPart;
						if (specialCaseMatchingMode == FlatTbMatchingMode.Custom)
							matchingMode = FlatTbMatchingMode.Custom;

						// Any component that is not exact makes every later component non-exact
						// for this rule.
						if (specialCaseMatchingMode != FlatTbMatchingMode.NoPrefix)
						{
							exactUntilNow = false;
						}

						newWord += newWordPart;
					}

					term.Words[i].Text = newWord;
					newTerm += newWord;
				}
			}
			term.Text = newTerm;

			if (exactUntilNow)
			{
				matchingMode = FlatTbMatchingMode.NoPrefix;
			}
		}

		private static string AddSpecialSymbols(string termWord, List<string> termWordForms, TermAppCatTool catTool, bool isLastWordComponent, bool previousComponentsExact, out FlatTbMatchingMode matchingMode, bool useAcronymMorphing = false, bool noExact = false)
		{
			if (termWord == null)
				throw new ArgumentNullException("termWord");

			// Derives one component's markers from its inflections. variablePartBegins becomes the
			// shortest common prefix across the accepted forms, and fixedPartEnds the length of
			// the longest accepted form. A form sharing fewer than 2 leading characters is skipped
			// entirely.
			matchingMode = FlatTbMatchingMode.HalfPrefix;
			int variablePartBegins;
			int fixedPartEnds;
			variablePartBegins = fixedPartEnds = termWord.Length;
			// Comparison is done on lowercase copies, and CompareChars also treats ё and е as
			// equal. The markers are still inserted into the original, unlowered termWord.
			string term = termWord.ToLowerInvariant();
			if (termWordForms != null)
			{
				foreach (var wordForm in termWordForms)
				{
					string form = wordForm.ToLowerInvariant();
					// Worked example: "casa" with forms "casa", "case" and "casas". "casa" keeps
					// the prefix at 4, "case" cuts it to 3, and "casas" keeps 3 and raises the
					// longest length to 5. The result is "cas|a" for either tool, in Custom mode.
					int sameForBeginning = variablePartBegins;
					int differentAfter = fixedPartEnds;
					if (form.Length < term.Length)
					{
						// A form shorter than the term bounds the comparison, so indexing form[k]
						// stays in range.
						sameForBeginning = Math.Min(sameForBeginning, form.Length);
					}

					for (int k = 0; k < sameForBeginning; k++)
					{
						if (!CompareChars(term[k], form[k]))
						{
							sameForBeginning = k;
							break;
						}
					}

					if (differentAfter < form.Length)
						differentAfter = form.Length;

					if (sameForBeginning >= 2) // at least 2 symbols
					{
						variablePartBegins = sameForBeginning;
						fixedPartEnds = differentAfter;
					}
				}
			}

			// noExact pretends one longer form exists when none was seen. A word whose forms all
			// equal it then takes the HalfPrefix path instead of ending as NoPrefix.
			if (noExact)
			{
				if (fixedPartEnds == termWord.Length)
					fixedPartEnds++;
			}

			string newWord = string.Empty;
			// variablePartBegins starts at the word length and only drops to values of 2 or more,
			// so only an empty word reaches the else branch, which returns it unchanged in
			// HalfPrefix mode.
			if (variablePartBegins > 0)
			{
				if (variablePartBegins < termWord.Length)
				{
					if (catTool == TermAppCatTool.MemoQ)
					{
						newWord = termWord.Insert(variablePartBegins, AppHelpers.Pipe.ToString());
						matchingMode = FlatTbMatchingMode.Custom;
					}
					else if (variablePartBegins == termWord.Length - 1 && (termWord[termWord.Length - 1] == AppHelpers.HyphenMinus || termWord[termWord.Length - 1] == AppHelpers.EnDash))
					{
						bool noMorphingRequired = fixedPartEnds - termWord.Length <= Math.Ceiling(0.5 * termWord.Length);
						if (noMorphingRequired)
						{
							newWord = termWord;
						}
						else
						{
							newWord = termWord.Insert(variablePartBegins, AppHelpers.Pipe.ToString());
							matchingMode = FlatTbMatchingMode.Custom;
						}

					}
					else
					{
						newWord = termWord.Insert(variablePartBegins, AppHelpers.Pipe.ToString());
						matchingMode = FlatTbMatchingMode.Custom;
					}
				}
				else if (fixedPartEnds > termWord.Length)
				{
					// Example: "cat" with the form "cats" has 1 extra character, within
					// ceil(0.5*3)=2. MemoQ then leaves the word plain only if it is the last
					// component and all earlier ones were exact; otherwise it becomes "cat*" in
					// Custom mode. Memsource always keeps "cat" in HalfPrefix mode.
					bool noMorphingRequired = (fixedPartEnds - termWord.Length) <= Math.Ceiling(0.5 * termWord.Length);
					if (catTool == TermAppCatTool.MemoQ)
					{
						if (!isLastWordComponent || !previousComponentsExact || !noMorphingRequired)
						{
							newWord = termWord + AppHelpers.Star.ToString();
							matchingMode = FlatTbMatchingMode.Custom;
						}
						else
							newWord = termWord;
					}
					else
					{
						newWord = termWord;
					}
				}
				else
				{
					// No form varies the word, so it is matched exactly, unless acronym morphing
					// is on and StringHelpers.IsAcronym accepts it.
					newWord = termWord;
					matchingMode = FlatTbMatchingMode.NoPrefix;

					if (useAcronymMorphing && StringHelpers.IsAcronym(termWord))
					{
						matchingMode = FlatTbMatchingMode.HalfPrefix;

						if (catTool == TermAppCatTool.MemoQ)
						{
							// As the matching mode changed from NoPrefix to HalfPrefix, memoQ needs the "*"
							if (!isLastWordComponent || !previousComponentsExact)
							{
								newWord += AppHelpers.Star.ToString();
								matchingMode = FlatTbMatchingMode.Custom;
							}
						}
					}
				}
			}
			else
			{
				newWord = termWord;
			}

			return newWord;
		}

		/// <summary>
		/// Adds special Morphology symbols to the term as if it was a Memsource Cloud term.
		/// </summary>
		/// <remarks>Morphologically similar acronyms are given exact match priority.</remarks>
		public static void AddSpecialSymbols_AcronymEngine(TermText term, TermAppCatTool catTool, out FlatTbMatchingMode matchingMode, bool useAcronymMorphing = false)
		{
			// Marks components without any inflection data. Each component is HalfPrefix, except
			// that acronyms count as exact when useAcronymMorphing is off. For MemoQ, a non-exact
			// component gets "*" unless it is the last one and everything before it was exact.
			if (term == null)
				throw new ArgumentNullException("term");

			matchingMode = FlatTbMatchingMode.HalfPrefix;

			int termLength = 0;
			for (int k = 0; k < term.Words.Length; k++)
			{
				if (term.Words[k].IsProcessable)
				{
					termLength += term.Words[k].Parts.Length;
				}
			}

			bool exactUntilNow = true;
			int wordComponentCount = -1;
			string newTerm = string.Empty;
			for (int i = 0; i < term.Words.Length; i++)
			{
				if (!term.Words[i].IsProcessable)
				{
					newTerm += term.Words[i].Text;
				}
				else
				{
					FlatTbMatchingMode specialCaseMatchingMode; // in memoQ, the given symbols are not always enough: if this is not NoPrefix, the HalfPrefix mode is shown (there's a "*" at the end)
					bool isLastWordComponent;

					string newWord = string.Empty;
					for (int j = 0; j < term.Words[i].Parts.Length; j++)
					{
						wordComponentCount++;
						isLastWordComponent = wordComponentCount == termLength - 1;
						string wordPartText = term.Words[i].Parts[j].Text;

						string newWordPart = wordPartText;
						specialCaseMatchingMode = FlatTbMatchingMode.HalfPrefix;

						// Example with MemoQ: for the components "ABC" and then "engine", the
						// acronym stays exact and "engine" is last, so it stays plain, and the
						// result is HalfPrefix. With "engine" first, it becomes "engine*", and the
						// mode is Custom.
						if (!useAcronymMorphing && StringHelpers.IsAcronym(wordPartText))
						{
							specialCaseMatchingMode = FlatTbMatchingMode.NoPrefix;
						}
						else
						{
							if (catTool == TermAppCatTool.MemoQ)
							{
								if (!isLastWordComponent || !exactUntilNow)
								{
									newWordPart = newWordPart + Star;
									specialCaseMatchingMode = FlatTbMatchingMode.Custom;
								}
							}
						}

						term.Words[i].Parts[j].Text = newWordPart;
						if (specialCaseMatchingMode == FlatTbMatchingMode.Custom)
							matchingMode = FlatTbMatchingMode.Custom;

						if (specialCaseMatchingMode != FlatTbMatchingMode.NoPrefix)
						{
							exactUntilNow = false;
						}

						newWord += newWordPart;
					}

					term.Words[i].Text = newWord;
					newTerm += newWord;
				}
			}
			term.Text = newTerm;

			// Only a term made entirely of exact components comes out as NoPrefix.
			if (exactUntilNow)
			{
				matchingMode = FlatTbMatchingMode.NoPrefix;
			}
		}

		/// <summary>
		/// Adds special Morphology symbols to the term based on the given pattern.
		/// </summary>
		/// <returns>A clone of the original <paramref name="term"/> with added symbols - or <c>null</c> if the pattern did not match the term exactly.</returns>
		public static TermText AddSpecialSymbols_FromPattern(TermText term, string pattern)
		{
			// Copies the markers of a saved pattern onto a term while keeping the term's own
			// letters and case. For example, the term "Casa" with the pattern "cas|a" gives
			// "Cas|a". The original term is never modified, only its clone.
			if (term == null)
				throw new ArgumentNullException("term");
			if (string.IsNullOrEmpty(pattern))
				throw new ArgumentNullException("pattern");

			TermText newTerm = term.Clone();

			// An identical pattern or a term with no words returns the unchanged clone rather than
			// null.
			if (term.Words == null || term.Words.Length == 0 || term.Text == pattern)
				return newTerm;

			int patternPos = 0;
			string newText = string.Empty;
			for (int i = 0; i < term.Words.Length; i++)
			{
				if (!term.Words[i].IsProcessable)
				{
					string text = term.Words[i].Text;
					// Non-processable text must match the pattern exactly, with case, and any
					// mismatch rejects the whole pattern.
					if ((patternPos + text.Length <= pattern.Length) && string.Equals(text, pattern.Substring(patternPos, text.Length), StringComparison.Ordinal))
					{
						newText += text;
						patternPos += text.Length;
					}
					else
					{
						return null;
					}
				}
				else
				{
					string newWordText = string.Empty;
					for (int j = 0; j < term.Words[i].Parts.Length; j++)
					{
						string wordPart = term.Words[i].Parts[j].Text;
						// A part longer than the rest of the pattern cannot match, so the pattern
						// is rejected before comparing characters.
						if (patternPos + wordPart.Length > pattern.Length)
						{
							return null;
						}
						string newWordPart = wordPart;
						int wordPartPos = 0;
						int alreadyAdded = 0;
						while (patternPos < pattern.Length)
						{
							// Letters are compared one at a time, ignoring case. After each match,
							// at most one "|" or "*" in the pattern is copied in at that point.
							// alreadyAdded shifts later insert positions by the number of markers
							// inserted so far.
							if (string.Equals(wordPart.Substring(wordPartPos, 1), pattern.Substring(patternPos, 1), StringComparison.OrdinalIgnoreCase))
							{
								// the words match until now
								patternPos++;
								wordPartPos++;
								if (patternPos < pattern.Length)
								{
									// the pattern contains a special symbol at the next position
									var lastSpecialChar = pattern[patternPos];
									if (lastSpecialChar == Pipe || lastSpecialChar == Star)
									{
										patternPos++;
										newWordPart = newWordPart.Substring(0, wordPartPos + alreadyAdded) + lastSpecialChar + newWordPart.Substring(wordPartPos + alreadyAdded);
										alreadyAdded++;
									}
								}
								// Checking for the end only after the marker step means a marker
								// right after the part's last letter, as in "casa*", is still
								// copied into that part.
								if (wordPartPos == wordPart.Length)
								{
									// the whole word matched the pattern
									break;
								}
							}
							else
							{
								// not equal => words don't match
								return null;
							}
						}
						newTerm.Words[i].Parts[j].Text = newWordPart;
						newWordText += newWordPart;
					}
					newTerm.Words[i].Text = newWordText;
					newText += newWordText;
				}
			}
			newTerm.Text = newText;

			return newTerm;
		}

		public static TermPatternUpdateTypeEx GetTermPatternUpdateTypeEx(TermPatternUpdateType termPatternUpdateType, bool update)
		{
			// Each known update type splits by the update flag into its update and no-update
			// variants. Any other type maps to InitialPattern, whatever the flag says.
			if (termPatternUpdateType == TermPatternUpdateType.SuggestedPattern)
			{
				if (!update)
					return TermPatternUpdateTypeEx.SuggestedPatternNoUpdate;
				else
					return TermPatternUpdateTypeEx.SuggestedPatternUpdate;
			}
			else if (termPatternUpdateType == TermPatternUpdateType.UserPattern)
			{
				if (!update)
					return TermPatternUpdateTypeEx.UserPatternNoUpdate;
				else
					return TermPatternUpdateTypeEx.UserPatternUpdate;
			}
			else
				return TermPatternUpdateTypeEx.InitialPattern;
		}

		/// <summary>
		/// Gives localized yes or no texts for display.
		/// </summary>
		public static string BoolToLocalizedString(bool value)
		{
			if (value)
				return Properties.Resources.Boolean_Yes;
			else
				return Properties.Resources.Boolean_No;
		}

		/// <summary>
		/// Checks if a string has at least 1 letter in Russian or Ukrainian.
		/// </summary>
		public static bool HasRussianUkrainianWords(string word, bool includeUkrainianLetters = true)
		{
			int allLetters = 0;
			int russianLetters = 0;
			// Only the second count matters here. One letter in the ranges GetCharacterCounts
			// checks is enough, and with includeUkrainianLetters false, only its first test
			// counts.
			GetCharacterCounts(word, out allLetters, out russianLetters, includeUkrainianLetters);

			return russianLetters > 0;
		}

		/// <summary>
		/// Checks if a string has more uppercase letters than lowercase letters.
		/// </summary>
		public static bool IsMostlyUppercase(string word)
		{
			// Titlecase letters count as uppercase, and digits and punctuation are ignored. "ABc"
			// is mostly uppercase, while "Ab" is a tie and returns false.
			if (word.Length == 0)
				return false;

			int upperCount = 0;
			int lowerCount = 0;
			for (int i = 0; i < word.Length; i++)
			{
				UnicodeCategory c = char.GetUnicodeCategory(word[i]);
				if (c == UnicodeCategory.UppercaseLetter || c == UnicodeCategory.TitlecaseLetter)
				{
					upperCount++;
				}
				else if (c == UnicodeCategory.LowercaseLetter)
				{
					lowerCount++;
				}
			}

			return upperCount > lowerCount;
		}
		
		public static string InflectWithTemplate(string term, string inflectionTemplate)
		{
			// Copies the markers of a template onto a term while keeping the term's letters. The
			// term comes back unchanged when either string is empty, when the template is shorter,
			// when it has no markers, or when it differs from the term in more than markers and
			// letter case.
			if ((term == string.Empty) || (inflectionTemplate == string.Empty))
				return term;

			if (inflectionTemplate.Length < term.Length)
				return term;

			if (inflectionTemplate.IndexOf(AppHelpers.Star) == -1 &&
				inflectionTemplate.IndexOf(AppHelpers.Pipe) == -1)
				return term;

			if (!string.Equals(inflectionTemplate.Replace("|", "").Replace("*", ""), term, StringComparison.OrdinalIgnoreCase))
				return term;

			string returnValue = string.Empty;
			int curPosInPattern = 0;
			// Example: for the term "Casa" with the template "cas|a", the first three letters copy
			// across and the template position reaches 3. The "|" there is emitted with "a" and
			// the position advances by 2, giving "Cas|a". Only one marker is taken before each
			// letter.
			for (int i = 0; i < term.Length; i++)
			{
				string termChar = term.Substring(i, 1);
				string patternChar = inflectionTemplate.Substring(curPosInPattern, 1);
				if (patternChar == AppHelpers.Star.ToString() || patternChar == AppHelpers.Pipe.ToString())
				{
					returnValue += patternChar + termChar;
					curPosInPattern += 2;
				}
				else
				{
					returnValue += termChar;
					curPosInPattern++;
				}
			}
			// A marker left after the last letter, as in "casa*", is appended, giving "Casa*".
			if (curPosInPattern < inflectionTemplate.Length)
				returnValue += inflectionTemplate.Substring(curPosInPattern);

			return returnValue;
		}

		/// <summary>
		/// Creates a <c>filePath + "_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm")</c> filename and returns it.
		/// </summary>
		/// <returns>A <c>string.Empty</c> filename if the file to back up does not exist.</returns>
		public static string GetFileBackupPath(string filePath)
		{
			if (string.IsNullOrEmpty(filePath))
			{
				throw new ArgumentNullException("filePath");
			}

			// A missing source file returns "" so the caller can skip the backup without an
			// exception.
			if (!File.Exists(filePath))
			{
				return string.Empty;
			}

			var retryIndex = 0;
			var directory = Path.GetDirectoryName(filePath);
			// The name uses local time to the minute. "report.xlsx" becomes
			// "report_<timestamp>.xlsx". If that file exists, it becomes
			// "report_<timestamp>-01.xlsx", then "-02", and so on, with two-digit numbers.
			var secondHalf = Path.GetFileNameWithoutExtension(filePath) + "_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm");
			var extension = Path.GetExtension(filePath);
			var newName = string.Empty;
			// The loop only ends on a name that does not exist yet. Because it checks before
			// returning and creates nothing, another writer could still take the name afterwards.
			while (true)
			{
				newName = Path.Combine(directory, secondHalf + (retryIndex > 0 ? string.Format("-{0:00}", retryIndex) : string.Empty) + extension);
				if (!File.Exists(newName))
					break;
				retryIndex++;
			}

			return newName;
		}

		
		private static void GetCharacterCounts(string word, out int allLetters, out int russianLetters, bool includeUkrainianLetters = true)
		{
			allLetters = 0;
			russianLetters = 0;
			// Non-letters are skipped. Each letter goes into exactly one count: the Cyrillic
			// ranges named in the comments, or the extra code points checked only when
			// includeUkrainianLetters is set, add to russianLetters, and every other letter adds
			// to allLetters.
			foreach (char c in word)
			{
				int unicodeValue = c;
				if (Char.IsLetter(c))
				{
					if (((unicodeValue >= 1072 && unicodeValue <= 1103) || // a-я
						(unicodeValue == 1105 || unicodeValue == 1025) || // ё, Ё
						(unicodeValue >= 1040 && unicodeValue <= 1071))) // A-Я
					{
						// Russian unique symbol.
						russianLetters = russianLetters + 1;
					}
					else if (includeUkrainianLetters && (unicodeValue == 1110 || unicodeValue == 1111 || unicodeValue == 105 || unicodeValue == 1030 || unicodeValue == 1031 || unicodeValue == 73))
					{
						// Ukrainian initial symbols.
						russianLetters = russianLetters + 1;
					}
					else
					{
						allLetters = allLetters + 1;
					}
				}
			}
		}

		/// <summary>
		/// Compares 2 characters, returns <c>true</c> if they are equal
		/// </summary>
		private static bool CompareChars(char char1, char char2)
		{
			// The comparison is exact and case-sensitive apart from this folding of ё to е in both
			// cases, so callers lowercase first, as AddSpecialSymbols does.
			if (char1 == 'ё')
				char1 = 'е';
			if (char1 == 'Ё')
				char1 = 'Е';

			if (char2 == 'ё')
				char2 = 'е';
			if (char2 == 'Ё')
				char2 = 'Е';

			return char1 == char2;
		}
	}
}
