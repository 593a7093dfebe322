/*
 * Defines plain message and payload types, such as the ExecuteInMainWindow that BackendClient
 * sends. They carry flags, text, a dialog request or an action for a receiver to run on a Window.
 */
using ZENSANIA.DatabaseManager.Contracts.Model;
using System.Runtime.Serialization;
using System.Windows;
using ZENSANIA.DatabaseManager.Mvvm;

namespace ZENSANIA.DatabaseManager.Model;

public class MainWindowStateChange
{
    public string? AppendToAppTitle { get; set; }
}

public class ManageLayout
{
    public bool ResetLayout { get; set; }
}

public class ModifyMainWindow
{
    public ModifyMainWindow(Action<Window> action)
    {
        Action = action;
    }

    public Action<Window> Action { get; set; }
}

public class ExecuteInMainWindow
{
    public ExecuteInMainWindow(Action<Window> action)
    {
        Action = action;
    }

    public Action<Window> Action { get; set; }
}

public class OpenDialog
{
    public OpenDialog(Type view, ViewModelBase viewModel)
    {
        View = view;
        ViewModel = viewModel;
    }

    public Type View { get; set; }

    public ViewModelBase ViewModel { get; set; }

    /// <summary>
    /// The constructor does not set it, so it reads null until something assigns it.
    /// </summary>
    public bool? DialogResult { get; set; }
}

/// <summary>
/// Marked for both data-contract and binary serialization; only the two DataMember properties take
/// part in data-contract serialization.
/// </summary>
[DataContract]
[Serializable]
public class OpenNamedPipeModel
{
    [DataMember]
    public bool RestoreWindow { get; set; }

    [DataMember]
    public string? RestoreFile { get; set; }
}

public class UpdateTreeData
{
    public bool RestoreState { get; set; } = false;

    public bool SaveState { get; set; } = false;
}
