/*
 * Serializable key paired with an array of values, a list-friendly dictionary entry for Unity; the
 * array starts empty rather than null.
 */
using System;
using UnityEngine;

[Serializable]
public class DictionaryItemExpandClass<TKey, TValue>
{
    [SerializeField]
    private TKey itemKey;
    public TKey ItemKey { get { return this.itemKey; } set { this.itemKey = value; } }

    [SerializeField]
    private TValue[] itemValue = new TValue[0];
    public TValue[] ItemValue { get { return this.itemValue; } set { this.itemValue = value; } }
}
