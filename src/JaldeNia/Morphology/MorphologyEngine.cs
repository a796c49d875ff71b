/*
 * Bit flags for morphology sources, so engines combine, e.g. Hunspell | Database = 5.
 */
using System;

namespace JaldeNia.Morphology
{
    [Flags()]
    public enum MorphologyEngine
    {
        None = 0x00,
        Hunspell = 0x01,
        Morpher = 0x02,
        Database = 0x04,
        OpenAI = 0x08
    }
}
