/*
 * Describes a form field's validation state as a kind plus an optional tooltip. Shared instances
 * cover none, required and checking, and factory methods build success and error states.
 */
using System.Windows;

namespace NormeRex.G3.Trolley.ViewModels;

public sealed record FieldStatusInfo(FieldStatusKind Kind, string? ToolTip)
{
    public static FieldStatusInfo None { get; } = new(FieldStatusKind.None, null);

    public static FieldStatusInfo Required { get; } = new(FieldStatusKind.Error, "This field is required.");

    public static FieldStatusInfo Checking { get; } = new(FieldStatusKind.Checking, "Checking connection...");

    public static FieldStatusInfo Success(string? toolTip = null) => new(FieldStatusKind.Success, toolTip);

    public static FieldStatusInfo Error(string toolTip) => new(FieldStatusKind.Error, toolTip);

    /// <summary>
    /// FromRequired(false) returns the shared Required error, and FromRequired(true) returns
    /// Success with no tooltip.
    /// </summary>
    public static FieldStatusInfo FromRequired(bool isFilled) => isFilled ? Success() : Required;
}
