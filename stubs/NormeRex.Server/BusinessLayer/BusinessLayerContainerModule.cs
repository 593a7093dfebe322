// Stand-in for the NormeRex server layer (not part of this repository): only what Trolley's Hosting code calls.
using Autofac;
using ZENSANIA.NormeRex.Business.Contracts.Services;
using ZENSANIA.NormeRex.Server.DataAccess.Core.System;

namespace ZENSANIA.NormeRex.Server.BusinessLayer
{
    /// <summary>
    /// Registers the business layer's services and repositories.
    /// </summary>
    public class BusinessLayerContainerModule : Module
    {
        /// <inheritdoc />
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<IdentityService>().As<IIdentityService>().InstancePerLifetimeScope();
            builder.RegisterType<StartupService>().As<IStartupService>().SingleInstance();
            builder.RegisterType<DynamicEntitiesService>().As<IDynamicEntitiesService>().SingleInstance();
            builder.RegisterType<ScriptingService>().As<IScriptingService>().InstancePerLifetimeScope();
            builder.RegisterType<LBUsergroupsRepository>().As<ILBUsergroupsRepository>();
            builder.RegisterType<GroupRightsRepository>().As<IGroupRightsRepository>();
        }
    }
}
