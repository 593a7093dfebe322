using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.SerializeHelper.Model;
using ZENSANIA.SerializeHelper.Serializers;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ZENSANIA.SerializeHelper.AppSettingsManager;

/// <summary>
/// Manages a strongly-typed settings object with pluggable serialization formats (JSON, XML, MessagePack).
/// </summary>
/// <typeparam name="T">Settings model type. A parameterless constructor or <see cref="Func{T}"/> factory is required.</typeparam>
public sealed class AppSettingsManager<T> : IDisposable where T : class
{
    /// <summary>
    /// Flag set through Interlocked so overlapping change notifications start at most one auto-save
    /// at a time.
    /// </summary>
    private int _autoSaveInProgress;
    /// <summary>
    /// Holds the background load started by construction or by enabling AutoLoadEnabled; public
    /// operations await it first.
    /// </summary>
    private Task _initializationTask = Task.CompletedTask;
    private INotifyCollectionChanged _trackedCollectionChangedSource;
    private bool _autoLoadEnabled;
    private bool _autoSaveEnabled;
    private int _backupRetention;
    private bool _backupsEnabled;
    private readonly BinarySerializeMethod _binaryMethod;
    private readonly string _defaultBackupDirectory;
    private readonly Func<T> _defaultFactory;
    private readonly Func<CancellationToken, Task<T>> _defaultFactoryAsync;
    private bool _disposed;
    private bool _isLoaded;
    private readonly bool _observeCollectionChanges;
    /// <summary>
    /// Serializes load, save and restore so the file and Current are never touched by two
    /// operations at once.
    /// </summary>
    private readonly SemaphoreSlim _syncRoot = new SemaphoreSlim(1, 1);
    private readonly string _settingsDirectory;
    private readonly string _settingsFileName;
    private readonly string _settingsFilePath;
    private INotifyPropertyChanged _trackedPropertyChangedSource;

    /// <summary>
    /// Triggers when a settings backup is created.
    /// </summary>
    public event EventHandler<AppSettingsBackupCreatedEventArgs> BackupCreated;

    /// <summary>
    /// When true, settings load automatically during construction. Changing this value later can start a background load.
    /// </summary>
    public bool AutoLoadEnabled
    {
        get { return _autoLoadEnabled; }
        set
        {
            if (_autoLoadEnabled == value)
            {
                return;
            }

            _autoLoadEnabled = value;
            // A later enable loads without forcing, so settings already present are kept.
            if (_autoLoadEnabled && !_isLoaded)
            {
                _initializationTask = LoadInternalAsync(forceReload: false, CancellationToken.None);
            }
        }
    }

    /// <summary>
    /// When true, settings saves automatically when <see cref="Current"/> raises <see cref="INotifyPropertyChanged.PropertyChanged"/>.
    /// </summary>
    public bool AutoSaveEnabled
    {
        get { return _autoSaveEnabled; }
        set
        {
            if (_autoSaveEnabled == value)
            {
                return;
            }

            _autoSaveEnabled = value;
            UpdateChangeTrackingSubscription();
        }
    }

    /// <summary>
    /// Maximum number of backup entries to keep. Values below 1 are stored as 1.
    /// </summary>
    public int BackupRetention
    {
        get { return _backupRetention; }
        // Clamped to 1 here, while the constructor maps values below 1 to 25.
        set { _backupRetention = value < 1 ? 1 : value; }
    }

    /// <summary>
    /// Enables or disables timestamped backup copies when saving.
    /// </summary>
    public bool BackupsEnabled
    {
        get { return _backupsEnabled; }
        set { _backupsEnabled = value; }
    }

    /// <summary>
    /// Gets the currently loaded settings, or <c>null</c> if no settings have been loaded yet.
    /// </summary>
    public T Current { get; private set; }

    /// <summary>
    /// Triggers when an error occurs.
    /// </summary>
    public event EventHandler<AppSettingsErrorEventArgs> SettingsError;

