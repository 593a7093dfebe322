/*
 * Runs the queued tasks of a DatabaseManagerService one at a time, using the service as both the
 * holder of queue state and the log and status sink. Each pass moves the first waiting task into
 * ActiveTask, gives it to the operation matching its runtime type, and sets Done or Failed from
 * the OperationResult. The task's NotificationType then picks a toast, an email or nothing.
 * Finished tasks go to FinishedTasks, which is trimmed to the newest 101, and ActiveTask is
 * cleared before the next pass.
 */
namespace ZENSANIA.DatabaseManager.SqlWorker
{
    using System.Linq;

    using ZENSANIA.Cryptor;
    using ZENSANIA.DatabaseManager.Contracts.Interface;
    using ZENSANIA.DatabaseManager.Contracts.Model;
    using ZENSANIA.DatabaseManager.Contracts.Model.Email;
    using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
    using ZENSANIA.DatabaseManager.SqlWorker.Helper;
    using ZENSANIA.DatabaseManager.SqlWorker.Operations;
    using ZENSANIA.DataTransfer.DTO.Common;
    using ZENSANIA.MailSender;
    using ZENSANIA.MailSender.Model;

    public class TaskWorker
    {
        /// <summary>
        /// The service whose WaitingTasks, ActiveTask and FinishedTasks this worker reads and
        /// changes; each operation is also built around it.
        /// </summary>
        private readonly DatabaseManagerService SqlWorker;

        public TaskWorker(DatabaseManagerService sqlWorker)
        {
            this.SqlWorker = sqlWorker;
        }

