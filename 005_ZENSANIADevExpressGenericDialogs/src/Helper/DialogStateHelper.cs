using System.Text.Json;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DevExpressGenericDialogs.Interface;
using ZENSANIA.DevExpressGenericDialogs.Model;

namespace ZENSANIA.DevExpressGenericDialogs.Helper;

/// <summary>
///     Static helper which contains methods to work with the state of <see cref="IDialogFormElement"/>s.
/// </summary>
public static class DialogStateHelper
{
    /// <summary>
    ///     Serialize the state of the form elements to json.
    /// </summary>
    /// <param name="elements">The elements to serialize.</param>
    /// <returns>The json.</returns>
    public static Result<string> SerializeState(List<IDialogFormElement> elements)
    {
        try
        {
            // Elements without a name are skipped; two elements with the same name throw and are
            // returned as an Error, and every state value is stored as its string form.
            var serializedObject = elements.Where(e => e.ElementName != null)
                .ToDictionary(e => e.ElementName, e => e.GetState().ToDictionary(s => s.Key, s => s.Value?.ToString()));
            return new Ok<string>(JsonSerializer.Serialize(serializedObject));
        }
        catch (Exception exception)
        {
            return new Error<string>(exception);
        }
    }

    /// <summary>
    ///     Deserialize the state from and to the form elements.
    /// </summary>
    /// <param name="json">The json to deserialize.</param>
    /// <param name="elements">The elements to apply the state to.</param>
    /// <returns>The result. <see cref="Error"/> if an exception occurred.</returns>
    public static Result DeserializeAndApplyState(string json, List<IDialogFormElement> elements)
    {
        try
        {
            // The shape is element name to state key to string value, matching what SerializeState
            // writes.
            var serializableState =
                JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(json);

            if (serializableState == null)
            {
                return new Error("Could not deserialize, nothing loaded!");
            }

            foreach (var dialogFormElement in elements)
            {
                // Elements missing from the JSON keep their current state; JSON entries for
                // unknown names are ignored.
                if (dialogFormElement.ElementName != null &&
                    serializableState.TryGetValue(dialogFormElement.ElementName, out var state))
                {
                    // Values come back as strings, so SetState implementations see strings, not
                    // the original types.
                    var elementState = state.ToDictionary(s => s.Key, s => (object)s.Value);
                    dialogFormElement.SetState(elementState);
                }
            }
            return new Ok();
        }
        catch (Exception e)
        {
            return new Error(e);
        }
    }
}
