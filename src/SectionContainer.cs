/*
 * Holds the parent transform under which new section renderers are spawned.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SectionContainer : MonoBehaviour
{
    public Transform sectionParent;
}
