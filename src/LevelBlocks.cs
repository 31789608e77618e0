/*
 * A singleton asset that lists placeable level blocks, each with a prefab, a category, a timeline
 * flag and an initial pool size.
 */
using System.Collections.Generic;
using UnityEngine;
 
[System.Serializable]
public class LevelBlockData
{
    public string name;
    public bool canPlaceOnTimeline;
    public GameObject prefab;
    public string category;
    public int initialPoolAmount = 10;
}
 
[CreateAssetMenu]  
public class LevelBlocks : SingletonScriptableObject<LevelBlocks>
{
   public List<LevelBlockData> blocks = new List<LevelBlockData>();
 
    public int GetBlockId(GameObject prefab)
    {
        // Returns the Type of the prefab's LevelObject when the list has any block, and -1 when
        // the list is empty.
        for(int i = 0; i < blocks.Count; i++)
        {
            return prefab.GetComponent<LevelObject>().Type;
        }
        return -1;
    }
}
