/*
 * Serializable binding of one GameControlEnum action to an array of KeyCode values, so one control
 * can have several keys; the array starts empty.
 */
using System;
using UnityEngine;

[Serializable]
public class GameControlDictionaryItemDataClass
{
    [SerializeField]
    private GameControlEnum itemKey;
    public GameControlEnum ItemKey { get { return this.itemKey; } set { this.itemKey = value; } }

    [SerializeField]
    private KeyCode[] itemValue = new KeyCode[0];
    public KeyCode[] ItemValue { get { return this.itemValue; } set { this.itemValue = value; } }
}
