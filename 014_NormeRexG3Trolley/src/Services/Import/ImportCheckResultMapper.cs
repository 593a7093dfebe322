/*
 * Merges preview items built from the checkout diff with per-file check results, matching them by
 * the path in each check's AdditionalInfo. Both sides are compared through NormalizeRelativePath
 * and matched without regard to case. Diff items keep their order and take the name, change kind,
 * counts and message details from any matching check. Checks that match no diff item, and whose
 * path is not excluded by GitInfoExcludePathMatcher, are then appended as items of their own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZENSANIA.NormeRex.Common.DataTransferObjects.Parameters;
using NormeRex.G3.Trolley.Services.Git;

namespace NormeRex.G3.Trolley.Services.Import;

internal static class ImportCheckResultMapper
{
   public static IReadOnlyList<ImportPreviewItem> Merge( IReadOnlyList<ImportPreviewItem> diffItems,
                                                         IReadOnlyList<CheckResult> checkResults,
                                                         string? customerScriptsCheckoutPath )
   {
      // Checks with a blank AdditionalInfo cannot be matched and are dropped. When several checks
      // normalize to the same path, only the first is kept.
      Dictionary<string, CheckResult> checksByRelativePath = checkResults
         .Where( check => !string.IsNullOrWhiteSpace( check.AdditionalInfo ) )
         .GroupBy( check => NormalizeRelativePath( check.AdditionalInfo ) )
         .ToDictionary( group => group.Key, group => group.First(), StringComparer.OrdinalIgnoreCase );

      List<ImportPreviewItem> merged = new();
      HashSet<string> mergedPaths = new( StringComparer.OrdinalIgnoreCase );

      foreach( ImportPreviewItem diff in diffItems )
      {
         string pathKey = NormalizeRelativePath( diff.RelativePath );
         // The key is recorded even when no check matches, so the second loop will not add the
         // same file again.
         mergedPaths.Add( pathKey );

         if( !checksByRelativePath.TryGetValue( pathKey, out CheckResult? check ) )
         {
            merged.Add( diff );
            continue;
         }

         merged.Add( ApplyCheck( diff, check ) );
      }

      foreach( CheckResult check in checkResults )
      {
         if( string.IsNullOrWhiteSpace( check.AdditionalInfo ) )
         {
            continue;
         }

         string pathKey = NormalizeRelativePath( check.AdditionalInfo );
         // This also skips a repeated check path, because each appended check adds its key below.
         if( mergedPaths.Contains( pathKey ) )
         {
            continue;
         }

         // The exclusion test gets the raw AdditionalInfo, not the normalized key.
         if( GitInfoExcludePathMatcher.IsExcluded( customerScriptsCheckoutPath, check.AdditionalInfo ) )
         {
            continue;
         }

         mergedPaths.Add( pathKey );
         merged.Add( FromCheckOnly( check ) );
      }

      return merged;
   }

   /// <summary>
   /// The with-expression copies the diff item. A blank check name keeps the diff's name, and a
   /// check status that MapStatus does not map keeps the diff's change kind.
   /// </summary>
   internal static ImportPreviewItem ApplyCheck( ImportPreviewItem diff, CheckResult check )
   {
      ( int errors, int warnings, string details ) = CountAndFormatMessages( check.Messages );

      return diff with
      {
         Name = string.IsNullOrWhiteSpace( check.Name ) ? diff.Name : check.Name,
         ChangeKind = MapStatus( check.Status, diff.ChangeKind ),
         ErrorCount = errors,
         WarningCount = warnings,
         Details = details
      };
   }

   /// <summary>
   /// If the check has no name, the file name without extension is used, for example "src\a\Foo.cs"
   /// gives "Foo". An unmapped status defaults to Changed.
   /// </summary>
   internal static ImportPreviewItem FromCheckOnly( CheckResult check )
   {
      ( int errors, int warnings, string details ) = CountAndFormatMessages( check.Messages );
      string relativePath = check.AdditionalInfo ?? string.Empty;

      return new ImportPreviewItem( string.IsNullOrWhiteSpace( check.Name ) ? Path.GetFileNameWithoutExtension( relativePath ) : check.Name,
                                    relativePath,
                                    MapStatus( check.Status, ImportFileChangeKind.Changed ),
                                    errors,
                                    warnings,
                                    details );
   }

   /// <summary>
   /// Details holds only error and warning texts that are not blank, joined by newlines. A counted
   /// message with blank text adds to the count but not to Details.
   /// </summary>
   internal static (int Errors, int Warnings, string Details) CountAndFormatMessages( System.Collections.Generic.List<CheckResultMessage>? messages )
   {
      if( messages == null || messages.Count == 0 )
      {
         return ( 0, 0, string.Empty );
      }

      int errors = messages.Count( m => m.Type == CheckResultType.Error );
      int warnings = messages.Count( m => m.Type == CheckResultType.Warning );
      IEnumerable<string> alarmTexts = messages
                                       .Where( m => m.Type is CheckResultType.Error or CheckResultType.Warning )
                                       .Select( m => m.Text )
                                       .Where( text => !string.IsNullOrWhiteSpace( text ) );
      string details = string.Join( Environment.NewLine, alarmTexts );

      return ( errors, warnings, details );
   }

   internal static ImportFileChangeKind MapStatus( CheckResultStatus? status, ImportFileChangeKind fallback )
   {
      // A null status, or any value other than the three listed, returns the fallback.
      return status switch
      {
         CheckResultStatus.New => ImportFileChangeKind.New,
         CheckResultStatus.Changed => ImportFileChangeKind.Changed,
         CheckResultStatus.Remove => ImportFileChangeKind.Deleted,
         _ => fallback
      };
   }

   /// <summary>
   /// Converts to backslashes and strips every leading one, so "/src/a.cs" becomes "src\a.cs". A
   /// null argument throws.
   /// </summary>
   internal static string NormalizeRelativePath( string relativePath )
      => relativePath.Replace( '/', '\\' ).TrimStart( '\\' );
}
