/*
 * Asset mapping each letter string to its point value; Generate looks letters up here.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "LetterMap", menuName = "Words/LetterMap", order = 0)]
public class LetterMap : ScriptableObject
{
    public List<LetterData> letters;
}

[System.Serializable]
public struct LetterData
{
    public string letter;
    public int value;
}