    /// <summary>
    /// Triggers when settings are loaded.
    /// </summary>
    public event EventHandler<AppSettingsLoadedEventArgs<T>> SettingsLoaded;

    /// <summary>
    /// Triggers when settings are saved.
    /// </summary>
    public event EventHandler<AppSettingsSavedEventArgs<T>> SettingsSaved;

    /// <summary>
    /// Gets the resolved settings file path.
    /// </summary>
    public string SettingsFilePath => _settingsFilePath;

    /// <summary>
    /// Gets the configured serialization format.
    /// </summary>
    public SettingsSerializationFormat SettingsFormat { get; }

    /// <summary>
    /// Creates a manager for settings file inside <paramref name="settingsDirectory"/> (directory only; do not include a filename).
    /// </summary>
    /// <param name="settingsDirectory">Folder for settings file and backups.</param>
    /// <param name="format">Initial serialization format.</param>
    /// <param name="fileName">File name (with or without extension).</param>
    /// <param name="configure">Optional configuration for options object after defaults are applied.</param>
    public AppSettingsManager(string settingsDirectory, SettingsSerializationFormat format = SettingsSerializationFormat.Json, string fileName = null, Action<AppSettingsManagerOptions<T>> configure = null)
        : this(CreateOptions(settingsDirectory, format, fileName, configure))
    {
    }

    /// <summary>
    /// Creates a manager using the provided options.
    /// </summary>
    public AppSettingsManager(AppSettingsManagerOptions<T> options)
    {
        if (options == null)
        {
            throw new ArgumentNullException(nameof(options));
        }

        _settingsDirectory = options.SettingsDirectory;
        _settingsFileName = options.ResolveFileName();
        _settingsFilePath = options.ResolveSettingsPath();
        _defaultBackupDirectory = options.ResolveBackupDirectory(_settingsFileName);
        _binaryMethod = options.BinarySerializeMethod;
        _defaultFactoryAsync = options.CreateDefaultAsync;
        _defaultFactory = options.CreateDefault;
        _observeCollectionChanges = options.ObserveCollectionChanges;

        _autoSaveEnabled = options.AutoSaveEnabled;
        _autoLoadEnabled = options.AutoLoadEnabled;
        _backupsEnabled = options.BackupsEnabled;
        // Unset or invalid retention from options defaults to 25 backups.
        _backupRetention = options.BackupRetention < 1 ? 25 : options.BackupRetention;
        SettingsFormat = options.Format;

        // Created up front so the first save and backup copy have a target folder.
        Directory.CreateDirectory(_settingsDirectory);
        if (_autoLoadEnabled)
        {
            // Fire-and-forget; errors surface through SettingsError or the awaited task on the
            // next public call.
            _initializationTask = LoadInternalAsync(forceReload: true, CancellationToken.None);
        }
    }

