/*
 * Completes the partial FluentDto with two fields and declares the interfaces IFluentDto and
 * IFluentDtoBase. It also declares four empty classes that implement IFluentDtoBase<FluentDto>.
 */
using DrivetoDrive;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.HotkeyHelper;
using ZENSANIA.Logger;
using ZENSANIA.Windows_Credential_Manager;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using PowerShell.Common.Extensions;

namespace Tests.Automate;

public partial class FluentDto
{
    protected internal IDtoDControlCenterCore core;
    /// <summary>
    /// Starts as an empty array, so code that reads drives before it is assigned sees zero entries
    /// rather than null.
    /// </summary>
    protected internal string[]               drives = [];
}

public interface IFluentDto
{
}

/// <summary>
/// The out modifier makes the interface covariant, and the constraint limits TFluentDtoBase to
/// FluentDto or a subclass of it.
/// </summary>
public interface IFluentDtoBase<out TFluentDtoBase> : IFluentDto where TFluentDtoBase : FluentDto
{
}

public class CreateVmVhdx : IFluentDtoBase<FluentDto>
{
}

public class CreateVmVhd : IFluentDtoBase<FluentDto>
{
}

public class CreateVmFix : IFluentDtoBase<FluentDto>
{
}

public class CreateVmDyn : IFluentDtoBase<FluentDto>
{
}
