using System.Diagnostics.CodeAnalysis;

namespace CsvFile
{
    /// <summary>
    /// Chooses what an empty line yields. Members take implicit values from zero, so reordering
    /// them renumbers them.
    /// </summary>
    public enum EmptyLineBehavior
    {
        /// <summary>
        /// Empty lines are interpreted as a line with zero columns.
        /// </summary>
        NoColumns,
        /// <summary>
        /// Empty lines are interpreted as a line with a single empty column.
        /// </summary>
        EmptyColumn,
        /// <summary>
        /// Empty lines are skipped over as though they did not exist.
        /// </summary>
        Ignore,
        /// <summary>
        /// Empty lines are interpreted as the end of the file.
        /// </summary>
        EndOfFile,
    }
}
