/// <summary>
/// Adds no members to its base class Nullable.
/// </summary>
public class ListDataBase : Nullable
{
}
