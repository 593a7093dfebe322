/*
 * Builds one shared AutoMapper mapper the first time Map is used. Each type in this assembly that
 * is assignable to AutoMapper.Profile is created with its parameterless constructor and added to
 * the configuration. The configuration is then validated before the mapper is stored.
 * IgnoreAllUnmapped marks every member of a map expression as ignored.
 */
using System;
using System.Linq;

namespace ZENSANIA.DatabaseManager.SqlWorker.Automapper
{
    public static class Map
    {
        public static AutoMapper.IMapper DatabaseManagerMapper { get; set; }
        static Map()
        {
            var configurationProvider = new AutoMapper.MapperConfiguration(configuration =>
            {
                var profiles = typeof(Map).Assembly
                .GetTypes()
                .Where(type => typeof(AutoMapper.Profile).IsAssignableFrom(type))
                .Select(type => Activator.CreateInstance(type) as AutoMapper.Profile);
                foreach (var profile in profiles)
                {
                    configuration.AddProfile(profile);
                }
            });
            // Throws during type initialization if any map has unmapped destination members.
            configurationProvider.AssertConfigurationIsValid();
            DatabaseManagerMapper = configurationProvider.CreateMapper();
        }

    }

    internal static class MappingExtensions
    {
        public static AutoMapper.IMappingExpression<TSource, TDest> IgnoreAllUnmapped<TSource, TDest>(
            this AutoMapper.IMappingExpression<TSource, TDest> expression)
        {
            expression.ForAllMembers(opt => opt.Ignore());

            return expression;
        }
    }
}
