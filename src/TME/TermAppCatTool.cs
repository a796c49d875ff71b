/*
 * Target CAT tool, memoQ or Memsource, with None as 0.
 */
namespace TME;


public enum TermAppCatTool
{
    None = 0,
    MemoQ = 1,
    Memsource = 2,
}
