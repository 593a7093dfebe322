/*
 * Builds the namespace list for compiled scripts. Each string is the body of a using directive
 * without the keyword or semicolon, and it can be a plain namespace, a static import or an alias.
 * AddStaticUsings supplies a fixed set that matches the assemblies in ScriptingImportsHelper's
 * import list, and AddCustomUsings appends names from a script configuration. Both only append, so
 * the caller owns the list and its order.
 */
using ZENSANIA.DataTransfer.Model.Scripts;

namespace ScriptingToolsAndUtilities;

public static class ScriptingUsingsHelper
{
    /// <summary>
    /// Names are appended as they are, without checks, so a name already in the static list appears
    /// twice.
    /// </summary>
    public static void AddCustomUsings(List<string> usings, ScriptConfiguration scriptConfiguration)
    {
        // An empty AdditionalUsings list leaves the caller's list unchanged.
        foreach (AdditionalUsing usingNamespace in scriptConfiguration.AdditionalUsings)
        {
            usings.Add(usingNamespace.Name);
        }
    }

    /// <summary>
    /// A namespace added here can only be resolved if an assembly that defines it is in the import
    /// list. Adding a namespace without its assembly would make every script fail to compile.
    /// </summary>
    public static void AddStaticUsings(List<string> usings)
    {
        // Base-class-library namespaces from the runtime, resolved through the core libraries that
        // AddMsCoreLibs adds.
        usings.Add("System");
        usings.Add("System.Data");
        usings.Add("System.Data.Common");
        usings.Add("Microsoft.Data.SqlClient");
        usings.Add("System.Diagnostics");
        usings.Add("System.Linq");
        usings.Add("System.Linq.Expressions");
        // A static import, so the methods of Queryable can be called without naming the class.
        usings.Add("static System.Linq.Queryable");
        usings.Add("System.Collections");
        usings.Add("System.Collections.Generic");
        usings.Add("System.Globalization");
        usings.Add("System.IO");
        usings.Add("System.Runtime.InteropServices");
        usings.Add("System.Text");
        usings.Add("System.ComponentModel.DataAnnotations");
        usings.Add("System.ComponentModel.DataAnnotations.Schema");
        usings.Add("System.Xml");
        usings.Add("System.Xml.Serialization");
        usings.Add("System.Xml.XPath");
        usings.Add("System.Xml.Xsl");
        usings.Add("System.Xml.Schema");
        usings.Add("System.Text.RegularExpressions");
        usings.Add("System.Threading");
        usings.Add("System.Threading.Tasks");
        usings.Add("System.Windows");
        usings.Add("System.ComponentModel");
        usings.Add("System.Reflection");

        // Third-party and shared-library namespaces. Each matches a file name such as NorvoZo.dll,
        // Aspose.Words.dll, MoreLinq.dll or ClosedXML.dll in AddStaticImports.
        usings.Add("NorvoZo");
        usings.Add("Aspose.Words");
        usings.Add("Aspose.Words.Drawing");
        usings.Add("Aspose.Words.Fields");
        usings.Add("Aspose.Words.Saving");
        usings.Add("Aspose.Words.Tables");
        usings.Add("MoreLinq");
        usings.Add("ClosedXML.Excel");
        usings.Add("CustomCryptor");
        usings.Add("ZENSANIA.MailSender");
        usings.Add("ZENSANIA.MailSender.Model");
        usings.Add("ZENSANIA.DataTransfer.DTO.Common");
        usings.Add("ZENSANIA.DataTransfer.DTO.MailSender");
        usings.Add("ZENSANIA.DataTransfer.DTO.Releaser");
        usings.Add("ZENSANIA.SerializeHelper");
        usings.Add("ZENSANIA.SerializeHelper.Serializers");
        usings.Add("ZENSANIA.SerializeHelper.Model");
        usings.Add("ZENSANIA.WebCommunicationHelper");
        usings.Add("ZENSANIA.WebCommunicationHelper.Data");

        usings.Add("ZENSANIA.NormeRex.Server.BusinessLayer.ScriptEngine.ScriptingExtensions");
        usings.Add("ZENSANIA.NormeRex.Server.BusinessLayer.ScriptEngine.ScriptingExtensions.Parameters");
        // This library's own message types, taken from ScriptingToolsAndUtilities.dll in the
        // import list.
        usings.Add("ScriptingToolsAndUtilities.Models.CompilerMessages");
        usings.Add("ZENSANIA.NormeRex.Business.Contracts.Interfaces");
        // Syncfusion namespaces matching the Syncfusion XlsIO, renderer and Pdf assemblies in the
        // import list.
        usings.Add("Syncfusion.XlsIO");
        usings.Add("Syncfusion.XlsIO.Implementation");
        usings.Add("Syncfusion.XlsIORenderer");
        usings.Add("Syncfusion.Pdf");
        // Entity Framework Core namespaces matching the EntityFrameworkCore assemblies in the
        // import list.
        usings.Add("Microsoft.EntityFrameworkCore");
        usings.Add("Microsoft.EntityFrameworkCore.Infrastructure");
        usings.Add("Microsoft.EntityFrameworkCore.Query");
        // Comes from Microsoft.CSharp.dll, which the import list adds and which supports the
        // dynamic keyword.
        usings.Add("Microsoft.CSharp.RuntimeBinder");
        usings.Add("System.Runtime.Versioning");

        // ZENSANIA.NormeRex.Server.BusinessLayer
        usings.Add("ZENSANIA.NormeRex.Server.BusinessLayer.DynamicEntities");
        // Business-layer namespaces taken from ZENSANIA.NormeRex.Server.BusinessLayer.dll in the
        // import list.
        usings.Add("ZENSANIA.NormeRex.Server.BusinessLayer");
        usings.Add("ZENSANIA.NormeRex.Server.BusinessLayer.ScriptEngine");
        usings.Add("ZENSANIA.NormeRex.Server.BusinessLayer.Interfaces");
        usings.Add("ZENSANIA.NormeRex.Server.BusinessLayer.DocumentGeneration.Util");
        usings.Add("ZENSANIA.NormeRex.Server.BusinessLayer.Helper");
        usings.Add("ZENSANIA.NormeRex.Server.BusinessLayer.Maintenance");
        usings.Add("ZENSANIA.NormeRex.Server.BusinessLayer.Substitution");
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.SubstitutionClasses");
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.Models.SubstitutionService");

        // ZENSANIA.NormeRex.Server.DataAccess
        usings.Add("ZENSANIA.NormeRex.Server.DataAccess.Core.AddressData");
        usings.Add("ZENSANIA.NormeRex.Server.DataAccess.Core.AttributeDefinitions");
        usings.Add("ZENSANIA.NormeRex.Server.DataAccess.Core.Attributes");
        usings.Add("ZENSANIA.NormeRex.Server.DataAccess.Core.Configuration");
        usings.Add("ZENSANIA.NormeRex.Server.DataAccess.Core.Configurator");
        usings.Add("ZENSANIA.NormeRex.Server.DataAccess.Core.Documents");
        usings.Add("ZENSANIA.NormeRex.Server.DataAccess.Core.ProductGroups");
        usings.Add("ZENSANIA.NormeRex.Server.DataAccess.Core.Proposals");
        usings.Add("ZENSANIA.NormeRex.Server.DataAccess.Core.Projects");
        usings.Add("ZENSANIA.NormeRex.Server.DataAccess.Core.System.CustomDefinitions");
        usings.Add("ZENSANIA.NormeRex.Server.DataAccess.Core.Elements");
        // Persistence namespaces come from the Persistence and Persistence.SqlClient assemblies in
        // the import list.
        usings.Add("ZENSANIA.NormeRex.Server.DataAccess.Persistence.SqlClient.Configuration");
        usings.Add("ZENSANIA.NormeRex.Server.DataAccess.Persistence.Data");
        usings.Add("ZENSANIA.NormeRex.Server.DataAccess.Persistence.SqlClient");
        usings.Add("ZENSANIA.NormeRex.Server.DataAccess");
        usings.Add("ZENSANIA.NormeRex.Server.DataAccess.Core");
        usings.Add("ZENSANIA.NormeRex.Server.DataAccess.Core.System");
        usings.Add("ZENSANIA.NormeRex.Server.DataAccess.Core.Images");
        usings.Add("ZENSANIA.NormeRex.Server.DataAccess.Core.Constructionkit");
        // Business-layer namespaces placed in this group, which still come from the BusinessLayer
        // assembly.
        usings.Add("ZENSANIA.NormeRex.Server.BusinessLayer.SystemViews");
        usings.Add("ZENSANIA.NormeRex.Server.BusinessLayer.ConfiguratorLogic");
        usings.Add("ZENSANIA.NormeRex.Server.BusinessLayer.Proposals");

        // ZENSANIA.NormeRex.Common.CommonTypes
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.ProjectHelper");
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.ProposalHelper");
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.ServersideDialogInvokeHelper");
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.DocumentGeneratorClasses");
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.ConfigurationEditorClasses");
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.CustomTools");
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.ConfigurationCalculationDataClasses");
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.Exceptions.BusinessLayer.Common");

        // ZENSANIA.NormeRex.Common.Security
        usings.Add("System.Security.Claims");
        usings.Add("ZENSANIA.NormeRex.Common.Security");
        usings.Add("ZENSANIA.NormeRex.Common.Security.SecurityActions");
        usings.Add("ZENSANIA.NormeRex.Common.Security.Definitions");
        usings.Add("ZENSANIA.NormeRex.Common.Security.Extensions");

        // ZENSANIA.NormeRex.Common.CommonTypes
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.Interfaces");
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.Constants");
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.Helpers");
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses");
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.Documents");
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.EventTypes");
        // The namespace name is used as it stands.
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.EventTypes.Programmereignismethoden");
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.Models");
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.Images");
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.ConstructionKitClasses");
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.Dialogs.ImportExport");
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.MaintenanceServiceClasses");
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.Settings");
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.Extensions");
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.Parameterclasses");
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.Models.CrmGateway");
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.Enums");
        // An alias, so scripts write SysCodes for the interface type ISysCodesHelper.
        usings.Add("SysCodes = ZENSANIA.NormeRex.Business.Contracts.Interfaces.ISysCodesHelper");
        usings.Add("ZENSANIA.NormeRex.Common.CommonTypes.ConfiguratorClasses");

        // ZENSANIA.NormeRex.Common.DataTransferObjects.dll
        usings.Add("ZENSANIA.NormeRex.Common.DataTransferObjects");
        usings.Add("ZENSANIA.NormeRex.Common.DataTransferObjects.Enums");
        usings.Add("ZENSANIA.NormeRex.Common.DataTransferObjects.Parameters");
        usings.Add("ZENSANIA.NormeRex.Common.DataTransferObjects.CustomScripts");
        usings.Add("ZENSANIA.NormeRex.Common.DataTransferObjects.CrmGateway");

        // ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes
        usings.Add("ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes");
        usings.Add("ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.ParameterClasses");
        usings.Add("ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.Interfaces");

        // ZENSANIA.NormeRex.Business.Contracts
        usings.Add("ZENSANIA.NormeRex.Business.Contracts.Services");
        usings.Add("ZENSANIA.NormeRex.Business.Contracts");

        // ZENSANIA.SqlDataStructureHelper
        usings.Add("ZENSANIA.SqlDataStructureHelper");
        usings.Add("ZENSANIA.SqlDataStructureHelper.Model");

        // ZENSANIA.NormeRex.Common.CommonTypes
        usings.Add("MessageBoxButton = ZENSANIA.NormeRex.Common.CommonTypes.Helpers.MessageBoxButton");
        usings.Add("MessageBoxResult = ZENSANIA.NormeRex.Common.CommonTypes.Helpers.MessageBoxResult");
        usings.Add("MessageBoxImage = ZENSANIA.NormeRex.Common.CommonTypes.Helpers.MessageBoxImage");
    }

    /// <summary>
    /// Adds only the fixed set. Configured usings need a separate call to AddCustomUsings.
    /// </summary>
    public static void AddUsings(List<string> usings) => AddStaticUsings(usings);
}
