/*
 * Links attach points into a graph through their next and prev lists. GetConnections walks that
 * graph in both directions and returns the GameObjects of reachable points whose port flag is set.
 * The start node is included when it is a port. Null links found during the walk are removed from
 * the lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class RopeAttachPoint : MonoBehaviour
{
    public List<RopeAttachPoint> next;
    public List<RopeAttachPoint> prev;

    public bool port = true;

    public List<GameObject> GetConnections()
    {
        return GetEndsRecursive(this, new List<GameObject>(), new List<GameObject>());
    }

    /// <summary>
    /// A depth-first walk. mem records visited GameObjects so that cycles and shared neighbours are
    /// not descended into again, and objs collects ports and is returned.
    /// </summary>
    private List<GameObject> GetEndsRecursive(RopeAttachPoint node, List<GameObject> objs, List<GameObject> mem)
    {
        if(node.port)
        {
            objs.Add(node.gameObject);
        }
        for (int i = 0; i < node.next.Count; i++)
        {
            RopeAttachPoint item = node.next[i];
            if (item == null)
            {
                // Removing the entry and stepping i back keeps the loop on the element that slid
                // into this slot. Destroyed Unity objects compare equal to null, so links to
                // destroyed points are pruned here.
                node.next.Remove(item);
                i--;
                continue;
            }
            if (mem.Contains(item.gameObject))
                continue;
            mem.Add(item.gameObject);
            GetEndsRecursive(item, objs, mem);            
        }
        for (int i = 0; i < node.prev.Count; i++)
        {
            RopeAttachPoint item = node.prev[i];
            if (item == null)
            {
                node.prev.Remove(item);
                i--;
                continue;
            }
            if (mem.Contains(item.gameObject))
                continue;
            mem.Add(item.gameObject);
            GetEndsRecursive(item, objs, mem);
        }
        return objs;
    }
}
