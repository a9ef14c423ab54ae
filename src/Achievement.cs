/*
 * Asset holding one achievement's display title and description text.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Achievement", menuName = "Words/Achievement", order = 0)]
public class Achievement : ScriptableObject
{
    public string title;
    public string description;
}
