public class ListDataBase : Nullable
{
}
