/*
 * Keeps script templates in memory and in a JSON file that is read lazily on first use. Each
 * public change takes _syncRoot and loads the file through EnsureLoaded if needed. It then edits
 * the list, re-sorts it by name and then id, and writes the whole list back through
 * PersistInternal, which raises TemplatesChanged only after a successful write. Readers get a copy
 * of the list, so later changes do not alter what they hold.
 */
using System.IO;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.SerializeHelper.Serializers;

namespace ZENSANIA.DatabaseManager.Helper
{
    /// <summary>
    /// Provides access to script templates and handles their persistence.
    /// </summary>
    public class ScriptTemplateRepository
    {
        /// <summary>
        /// Guards _templates and _isInitialized. The changing methods call EnsureLoaded while
        /// already holding it, so the same thread enters it a second time.
        /// </summary>
        private readonly Lock _syncRoot = new();
    private readonly System.Collections.ObjectModel.ObservableCollection<ScriptTemplate> _templates = [];

        /// <summary>
        /// Set only after a successful read or when no file exists, so a failed read leaves it
        /// false and the next call tries again.
        /// </summary>
        private bool _isInitialized;

        public event EventHandler? TemplatesChanged;

        public string StorageFilePath { get; }

        public IReadOnlyList<ScriptTemplate> Templates
        {
            get
            {
                using (_syncRoot.EnterScope())
                {
                    // Copied under the lock so callers can enumerate the copy while another thread
                    // edits.
                    return _templates.ToList();
                }
            }
        }

        public ScriptTemplateRepository(string storageFilePath)
        {
            StorageFilePath = storageFilePath ?? throw new ArgumentNullException(nameof(storageFilePath));
        }

        public Result EnsureLoaded()
        {
            using (_syncRoot.EnterScope())
            {
                if (_isInitialized)
                    return new Ok();

                var directory = Path.GetDirectoryName(StorageFilePath);
                if (!string.IsNullOrWhiteSpace(directory) && !Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                // Cleared before reading, so a failed deserialization leaves the list empty rather
                // than holding stale entries.
                _templates.Clear();

                if (!File.Exists(StorageFilePath))
                {
                    // No templates have been saved yet
                    _isInitialized = true;
                    return new Ok();
                }

                var deserializeResult = JsonSerializer.Deserialize<List<ScriptTemplate>>(StorageFilePath);
                if (!deserializeResult.Successful)
                    return new Result(deserializeResult);

                if (deserializeResult.Value != null)
                {
                    // Loading orders by name only, with a null name sorting as empty, so equal
                    // names keep file order until the next SortTemplates.
                    foreach (var template in deserializeResult.Value.OrderBy(t => t.Name ?? string.Empty))
                    {
                        _templates.Add(template);
                    }
                }

                _isInitialized = true;
                return new Ok();
            }
        }

        public Result AddTemplate(ScriptTemplate template)
        {
            if (template == null) throw new ArgumentNullException(nameof(template));

            using (_syncRoot.EnterScope())
            {
                var loadResult = EnsureLoaded();
                if (!loadResult.Successful)
                    return loadResult;

                _templates.Add(template);
                SortTemplates();
                // The file is rewritten after every change. If the write fails, the change stays
                // in memory, the error is returned and no event is raised.
                return PersistInternal();
            }
        }

        public Result UpdateTemplate(ScriptTemplate template)
        {
            if (template == null) throw new ArgumentNullException(nameof(template));

            using (_syncRoot.EnterScope())
            {
                var loadResult = EnsureLoaded();
                if (!loadResult.Successful)
                    return loadResult;

                var index = FindTemplateIndex(template.Id);
                // Matching is by Id only, so an unknown id changes nothing and writes nothing.
                if (index < 0)
                    return new Error($"Template {template.Id} not found");

                _templates[index] = template;
                SortTemplates();
                return PersistInternal();
            }
        }

        public Result DeleteTemplate(Guid id)
        {
            using (_syncRoot.EnterScope())
            {
                var loadResult = EnsureLoaded();
                if (!loadResult.Successful)
                    return loadResult;

                var template = _templates.FirstOrDefault(t => t.Id == id);
                if (template == null)
                    return new Error($"Template {id} not found");

                // Removal keeps the remaining entries in order, so no re-sort is needed.
                _templates.Remove(template);
                return PersistInternal();
            }
        }

        public Result MergeTemplates(IEnumerable<ScriptTemplate> templates)
        {
            if (templates == null) throw new ArgumentNullException(nameof(templates));

            using (_syncRoot.EnterScope())
            {
                var loadResult = EnsureLoaded();
                if (!loadResult.Successful)
                    return loadResult;

                // Null entries are skipped. An entry whose Id already exists replaces it and any
                // other entry is added, so two incoming entries with the same new Id end as one,
                // with the later one kept.
                foreach (var template in templates)
                {
                    if (template == null)
                        continue;

                    var index = FindTemplateIndex(template.Id);
                    if (index >= 0)
                    {
                        _templates[index] = template;
                    }
                    else
                    {
                        _templates.Add(template);
                    }
                }

                SortTemplates();
                return PersistInternal();
            }
        }

        private Result PersistInternal()
        {
            var snapshot = _templates.ToList();
            var saveResult = JsonSerializer.SerializeToFile(snapshot, StorageFilePath);
            if (!saveResult.Successful)
                return saveResult;

            // Raised while the caller still holds the lock, so handlers run inside it.
            TemplatesChanged?.Invoke(this, EventArgs.Empty);
            return new Ok();
        }

        private void SortTemplates()
        {
            // Id breaks ties between equal names, giving a fixed order. The collection is refilled
            // in place rather than replaced, so the same ObservableCollection instance stays in
            // use.
            var sorted = _templates
                .OrderBy(t => t.Name ?? string.Empty)
                .ThenBy(t => t.Id)
                .ToList();

            _templates.Clear();
            foreach (var template in sorted)
            {
                _templates.Add(template);
            }
        }

        private int FindTemplateIndex(Guid id)
        {
            for (var i = 0; i < _templates.Count; i++)
            {
                if (_templates[i].Id == id)
                    return i;
            }

            return -1;
        }
    }
}
