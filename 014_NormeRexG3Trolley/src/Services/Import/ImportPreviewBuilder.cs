/*
 * Builds the import preview in two steps. CheckoutDiffImportPreview first turns the checkout files
 * into diff items. These go to the injected pre-check together with the connection string, the
 * user, the executable path and the original files, and the pre-check returns the final result.
 */
using System.Collections.Generic;
using ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses;
using ZENSANIA.NormeRex.Common.DataTransferObjects.Parameters;
using NormeRex.G3.Trolley.Services.Database;

namespace NormeRex.G3.Trolley.Services.Import;

public sealed class ImportPreviewBuilder
{
   private readonly IImportExternalDebugPreCheck _preCheck;

   public ImportPreviewBuilder( IImportExternalDebugPreCheck preCheck )
      => _preCheck = preCheck;

   public ImportPreviewBuildResult Build( string connectionString,
                                          G3User selectedUser,
                                          string normeRexExecutablePath,
                                          IReadOnlyList<ScriptCheckoutFile> checkoutFiles,
                                          string? customerScriptsCheckoutPath )
   {
      IReadOnlyList<ImportPreviewItem> diffItems = CheckoutDiffImportPreview.Build( checkoutFiles, customerScriptsCheckoutPath );
      return _preCheck.BuildPreview( connectionString,
                                     selectedUser,
                                     normeRexExecutablePath,
                                     diffItems,
                                     checkoutFiles,
                                     customerScriptsCheckoutPath );
   }
}

/// <summary>
/// Success reports the outcome; Items and ErrorMessage are both nullable.
/// </summary>
public sealed record ImportPreviewBuildResult( bool Success, IReadOnlyList<ImportPreviewItem>? Items, string? ErrorMessage );
