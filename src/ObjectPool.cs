/*
 * Holds the T components of a transform's direct children in a fixed, name-sorted list and hands
 * them out by cycling, at random, by index or as the first inactive one. Each item that has an
 * IndexedPoolItem gets its list position as PoolIndex. The cycling and random methods share
 * currentIndex.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A class to manage pooling items.
/// </summary>
public class ObjectPool<T> where T: Component
{
    public ObjectPool(Transform aPool)
    {
        CreateSortedPoolItems(aPool);
    }
    
    /// <summary>
    /// Also gives the owner to every item that carries a BaseWeapon.
    /// </summary>
    public ObjectPool(Transform aPool, PlayerController aOwner)
    {
        CreateSortedPoolItems(aPool);
        BaseWeapon weapon;
        foreach (T item in listOfItems)
        {
            weapon = item.GetComponent<BaseWeapon>();
            if (weapon)
                weapon.SetOwner(aOwner);
        }
    }
    
    private void CreateSortedPoolItems(Transform aPool)
    {
        listOfItems = new List<T>();
        
        for (int i = 0; i < aPool.GetChildCount(); i++)
        {
            T thisChild = aPool.GetChild(i).GetComponent<T>();
            // Children without a T are skipped, so list positions can differ from child order.
            if (thisChild == null)
            {
                DebugMuffin.LogWarning("child " + aPool.GetChild(i).name + " has no suitable component for pool. It will not be added in the pool");
                continue;
            }
            
            listOfItems.Add(thisChild);
        }

        // Comparer<string>.Default compares culture-sensitively, not by number, so Enemy10 sorts
        // before Enemy2; List.Sort is unstable, so equal names end up in no fixed order.
        listOfItems.Sort(delegate(T a, T b)
        {
            return Comparer<string>.Default.Compare(a.name, b.name);
        });
    
        for (int i = 0; i < listOfItems.Count; ++i)
        {

            IndexedPoolItem item = listOfItems[i].GetComponent<IndexedPoolItem>();
            
            if(item != null)
                item.PoolIndex = i;
        }
    }

    
    /// <summary>
    /// Gets the next object from the pool. 
    /// </summary>
    /// <returns>
    /// The next object.
    /// </returns>
    public T GetNextObject()
    {
        // currentIndex starts at 0 and is advanced before reading, so with three items the calls
        // return indices 1, 2, 0, 1; an empty pool throws.
        currentIndex ++;
        if(currentIndex > listOfItems.Count - 1)
        {
            currentIndex = 0;
        }
        
        return listOfItems[currentIndex];
    }
    
	public T GetNextRandomObject()
	{
		// Random.Range with ints excludes the upper bound; the pick is stored so GetNextObject
		// continues after it.
		currentIndex = UnityEngine.Random.Range (0, listOfItems.Count);
		return listOfItems[currentIndex];
	}
    
    public T this[int aIndex]
    {
        get { return listOfItems[aIndex]; }
    }

    public void DeactivateChildren()
    {
        foreach (T item in listOfItems)
            item.gameObject.SetActive(false);
    }

    // The first inactive item (null when all are in use), activated when asked.
    public T GetPooledObject(bool activate)
    {
        T item = listOfItems.Find(i => !i.gameObject.activeSelf);
        if (item != null && activate)
            item.gameObject.SetActive(true);
        return item;
    }

    /// <summary>
    /// Returns the pool's own list, so changes made through it change the pool.
    /// </summary>
    public List<T> Items
    {
        get { return listOfItems; }
    }

    private List<T> listOfItems;
	
    private int currentIndex;

    
    public override string ToString()
    {
        string result = "count = " + Items.Count;

        for (int i = 0; i < Items.Count; i++)
        {
            result += "\n" + Items[i].name;
        }

        return result;
    }
}
