/*
 * Has the same lookup shape as the basic provider but returns extended records and searches by
 * ttExtendedLanguageSearchFields. Single-result lookups may return null.
 */
namespace JaldeNia.Languages;

using System.Collections.Generic;

public interface IExtendedLanguageInfoProvider
{
    IExtendedLanguageInfo? GetInfo(string code);
    IEnumerable<IExtendedLanguageInfo> GetAll();
    IExtendedLanguageInfo? FindSingle(string query, bool fuzzySearch, ttExtendedLanguageSearchFields searchedFields);

    IEnumerable<IExtendedLanguageInfo> FindAll(string query, bool fuzzySearch,
        ttExtendedLanguageSearchFields searchedFields);
}
