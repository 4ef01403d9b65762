/*
 * Returns a random entry of the given item array, repeats allowed.
 */
using UnityEngine;

public class ItemCreator : IItemCreator
{
    public Item[] _items;
    
    public ItemCreator(Item[] items)
    {
        _items = items;
    }
    
    public Item CreateRandomItem()
    {
        return _items[Random.Range(0, _items.Length)];
    }
}
