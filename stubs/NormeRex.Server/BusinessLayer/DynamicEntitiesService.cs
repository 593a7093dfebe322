// Stand-in for the NormeRex server layer (not part of this repository): only what Trolley's Hosting code calls.
// The dynamic entities are compiled by the NormeRex script compiler, which this stand-in does not have:
// every build attempt is reported as failed.
using System.Reflection;
using ZENSANIA.NormeRex.Business.Contracts.Services;

namespace ZENSANIA.NormeRex.Server.BusinessLayer
{
    /// <summary>
    /// Reports that no dynamic entities can be built without the NormeRex script compiler.
    /// </summary>
    public class DynamicEntitiesService : IDynamicEntitiesService
    {
        /// <inheritdoc />
        public bool ErrorCreatingDynamicEntities { get; private set; }

        /// <inheritdoc />
        public object GetDynamicEntityInstance()
        {
            ErrorCreatingDynamicEntities = true;
            return null;
        }

        /// <inheritdoc />
        public Assembly GetDynamicEntityAssembly()
        {
            return null;
        }
    }
}
