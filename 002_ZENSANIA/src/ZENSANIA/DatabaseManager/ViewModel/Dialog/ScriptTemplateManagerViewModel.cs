/*
 * Lets a dialog list, add, edit and delete the script templates kept in a shared
 * ScriptTemplateRepository. The constructor subscribes to the repository's TemplatesChanged event
 * and loads the list, and Cleanup has to run to unsubscribe again. Selecting a template copies its
 * name and query into TemplateName and QueryText, and edits there stay local until SaveTemplate
 * runs. Save and delete both end in ShowResult, which either shows the failure message or reloads
 * the list and reselects the saved template.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.DataTransfer.DTO.Common;

namespace ZENSANIA.DatabaseManager.ViewModel.Dialog;

/// <summary>
/// Creates, edits and deletes the SQL script templates of <see cref="StaticAppSettings.ScriptTemplateRepository"/>.
/// </summary>
public class ScriptTemplateManagerViewModel : ViewModelBase
{
    /// <summary>
    /// Shared with other windows; its TemplatesChanged event is what keeps this list current while
    /// the dialog is open.
    /// </summary>
    private readonly ScriptTemplateRepository _repository;
    private ObservableCollection<ScriptTemplate> _templates = [];
    private ScriptTemplate _selectedTemplate;
    private string _templateName;
    private string _queryText;
    private string _errorMessage;
    private RelayCommand _newTemplate;
    private RelayCommand _saveTemplate;
    private RelayCommand _deleteTemplate;
    private RelayCommand _closeCommand;

    public ScriptTemplateManagerViewModel()
        : this(StaticAppSettings.ScriptTemplateRepository)
    {
    }

    public ScriptTemplateManagerViewModel(ScriptTemplateRepository repository)
    {
        _repository = repository;
        // The event holds a reference to this view model, so the repository keeps it reachable
        // until Cleanup removes the handler.
        _repository.TemplatesChanged += RepositoryOnTemplatesChanged;
        // A null id loads the list with nothing selected, so the editor starts empty, ready for a
        // new template.
        LoadTemplates(null);
    }

    public ObservableCollection<ScriptTemplate> Templates
    {
        get => _templates;
        private set
        {
            _templates = value;
            RaisePropertyChanged(() => Templates);
        }
    }

    /// <summary>
    /// The edited template; selecting one shows its name and query. Null while a new one is written.
    /// </summary>
    public ScriptTemplate SelectedTemplate
    {
        get => _selectedTemplate;
        set
        {
            _selectedTemplate = value;
            RaisePropertyChanged(() => SelectedTemplate);
            // Overwrites any unsaved edits; a null selection clears both fields, which is how
            // NewTemplate empties the editor.
            TemplateName = value?.Name;
            QueryText = value?.Query;
            DeleteTemplate.RaiseCanExecuteChanged();
        }
    }

    public string TemplateName
    {
        get => _templateName;
        set
        {
            _templateName = value;
            RaisePropertyChanged(() => TemplateName);
            // Save is enabled only while the name has a non-whitespace character, so every name
            // change must re-query it.
            SaveTemplate.RaiseCanExecuteChanged();
        }
    }

    public string QueryText
    {
        get => _queryText;
        set
        {
            // Unlike the other setters, an unchanged value raises no notification.
            if (_queryText == value) return;
            _queryText = value;
            RaisePropertyChanged(() => QueryText);
        }
    }

    /// <summary>
    /// Message of the last failed repository call; null after a success.
    /// </summary>
    public string ErrorMessage
    {
        get => _errorMessage;
        private set
        {
            _errorMessage = value;
            RaisePropertyChanged(() => ErrorMessage);
        }
    }

    /// <summary>
    /// Starts a new template.
    /// </summary>
    public RelayCommand NewTemplate => _newTemplate ??= new RelayCommand(() => SelectedTemplate = null, () => true);

    /// <summary>
    /// Stores the name and query: as a new template, or over the selected one.
    /// </summary>
    public RelayCommand SaveTemplate => _saveTemplate ??= new RelayCommand(SaveTemplate_Execute, () => !string.IsNullOrWhiteSpace(TemplateName));

    public RelayCommand DeleteTemplate => _deleteTemplate ??= new RelayCommand(DeleteTemplate_Execute, () => SelectedTemplate != null);

    /// <summary>
    /// Asks the dialog to close.
    /// </summary>
    public RelayCommand CloseCommand => _closeCommand ??= new RelayCommand(() => MessengerInstance.Send(new NotificationMessage(this, "CloseWindow")), () => true);

    /// <summary>
    /// Chooses add or update by whether a template is selected. The name is trimmed and a null
    /// query is stored as an empty string. An update keeps the selected Id and CreatedAt and stamps
    /// the last timestamp with the current UTC time, so a template created earlier keeps its
    /// creation time after every edit.
    /// </summary>
    private void SaveTemplate_Execute()
    {
        Result result;
        ScriptTemplate template;
        if (SelectedTemplate == null)
        {
            template = new ScriptTemplate(Guid.NewGuid(), TemplateName.Trim(), QueryText ?? string.Empty, DateTime.UtcNow, DateTime.UtcNow);
            result = _repository.AddTemplate(template);
        }
        else
        {
            template = new ScriptTemplate(SelectedTemplate.Id, TemplateName.Trim(), QueryText ?? string.Empty, SelectedTemplate.CreatedAt, DateTime.UtcNow);
            result = _repository.UpdateTemplate(template);
        }

        // Passing the id lets the reload reselect the entry just saved, whether it was added or
        // updated.
        ShowResult(result, template.Id);
    }

    private void DeleteTemplate_Execute()
    {
        // A null id leaves nothing selected after the reload, so the deleted template's text is
        // cleared from the editor.
        ShowResult(_repository.DeleteTemplate(SelectedTemplate.Id), null);
    }

    /// <summary>
    /// On failure the list and the editor keep their state and only the message is shown; on
    /// success the message is cleared and the list is read again.
    /// </summary>
    private void ShowResult(Result result, Guid? selectId)
    {
        ErrorMessage = result.Successful ? null : result.ShortMessage;
        if (result.Successful)
            LoadTemplates(selectId);
    }

    private void LoadTemplates(Guid? selectId)
    {
        // A failed load is reported, but the list is still rebuilt from whatever the repository's
        // Templates holds.
        Result loadResult = _repository.EnsureLoaded();
        if (!loadResult.Successful)
            ErrorMessage = loadResult.ShortMessage;

        Templates = new ObservableCollection<ScriptTemplate>(_repository.Templates);
        // Uses the public setter so name and query are replaced by the reselected template; an id
        // that is no longer present gives null and clears the editor.
        SelectedTemplate = selectId == null ? null : Templates.FirstOrDefault(x => x.Id == selectId);
    }

    /// <summary>
    /// Another window changed the templates: the list is read again and the selection kept without
    /// replacing the text being edited.
    /// </summary>
    private void RepositoryOnTemplatesChanged(object sender, EventArgs e)
    {
        Guid? selectedId = SelectedTemplate?.Id;
        Templates = new ObservableCollection<ScriptTemplate>(_repository.Templates);
        // Writes the field, not the property, so TemplateName and QueryText keep the user's edits.
        // If the selected template has disappeared the selection becomes null while the text
        // stays, and a later save then adds it as a new template.
        _selectedTemplate = selectedId == null ? null : Templates.FirstOrDefault(x => x.Id == selectedId);
        RaisePropertyChanged(() => SelectedTemplate);
    }

    public override void Cleanup()
    {
        // Must run before the dialog is dropped, or the repository keeps calling this handler.
        _repository.TemplatesChanged -= RepositoryOnTemplatesChanged;
        base.Cleanup();
    }
}
