/*
 * Reads player slots from the direct children of one RectTransform and measures the widest
 * world-space gap between any two of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class FormationPrefabUtil : MonoBehaviour
{
    [SerializeField] private RectTransform m_PlayersLocations;

    /// <summary>
    /// Get All Locations of players
    /// </summary>
    /// <returns></returns>
    public RectTransform[] GetAllLocations()
    {
        List<RectTransform> allLocations = new List<RectTransform>();
        // Only direct children are read, in sibling order, so deeper descendants are never counted
        // as slots.
        for (int i = 0; i < m_PlayersLocations.childCount; i++)
            allLocations.Add(m_PlayersLocations.GetChild(i) as RectTransform);
        return allLocations.ToArray();
    }

    /// <summary>
    /// Get the max distance between two players
    /// </summary>
    /// <returns></returns>
    public float GetMaxDistanceBetweenPlayers()
    {
        float max = 0;
        RectTransform[] allLocations = GetAllLocations();
        // Compares every ordered pair, including each slot with itself, so the result stays 0 when
        // there are fewer than two slots.
        foreach (RectTransform positionOne in allLocations)
            foreach (RectTransform positionTwo in allLocations)
            {
                float result = Vector2.Distance(positionOne.position, positionTwo.position);
                max = max < result ? result : max;
            }
        return max;
    }
}
