/// <summary>
/// Creates one T with its parameterless constructor on the first Instance access and returns that
/// same object afterwards.
/// </summary>
public class DH_Singleton<T> where T : class, new()
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            if ( m_instance == null )
            {
                m_instance = new T();
            }

            return m_instance;
        }
    }
}
