/*
 * Singleton pool of ItemGroup objects. Each group registers itself in totalGroups and
 * unavailableGroups. GetGroup hands out the first available group and marks it unavailable, and
 * ReturnGroup puts an emptied group back. RankGroups reports the largest group size per item type
 * to ItemTypes.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroupManager : MonoBehaviour
{
    public static GroupManager groupManager;
    public Transform myTranform;
    public List<ItemGroup> totalGroups;
    public List<ItemGroup> availableGroups;
    public List<ItemGroup> unavailableGroups;

    private void Awake()
    {
        // Set in Awake so that ItemGroup.Start and ItemDetails can reach it.
        groupManager = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Replaces both lists with empty ones; anything added to them before this point is
        // dropped.
        availableGroups = new List<ItemGroup>();
        unavailableGroups = new List<ItemGroup>();
    }

    public ItemGroup GetGroup()
    {
        if(availableGroups.Count == 0)
        {
            print("no available groups");
            return null;
        }
        ItemGroup newGroup = availableGroups[0];
        availableGroups.Remove(newGroup);
        unavailableGroups.Add(newGroup);
        return newGroup;
    }

    public void ReturnGroup(ItemGroup incoming)
    {
        unavailableGroups.Remove(incoming);
        availableGroups.Add(incoming);
    }

    public void RankGroups()
    {
        // For example, groups of Square 3, Square 5 and Circle 2 compile to {Square: 5, Circle:
        // 2}. An emptied group still reports its old type, with a count of 0.
        Dictionary<string, int> compiledRankings = new Dictionary<string, int>();
        foreach (ItemGroup group in totalGroups)
        {
            if (!compiledRankings.ContainsKey(group.GetItemType()))
            {
                compiledRankings.Add(group.GetItemType(), group.GetItemCount());
            }
            else
            {
                if(group.GetItemCount() > compiledRankings[group.GetItemType()])
                {
                    compiledRankings[group.GetItemType()] = group.GetItemCount();
                }
            }
        }
        ItemTypes.itemTypes.CompileRankings(compiledRankings);
    }

    public ItemDetails GetItemFromLargestGroup()
    {
        int number = 0;
        ItemGroup group = null;
        // Strictly greater keeps the earliest group on ties; the first item of the winning group
        // is returned.
        foreach (ItemGroup groups in unavailableGroups)
        {
            if(groups.GetItemCount() > number)
            {
                group = groups;
                number = groups.GetItemCount();
            }
        }
        return group.GetItem(0);
    }
}
