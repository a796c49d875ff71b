/*
 * Holds one generated word and the affix keys it may take next.
 */
namespace JaldeNia.Morphology.Hunspell
{
	public class HunspellWordForm
	{
		public string Word { get; set; }
		/// <summary>
		/// Null when the variant's addition had no slash-separated affix list.
		/// </summary>
		public string[] AdditionalAffixes { get; set; }

		public HunspellWordForm()
		{
		}
	}
}
