/*
 * Contract that splits a term text into a list of TermTextPart pieces.
 */
using JaldeNia.Strings;
using System.Collections.Generic;

namespace JaldeNia.Morphology
{
    public interface ITermTextSplitter
    {
        IList<TermTextPart> Split(string text);
    }
}
