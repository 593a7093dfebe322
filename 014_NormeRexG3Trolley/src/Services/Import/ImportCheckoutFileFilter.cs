/*
 * Reduces a checkout file list to the paths the user selected. A selected documentation path also
 * pulls in its sibling script, but only when that script is among the checkout files. If
 * scripts.index.json is present and not empty, it is rebuilt so that its Scripts and Documentation
 * lists hold only selected entries. The rebuilt index is then placed first in the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses;

namespace NormeRex.G3.Trolley.Services.Import;

public static class ImportCheckoutFileFilter
{
   public static IReadOnlyList<ScriptCheckoutFile> Filter( IReadOnlyList<ScriptCheckoutFile> checkoutFiles,
                                                           IReadOnlyCollection<string> selectedRelativePaths )
   {
      HashSet<string> selected = ExpandSelection( selectedRelativePaths, checkoutFiles );
      // The index file is left out here and re-added at the front in its rebuilt form.
      List<ScriptCheckoutFile> filtered = checkoutFiles.Where( file => !IsIndex( file ) && selected.Contains( Normalize( file.RelativePath ) ) ).ToList();

      ScriptCheckoutFile? indexFile = checkoutFiles.FirstOrDefault( IsIndex );
      // Without an index file, or with empty content, the filtered files are returned with no
      // index at all.
      if( indexFile?.Content is not { Length: > 0 } )
      {
         return filtered;
      }

      ScriptCheckoutIndex index = ScriptCheckoutIndex.Read( indexFile.Content );
      // A null list is treated as empty. Duplicates by normalized path are removed, keeping the
      // first.
      index.Scripts = DistinctByPath( ( index.Scripts ?? new List<ScriptCheckoutIndexEntry>() ).Where( entry => selected.Contains( Normalize( entry.RelativePath ) ) ) );
      index.Documentation = DistinctByPath( ( index.Documentation ?? new List<ScriptCheckoutIndexEntry>() ).Where( entry => selected.Contains( Normalize( entry.RelativePath ) ) ) );

      // Only the first index file is used, and it is written back as UTF-8 JSON.
      filtered.Insert( 0, new ScriptCheckoutFile { RelativePath = indexFile.RelativePath, Content = Encoding.UTF8.GetBytes( index.ToJson() ) } );
      return filtered;
   }

   private static HashSet<string> ExpandSelection( IReadOnlyCollection<string> selectedRelativePaths,
                                                   IReadOnlyList<ScriptCheckoutFile> checkoutFiles )
   {
      HashSet<string> expanded = new HashSet<string>( selectedRelativePaths.Select( Normalize ), StringComparer.OrdinalIgnoreCase );
      HashSet<string> availableChangedPaths = checkoutFiles.Select( file => Normalize( file.RelativePath ) ).ToHashSet( StringComparer.OrdinalIgnoreCase );

      foreach( string selectedPath in selectedRelativePaths )
      {
         if( !CheckoutDocumentationPath.IsDocumentationPath( selectedPath ) )
         {
            continue;
         }

         string sibling = Normalize( CheckoutDocumentationPath.GetSiblingScriptPath( selectedPath ) );
         if( !string.IsNullOrEmpty( sibling ) && availableChangedPaths.Contains( sibling ) )
         {
            expanded.Add( sibling );
         }
      }

      return expanded;
   }

   private static List<ScriptCheckoutIndexEntry> DistinctByPath( IEnumerable<ScriptCheckoutIndexEntry> entries )
      => entries.DistinctBy( entry => Normalize( entry.RelativePath ), StringComparer.OrdinalIgnoreCase ).ToList();

   /// <summary>
   /// The whole relative path must equal the name, ignoring case.
   /// </summary>
   private static bool IsIndex( ScriptCheckoutFile file )
      => string.Equals( file.RelativePath, "scripts.index.json", StringComparison.OrdinalIgnoreCase );

   private static string Normalize( string relativePath )
      => CheckoutDocumentationPath.Normalize( relativePath );
}