        /// <summary>
        /// Returns only once WaitingTasks is null or empty; the condition is checked again after
        /// every task, so tasks added to the queue while one runs are handled in the same call.
        /// </summary>
        public void DoWork()
        {
            while (this.SqlWorker.WaitingTasks != null && this.SqlWorker.WaitingTasks.Any())
            {
                // Removing the task before it runs means a failed task is not retried by this
                // loop; it ends up only in FinishedTasks.
                var activeTask = this.SqlWorker.WaitingTasks.First();
                this.SqlWorker.ActiveTask = activeTask;
                this.SqlWorker.WaitingTasks.Remove(activeTask);
                this.SqlWorker.ActiveTask.TaskState = TaskState.Executing;
                // ExecutionTime is local time and later decides which finished tasks survive the
                // trim at the end of the pass.
                this.SqlWorker.ActiveTask.ExecutionTime = System.DateTime.Now;

                // Stays null when the task matches none of the checks below, and a null result is
                // treated as failure.
                OperationResult opResult = null;
                // The checks are separate ifs rather than else-ifs, so a task type matching more
                // than one of them would run each matching operation in turn and keep the result
                // of the last.
                if (this.SqlWorker.ActiveTask is BackupDatabaseTask backupDatabaseTask)
                {
                    opResult = new BackupOperation(this.SqlWorker).BackupDatabase(backupDatabaseTask);
                }

                if (this.SqlWorker.ActiveTask is SqlVersionindependentBackupTask sqlVersionindependentBackupTask)
                {
                    opResult = new SqlServerIndependentBackupOperation(this.SqlWorker).BackupDatabase(sqlVersionindependentBackupTask);
                }

                if (this.SqlWorker.ActiveTask is RestoreDatabaseTask restoreDatabaseTask)
                {
                    opResult = new RestoreOperation(this.SqlWorker).RestoreDatabase(restoreDatabaseTask);
                }

                if (this.SqlWorker.ActiveTask is SqlVersionindependentRestoreTask sqlVersionindependentRestoreTask)
                {
                    opResult = new SqlServerIndependentRestoreOperation(this.SqlWorker).RestoreDatabase(sqlVersionindependentRestoreTask);
                }

                if (this.SqlWorker.ActiveTask is CreateSnapshotTask createSnapshotTask)
                {
                    opResult = new CreateSnapshotOperation(this.SqlWorker).CreateSnapshot(createSnapshotTask);
                }

                if (this.SqlWorker.ActiveTask is RestoreSnapshotTask restoreSnapshotTask)
                {
                    opResult = new RestoreSnapshotOperation(this.SqlWorker).RestoreSnapshot(restoreSnapshotTask);
                }

                if (this.SqlWorker.ActiveTask is DropSnapshotTask dropSnapshotTask)
                {
                    opResult = new DropSnapshotOperation(this.SqlWorker).DropSnapshot(dropSnapshotTask);
                }

                if (this.SqlWorker.ActiveTask is ApplySnapshotTask applySnapshotTask)
                {
                    opResult = new ApplySnapshotOperation(this.SqlWorker).ApplySnapshot(applySnapshotTask);
                }

                if (this.SqlWorker.ActiveTask is MoveDatabaseToServerTask moveDatabaseToServerTask)
                {
                    opResult = new MoveDatabaseToServerOperation(this.SqlWorker).MoveDatabaseToServer(moveDatabaseToServerTask);
                }

                if (this.SqlWorker.ActiveTask is MoveDatabaseFilesTask moveDatabaseFilesTask)
                {
                    opResult = new MoveDatabaseFilesOperation(this.SqlWorker).MoveDatabaseFiles(moveDatabaseFilesTask);
                }

                if (this.SqlWorker.ActiveTask is ShrinkDatabaseTask shrinkDatabaseTask)
                {
                    opResult = new ShrinkDatabaseOperation(this.SqlWorker).ShrinkDatabase(shrinkDatabaseTask);
                }

                if (this.SqlWorker.ActiveTask is TruncateLogTask truncateLogTask)
                {
                    opResult = new TruncateLogOperation(this.SqlWorker).TruncateLog(truncateLogTask);
                }

                if (this.SqlWorker.ActiveTask is ArchiveInZipTask archiveInZipTask)
                {
                    opResult = new ArchiveInZipOperation(this.SqlWorker).ArchiveInZip(archiveInZipTask);
                }

                if (this.SqlWorker.ActiveTask is SetDbOwnerTask setDbOwnerTask)
                {
                    opResult = new SetDbOwnerOperation(this.SqlWorker).SetOwnerForDatabase(setDbOwnerTask);
                }

                // Last branch: any task whose type implements ICustomTask goes
                // through the plugin operation.
                if (this.SqlWorker.ActiveTask is ICustomTask customTask)
                {
                    opResult = new CustomPluginOpertation(this.SqlWorker).ExecutePlugin(customTask);
                }

                // Only a non-null, successful result counts as Done; anything else, including a
                // task type no check handled, is Failed and sets the service status to Error.
                if (opResult != null && opResult.Successful)
                {
                    this.SqlWorker.ActiveTask.TaskState = TaskState.Done;
                }
                else
                {
                    this.SqlWorker.ActiveTask.TaskState = TaskState.Failed;
                    this.SqlWorker.SetNewStatus("Error");
                    this.SqlWorker.WriteLogLine(opResult?.ShortMessage);
                    this.SqlWorker.WriteLogLine(opResult?.DetailedMessage);
                    this.SqlWorker.WriteLogLine(opResult?.GetException().GetAllExceptionmessages());
                }

                // Notification runs after TaskState is final, so the toast and email report Done
                // or Failed; NotificationType values other than these two cases send nothing.
                switch (this.SqlWorker.ActiveTask.NotificationType)
                {
                    case NotificationType.ToastNotification:
                        var type = ToastType.Success;
                        var message = "ZENSANIA Database Manager Task Complete";
                        message += "\n\nTask: " + this.SqlWorker.ActiveTask.TaskDescription;
                        message += $"\nType: {this.SqlWorker.ActiveTask.TaskType}";
                        // A null result makes the nullable bool null, and GetValueOrDefault turns
                        // that into false, so the toast is shown as an error.
                        if ((opResult?.Successful).GetValueOrDefault() != true)
                        {
                            type = ToastType.Error;
                            message += "\nError: " + opResult?.ShortMessage;
                        }

                        ToastNotificationHelper.ShowNotification(message, type);

                        break;
                    case NotificationType.EmailNotification:
                        this.SqlWorker.SetNewStatus("Sending Email");
                        var emailSettings = this.SqlWorker.ActiveTask.SendEmailSettings;
                        // The shared server from EmailHelper is the default; it is replaced only
                        // when the task carries its own server settings marked complete.
                        var mailSender = EmailHelper.MailSenderServer;

                        if (emailSettings?.EmailServerSetting is { ServerSettingsComplete: true })
                        {
                            // The stored password is decrypted here, right before the credentials
                            // are built; when the task gives no port, 25 is used.
                            var password = PasswordCryptor.Decrypt(emailSettings.EmailServerSetting.ServerPassword);
                            mailSender = new MailSenderServer
                                         {
                                             Server = emailSettings.EmailServerSetting.ServerAdress,
                                             Port = emailSettings.EmailServerSetting.ServerPort.GetValueOrDefault(25),
                                             Credentials = new System.Net.NetworkCredential
                                                           {
                                                               UserName = emailSettings.EmailServerSetting.ServerUsername,
                                                               Password = password
                                                           }
                                         };
                        }

                        // Subject and body are built from the final TaskState and include the
                        // task's TaskLog text.
                        var mail = new MailSender(mailSender)
                                   {
                                       Subject = $"ZENSANIA Database Manager Task {this.SqlWorker.ActiveTask.TaskState}",
                                       Body = $"Task {this.SqlWorker.ActiveTask.TaskDescription} {this.SqlWorker.ActiveTask.TaskState}.\n\n\n{this.SqlWorker.ActiveTask.TaskLog}"
                                   };
                        foreach (var address in this.SqlWorker.ActiveTask.SendEmailSettings.EmailAdresses)
                        {
                            mail.AddTo(address);
                        }

                        // The sender address always comes from the task's own server settings,
                        // even when the shared server is used, and is null when those settings are
                        // absent.
                        mail.SetFrom(emailSettings?.EmailServerSetting?.SenderAdress, "ZENSANIA Database Notification");

                        var sendMailResult = mail.DirectSendMail();
                        // A failed send is only written to the log; it does not change the task's
                        // Done or Failed state.
                        if (sendMailResult.Status == MailActionStatus.Error)
                        {
                            this.SqlWorker.WriteLogLine(sendMailResult.Exception.GetAllExceptionmessages());
                        }

                        break;
                }

                this.SqlWorker.FinishedTasks.Add(this.SqlWorker.ActiveTask);
                // The list is sorted newest first and every entry at an index above 100 is removed
                // from FinishedTasks, so the newest 101 remain; with 103 finished tasks, indices
                // 101 and 102, the two oldest, go. Looping over the sorted copy lets FinishedTasks
                // change inside the loop.
                var orderedTasks = this.SqlWorker.FinishedTasks.OrderByDescending(x => x.ExecutionTime).ToList();
                for (int i = 0; i < orderedTasks.Count; i++)
                {
                    if (i > 100)
                    {
                        this.SqlWorker.FinishedTasks.Remove(orderedTasks.ElementAt(i));
                    }
                }

                // Clearing ActiveTask marks the service as idle between tasks and after the queue
                // is empty.
                this.SqlWorker.ActiveTask = null;
            }
        }
    }
}
