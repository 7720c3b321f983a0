// Placeholder current state before the fight starts.
public class NullState : BasicState
{
}
