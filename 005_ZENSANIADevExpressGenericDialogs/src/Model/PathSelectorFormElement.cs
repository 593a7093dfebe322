using System.IO;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using ZENSANIA.DevExpressGenericDialogs.Interface;
using Path = System.IO.Path;

namespace ZENSANIA.DevExpressGenericDialogs.Model;

/// <summary>
///     Represents a form element that allows the user to select a file or folder path.
/// </summary>
public class PathSelectorFormElement : IDialogFormElement
{
    /// <summary>
    ///     The path selector framework element. If not otherwise set it is a <see cref="ButtonEdit"/>.
    /// </summary>
    private FrameworkElement _frameworkElement;

    /// <summary>
    ///     Identificator of the element.
    /// </summary>
    public Guid ElementId { get; }

    /// <summary>
    ///     Name of the element.
    /// </summary>
    public string ElementName { get; set; }

    /// <summary>
    ///     Element description to help understanding the information to enter.
    /// </summary>
    public string ElementDescription { get; set; }

    /// <summary>
    ///     Element hint to help understanding how to interact with.
    /// </summary>
    public string ElementHint { get; set; }

    /// <summary>
    ///     Width of the element. Unused.
    /// </summary>
    public int? ElementWidth { get; set; }

    /// <summary>
    ///     Linefeed after an element.
    /// </summary>
    public bool IsFlowBreak { get; set; }

    /// <summary>
    ///     The path selector framework element.
    /// </summary>
    public ButtonEdit ButtonEdit { get; set; }

    /// <summary>
    ///     The selected path.
    /// </summary>
    public string Path { get; set; }

    /// <summary>
    ///     The selected paths.
    /// </summary>
    public string[] Paths { get; set; }

    /// <summary>
    ///     A value indicating if the text of the path can be edited.
    /// </summary>
    public bool? PathIsTextEditable { get; set; }

    /// <summary>
    ///     Open file explorer dialog instance.
    /// </summary>
    public Microsoft.Win32.OpenFileDialog OpenFileDialog { get; set; }

    /// <summary>
    /// Save file dialog instance.
    /// </summary>
    public System.Windows.Forms.SaveFileDialog SaveFileDialog { get; set; }

    /// <summary>
    ///     Folder browser dialog instance.
    /// </summary>
    public System.Windows.Forms.FolderBrowserDialog FolderBrowserDialog { get; set; }

    /// <summary>
    ///     The element type itself.
    /// </summary>
    public PathSelectorType PathSelectorType { get; set; }

    /// <summary>
    ///     Constructor for the <see cref="PathSelectorFormElement"/>.
    /// </summary>
    /// <param name="selectorType">The element selector type.</param>
    public PathSelectorFormElement(PathSelectorType selectorType)
    {
        PathSelectorType = selectorType;
        ElementId = Guid.NewGuid();
        ButtonEdit = new ButtonEdit();

        // The dialog objects are built here, before any caller can set ElementDescription or Path,
        // so their Title, Description and FileName start from the constructor-time values, which
        // are null.
        switch(PathSelectorType)
        {
            case PathSelectorType.File:
                OpenFileDialog = new Microsoft.Win32.OpenFileDialog
                {
                    Title = ElementDescription,
                    FileName = Path
                };
                ButtonEdit.EditValueChanged += (sender, args) =>
                {
                    Path = args.NewValue as string;
                };
                break;
            case PathSelectorType.Folder:
                FolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog
                {
                    Description = ElementDescription,
                    SelectedPath = Path
                };
                ButtonEdit.EditValueChanged += (sender, args) =>
                {
                    Path = args.NewValue as string;
                };
                break;
            case PathSelectorType.MultipleFiles:
                OpenFileDialog = new Microsoft.Win32.OpenFileDialog
                {
                    Multiselect = true,
                    FileName = Path
                };
                ButtonEdit.EditValueChanged += (sender, args) =>
                {
                    // Multiple selection keeps the joined text split on ';' in Paths, while the
                    // button handler also writes the joined string to Path.
                    Paths = (args.NewValue as string)?.Split(';');
                };
                break;
            case PathSelectorType.SaveFile:
                SaveFileDialog = new System.Windows.Forms.SaveFileDialog
                {
                    Title = ElementDescription,
                    FileName = Path
                };
                ButtonEdit.EditValueChanged += (sender, args) =>
                {
                    Path = args.NewValue as string;
                };
                break;
        }
    }

    /// <summary>
    ///     The path selection framework element with button to open select dialog.
    /// </summary>
    public FrameworkElement FrameworkElement
    {
        get
        {
            // A new ButtonInfo with its own Click handler is built on every read of this property,
            // and the buttons are replaced rather than appended.
            var fileSelectButton = new ButtonInfo()
            {
                GlyphKind = (GlyphKind)4
            };
            fileSelectButton.Click += (sender, args) =>
            {
                switch (PathSelectorType)
                {
                    case PathSelectorType.File:
                        if (OpenFileDialog.ShowDialog() == true)
                        {
                            ButtonEdit.Text = OpenFileDialog.FileName;
                            Path = ButtonEdit.Text;
                        }
                        break;
                    case PathSelectorType.MultipleFiles:
                        if (OpenFileDialog.ShowDialog() == true)
                        {
                            var files = OpenFileDialog.FileNames;
                            ButtonEdit.Text = string.Join(";", files);
                            Path = ButtonEdit.Text;
                        }
                        break;
                    case PathSelectorType.Folder:
                        // Folder and save selections only set ButtonEdit.Text; Path is then
                        // updated through the EditValueChanged handler attached in the
                        // constructor.
                        if (FolderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            ButtonEdit.Text = FolderBrowserDialog.SelectedPath;
                        }
                        break;
                    case PathSelectorType.SaveFile:
                        if (SaveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            ButtonEdit.Text = SaveFileDialog.FileName;
                        }
                        break;
                    default:
                        // Reached only for a PathSelectorType value outside the four cases handled
                        // in the constructor, where no dialog instance was created.
                        throw new ArgumentOutOfRangeException();
                }
            };
            // Editing is enabled before the text is assigned, and only then PathIsTextEditable is
            // applied, so the stored Path is always shown even when the final setting is read-only
            // or null.
            ButtonEdit.IsTextEditable = true;
            ButtonEdit.AllowDefaultButton = false;
            ButtonEdit.Text = Path;
            ButtonEdit.IsTextEditable = PathIsTextEditable;
            ButtonEdit.Buttons = [fileSelectButton];

            _frameworkElement = ButtonEdit;

            return _frameworkElement;
        }
    }

    /// <summary>
    ///     Focus the framework element.
    /// </summary>
    public void Focus() => ButtonEdit?.Focus();

    /// <summary>
    ///     Get the state of the element as a dictionary.
    /// </summary>
    /// <returns>The state as a <see cref="Dictionary{TKey,TValue}"/>.</returns>
    public Dictionary<string, object> GetState() => new Dictionary<string, object>
    {
        {nameof(Path), Path},
    };

    /// <summary>
    ///     Set the state of the element with a dictionary
    /// </summary>
    /// <param name="state">The new state to set.</param>
    public void SetState(Dictionary<string, object> state)
    {
        // A missing key leaves Path unchanged, and a value that is not a string sets Path to null.
        if (state.TryGetValue(nameof(Path), out var filePath))
        {
            Path = filePath as string;
        }

        // The control text is refreshed even when the key is missing, so it always mirrors Path
        // after the call.
        if (ButtonEdit != null)
        {
            ButtonEdit.Text = Path;
        }
    }
}
