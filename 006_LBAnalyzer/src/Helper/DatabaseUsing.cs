/*
 * Defines an immutable record pairing a timestamp with a table name.
 */
using LBAnalyzerEFCore;
using Microsoft.EntityFrameworkCore;
using System;

namespace LBAnalyzer.Helper
{
    /// <summary>
    /// Records with equal Time and TableName compare equal.
    /// </summary>
    public record DatabaseUsing(DateTime Time, string TableName);
}
