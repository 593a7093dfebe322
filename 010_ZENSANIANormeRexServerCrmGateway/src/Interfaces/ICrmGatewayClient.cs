using ZENSANIA.DataTransfer.DTO.Releaser;
using ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.Enums;
using ZENSANIA.NormeRex.Common.DataTransferObjects;
using ZENSANIA.NormeRex.Common.DataTransferObjects.CrmGateway;
using ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.ParameterClasses;
using ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.Models;
using System;
using System.Collections.Generic;

namespace ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.Interfaces
{
    /// <summary>
    /// Delegate for a callback method that will be invoked ater a successful login.
    /// This enables the client to query additional connection data from the
    /// user
    /// </summary>
    /// <param name="inputParameters">Class with additional client specific connection parameters
    /// that the client requires for connecting to the Cloud Platform</param>
    public delegate void CallbackDelegate(CrmGatewayLoginProperties inputParameters);

    /// <summary>
    /// The public interface that every client for CRM systems (Dynamics, salesforce etc.) must implement
    /// </summary>
    public interface ICrmGatewayClient
    {
        /// <summary>
        /// The version of the client assembly
        /// </summary>
        ModuleVersion Version { get; }

        /// <summary>
        /// Answers the CRM system that this instance connects to
        /// </summary>
        CrmSystem CrmSystem { get; }

        /// <summary>
        /// Answers a instance of class CrmGatewayLoginProperties that describes all input parameters
        /// required for a login to the Cloud service of this CRM system.
        /// </summary>
        /// <returns>instance of CrmGatewayLoginProperties that describes all other properties required for a login</returns>
        CrmGatewayLoginProperties GetRequiredCredentialPropertiesForLogin();

        /// <summary>
        /// Login to the cloud service of the CRM system. The result specifies if the login succeeded
        /// or if errors occured.
        /// </summary>
        /// <param name="credentials">the credentials (login name, password...) for the login</param>
        /// <param name="callback">Will be invoked after a successful login, to gather additional connection
        /// data from the user</param>
        /// <returns>class indicating the login result</returns>
        LoginResult Login(CrmGatewayLoginProperties credentials, CallbackDelegate callback);

        /// <summary>
        /// Logout from the cloud service of the CRM system.
        /// </summary>
        /// <returns>Instance of class LogoutResult that contains more information about the logout success</returns>
        LogoutResult Logout();

        /// <summary>
        /// Answers all data objects that this CRM client supports.
        /// </summary>
        /// <returns>all supported data objects</returns>
        GetSupportedObjectsResult GetSupportedObjects();

        /// <summary>
        /// Answers the properties that the given object class supports in this CRM system.
        /// </summary>
        GetSupportedPropertiesResult GetSupportedProperties(string className);

        /// <summary>
        /// Answers the data model of one object of the given class, identified by its id.
        /// </summary>
        GetDataModelResult GetDataModel(string className, string id);

        /// <summary>
        /// Answers the related objects of class childClassName below the parent object with the
        /// given class and id.
        /// </summary>
        GetChildRelationshipsResult GetChildRelationships(string className, string childClassName, string id);

        /// <summary>
        /// Applies a set of changes described by the parameters and reports the outcome.
        /// </summary>
        ProcessChangesResult ProcessChanges(ProcessChangesParameters parameters);

        /// <summary>
        /// Answers the objects of a given class.
        /// </summary>
        /// <param name="objectClassName">The objects class name</param>
        /// <param name="whereClause">An optional specification of a 'where' clause. This makes it possible to e.g.
        /// retrieve only POs with a certain status.</param>
        /// <returns>Instance of a GetObjectsResult class</returns>
        GetObjectsResult GetObjects(string objectClassName, CrmObjectProperties whereClause = null);

        /// <summary>
        /// Deletes objects in the cloud
        /// </summary>
        /// <param name="objectsToBeDeleted">The objects to be deleted</param>
        /// <returns>Instance of class DeleteObjectsResult</returns>
        DeleteObjectsResult DeleteObjects(List<CrmObject> objectsToBeDeleted);

        /// <summary>
        /// Adds objects to the cloud
        /// </summary>
        /// <param name="objectsToBeAdded">The objects to be added</param>
        /// <returns>Instance of class AddObjectsResults</returns>
        AddObjectsResults AddObjects(List<CrmObject> objectsToBeAdded);

        /// <summary>
        /// Updates objects in the cloud
        /// </summary>
        /// <param name="objectsToBeUpdated">The objects to be updated</param>
        /// <returns>Instance of class UpdateObjectsResults</returns>
        UpdateObjectsResults UpdateObjects(List<CrmObject> objectsToBeUpdated);

        /// <summary>
        /// Answers the documents attached to the object with the given class and id. The where
        /// clause narrows the result as in GetObjects; with includeBinaryData false the content can
        /// be left out so that only document details are fetched.
        /// </summary>
        GetDocumentsResult GetDocuments(string objectClassName, string id, CrmObjectProperties whereClause = null, bool includeBinaryData = true);

        /// <summary>
        /// Deletes documents in the cloud
        /// </summary>
        /// <param name="documentsToBeDeleted">The documents to be deleted</param>
        /// <returns>Instance of class DeleteDocumentsResult</returns>
        DeleteDocumentsResult DeleteDocuments(List<CrmDocument> documentsToBeDeleted);

        /// <summary>
        /// Adds documents to the cloud
        /// </summary>
        /// <param name="documentsToBeAdded">The documents to be added</param>
        /// <returns>Instance of class AddDocumentsResults</returns>
        AddDocumentsResults AddDocuments(List<CrmDocument> documentsToBeAdded);

        /// <summary>
        /// Updates documents in the cloud
        /// </summary>
        /// <param name="documentsToBeUpdated">The documents to be updated</param>
        /// <returns>Instance of class UpdateDocumentsResults</returns>
        UpdateDocumentsResults UpdateDocuments(List<CrmDocument> documentsToBeUpdated);

        /// <summary>
        /// Updates or adds documents in the cloud
        /// </summary>
        /// <param name="documentsToBeUpserted">The documents to be updated or added</param>
        /// <returns>Instance of class UpsertDocumentsResults</returns>
        UpsertDocumentsResults UpsertDocuments(List<CrmDocument> documentsToBeUpserted);
    }
}
