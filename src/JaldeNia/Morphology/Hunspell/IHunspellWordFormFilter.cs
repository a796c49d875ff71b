/*
 * Contract deciding whether a word form is acceptable for a given term word.
 */
namespace JaldeNia.Morphology.Hunspell
{
    public interface IHunspellWordFormFilter
    {
        bool IsValidWordForm(string wordForm, string termWord);
    }
}
