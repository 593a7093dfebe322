/*
 * Path helpers that work with forward slashes. They derive a display directory below "src/" and
 * join a checkout root with a relative path. Null input is treated as empty.
 */
using System;
using NormeRex.G3.Trolley.Services.Git;

namespace NormeRex.G3.Trolley.Services.Import;

internal static class ImportPreviewDirectory
{
   /// <summary>
   /// For example "src/a/b/c.cs" gives "a/b", "src/c.cs" gives "", and "docs/x.md" gives "" because
   /// it is not under src.
   /// </summary>
   public static string FromRelativePath( string relativePath )
   {
      string normalized = ( relativePath ?? string.Empty ).Replace( '\\', '/' ).TrimStart( '/' );
      if( !normalized.StartsWith( "src/", StringComparison.OrdinalIgnoreCase ) )
      {
         return string.Empty;
      }

      string withoutSrc = normalized.Substring( "src/".Length );
      int slashIndex = withoutSrc.LastIndexOf( '/' );
      return slashIndex >= 0 ? withoutSrc.Substring( 0, slashIndex ) : string.Empty;
   }

   /// <summary>
   /// For example root "C:\repo\" with "\src\x" gives "C:/repo/src/x". An empty root returns the
   /// relative path, and an empty relative path returns the root.
   /// </summary>
   public static string ToLocalPath( string checkoutRoot, string relativePath )
   {
      string normalizedRoot = ( checkoutRoot ?? string.Empty ).Replace( '\\', '/' ).TrimEnd( '/' );
      string normalizedRelativePath = ( relativePath ?? string.Empty ).Replace( '\\', '/' ).TrimStart( '/' );

      if( string.IsNullOrEmpty( normalizedRoot ) )
      {
         return normalizedRelativePath;
      }

      return string.IsNullOrEmpty( normalizedRelativePath )
                ? normalizedRoot
                : normalizedRoot + "/" + normalizedRelativePath;
   }
}
