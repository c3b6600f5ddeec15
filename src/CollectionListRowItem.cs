/*
 * Gives index-based access to a row's card objects, toggling one card's activity or fetching its
 * CollectionListItem.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectionListRowItem : MonoBehaviour
{
    public List<GameObject> m_totalCard;

    public void SetCardActiveAt(int index, bool active)
    {
        m_totalCard[index].SetActive(active);
    }

    public CollectionListItem GetCardAt(int index)
    {
        return m_totalCard[index].GetComponent<CollectionListItem>();
    }
}
