using System.Collections.Generic;
using System.Linq;

namespace ZENSANIA.DataTransfer.DTO.Modal
{
    /// <summary>
    /// Named values passed into a dialog; keys must match the dialog's parameter names.
    /// </summary>
    public class ModalParameters
    {
        public readonly Dictionary<string, object> Parameters;

        public ModalParameters()
        {
            Parameters = new Dictionary<string, object>();
        }

        /// <summary>
        /// Duplicate names here throw ArgumentException from ToDictionary, unlike Add, which
        /// replaces; a null array throws too.
        /// </summary>
        public ModalParameters(params (string, object)[] initialParameters)
        {
            Parameters = initialParameters.Any() ? initialParameters.ToDictionary(x => x.Item1, x => x.Item2) : new Dictionary<string, object>();
        }

        /// <summary>
        /// Add a parameter. Replaces the parameter if it already exists.
        /// </summary>
        /// <param name="parameterName">The parameter name, must match the modals parameter name</param>
        /// <param name="value">The parameter value (object)</param>
        public void Add(string parameterName, object value)
        {
            Parameters[parameterName] = value;
        }

        /// <summary>
        /// Get a parameter.
        /// </summary>
        /// <typeparam name="T">Type of the parameter</typeparam>
        /// <param name="parameterName">Parametername, must match the modals parameter name</param>
        /// <returns>The parameter if found</returns>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">Parameter not found in collection</exception>
        public T Get<T>(string parameterName)
        {
            if (Parameters.TryGetValue(parameterName, out var obj))
            {
                // Throws InvalidCastException when the stored value is not a T.
                return (T)obj;
            }
            throw new KeyNotFoundException($"{parameterName} does not exist in modal parameters");
        }

        /// <summary>
        /// Gets a parameter, but does not throw exception if it doesn't exist.
        /// </summary>
        /// <typeparam name="T">The type of the parameter</typeparam>
        /// <param name="parameterName">The name of the parameter</param>
        /// <returns>The parameter</returns>
        public T TryGet<T>(string parameterName)
        {
            if (Parameters.TryGetValue(parameterName, out var obj))
            {
                // A missing name gives default(T), indistinguishable from a stored default; a
                // wrong type still throws.
                return (T)obj;
            }

            return default;
        }
    }
}
