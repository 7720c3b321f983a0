// A fighter state: the fighter's Update runs ExcuseState then CheckNextState on the current one.
public abstract class BasicState
{
    protected StateID _stateID;

    public StateID ID { get { return _stateID; } }

    public virtual void LoadData() { }
    public virtual void EnterState() { }
    public virtual void ExcuseState() { }
    public virtual void CheckNextState() { }
    public virtual void ExitState() { }
    public virtual void ReloadState(ReloadStateParam reloadData) { }
    public virtual bool CanEnterState() { return true; }
}
