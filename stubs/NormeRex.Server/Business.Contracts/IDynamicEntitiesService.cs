// Stand-in for the NormeRex server layer (not part of this repository): only what Trolley's Hosting code calls.
using System.Reflection;

namespace ZENSANIA.NormeRex.Business.Contracts.Services
{
    /// <summary>
    /// The entity classes the business layer compiles from the database's custom tables.
    /// </summary>
    public interface IDynamicEntitiesService
    {
        /// <summary>
        /// True when building the dynamic entities failed.
        /// </summary>
        bool ErrorCreatingDynamicEntities { get; }

        /// <summary>
        /// Builds the dynamic entities if needed and returns their context instance.
        /// </summary>
        object GetDynamicEntityInstance();

        /// <summary>
        /// The compiled dynamic entities, or null.
        /// </summary>
        Assembly GetDynamicEntityAssembly();
    }
}
