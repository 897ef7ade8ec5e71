/*
 * Spawns CreateCount randomly chosen prefabs once in Start. The i-th prefab goes i units along z
 * and i units to either side of this object. When NotRepeatNumber is positive, a list of recently
 * used prefab indices stops a pick from repeating any index still in that list.
 */
using UnityEngine;

public class CreatePointController : MonoBehaviour
{
    public int CreateCount;
    public int NotRepeatNumber = 1;
    public GameObject[] CreatePrefabs;
    private void Start()
    {
        // Nothing is spawned when the count is zero or negative, or when no prefabs are set.
        if (CreateCount <= 0 || CreatePrefabs == null || CreatePrefabs.Length == 0) return;

        System.Collections.Generic.List<int> nrnIndexList = null;
        if (NotRepeatNumber > 0)
        {
            nrnIndexList = new System.Collections.Generic.List<int>();
            nrnIndexList.Capacity = NotRepeatNumber;
        }

        for (int i = 0; i < CreateCount; i++)
        {
            var prefabIndex = Random.Range(0, CreatePrefabs.Length);
            if (nrnIndexList != null)
            {
                //所有预制体索引均已使用过时清空，避免无法选出新的索引
                if (nrnIndexList.Count >= CreatePrefabs.Length)
                {
                    nrnIndexList.Clear();
                }
                while (nrnIndexList.Contains(prefabIndex))
                {
                    prefabIndex = Random.Range(0, CreatePrefabs.Length);
                }
                //避免索引值超过边界，超出范围后可能相同
                if (nrnIndexList.Count == nrnIndexList.Capacity)
                {
                    // The list is emptied once it holds NotRepeatNumber entries. With 3 prefabs
                    // and NotRepeatNumber 2, the picks a, b, c clear the list and keep only c, so
                    // the next pick only has to avoid c.
                    nrnIndexList.Clear();
                }
                nrnIndexList.Add(prefabIndex);
            }
            var obj = Instantiate(CreatePrefabs[prefabIndex]);
            if (obj)
            {
                // x is i or -i depending on ToolExpand.RandomProbability(50), so the first object
                // (i = 0) lands on this object's position.
                obj.transform.position = transform.position + new Vector3(ToolExpand.RandomProbability(50) ? i : -i, 0, i);
            }
        }
    }
}
