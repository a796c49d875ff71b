/*
 * Minimal language record holding a code and a name, both read-write strings.
 */
namespace JaldeNia.Languages;

public interface IBasicLanguageInfo
{
    string Code { get; set; }
    string Name { get; set; }
}
