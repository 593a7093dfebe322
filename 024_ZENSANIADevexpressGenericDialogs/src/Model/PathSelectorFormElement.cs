/*
 * Lets a dialog form collect a file, several files, a folder or a save path through a text box
 * with a browse button. The constructor stores the PathSelectorType, creates the ButtonEdit and
 * the matching standard dialog, and attaches a value-change handler that writes edits to Path, or
 * to Paths for multiple files. FrameworkElement adds the browse button and sets the starting text
 * from Path. Clicking that button opens the dialog and puts the chosen path into the text box.
 */
using System;
using Microsoft.Win32;
using DevExpress.Xpf.Editors;
using ZENSANIA.DevexpressGenericDialogsCore.Interface;
using CommonDialog = System.Windows.Forms.CommonDialog;
using DialogResult = System.Windows.Forms.DialogResult;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;
using System.Windows;

namespace ZENSANIA.DevexpressGenericDialogsCore.Model
{
    public class PathSelectorFormElement : IDialogFormElement
    {
        private FrameworkElement _frameworkElement;

        public Guid ElementId { get; }
        public string ElementName { get; set; }
        public string ElementDescription { get; set; }
        public string ElementHint { get; set; }
        public int? ElementWidth { get; set; }

        public bool IsFlowBreak { get; set; }

        public ButtonEdit ButtonEdit { get; set; }

        public string Path { get; set; }

        public string[] Paths { get; set; }

        public bool? PathIsTextEditable { get; set; }

        #region Dialoge

        public OpenFileDialog OpenFileDialog { get; set; }

        public SaveFileDialog SaveFileDialog { get; set; }

        public FolderBrowserDialog FolderBrowserDialog { get; set; }

        #endregion

        public PathSelectorType PathSelectorType { get; set; }

        public FrameworkElement FrameworkElement
        {
            get
            {
                // A new button with its own click handler is created on each read, and the Buttons
                // collection is replaced below, so the editor shows only the latest one.
                var buttonInfo = new ButtonInfo
                {
                    GlyphKind = DevExpress.Xpf.Editors.GlyphKind.Apply
                };
                buttonInfo.Click += (sender, args) =>
                {
                    switch (PathSelectorType)
                    {
                        case PathSelectorType.File:
                            // Uses the OpenFileDialog that the constructor creates for File and
                            // MultipleFiles. ShowDialog returns true only when the user confirms a
                            // choice.
                            if (OpenFileDialog.ShowDialog() == true)
                            {
                                ButtonEdit.Text = OpenFileDialog.FileName;
                                Path = ButtonEdit.Text;
                            }

                            break;
                        case PathSelectorType.MultipleFiles:
                            if (OpenFileDialog.ShowDialog() == true)
                            {
                                string[] pathStrings = OpenFileDialog.FileNames;
                                // The files are joined with semicolons, so picking a.txt and b.txt
                                // gives "a.txt;b.txt". Path receives this joined string, and the
                                // MultipleFiles change handler splits it on ';' to fill Paths.
                                ButtonEdit.Text = string.Join(";", pathStrings);
                                Path = ButtonEdit.Text;
                            }

                            break;
                        case PathSelectorType.Folder:
                            // The folder dialog comes from Windows Forms, so its result is
                            // compared with DialogResult.OK rather than with true.
                            if (FolderBrowserDialog.ShowDialog() == DialogResult.OK)
                            {
                                ButtonEdit.Text = FolderBrowserDialog.SelectedPath;
                            }

                            break;
                        case PathSelectorType.SaveFile:
                            // For SaveFile, as for Folder, only the editor text is set here, and
                            // Path is left to the EditValueChanged handler attached in the
                            // constructor.
                            if (SaveFileDialog.ShowDialog() == true)
                            {
                                ButtonEdit.Text = SaveFileDialog.FileName;
                            }

                            break;
                        default:
                            // A PathSelectorType outside the four handled values throws only when
                            // the browse button is clicked, not when the control is built.
                            throw new ArgumentOutOfRangeException();
                    }
                };

                // Editing is turned on before Text is assigned and is then replaced by
                // PathIsTextEditable, which may be null.
                ButtonEdit.IsTextEditable = true;
                // The editor's default button is turned off, so the browse button added below is
                // the only one.
                ButtonEdit.AllowDefaultButton = false;
                ButtonEdit.Text = Path;
                ButtonEdit.IsTextEditable = PathIsTextEditable;
                ButtonEdit.Buttons = new ButtonInfoCollection()
                {
                    buttonInfo
                };
                _frameworkElement = ButtonEdit;
                return _frameworkElement;
            }
        }

        public void Focus()
        {
            ButtonEdit?.Focus();
        }

        public PathSelectorFormElement(PathSelectorType selectorType)
        {
            PathSelectorType = selectorType;
            ElementId = Guid.NewGuid();
            ButtonEdit = new ButtonEdit();

            switch (PathSelectorType)
            {
                case PathSelectorType.File:
                    // The constructor runs before any object initializer, so ElementDescription
                    // and Path are still null here. The dialog title and file name therefore start
                    // empty even if the caller sets those properties in an initializer.
                    OpenFileDialog = new OpenFileDialog
                    {
                        Title = ElementDescription,
                        FileName = Path
                    };
                    ButtonEdit.EditValueChanged += (sender, args) => { Path = args.NewValue as string; };

                    break;
                case PathSelectorType.Folder:
                    FolderBrowserDialog = new FolderBrowserDialog
                    {
                        Description = ElementDescription,
                        SelectedPath = Path,
                    };
                    ButtonEdit.EditValueChanged += (sender, args) => { Path = args.NewValue as string; };
                    break;
                case PathSelectorType.MultipleFiles:
                    OpenFileDialog = new OpenFileDialog
                    {
                        Multiselect = true,
                        FileName = Path
                    };
                    // For MultipleFiles, edits update only Paths. A null text leaves Paths null,
                    // and an empty text gives one empty entry.
                    ButtonEdit.EditValueChanged += (sender, args) => { Paths = (args.NewValue as string)?.Split(';'); };
                    break;
                case PathSelectorType.SaveFile:
                    SaveFileDialog = new SaveFileDialog
                    {
                        Title = ElementDescription,
                        FileName = Path
                    };
                    ButtonEdit.EditValueChanged += (sender, args) => { Path = args.NewValue as string; };
                    break;
            }
        }
    }
}
