namespace NormeRex.G3.Trolley.Services.Git;

/// <summary>
/// Resolved NormeRex version reference used to build download URLs and display labels.
/// </summary>
/// <param name="Kind">Master branch, release tag, or explicit preview tag.</param>
/// <param name="GitRef">Raw ref like <c>branch master</c>, <c>v2.4</c>, or <c>preview-20260427-114415</c>.</param>
public readonly record struct NormeRexVersionRef(NormeRexVersionRefKind Kind, string GitRef);
