/*
 * Holds key flags that the getters latch or clear on read. GetKeyDown returns true at most once
 * and then stays false. GetKey turns a pending down into the held state and clears the down.
 * GetKeyUp reports true only while held, and its true read clears the held state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_PlayerGetKeyController : UIController
{
    private bool hadGetKeyDown;
    private bool getKeyDown;
    private bool getKey;
    private bool getKeyUp;

    //按下（逻辑实现：只判断一次）
    public bool GetKeyDown
    {
        get
        {
            if (hadGetKeyDown)
            {
                getKeyDown = false;
            }

            if (getKeyDown)
            {
                hadGetKeyDown = true;
            }

            return getKeyDown;
        }
    }

    //悬停
    public bool GetKey
    {
        get
        {
            if (getKey)
            {
                getKeyDown = false;
            }

            if (getKeyDown)
            {
                getKey = true;
            }

            return getKey;
        }
    }

    //抬起（逻辑实现：按正常逻辑实现即可）
    public bool GetKeyUp
    {
        get
        {
            if (!getKey)
            {
                getKeyUp = false;
            }

            if (getKeyUp)
            {
                getKey = false;
            }

            return getKeyUp;
        }
    }
}
