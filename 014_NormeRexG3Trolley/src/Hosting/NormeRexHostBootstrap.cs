using Autofac;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.NormeRex.Business.Contracts.Services;
using ZENSANIA.NormeRex.Common.CommonTypes.Enums;
using ZENSANIA.NormeRex.Common.CommonTypes.Interfaces;
using ZENSANIA.NormeRex.Common.CommonTypes.Settings;
using ZENSANIA.NormeRex.Common.Security.Definitions;
using ZENSANIA.NormeRex.Server.DataAccess.Core.System;
using ZENSANIA.NormeRex.Server.BusinessLayer;
using ZENSANIA.NormeRex.Server.DataAccess.Persistence.Data;
using System.Security.Claims;

namespace NormeRex.G3.Trolley.Hosting;

internal static class NormeRexHostBootstrap
{
    public static IContainer BuildContainer()
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule<BusinessLayerContainerModule>();
        builder.RegisterType<NullClientCommunicationService>()
            .As<IClientCommunicationService>()
            .SingleInstance();
        builder.RegisterType<NormeRexRuntimeInformationService>()
            .As<IRuntimeInformationService>()
            .SingleInstance();
        return builder.Build();
    }

    public static void ConfigureDatabase(string connectionString, string normeRexExecutablePath)
    {
        // Sets the connection string in two places: StaticData, which
        // NormeRexScriptingHost.EnsureDynamicEntitiesReady reads later, and DataRepository. Script
        // configuration is then rebuilt from the folder of the given executable.
        StaticData.ConnectionString = connectionString;
        DataRepository.ChangeConnectionString(connectionString);
        ScriptConfigurationLoader.LoadFromNormeRexDirectory(normeRexExecutablePath);
    }

    /// <summary>
    /// Builds an identity that holds only the user id claim and hands it to the identity service.
    /// On failure it throws with ShortMessage, else DetailedMessage, else a fixed text. Group
    /// rights are added to the same ClaimsIdentity object only after the call succeeds.
    /// </summary>
    public static void SetCurrentUser(ILifetimeScope scope, G3.Trolley.Services.Database.G3User selectedUser)
    {
        var claimsIdentity = new ClaimsIdentity("TrolleyExport");
        claimsIdentity.AddClaim(new Claim(
            "http://zensania/normerex/claims/userid",
            selectedUser.UserId.ToString()));

        var claimsPrincipal = new ClaimsPrincipal(claimsIdentity);
        var identityService = scope.Resolve<IIdentityService>();
        Result result = identityService.SetCurrentUser(claimsPrincipal);
        if (!result.Successful)
            throw new InvalidOperationException(result.ShortMessage ?? result.DetailedMessage ?? "Could not set NormeRex user identity.");
        NormeRexPersistedUserClaims.AttachFromDatabase(claimsIdentity, identityService);
    }

    public static IScriptingService ResolveScriptingService(ILifetimeScope scope)
    {
        return scope.Resolve<IScriptingService>();
    }
}

internal static class NormeRexPersistedUserClaims
{
    /// <summary>
    /// Collects every right of every group the logged-in user belongs to as resource/action pairs,
    /// then passes them to ApplyGroupRights. Throws when the identity service reports no login user
    /// id.
    /// </summary>
    public static void AttachFromDatabase(ClaimsIdentity identity, IIdentityService identityService)
    {
        Guid userId = identityService.LoginUserID ?? throw new InvalidOperationException("NormeRex user identity has no login user id.");
        LBUsergroups groups = identityService.Repository<ILBUsergroupsRepository>().LoadByUserID(userId);
        var rights = new List<(string Resource, string Action)>();

        foreach (LBUsergroup group in groups)
        {
            // Rights are loaded once per group, so a user in several groups causes one query per
            // group. Duplicate pairs across groups are removed later, in ApplyGroupRights.
            foreach (GroupRightItem right in identityService.Repository<IGroupRightsRepository>().LoadByUserGroupID(group.GroupID))
            {
                rights.Add((right.Resource, right.Action));
            }
        }

        ApplyGroupRights(identity, rights);
    }

    /// <summary>
    /// Adds one claim per pair. Pairs with a blank resource or action are skipped, as is any claim
    /// whose type and value the identity already holds. Example: two groups that both grant
    /// (Orders, Read) yield one claim.
    /// </summary>
    public static void ApplyGroupRights(
        ClaimsIdentity identity,
        IEnumerable<(string Resource, string Action)> groupRights)
    {
        foreach ((string resource, string action) in groupRights)
        {
            if (string.IsNullOrWhiteSpace(resource) || string.IsNullOrWhiteSpace(action))
                continue;

            Claim claim = NormeRexClaim.Create(resource, action);
            if (!identity.HasClaim(claim.Type, claim.Value))
                identity.AddClaim(claim);
        }
    }
}
