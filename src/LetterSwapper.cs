/*
 * Drives play by moving letters between an available set and a word input; committing a word that
 * matches a transition keyword moves the story to the next section. Key presses and tile clicks go
 * through TypeLetter, AddLetter, RetrieveLetter, DeleteLetter, Shuffle, Commit and Rollback.
 * Follow pushes a history snapshot, switches section, renders it and rebuilds the available
 * letters by one of four rules chosen by the flags. Rollback pops that snapshot and restores both
 * rows. The achievement tracker's shown flag gates all keyboard handling here, and the word
 * tracker validates and scores committed words.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class LetterSwapper : MonoBehaviour
{
    public LetterContainer availableSet;
    public LetterContainer wordInput;
    public Section initialSection;
    public Section currentSection;
    public SectionRenderer sectionRenderer;
    public SectionContainer sectionContainer;
    public SmoothScroller sectionScroller;
    public SectionRenderer sectionRendererTemplate;
    /// <summary>
    /// Consulted only in Follow's last branch, after deleted and new letters are applied.
    /// </summary>
    public bool addMissingRequiredLetters = true;
    /// <summary>
    /// When set, Follow replaces the available set with the section's required letters and ignores
    /// newLetters and deletedLetters.
    /// </summary>
    public bool minimizeLetters = true;
    /// <summary>
    /// Lets a dictionary word follow an empty-keyword transition in a global section.
    /// </summary>
    public bool enableDefaultTransition = true;
    /// <summary>
    /// When no transition matches, a dictionary word is still scored and its letters go back to the
    /// available set.
    /// </summary>
    public bool commitNonTransitionWords = true;
    /// <summary>
    /// Together with a section's fixedLetters flag, gives that section its letters string in
    /// written order.
    /// </summary>
    public bool fixedOrderForFixedLetters = false;
    /// <summary>
    /// When set, each followed transition gets a fresh SectionRenderer, and wordInput is rebound to
    /// that renderer's input.
    /// </summary>
    public bool createNewSections = false;
    public List<Section> globalSections;
    /// <summary>
    /// Holds one snapshot per followed transition, newest last; Rollback pops from the end.
    /// </summary>
    public List<HistoryState> history;
    public AchievementTracker achievementTracker;

    public WordTracker wordTracker;

    private void Start()
    {
        InitializeStory();
    }

    private void InitializeStory()
    {
        currentSection = initialSection;
        sectionRenderer.section = currentSection;
        sectionRenderer.Render();
        var initialLetters = currentSection.letters != "" ? currentSection.letters : currentSection.requiredLetters;

        // History and the word input are left as they are; only the available set is rebuilt.
        availableSet.Clear();
        foreach (var c in initialLetters)
        {
            availableSet.Generate(c.ToString(), AddLetter);
        }
    }

    public void SetInitialSection(Section section)
    {
        initialSection = section;
        InitializeStory();
    }

    private void OnGUI()
    {
        var e = Event.current;
        // While the achievements view is open, the section scroller ignores keys and every key
        // below is left to the tracker.
        sectionScroller.enableKeyboard = !achievementTracker.shown;
        if(achievementTracker.shown)
        {
            return;
        }

        if (e.type == EventType.KeyDown)
        {

            // Backspace removes the last typed letter, or steps back one section when the input is
            // already empty.
            if (e.keyCode == KeyCode.Backspace)
            {
                if (wordInput.GetKeyword().word != "")
                {
                    DeleteLetter();
                }
                else
                {
                    Rollback();
                }
            }
            else if (e.keyCode == KeyCode.Return)
            { 
                Commit(); // ENTER
            }
            else if (e.keyCode == KeyCode.Escape || e.keyCode == KeyCode.Delete)
            {
                Rollback(); // ESC
            }
            else if(e.keyCode == KeyCode.Space)
            {
                Shuffle();
            }
            else if(e.keyCode == KeyCode.Question || e.keyCode == KeyCode.Slash)
            {
                achievementTracker.Show();
            }
            else
            {
                // Any other key is tried as a letter by its KeyCode name, so A gives "A"; a name
                // that matches no available tile changes nothing.
                TypeLetter(e.keyCode.ToString());
            }
        }
    }

    public void TypeLetter(string letter)
    {
        // Only letters present in the available set can be typed; the first matching tile moves
        // over.
        if (availableSet.DeleteLetter(letter))
        {
            wordInput.Generate(letter, RetrieveLetter);
            sectionScroller.ScrollToBottom();
        }
    }
    
    public void DeleteLetter()
    {
        sectionScroller.ScrollToBottom();
        var lastLetter = wordInput.DeleteLast();
        if(lastLetter != "")
        {
            availableSet.Generate(lastLetter, AddLetter);
        }
    }

    public void Shuffle()
    {
        availableSet.Shuffle(currentSection.transitions);
    }

    public void Rollback()
    {
        // With no history there is nothing to undo, as at the first section.
        if(history.Count == 0)
        {
            return;
        }
        
        var state = history[history.Count - 1];
        history.RemoveAt(history.Count -1);

        currentSection = state.section;

        if (createNewSections)
        {
            // The last renderer is taken to be the current one, so the one before it belongs to
            // the restored section. With a single renderer nothing is removed.
            var renderers = sectionContainer.sectionParent.GetComponentsInChildren<SectionRenderer>();
            if (renderers.Length > 1)
            {
                DestroyImmediate(sectionRenderer.gameObject);
                sectionRenderer = renderers[renderers.Length - 2];
                wordInput = sectionRenderer.input;
            }
        }

        // Snapshots store letters only, so values come back from the letter map when the tiles are
        // regenerated.
        availableSet.Clear();
        availableSet.GenerateWord(state.availableLetters, AddLetter);

        wordInput.Clear();
        wordInput.GenerateWord(state.wordInput, RetrieveLetter);

        // The restored input is then emptied into the available set, so the restored section
        // starts with every letter available and nothing typed.
        DeleteAllLetters();
        // Render also resets the text colour, which undoes the committed colour on a reused
        // renderer.
        sectionRenderer.section = currentSection;
        sectionRenderer.Render();
        sectionScroller.ScrollToBottom();

    }

    void RetrieveLetter(Letter letter)
    {
        // Only tiles still in the input count, so a click on a tile that has already left does
        // nothing.
        if (wordInput.DeleteSpecificLetter(letter))
        {
            availableSet.Generate(letter.letterData.letter, AddLetter);
        }
    }

    void AddLetter(Letter letter)
    {
        if (availableSet.DeleteSpecificLetter(letter))
        {
            wordInput.Generate(letter.letterData.letter, RetrieveLetter);
            sectionScroller.ScrollToBottom();
        }
    }

    public void Commit()
    {
        // GetKeyword already uppercases the word, so the keyword matches below compare uppercase
        // with uppercase.
        var keyword = wordInput.GetKeyword();

        // Current transitions are checked first, with no test for empty keywords, so an empty
        // keyword here matches an empty input.
        foreach (var transition in currentSection.transitions)
        {
            if (transition.keyword.ToUpper() == keyword.word)
            {
                Follow(transition);
                wordTracker.RecordWord(keyword);
                Debug.Log(string.Format("Transitioned with {0} for {1}", keyword.word, keyword.score));
                return;
            }
        }

        foreach(var section in globalSections)
        {
            // Within each global section both tests run per transition, in order. An earlier
            // empty-keyword transition taken by a valid word therefore beats a later exact keyword
            // match.
            foreach (var transition in section.transitions)
            {
                if (transition.keyword != "" && transition.keyword.ToUpper() == keyword.word)
                {
                    Follow(transition);
                    wordTracker.RecordWord(keyword);
                    Debug.Log(string.Format("Global transition with {0} for {1}", keyword.word, keyword.score));
                    return;
                }

                if (enableDefaultTransition && transition.keyword == "" && wordTracker.IsValid(keyword.word))
                {
                    Follow(transition);
                    wordTracker.RecordWord(keyword);
                    Debug.Log(string.Format("Global transition with {0} for {1}", keyword.word, keyword.score));
                    return;
                }
            }

        }

        // No transition matched. A valid word is scored and its letters returned; otherwise the
        // letters stay in the input.
        if (commitNonTransitionWords && wordTracker.IsValid(keyword.word))
        {
            wordTracker.RecordWord(keyword);
            DeleteAllLetters();
        }
        else
        {
            Debug.Log(string.Format("Ignoring invalid word: {0}", keyword.word));
        }
    }

    /// <summary>
    /// Loops until DeleteLast reports an empty row; the loop ends only because DestroyImmediate
    /// removes each tile at once.
    /// </summary>
    void DeleteAllLetters()
    {
        sectionScroller.ScrollToBottom();
        var lastLetter = wordInput.DeleteLast();
        while(lastLetter != "")
        {
            availableSet.Generate(lastLetter, AddLetter);
            lastLetter = wordInput.DeleteLast();
        }
    }

    void Follow(SectionTransitionData transition)
    {
        // The snapshot is taken before any change, so Rollback returns to the section and both
        // rows as they were when the word was committed.
        history.Add(new HistoryState()
            {
                section = currentSection,
                availableLetters = availableSet.GetKeyword().word,
                wordInput = wordInput.GetKeyword().word,
            });

        currentSection = transition.section;

        // An empty achievementKey means the section unlocks nothing.
        if (achievementTracker != null && currentSection.achievementKey != "")
        {
            achievementTracker.Unlock(currentSection.achievementKey);
        }

        if (createNewSections)
        {
            // The old renderer is recoloured as committed and kept. The new one is added as the
            // last child, which Rollback relies on.
            sectionRenderer.Commit();
            sectionRenderer = Instantiate(sectionRendererTemplate.gameObject, sectionContainer.sectionParent).GetComponent<SectionRenderer>();
            wordInput = sectionRenderer.input;
        }

        sectionRenderer.section = currentSection;
        sectionRenderer.Render();
        sectionScroller.ScrollToBottom();
        // Clearing destroys the committed word's tiles instead of returning them, so those letters
        // leave play unless a branch below regenerates them.
        wordInput.Clear();

        // A section without transitions is an ending, and the set becomes the tiles of the word
        // END.
        if (currentSection.transitions.Count == 0)
        {
            string lastWord = "END";

            availableSet.Clear();
            availableSet.GenerateWord(lastWord, AddLetter);
        }
        else if (transition.section.fixedLetters && fixedOrderForFixedLetters)
        {
            availableSet.Clear();
            availableSet.GenerateWord(transition.section.letters, AddLetter);
        }
        else if (minimizeLetters)
        {
            availableSet.Clear();
            availableSet.GenerateWord(transition.section.requiredLetters, AddLetter);
        }
        else
        {
            // Each deleted letter removes one matching tile if there is one; a letter with no tile
            // is skipped because DeleteLetter just returns false.
            foreach (var c in transition.deletedLetters)
            {
                availableSet.DeleteLetter(c.ToString());
            }

            var lettersToAdd = new List<char>();
            foreach (var c in transition.newLetters)
            {
                lettersToAdd.Add(c);
            }
            // New letters are appended to the set in random order.
            Utils.ListExtension.Shuffle(lettersToAdd);
            foreach (var c in lettersToAdd)
            {
                availableSet.Generate(c.ToString(), AddLetter);
            }

            if (addMissingRequiredLetters)
            {
                // The set is compared as it stands now, after the deletions and additions.
                var missingLetters = Utils.String.GetLettersToAdd(availableSet.GetKeyword().word, currentSection.requiredLetters);
                availableSet.GenerateWord(missingLetters, AddLetter);
                Debug.Log(string.Format("Added missing required letters: {0}", missingLetters));
            }
        }
        // Resets the shuffle count, so the hint chance for the new section starts again from the
        // beginning of hintCurve.
        availableSet.ResetShuffle();
    }
}

/// <summary>
/// Snapshot of one step: the section that was left and both letter rows as uppercase strings in
/// hierarchy order.
/// </summary>
[Serializable]
public class HistoryState
{
    public Section section;
    public string availableLetters;
    public string wordInput;
}
