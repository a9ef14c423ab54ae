/*
 * Activates the target each frame only while the container holds no letters.
 */
using UnityEngine;

public class ShowIfEmpty : MonoBehaviour
{
    public LetterContainer letterContainer;
    public Transform target;

    void Update()
    {
        target.gameObject.SetActive(letterContainer.GetKeyword().word == "");
    }
}
