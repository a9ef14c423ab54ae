/*
 * Story section asset holding its text, the letters offered on entering it, an optional
 * achievement key and the keyword transitions that lead onward. A section with no transitions
 * marks an ending.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Section", menuName = "Words/Section", order = 0)]
public class Section : ScriptableObject
{
    public string text;
    public string requiredLetters;
    public string letters;
    public bool fixedLetters;
    public int depth;
    public int textSize;
    public string achievementKey;
    public List<SectionTransitionData> transitions;
}

[System.Serializable]
public class SectionTransitionData
{
    public string keyword;
    public Section section;
    public string newLetters;
    public string deletedLetters;
}
