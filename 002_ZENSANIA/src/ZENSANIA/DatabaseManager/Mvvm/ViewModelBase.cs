/*
 * Base view model that uses the given messenger, or the default one, and unregisters itself from
 * it in Cleanup.
 */
namespace ZENSANIA.DatabaseManager.Mvvm;

public abstract class ViewModelBase : ObservableObject, ICleanup
{
    protected ViewModelBase()
        : this(null)
    {
    }

    protected ViewModelBase(IMessenger messenger)
    {
        MessengerInstance = messenger ?? Messenger.Default;
    }

    protected IMessenger MessengerInstance { get; set; }

    public virtual void Cleanup()
    {
        MessengerInstance.Unregister(this);
    }
}