    /// <summary>
    /// Disposes lock and property-change subscriptions on <see cref="Current"/>, if any.
    /// </summary>
    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }

        _disposed = true;
        DetachChangeTracking();
        // Disposing the semaphore makes later calls that wait on it throw ObjectDisposedException.
        _syncRoot.Dispose();
    }

    /// <summary>
    /// Creates default settings using factory or constructor.
    /// </summary>
    private T CreateDefaultInstance()
    {
        if (_defaultFactory != null)
        {
            T value = _defaultFactory();
            if (value == null)
            {
                throw new InvalidOperationException("Default settings factory returned null");
            }
            return value;
        }

        try
        {
            return Activator.CreateInstance<T>();
        }
        catch (MissingMethodException exception)
        {
            throw new InvalidOperationException($"Type {typeof(T).FullName} requires a default factory because it has no parameterless constructor", exception);
        }
    }

    /// <summary>
    /// Creates validated manager options from constructor parameters.
    /// </summary>
    private static AppSettingsManagerOptions<T> CreateOptions(string settingsDirectory, SettingsSerializationFormat format, string fileName, Action<AppSettingsManagerOptions<T>> configure)
    {
        var options = new AppSettingsManagerOptions<T>(settingsDirectory)
        {
            Format = format
        };

        // A blank name keeps the options default rather than replacing it with an empty name.
        if (!string.IsNullOrWhiteSpace(fileName))
        {
            options.FileName = fileName;
        }

        // Runs after format and file name are set, so the callback can still override both.
        configure?.Invoke(options);
        return options;
    }

    /// <summary>
    /// Throws when the manager has been disposed.
    /// </summary>
    private void ThrowIfDisposed()
    {
        if (_disposed)
        {
            throw new ObjectDisposedException("AppSettingsManager");
        }
    }

    /// <summary>
    /// Gets available backup files in backup directory.
    /// </summary>
    public Result<SettingsBackupFile[]> GetBackupFiles()
    {
        try
        {
            var backupDirectory = ResolveBackupDirectory();
            if (string.IsNullOrWhiteSpace(backupDirectory) || !Directory.Exists(backupDirectory))
            {
                // Backups disabled or no folder yet gives an empty list, not an error.
                return new Ok<SettingsBackupFile[]>([]);
            }

            return new Ok<SettingsBackupFile[]>(Directory
                .GetFiles(backupDirectory)
                .Select(path => new SettingsBackupFile(path))
                .OrderByDescending(file => file.SettingsTime).ToArray());
        }
        catch (Exception ex)
        {
            return new Error<SettingsBackupFile[]>(ex);
        }
    }

    /// <summary>
    /// Loads settings from file and stores them in <see cref="Current"/>.
    /// </summary>
    /// <param name="cancellationToken">Cancellation token for asynchronous file and directory operations.</param>
    public Result<T> Load(CancellationToken cancellationToken = default)
    {
        // Blocks on the async path; calling this from a thread with a single-threaded
        // synchronization context can deadlock if awaited code needs it.
        return LoadAsync(cancellationToken).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Loads settings from file and stores them in <see cref="Current"/>.
    /// </summary>
    /// <param name="cancellationToken">Cancellation token for asynchronous file and directory operations.</param>
    public async Task<Result<T>> LoadAsync(CancellationToken cancellationToken = default)
    {
        await EnsureInitializationAsync(cancellationToken).ConfigureAwait(false);
        return await LoadInternalAsync(forceReload: true, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Restores a selected backup to current file, then loads restored settings.
    /// </summary>
    /// <param name="backupFile">Backup file selected from <see cref="GetBackupFiles"/>.</param>
    /// <param name="cancellationToken">Cancellation token for asynchronous file and directory operations.</param>
    public Result<T> RestoreBackup(SettingsBackupFile backupFile, CancellationToken cancellationToken = default)
    {
        return RestoreBackupAsync(backupFile, cancellationToken).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Restores a selected backup to current file, then loads restored settings.
    /// </summary>
    /// <param name="backupFile">Backup file selected from <see cref="GetBackupFiles"/>.</param>
    /// <param name="cancellationToken">Cancellation token for asynchronous file and directory operations.</param>
    public async Task<Result<T>> RestoreBackupAsync(SettingsBackupFile backupFile, CancellationToken cancellationToken = default)
    {
        if (backupFile == null)
        {
            throw new ArgumentNullException(nameof(backupFile));
        }

        // Waits for auto-load first so the restored settings are not overwritten by a load that
        // finishes later.
        await EnsureInitializationAsync(cancellationToken).ConfigureAwait(false);
        await _syncRoot.WaitAsync(cancellationToken).ConfigureAwait(false);

        try
        {
            ThrowIfDisposed();
            cancellationToken.ThrowIfCancellationRequested();

            // Falls back to directory plus name when the full path was cleared through its setter.
            var backupPath = !string.IsNullOrWhiteSpace(backupFile.SettingsFullpath)
                ? backupFile.SettingsFullpath
                : Path.Combine(backupFile.SettingsFilePath ?? string.Empty, backupFile.SettingsFileName ?? string.Empty);

            if (string.IsNullOrWhiteSpace(backupPath) || !File.Exists(backupPath))
            {
                var notFound = new Error<T>("Backup file not found (" + backupPath + ")");
                OnSettingsError("Restore", notFound);
                return notFound;
            }

            // Overwrites the live settings file before parsing, so a backup that fails to
            // deserialize still replaces the current file.
            await CopyFileAsync(backupPath, _settingsFilePath, cancellationToken).ConfigureAwait(false);
            Result<T> result = await DeserializeFromFileAsync(_settingsFilePath, cancellationToken).ConfigureAwait(false);
            if (result == null)
            {
                var error = new Error<T>("Deserialization returned no result.");
                OnSettingsError("Restore", error);
                return error;
            }

            if (!result.Successful)
            {
                OnSettingsError("Restore", result);
                return result;
            }

            Current = result.Value;
            _isLoaded = true;
            // Restore replaces Current, so change tracking moves to the new instance.
            UpdateChangeTrackingSubscription();
            OnSettingsLoaded(Current, false, result);
            return result;
        }
        finally
        {
            _syncRoot.Release();
        }
    }

    /// <summary>
    /// Saves current settings to file using configured format.
    /// </summary>
    /// <param name="cancellationToken">Cancellation token for asynchronous file and directory operations.</param>
    public Result Save(CancellationToken cancellationToken = default)
    {
        return SaveAsync(cancellationToken).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Saves current settings to file using configured format.
    /// </summary>
    /// <param name="cancellationToken">Cancellation token for asynchronous file and directory operations.</param>
    public async Task<Result> SaveAsync(CancellationToken cancellationToken = default)
    {
        await EnsureInitializationAsync(cancellationToken).ConfigureAwait(false);

        // Saving before any load writes freshly created defaults instead of failing on null.
        if (Current == null)
        {
            Current = await CreateDefaultSettingsAsync(cancellationToken).ConfigureAwait(false);
            UpdateChangeTrackingSubscription();
        }

        return await SaveInternalAsync(Current, false, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Handles cleanup backups.
    /// </summary>
    private void CleanupBackups(string backupDirectory)
    {
        if (_backupRetention <= 0)
        {
            return;
        }

        var directoryInfo = new DirectoryInfo(backupDirectory);
        if (!directoryInfo.Exists)
        {
            return;
        }

        // Keeps the newest _backupRetention files by creation time; every file in the folder
        // counts, not only backups of this settings file.
        var overflow = directoryInfo
            .GetFiles()
            .OrderByDescending(file => file.CreationTimeUtc)
            .Skip(_backupRetention)
            .ToList();

        foreach (var file in overflow)
        {
            try
            {
                // Deletion failures are ignored so a locked old backup never blocks a save.
                file.Delete();
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Handles copy file async.
    /// </summary>
    private async Task CopyFileAsync(string sourcePath, string destinationPath, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();

        await using var source = new FileStream(sourcePath, FileMode.Open, FileAccess.Read, FileShare.Read, 81920, true);
        // FileMode.Create truncates an existing destination, so a longer old file leaves no
        // trailing bytes.
        await using var destination = new FileStream(destinationPath, FileMode.Create, FileAccess.Write, FileShare.None, 81920, true);
        await source.CopyToAsync(destination, 81920, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Handles create backup async.
    /// </summary>
    private async Task CreateBackupAsync(string backupDirectory, CancellationToken cancellationToken)
    {
        try
        {
            Directory.CreateDirectory(backupDirectory);
            // UTC with milliseconds keeps names unique and sortable, e.g.
            // settings_20240105093015123.json for settings.json.
            var timestamp = DateTime.UtcNow.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture);
            var backupFileName = Path.GetFileNameWithoutExtension(_settingsFileName) + "_" + timestamp + Path.GetExtension(_settingsFileName);
            var backupPath = Path.Combine(backupDirectory, backupFileName);

            await CopyFileAsync(_settingsFilePath, backupPath, cancellationToken).ConfigureAwait(false);
            CleanupBackups(backupDirectory);
            OnBackupCreated(backupPath);
        }
        catch (Exception exception)
        {
            // Backup failures are reported but never stop the save that follows.
            OnSettingsError("Backup", new Error(exception));
        }
    }

    /// <summary>
    /// Creates initial settings instance when no settings file or backup exists.
    /// </summary>
    private async Task<T> CreateDefaultSettingsAsync(CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();

        // The async factory takes priority over the sync factory and constructor.
        if (_defaultFactoryAsync != null)
        {
            T value = await _defaultFactoryAsync(cancellationToken).ConfigureAwait(false);
            if (value == null)
            {
                throw new InvalidOperationException("Default settings factory returned null");
            }
            return value;
        }

        return CreateDefaultInstance();
    }

    /// <summary>
    /// Deserializes settings from file using configured format.
    /// </summary>
    private async Task<Result<T>> DeserializeFromFileAsync(string filePath, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();

        return SettingsFormat switch
        {
            SettingsSerializationFormat.Json => await JsonSerializer.DeserializeAsync<T>(filePath).ConfigureAwait(false),
            SettingsSerializationFormat.Xml => await XmlSerializer.DeserializeAsync<T>(filePath).ConfigureAwait(false),
            SettingsSerializationFormat.BinaryMessagePack => await BinarySerializer
                .DeserializeAsync<T>(filePath, _binaryMethod).ConfigureAwait(false),
            _ => throw new ArgumentOutOfRangeException(nameof(SettingsFormat), SettingsFormat, "Unsupported serialization format")
        };
    }

    /// <summary>
    /// Awaits background initialization (auto-load) if still running.
    /// </summary>
    private async Task EnsureInitializationAsync(CancellationToken cancellationToken)
    {
        Task pending = _initializationTask;
        if (pending == null || pending.IsCompleted)
        {
            return;
        }

        // Exceptions from the background load are rethrown to this caller.
        await pending.ConfigureAwait(false);
        cancellationToken.ThrowIfCancellationRequested();
    }

    /// <summary>
    /// Handles load internal async.
    /// </summary>
    private async Task<Result<T>> LoadInternalAsync(bool forceReload, CancellationToken cancellationToken)
    {
        // Not released until the finally below, so an auto-load and an explicit load run one after
        // the other.
        await _syncRoot.WaitAsync(cancellationToken).ConfigureAwait(false);

        try
        {
            ThrowIfDisposed();
            cancellationToken.ThrowIfCancellationRequested();

            // Only the non-forced path can reuse Current; explicit loads always reread the file.
            if (_isLoaded && !forceReload && Current != null)
            {
                return new Ok<T>(Current);
            }

            var createdDefaults = false;

            Result<T> result;
            if (!File.Exists(_settingsFilePath))
            {
                // Defaults are kept in memory only and not written; the file appears on the first
                // save.
                T defaults = await CreateDefaultSettingsAsync(cancellationToken).ConfigureAwait(false);
                result = new Ok<T>(defaults)
                {
                    ShortMessage = "Settings file missing; created defaults."
                };
                Current = defaults;
                createdDefaults = true;
            }
            else
            {
                result = await DeserializeFromFileAsync(_settingsFilePath, cancellationToken).ConfigureAwait(false);
                if (result == null)
                {
                    var error = new Error<T>("Deserialization returned no result.");
                    OnSettingsError("Load", error);
                    return error;
                }

                // On failure Current keeps its previous value and _isLoaded is not set.
                if (!result.Successful)
                {
                    OnSettingsError("Load", result);
                    return result;
                }

                Current = result.Value;
            }

            _isLoaded = true;
            UpdateChangeTrackingSubscription();
            OnSettingsLoaded(Current, createdDefaults, result);
            return result;
        }
        catch (Exception exception)
        {
            OnSettingsError("Load", new Error(exception));
            throw;
        }
        finally
        {
            // Cleared even on failure so later calls do not wait on a finished or faulted load.
            _initializationTask = Task.CompletedTask;
            _syncRoot.Release();
        }
    }

    /// <summary>
    /// Raises <see cref="BackupCreated"/>.
    /// </summary>
    private void OnBackupCreated(string backupPath)
    {
        BackupCreated?.Invoke(this, new AppSettingsBackupCreatedEventArgs(backupPath));
    }

    /// <summary>
    /// Raises <see cref="SettingsError"/>.
    /// </summary>
    private void OnSettingsError(string operation, OperationResult result)
    {
        SettingsError?.Invoke(this, new AppSettingsErrorEventArgs(operation, result));
    }

    /// <summary>
    /// Raises <see cref="SettingsLoaded"/>.
    /// </summary>
    private void OnSettingsLoaded(T settings, bool createdDefaults, Result<T> result)
    {
        SettingsLoaded?.Invoke(this, new AppSettingsLoadedEventArgs<T>(settings, createdDefaults, result));
    }

    /// <summary>
    /// Raises <see cref="SettingsSaved"/>.
    /// </summary>
    private void OnSettingsSaved(T settings, Result result, bool triggeredByAutoSave)
    {
        SettingsSaved?.Invoke(this, new AppSettingsSavedEventArgs<T>(settings, result, triggeredByAutoSave));
    }

    /// <summary>
    /// Subscribes to <see cref="INotifyPropertyChanged.PropertyChanged"/> on the current settings instance when available.
    /// </summary>
    private void AttachChangeTracking(T settings)
    {
        if (settings is INotifyPropertyChanged notifyPropertyChanged)
        {
            _trackedPropertyChangedSource = notifyPropertyChanged;
            // The handler is async void, so it runs fire-and-forget on the thread raising the
            // event.
            notifyPropertyChanged.PropertyChanged += OnSettingsPropertyChangedAsync;
        }

        // Collection events are tracked only for settings objects that are themselves collections,
        // and only when enabled in options.
        if (_observeCollectionChanges && settings is INotifyCollectionChanged notifyCollectionChanged)
        {
            _trackedCollectionChangedSource = notifyCollectionChanged;
            notifyCollectionChanged.CollectionChanged += OnSettingsCollectionChangedAsync;
        }
    }

    /// <summary>
    /// Removes property-change subscription from current settings instance.
    /// </summary>
    private void DetachChangeTracking()
    {
        if (_trackedPropertyChangedSource != null)
        {
            _trackedPropertyChangedSource.PropertyChanged -= OnSettingsPropertyChangedAsync;
            _trackedPropertyChangedSource = null;
        }

        if (_trackedCollectionChangedSource != null)
        {
            _trackedCollectionChangedSource.CollectionChanged -= OnSettingsCollectionChangedAsync;
            _trackedCollectionChangedSource = null;
        }
    }

    /// <summary>
    /// Saves settings when the loaded settings object raises a collection change notification.
    /// </summary>
    private async void OnSettingsCollectionChangedAsync(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Checked again at event time because auto-save may have been turned off after
        // subscribing.
        if (!_autoSaveEnabled || Current == null)
        {
            return;
        }

        await TriggerAutoSaveAsync().ConfigureAwait(false);
    }

    /// <summary>
    /// Saves settings when the loaded settings object raises a property change notification.
    /// </summary>
    private async void OnSettingsPropertyChangedAsync(object sender, PropertyChangedEventArgs e)
    {
        if (!_autoSaveEnabled || Current == null)
        {
            return;
        }

        await TriggerAutoSaveAsync().ConfigureAwait(false);
    }

    /// <summary>
    /// Serializes and persists the current settings when auto-save is enabled.
    /// </summary>
    private async Task TriggerAutoSaveAsync()
    {
        // A change arriving while a save runs is dropped rather than queued, so the last edit may
        // stay unsaved until the next change or save.
        if (Interlocked.Exchange(ref _autoSaveInProgress, 1) == 1)
        {
            return;
        }

        try
        {
            // Saves Current at save time, which may hold edits newer than the one that triggered
            // this.
            await SaveInternalAsync(Current, true, CancellationToken.None).ConfigureAwait(false);
        }
        catch
        {
            // Property setters should not fail because of persistence errors.
        }
        finally
        {
            Interlocked.Exchange(ref _autoSaveInProgress, 0);
        }
    }

    /// <summary>
    /// Re-subscribes <see cref="INotifyPropertyChanged.PropertyChanged"/> to the current settings instance when auto-save is enabled.
    /// </summary>
    private void UpdateChangeTrackingSubscription()
    {
        // Always detaches first so a replaced settings object is never subscribed twice or left
        // subscribed.
        DetachChangeTracking();

        if (!_autoSaveEnabled || Current == null)
        {
            return;
        }

        AttachChangeTracking(Current);
    }

    /// <summary>
    /// Resolves backup directory.
    /// </summary>
    private string ResolveBackupDirectory()
    {
        if (!_backupsEnabled)
        {
            return null;
        }

        // An explicit backup directory from options wins over the derived "<name>-Backups" folder.
        if (!string.IsNullOrWhiteSpace(_defaultBackupDirectory))
        {
            return _defaultBackupDirectory;
        }

        var backupFolderName = Path.GetFileNameWithoutExtension(_settingsFileName) + "-Backups";
        return Path.Combine(_settingsDirectory, backupFolderName);
    }

    /// <summary>
    /// Handles save internal async.
    /// </summary>
    private async Task<Result> SaveInternalAsync(T settings, bool triggeredByAutoSave, CancellationToken cancellationToken)
    {
        await _syncRoot.WaitAsync(cancellationToken).ConfigureAwait(false);

        try
        {
            ThrowIfDisposed();
            cancellationToken.ThrowIfCancellationRequested();

            Directory.CreateDirectory(_settingsDirectory);

            var backupDirectory = ResolveBackupDirectory();
            // The backup copies the file as it was before this save, so it holds the previous
            // state; the first save has nothing to back up.
            if (_backupsEnabled && File.Exists(_settingsFilePath) && backupDirectory != null)
            {
                await CreateBackupAsync(backupDirectory, cancellationToken).ConfigureAwait(false);
            }

            // Written straight to the live path, so a failed write can leave the file incomplete;
            // the backup from above is the way back.
            Result result = await SerializeToFileAsync(settings, cancellationToken).ConfigureAwait(false);
            if (result == null)
            {
                var error = new Error("Serialization returned no result.");
                OnSettingsError("Save", error);
                return error;
            }

            if (!result.Successful)
            {
                OnSettingsError("Save", result);
                return result;
            }

            OnSettingsSaved(settings, result, triggeredByAutoSave);
            return result;
        }
        finally
        {
            _syncRoot.Release();
        }
    }

    /// <summary>
    /// Serializes settings to file using configured format.
    /// </summary>
    private Task<Result> SerializeToFileAsync(T settings, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();

        return SettingsFormat switch
        {
            SettingsSerializationFormat.Json => JsonSerializer.SerializeToFileAsync(settings, _settingsFilePath),
            SettingsSerializationFormat.Xml => XmlSerializer.SerializeToFileAsync(settings, _settingsFilePath),
            SettingsSerializationFormat.BinaryMessagePack => BinarySerializer
                .SerializeToFileAsync(settings, _settingsFilePath, _binaryMethod),
            _ => throw new ArgumentOutOfRangeException(nameof(SettingsFormat), SettingsFormat, "Unsupported serialization format")
        };
    }
}
