/*
 * Bit flags that combine with OR; PrettyPrint | NoTypeHints gives 3.
 */
using System;

namespace TinyJSON
{
    [Flags]
    public enum EncodeOptions
    {
        None = 0,
        PrettyPrint = 1,
        NoTypeHints = 2,
        IncludePublicProperties = 4,
        EnforceHierarchyOrder = 8,
        /// <summary>
        /// This shares the value 8, so both names test the same.
        /// </summary>
        [Obsolete("Use EncodeOptions.EnforceHierarchyOrder instead.")]
        EnforceHeirarchyOrder = 8
    }
}
