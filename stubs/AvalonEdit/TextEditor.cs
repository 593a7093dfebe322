// Stand-in for AvalonEdit's TextEditor: a multi-line WPF TextBox that keeps the highlighting definition.
using System.Windows;
using System.Windows.Markup;
using ICSharpCode.AvalonEdit.Highlighting;

[assembly: XmlnsDefinition("http://icsharpcode.net/sharpdevelop/avalonedit", "ICSharpCode.AvalonEdit")]
[assembly: XmlnsPrefix("http://icsharpcode.net/sharpdevelop/avalonedit", "avalonEdit")]

namespace ICSharpCode.AvalonEdit
{
    /// <summary>
    /// Code editor; here a multi-line <see cref="System.Windows.Controls.TextBox"/> that takes tabs and returns.
    /// </summary>
    public class TextEditor : System.Windows.Controls.TextBox
    {
        /// <summary>
        /// Dependency property of <see cref="ShowLineNumbers"/>.
        /// </summary>
        public static readonly DependencyProperty ShowLineNumbersProperty = DependencyProperty.Register(
            nameof(ShowLineNumbers), typeof(bool), typeof(TextEditor), new PropertyMetadata(false));

        /// <summary>
        /// Sets up the editor for code.
        /// </summary>
        public TextEditor()
        {
            AcceptsReturn = true;
            AcceptsTab = true;
            TextWrapping = TextWrapping.NoWrap;
            HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
        }

        /// <summary>
        /// Whether line numbers are wanted (this stand-in draws none).
        /// </summary>
        public bool ShowLineNumbers
        {
            get => (bool)GetValue(ShowLineNumbersProperty);
            set => SetValue(ShowLineNumbersProperty, value);
        }

        /// <summary>
        /// Highlighting definition of the edited language.
        /// </summary>
        public IHighlightingDefinition SyntaxHighlighting { get; set; }
    }
}
