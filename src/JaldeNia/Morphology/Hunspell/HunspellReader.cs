using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace JaldeNia.Morphology.Hunspell
{
	/// <summary>
	/// Reads a Hunspell dictionary (.dic) and its affix file (.aff) into a
	/// <see cref="HunspellMorphingEngine"/>.
	/// </summary>
	/// <remarks>
	/// Understood from the affix file: SET (the files' encoding), FLAG (long, num, UTF-8), AF (flag
	/// aliases) and the PFX/SFX blocks; everything else is left to the spell checker.
	/// </remarks>
	public class HunspellReader
	{
		private const int Utf8CodePage = 65001;
		private const int Latin1CodePage = 28591;

		private static readonly char[] _fieldSeparators = new char[] { ' ', '\t' };

		private string _dicPath;
		private string _affPath;
		private int _encodingCode;

		/// <param name="dicPath">Path of the .dic file.</param>
		/// <param name="affPath">Path of the .aff file.</param>
		public HunspellReader(string dicPath, string affPath)
		{
			if (dicPath == null)
				throw new ArgumentNullException("dicPath");
			if (affPath == null)
				throw new ArgumentNullException("affPath");

			_dicPath = dicPath;
			_affPath = affPath;
		}

		/// <summary>
		/// Gets the code page of the dictionary files, as named by the SET line of the affix file
		/// (65001 for UTF-8); 0 until <see cref="Read"/> has run or when the encoding is unknown.
		/// </summary>
		public int EncodingCode
		{
			get { return _encodingCode; }
		}

		/// <summary>
		/// Reads both files.
		/// </summary>
		/// <returns>The filled engine, or null when one of the files does not exist.</returns>
		public HunspellMorphingEngine Read()
		{
			if (!File.Exists(_dicPath) || !File.Exists(_affPath))
				return null;

			byte[] affBytes = File.ReadAllBytes(_affPath);
			_encodingCode = DetectEncodingCode(affBytes);
			Encoding encoding = Encoding.GetEncoding(_encodingCode != 0 ? _encodingCode : Latin1CodePage);

			HunspellMorphingEngine engine = new HunspellMorphingEngine();
			ReadAffixes(engine, encoding.GetString(affBytes));
			ReadWords(engine, encoding);

			return engine;
		}

		#region Affix file

		internal static int DetectEncodingCode(byte[] affBytes)
		{
			bool hasUtf8Bom = affBytes.Length >= 3 && affBytes[0] == 0xEF && affBytes[1] == 0xBB && affBytes[2] == 0xBF;

			// the SET line is ASCII, so any single-byte reading finds it
			string text = Encoding.GetEncoding(Latin1CodePage).GetString(affBytes);
			using (StringReader reader = new StringReader(text))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					string[] fields = SplitFields(line.TrimStart('\u00EF', '\u00BB', '\u00BF'));
					if (fields.Length >= 2 && fields[0] == "SET")
						return GetCodePage(fields[1]);
				}
			}

			// Hunspell reads a file without SET as ISO8859-1; a UTF-8 byte order mark says otherwise
			return hasUtf8Bom ? Utf8CodePage : Latin1CodePage;
		}

		private static int GetCodePage(string encodingName)
		{
			string name = encodingName.ToUpperInvariant();
			int isoPart;

			if (name == "UTF-8")
				return Utf8CodePage;
			if (name.StartsWith("ISO8859-", StringComparison.Ordinal) && Int32.TryParse(name.Substring(8), out isoPart))
				return 28590 + isoPart;
			if (name == "KOI8-R")
				return 20866;
			if (name == "KOI8-U")
				return 21866;
			if (name.StartsWith("MICROSOFT-CP", StringComparison.Ordinal) && Int32.TryParse(name.Substring(12), out isoPart))
				return isoPart;
			if (name == "TIS620-2533")
				return 874;

			try
			{
				return Encoding.GetEncoding(encodingName).CodePage;
			}
			catch (ArgumentException)
			{
				return 0;
			}
		}

		private void ReadAffixes(HunspellMorphingEngine engine, string affText)
		{
			int aliasesLeft = 0;
			// lines left in the current PFX/SFX block, by "PFX flag" / "SFX flag"
			Dictionary<string, int> ruleLinesLeft = new Dictionary<string, int>(StringComparer.Ordinal);

			using (StringReader reader = new StringReader(affText))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					string[] fields = SplitFields(line.TrimStart('\uFEFF'));
					if (fields.Length == 0 || fields[0].StartsWith("#", StringComparison.Ordinal))
						continue;

					switch (fields[0])
					{
						case "FLAG":
							if (fields.Length >= 2)
								engine.AffixType = GetAffixType(fields[1]);
							break;

						case "AF":
							if (fields.Length < 2)
								break;
							if (aliasesLeft > 0)
							{
								engine.AddAffixCompressionEntry(fields[1]);
								aliasesLeft--;
							}
							else
							{
								Int32.TryParse(fields[1], out aliasesLeft);
								engine.AllocateAffixCompressionList(aliasesLeft);
							}
							break;

						case "PFX":
						case "SFX":
							ReadAffixLine(engine, fields, ruleLinesLeft);
							break;
					}
				}
			}
		}

		private static HunspellAffixType GetAffixType(string flagType)
		{
			switch (flagType)
			{
				case "long":
					return HunspellAffixType.DoubleLetterSuffix;
				case "num":
					return HunspellAffixType.NumericalSuffix;
				default:
					// UTF-8 flags are single characters of the decoded text
					return HunspellAffixType.SingleLetterSuffix;
			}
		}

		private static void ReadAffixLine(HunspellMorphingEngine engine, string[] fields, Dictionary<string, int> ruleLinesLeft)
		{
			if (fields.Length < 4)
				return;

			bool isSuffix = fields[0] == "SFX";
			string flag = fields[1];
			string blockKey = fields[0] + " " + flag;

			int linesLeft;
			ruleLinesLeft.TryGetValue(blockKey, out linesLeft);

			int count;
			if (linesLeft == 0 && (fields[2] == "Y" || fields[2] == "N") && Int32.TryParse(fields[3], out count))
			{
				// block header: PFX flag cross_product count
				engine.StartAffix(isSuffix, flag, fields[2] == "Y", count);
				ruleLinesLeft[blockKey] = count;
				return;
			}

			// rule: PFX flag stripping affix[/flags] [condition [morphological fields]]
			string stripped = fields[2];
			string addition = fields[3];
			string condition = (fields.Length > 4) ? fields[4] : ".";

			// "0/flags" is an empty affix with further flags
			if (addition.StartsWith("0/", StringComparison.Ordinal))
				addition = addition.Substring(1);

			engine.AddAffixVariant(flag, isSuffix, stripped, condition, addition);

			if (linesLeft > 0)
				ruleLinesLeft[blockKey] = linesLeft - 1;
		}

		#endregion

		#region Dictionary file

		private void ReadWords(HunspellMorphingEngine engine, Encoding encoding)
		{
			using (StreamReader reader = new StreamReader(_dicPath, encoding, true))
			{
				string line;
				bool countRead = false;

				while ((line = reader.ReadLine()) != null)
				{
					line = line.Trim('\uFEFF', ' ', '\t');
					if (line.Length == 0 || line[0] == '#')
						continue;

					if (!countRead)
					{
						// the first line holds the approximate word count
						int count;
						Int32.TryParse(line, out count);
						engine.AllocateWordList(count);
						countRead = true;
						continue;
					}

					// drop the morphological fields
					int fieldEnd = line.IndexOfAny(_fieldSeparators);
					if (fieldEnd >= 0)
						line = line.Substring(0, fieldEnd);

					string word;
					string flags;
					SplitWordEntry(line, out word, out flags);

					if (word.Length > 0)
						engine.AddWord(word, flags);
				}
			}
		}

		/// <summary>
		/// Splits "word/flags" at the first slash that is not written as "\/".
		/// </summary>
		private static void SplitWordEntry(string entry, out string word, out string flags)
		{
			int slash = entry.IndexOf('/');
			while (slash > 0 && entry[slash - 1] == '\\')
			{
				slash = entry.IndexOf('/', slash + 1);
			}

			if (slash >= 0)
			{
				word = entry.Substring(0, slash);
				flags = entry.Substring(slash + 1);
			}
			else
			{
				word = entry;
				flags = null;
			}

			word = word.Replace("\\/", "/");
		}

		#endregion

		private static string[] SplitFields(string line)
		{
			return line.Split(_fieldSeparators, StringSplitOptions.RemoveEmptyEntries);
		}
	}
}
