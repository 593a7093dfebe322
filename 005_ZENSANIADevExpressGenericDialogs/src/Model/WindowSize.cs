namespace ZENSANIA.DevExpressGenericDialogs.Model;

/// <summary>
///     Represents the size of the dialog window.
/// </summary>
public class WindowSize
{
    /// <summary>
    ///     The width of the window.
    /// </summary>
    public double Width { get; set; }

    /// <summary>
    ///     The height of the window.
    /// </summary>
    public double Height { get; set; }

    /// <summary>
    ///     Default constructor of the <see cref="WindowSize"/>.
    /// </summary>
    public WindowSize()
    {
    }

    /// <summary>
    ///     Constructor for width and height, <see cref="WindowSize"/>.
    /// </summary>
    public WindowSize(double width, double height)
    {
        // Values are stored as given, with no range check on either dimension.
        Width = width;
        Height = height;
    }
}
