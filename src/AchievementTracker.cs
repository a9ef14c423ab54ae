/*
 * Builds the achievement list view from an achievement list, unlocks entries by key and shows a
 * delayed pop-up for each new unlock. Start clears old renderers, hides the view and spawns one
 * locked renderer per enabled entry. Each renderer holds the list's own mapping object. Unlock
 * finds the matching renderer, unlocks it and starts the pop-up coroutine. Show and Hide toggle
 * the view and the shown flag, which this class and the letter controls read to decide who handles
 * keys.
 */
using System.Collections;
using UnityEngine;
public class AchievementTracker : MonoBehaviour
{
    public Achievement undiscoveredAchievement;

    public AchievementList achievementList;
    public AchievementRenderer rendererTemplate;
    public AchievementRenderer popUpRendererTemplate;
    public Transform popUpContainer;
    public Transform achievementContainer;
    public Transform achievementView;
    public SmoothScroller scroller;

    public float popUpDuration = 3f;
    public float popUpDelay = 2f;
    public bool shown;

    private void Start()
    {
        Clear();
        Hide();
        foreach (AchievementMapping mapping in achievementList.achievements)
        {
            if (!mapping.enabled)
            {
                continue;
            }
            var instance = Instantiate(rendererTemplate.gameObject, achievementContainer).GetComponent<AchievementRenderer>();
            instance.achievement = mapping;
            instance.unlocked = false;
            instance.Render();
        }
    }


    public void Unlock(string key)
    {
        // An unknown key logs an error and stops. A known but disabled key passes this check but
        // matches no renderer, since none was built for it.
        int index = achievementList.achievements.FindIndex(delegate (AchievementMapping a)
        {
            return a.key == key;
        });
        if (index < 0)
        {
            Debug.LogError(string.Format("No achievement for {0}", key));
            return;
        }

        // Passing true includes renderers under inactive objects, so unlocks still land while the
        // view is hidden.
        foreach (var renderer in achievementContainer.GetComponentsInChildren<AchievementRenderer>(true))
        {
            if (renderer.achievement.key != key)
            {
                continue;
            }
            if(!renderer.achievement.enabled)
            {
                continue;
            }
            // A renderer that is already unlocked returns false, which ends the call before a
            // duplicate pop-up is queued.
            if (!renderer.Unlock())
            {
                return;
            }

            //generate popup
            StartCoroutine(PopUpAchievement(renderer.achievement));
        }
    }

    public IEnumerator PopUpAchievement(AchievementMapping mapping)
    {
        // With the default values the pop-up appears 2 seconds after the unlock and is destroyed 3
        // seconds after that.
        yield return new WaitForSeconds(popUpDelay);
        var popUp = Instantiate(popUpRendererTemplate.gameObject, popUpContainer).GetComponent<AchievementRenderer>();
        popUp.achievement = mapping;
        popUp.unlocked = true;
        popUp.Render();
        Destroy(popUp.gameObject, popUpDuration);
    }

    public void Show()
    {
        achievementView.gameObject.SetActive(true);
        shown = true;
    }

    public void Hide()
    {
        achievementView.gameObject.SetActive(false);
        shown = false;
    }

    private void OnGUI()
    {
        var e = Event.current;
        // The view's scroller takes arrow and page keys only while the view is open.
        scroller.enableKeyboard = shown;
        if (e.type == EventType.KeyDown)
        {
            if (e.keyCode == KeyCode.Escape || e.keyCode == KeyCode.X)
            {
                Hide();
            }
        }
    }

    public void Clear()
    {
        // Without the include-inactive flag only renderers on active objects are found.
        // DestroyImmediate removes them before Start spawns the replacements.
        foreach (var renderer in gameObject.GetComponentsInChildren<AchievementRenderer>())
        {
            DestroyImmediate(renderer.gameObject);
        }
    }
}
