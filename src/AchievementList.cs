/*
 * Asset listing achievements under string keys; the tracker builds a renderer only for enabled
 * entries and matches unlock requests by key.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AchievementList", menuName = "Words/AchievementList", order = 0)]
public class AchievementList : ScriptableObject
{
    public List<AchievementMapping> achievements;
}

[System.Serializable]
public class AchievementMapping
{
    public string key;
    public Achievement achievement;
    public bool enabled;
    public bool reachable;
}
