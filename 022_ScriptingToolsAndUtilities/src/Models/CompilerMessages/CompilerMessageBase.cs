/*
 * Describes one compiler message with its position, error number, text and type, marked as a data
 * contract so each property is serialized. Most properties wrap a private field with no extra
 * logic.
 */
using System.Runtime.Serialization;

namespace ScriptingToolsAndUtilities.Models.CompilerMessages;

[DataContract]
public class CompilerMessageBase
{
    private int _column;
    private string _errorNumber;
    private int _id;
    private bool _isIntellisense;
    private string _messageText;
    private int _row;
    private CompilerMessageType _type;

    #region Public Properties

    [DataMember]
    public int Column
    {
        get => _column;
        set => _column = value;
    }

    [DataMember]
    public string ErrorNumber
    {
        get => _errorNumber;
        set => _errorNumber = value;
    }

    [DataMember]
    public int ID
    {
        get => _id;
        set => _id = value;
    }

    [DataMember]
    public bool IsIntellisense
    {
        get => _isIntellisense;
        set => _isIntellisense = value;
    }

    [DataMember]
    public string MessageText
    {
        get => _messageText;
        set => _messageText = value;
    }

    /// <summary>
    /// An auto-property with no field, unlike the neighbouring position properties; nothing here
    /// relates it to Column.
    /// </summary>
    [DataMember]
    public int OriginalColumn { get; set; }

    [DataMember]
    public int Row
    {
        get => _row;
        set => _row = value;
    }

    [DataMember]
    public CompilerMessageType Type
    {
        get => _type;
        set => _type = value;
    }

    [DataMember]
    public int UnMappedColumn { get; set; }

    #endregion Public Properties

    /// <summary>
    /// For Row 12 and text "X expected" this gives "Row: 12: X expected"; the column is left out.
    /// </summary>
    public override string ToString()
    {
        return $"Row: {Row}: {MessageText}";
    }
}
