/// <summary>
/// What a view gets when it is opened; views that need more derive from it.
/// </summary>
public class ViewParams
{
}
