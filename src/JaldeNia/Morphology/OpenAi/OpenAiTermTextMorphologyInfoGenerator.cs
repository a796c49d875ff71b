using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using TME;

namespace JaldeNia.Morphology.OpenAi
{
	/// <summary>
	/// Gets the morphology info of a term from the OpenAI service: the forms of the whole term as the
	/// service gives them, and each form read into words and word components and lined up with the
	/// term's own words and components.
	/// </summary>
	public class OpenAiTermTextMorphologyInfoGenerator
	{
		private readonly TermTextReader _reader;
		private readonly OpenAiService _service;

		/// <summary>
		/// Creates a generator.
		/// </summary>
		/// <param name="reader">Reads the forms the service gives into words and components.</param>
		/// <param name="service">The OpenAI service.</param>
		public OpenAiTermTextMorphologyInfoGenerator(TermTextReader reader, OpenAiService service)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");
			if (service == null)
				throw new ArgumentNullException("service");

			_reader = reader;
			_service = service;
		}

		/// <summary>
		/// Gets the forms of the term from the service. A form whose words do not line up with the
		/// term's words is kept in <see cref="TermTextMorphologyInfo.TermForms"/> only.
		/// </summary>
		/// <param name="term">The term (without fuzzy symbols).</param>
		/// <param name="appLanguageCode">The program's code of the term's language (e.g. "ru", "pt-br").</param>
		/// <param name="cancellationToken">Cancels the request.</param>
		/// <remarks>
		/// The service's exceptions are passed on: <see cref="OpenAiInIgnoreListException"/> for an
		/// ignored term, <see cref="System.Net.Http.HttpRequestException"/> for a failed request.
		/// </remarks>
		public TermTextMorphologyInfo GetInfo(TermText term, string appLanguageCode, CancellationToken cancellationToken)
		{
			if (term == null)
				throw new ArgumentNullException("term");
			if (string.IsNullOrEmpty(appLanguageCode))
				throw new ArgumentNullException("appLanguageCode");

			// Acronyms keep their case in the request, as the prompt asks the forms to.
			List<string> termForms = _service.GetInflections(term.Text, GetLanguageName(appLanguageCode), appLanguageCode,
				cancellationToken, term.ContainsAcronyms());

			int wordCount = term.Words.Length;
			TermTextMorphologyInfo info = new TermTextMorphologyInfo();
			info.TermForms = termForms;
			info.WordForms = new List<string>[wordCount];
			info.WordComponentForms = new List<string>[wordCount][];
			info.WordComponentProblemFlags = new MorphologyTermWordProblemFlags[wordCount][];
			for (int i = 0; i < wordCount; i++)
			{
				int partCount = term.Words[i].IsProcessable ? term.Words[i].Parts.Length : 0;
				info.WordComponentForms[i] = new List<string>[partCount];
				info.WordComponentProblemFlags[i] = new MorphologyTermWordProblemFlags[partCount];
				if (!term.Words[i].IsProcessable)
					continue;

				info.WordForms[i] = new List<string>();
				for (int j = 0; j < partCount; j++)
					info.WordComponentForms[i][j] = new List<string>();
			}

			// A piece after a delimiter keeps its leading space; the forms get it too, so that their words line up.
			string leadingSpace = term.Text.Substring(0, term.Text.Length - term.Text.TrimStart().Length);
			foreach (string termForm in termForms)
			{
				List<TermText> read = _reader.Read(leadingSpace + termForm.Trim());
				if (read.Count == 0 || !HaveSameWords(term, read[0]))
					continue;

				TermText form = read[0];
				for (int i = 0; i < wordCount; i++)
				{
					if (!term.Words[i].IsProcessable)
						continue;

					AddForm(info.WordForms[i], form.Words[i].Text);
					if (form.Words[i].Parts.Length == term.Words[i].Parts.Length)
					{
						for (int j = 0; j < term.Words[i].Parts.Length; j++)
							AddForm(info.WordComponentForms[i][j], form.Words[i].Parts[j].Text);
					}
				}
			}

			return info;
		}

		/// <summary>
		/// Gets the English name of the language for the prompt ("Russian" for "ru"); the code itself
		/// when the system does not know it.
		/// </summary>
		private static string GetLanguageName(string appLanguageCode)
		{
			try
			{
				return CultureInfo.GetCultureInfo(appLanguageCode).EnglishName;
			}
			catch (ArgumentException)
			{
				return appLanguageCode;
			}
		}

		/// <summary>
		/// Tells whether a form has as many words as the term, processable at the same places.
		/// </summary>
		private static bool HaveSameWords(TermText term, TermText form)
		{
			if (form.Words.Length != term.Words.Length)
				return false;

			for (int i = 0; i < term.Words.Length; i++)
			{
				if (form.Words[i].IsProcessable != term.Words[i].IsProcessable)
					return false;
			}
			return true;
		}

		private static void AddForm(List<string> forms, string form)
		{
			if (!forms.Contains(form))
				forms.Add(form);
		}
	}
}
