/*
 * Flag sets choosing which language fields a search matches, and All combines them, e.g. Code |
 * Name = 3.
 */
using System;

namespace JaldeNia.Languages
{
    [Flags()]
    public enum ttBasicLanguageSearchFields
    {
        None = 0,
        Code = 1,
        Name = 2,
        All = Code | Name
    }

    [Flags()]
    public enum ttExtendedLanguageSearchFields
    {
        None = 0,
        Code = 1,
        Name = 2,
        LocalizedName = 4,
        All = Code | Name | LocalizedName
    }
}
