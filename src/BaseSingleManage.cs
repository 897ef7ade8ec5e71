/*
 * Lazily builds one shared T per closed type: the first read of Instance calls new T() and caches
 * it statically, and IsExistInstance checks for that cached object without creating it.
 */
using UnityEngine;
public class BaseSingleManage<T> where T : new()
{
    private static T instance;
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }
    //是否存在 Instance
    public static bool IsExistInstance
    {
        get
        {
            if (instance == null)
            {
                return false;
            }

            return true;
        }
    }
}
