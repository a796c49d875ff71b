/*
 * Contract for a Hunspell rule condition that accepts or rejects one character.
 */
namespace JaldeNia.Morphology.Hunspell
{
    public interface IHunspellRuleExpression
    {
        bool Test(char character);
    }
}
