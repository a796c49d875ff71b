/*
 * Origin of a term suggestion, from Hunspell through OpenAI to the term editor. None is 0.
 */
namespace TME;


public enum TermAppSuggestionSource
{
    None = 0,
    Hunspell = 1,
    Morpher = 2,
    Acronym = 3,
    Database = 4,
    DatabaseFuzzy = 5,
    OpenAI = 6,
    TermEditor = 7,
}
