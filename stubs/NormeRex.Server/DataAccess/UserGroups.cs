// Stand-in for the NormeRex server layer (not part of this repository): only what Trolley's Hosting code calls.
using System;
using System.Collections.Generic;
using Microsoft.Data.SqlClient;
using ZENSANIA.NormeRex.Server.DataAccess.Persistence.Data;

namespace ZENSANIA.NormeRex.Server.DataAccess.Core.System
{
    /// <summary>
    /// A user's membership in a user group.
    /// </summary>
    public class LBUsergroup
    {
        /// <summary>
        /// Id of the group.
        /// </summary>
        public Guid GroupID { get; set; }
    }

    /// <summary>
    /// The groups of one user.
    /// </summary>
    public class LBUsergroups : List<LBUsergroup>
    {
    }

    /// <summary>
    /// One right a user group has: an action on a resource.
    /// </summary>
    public class GroupRightItem
    {
        /// <summary>
        /// The resource, for example DocumentationFiles.
        /// </summary>
        public string Resource { get; set; }

        /// <summary>
        /// The action, for example SeeScriptDocumentation.
        /// </summary>
        public string Action { get; set; }
    }

    /// <summary>
    /// Reads user group memberships (SYS_BENUTZERGRP).
    /// </summary>
    public interface ILBUsergroupsRepository
    {
        /// <summary>
        /// The groups the user belongs to.
        /// </summary>
        LBUsergroups LoadByUserID(Guid userId);
    }

    /// <summary>
    /// Reads the rights of user groups (SYS_GROUPRIGHTS).
    /// </summary>
    public interface IGroupRightsRepository
    {
        /// <summary>
        /// The rights of one group.
        /// </summary>
        IEnumerable<GroupRightItem> LoadByUserGroupID(Guid groupId);
    }

    /// <summary>
    /// Reads SYS_BENUTZERGRP of the database DataRepository points at.
    /// </summary>
    public class LBUsergroupsRepository : ILBUsergroupsRepository
    {
        /// <inheritdoc />
        public LBUsergroups LoadByUserID(Guid userId)
        {
            var groups = new LBUsergroups();
            using var connection = new SqlConnection(DataRepository.ConnectionString);
            connection.Open();
            using var command = new SqlCommand("SELECT SYS_USERGROUP_ID FROM SYS_BENUTZERGRP WHERE SYS_BENUTZER_ID = @userId", connection);
            command.Parameters.AddWithValue("@userId", userId);
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                groups.Add(new LBUsergroup { GroupID = reader.GetGuid(0) });
            }

            return groups;
        }
    }

    /// <summary>
    /// Reads SYS_GROUPRIGHTS of the database DataRepository points at.
    /// </summary>
    public class GroupRightsRepository : IGroupRightsRepository
    {
        /// <inheritdoc />
        public IEnumerable<GroupRightItem> LoadByUserGroupID(Guid groupId)
        {
            var rights = new List<GroupRightItem>();
            using var connection = new SqlConnection(DataRepository.ConnectionString);
            connection.Open();
            using var command = new SqlCommand("SELECT RESOURCE, ACTION FROM SYS_GROUPRIGHTS WHERE SYS_USERGROUP_ID = @groupId", connection);
            command.Parameters.AddWithValue("@groupId", groupId);
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                rights.Add(new GroupRightItem
                {
                    Resource = reader.IsDBNull(0) ? null : reader.GetString(0),
                    Action = reader.IsDBNull(1) ? null : reader.GetString(1)
                });
            }

            return rights;
        }
    }
}
