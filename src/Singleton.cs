/*
 * Lazy scene lookup for a single component of type T. The first Instance access searches with
 * FindObjectOfType and caches the result, and Destroy clears the cache so the next access searches
 * again.
 */
using UnityEngine;

/// シングルトンクラスパターン
/// MonoBehaviour使用バージョン
/// References: http://wiki.unity3d.com/index.php/Singleton

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// Static per closed generic type, so each T has its own cache. A null result is not kept, so
    /// the search repeats on the next access.
    /// </summary>
    private static T instance;
    
    public static T Instance
    {
        get
        {
            if ( instance == null )
            {
                instance = (T)FindObjectOfType( typeof( T ) );
            }
            
            return instance;
        }
    }
    
    public void Destroy()
    {
        instance = null;
    }
}
