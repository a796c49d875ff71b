/*
 * Looks up basic language records by code, lists them all, or searches text in the chosen fields,
 * optionally fuzzily, for one match or all matches.
 */
namespace JaldeNia.Languages;

using System.Collections.Generic;

public interface IBasicLanguageInfoProvider
{
    IBasicLanguageInfo? GetInfo(string code);
    IEnumerable<IBasicLanguageInfo> GetAll();
    IBasicLanguageInfo? FindSingle(string query, bool fuzzySearch, ttBasicLanguageSearchFields searchedFields);

    IEnumerable<IBasicLanguageInfo> FindAll(string query, bool fuzzySearch,
        ttBasicLanguageSearchFields searchedFields);
}
