/*
 * Shows one achievement entry in text fields and switches between a locked and an unlocked visual
 * according to the unlocked flag. It re-renders every frame, in edit mode too, so inspector
 * changes appear at once.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class AchievementRenderer : MonoBehaviour
{
    public AchievementMapping achievement;

    public TMPro.TextMeshProUGUI title;
    public TMPro.TextMeshProUGUI letter;
    public TMPro.TextMeshProUGUI description;
    public UnityEngine.UI.Image sprite;

    public Transform lockedVisual;
    public Transform unlockedVisual;

    public bool unlocked;

    private void Start()
    {
        Render();
    }

    public void Render()
    {
        if (achievement.achievement == null)
        {
            return;
        }

        title.text = achievement.achievement.title;
        description.text = achievement.achievement.description;
        // The title must be non-empty, since Substring(0, 1) throws on an empty string.
        letter.text = title.text.Substring(0, 1).ToUpper();
        lockedVisual.gameObject.SetActive(!unlocked);
        unlockedVisual.gameObject.SetActive(unlocked);
    }

    void Update()
    {
        Render();
    }

    /// <summary>
    /// Returns false when already unlocked; the tracker uses this to skip a second pop-up.
    /// </summary>
    public bool Unlock()
    {
        if(unlocked)
        {
            return false;
        }
        unlocked = true;
        Render();
        return true;
    }
}
