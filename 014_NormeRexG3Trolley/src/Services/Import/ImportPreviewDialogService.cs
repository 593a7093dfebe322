/*
 * Shows the import preview dialog on the WPF dispatcher thread. The task yields the relative paths
 * the user selected, or null when the dialog is not confirmed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using NormeRex.G3.Trolley.ViewModels;

namespace NormeRex.G3.Trolley.Services.Import;

public sealed class ImportPreviewDialogService : IImportPreviewDialog
{
   public Task<IReadOnlyList<string>?> ShowAsync( IReadOnlyList<ImportPreviewItem> items,
                                                  string? customerScriptsCheckoutPath,
                                                  CancellationToken cancellationToken = default )
   {
      // There is no dispatcher without a running WPF Application, for example in a test or a
      // console host, so the call fails at once.
      System.Windows.Threading.Dispatcher? dispatcher = Application.Current?.Dispatcher;
      if( dispatcher == null )
      {
         throw new InvalidOperationException( "Import preview requires a running WPF application." );
      }

      // Passing the token means the operation is cancelled if cancellation comes before the
      // dispatcher runs it.
      return dispatcher.InvokeAsync( () =>
                                     {
                                        // Cancellation is checked only before the dialog opens. A
                                        // dialog already shown stays open until the user closes
                                        // it.
                                        cancellationToken.ThrowIfCancellationRequested();

                                        ImportPreviewDialogViewModel viewModel = new( items,
                                                                                      customerScriptsCheckoutPath );
                                        var dialog = new ImportPreviewDialog( viewModel )
                                        {
                                           Owner = Application.Current?.MainWindow
                                        };

                                        bool? result = dialog.ShowDialog();
                                        // ShowDialog returns false or null when the dialog is
                                        // cancelled or closed, and both give a null selection.
                                        return result == true ? viewModel.GetSelectedRelativePaths() : null;
                                     },
                                     System.Windows.Threading.DispatcherPriority.Normal,
                                     cancellationToken ).Task;
   }
}
