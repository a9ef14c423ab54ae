/*
 * Holds a row of letter tiles as child objects and treats their order in the hierarchy as the word
 * they spell. Generate looks a letter up in the letter map, spawns a tile and wires the tile's
 * button to the caller's callback. The delete methods remove tiles, and Shuffle reorders them and
 * may line up a hint word. GetKeyword reads the row back as an uppercase word plus its summed
 * value. Removal uses DestroyImmediate, so the next child query in the same frame no longer sees
 * the tile; the delete-until-empty loops of callers depend on this.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LetterContainer : MonoBehaviour
{
    public Letter letterTemplate;
    public LetterMap letterMap;
    public Transform parent;
    public AnimationCurve hintCurve;
    /// <summary>
    /// Counts shuffles since the last ResetShuffle and is fed to hintCurve, so the hint chance can
    /// change with repeated shuffles.
    /// </summary>
    private float shuffleCount = 0f;

    public Letter Generate(string letter, UnityEngine.Events.UnityAction<Letter> callback)
    {
        letter = letter.ToUpper();
        var letterData = letterMap.letters.Find(delegate (LetterData data)
        {
            return data.letter == letter;
        });

        // LetterData is a struct, so a failed Find returns the default value, whose letter is
        // null. The mismatch then logs an error and returns null without spawning a tile.
        if(letterData.letter != letter)
        {
            Debug.LogError(string.Format("Can't find letter {0}", letter));
            return null;
        }

        // The tile is parented to parent, but every other method searches this object's children,
        // so parent must be this object or below it for the tile to count.
        var letterInstance = Instantiate(letterTemplate.gameObject, parent).GetComponent<Letter>();
        letterInstance.letterData = letterData;

        // A null callback still gets a listener that does nothing, so clicks on such tiles are
        // ignored.
        letterInstance.GetComponentInChildren<UnityEngine.UI.Button>().onClick.AddListener(delegate ()
        {
            if (callback != null)
            {
                callback(letterInstance);
            }
        });
        return letterInstance;
    }

    public void GenerateWord(string word, UnityEngine.Events.UnityAction<Letter> callback)
    {
        foreach (var letter in word)
        {
            Generate(letter.ToString(), callback);
        }
    }

    public void Clear()
    {
        foreach (var letter in gameObject.GetComponentsInChildren<Letter>())
        {
            DestroyImmediate(letter.gameObject);
        }
    }

    /// <summary>
    /// Removes only the first matching tile in hierarchy order and reports whether one was found.
    /// </summary>
    public bool DeleteLetter(string letter)
    {
        letter = letter.ToUpper();
        foreach (var component in gameObject.GetComponentsInChildren<Letter>())
        {
            if (component.letterData.letter == letter)
            {
                DestroyImmediate(component.gameObject);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the removed tile's letter, or an empty string when the row is empty; callers use the
    /// empty string as their signal to stop.
    /// </summary>
    public string DeleteLast()
    {
        var letters = gameObject.GetComponentsInChildren<Letter>();
        if(letters.Length == 0)
        {
            return "";
        }

        var lastLetter = letters[letters.Length - 1];
        var result = lastLetter.letterData.letter;
        DestroyImmediate(lastLetter.gameObject);
        return result;
    }

    public void Shuffle(IList<SectionTransitionData> transitionHints)
    {
        shuffleCount += 1f;
        var letters = gameObject.GetComponentsInChildren<Letter>();
        
        foreach(var letter in letters)
        {
            // Each tile is moved to a random index in turn, so later moves displace earlier ones.
            // The array keeps the order it had before the loop.
            letter.transform.SetSiblingIndex(Random.Range(0, letters.Length));
        }

        var hintValue = hintCurve.Evaluate(shuffleCount);
        // The hint fires with probability hintCurve(shuffleCount): a curve value of 0.3 at the
        // first shuffle gives a 30% chance.
        if(Random.value < hintValue && transitionHints != null && transitionHints.Count > 0)
        {
            var hintIndex = Random.Range(0, transitionHints.Count);
            var hint = transitionHints[hintIndex].keyword;
            for(int i = 0; i < hint.Length; ++i)
            {
                for(int c = 0; c < letters.Length; ++c)
                {
                    // Moves the first tile matching hint letter i to position i and skips tiles
                    // already placed before i. With hint CAT and a row reading T A C X this yields
                    // C A T X. Hint letters absent from the row are skipped.
                    if(letters[c].letterData.letter.ToUpper() == hint[i].ToString().ToUpper() && letters[c].transform.GetSiblingIndex() >= i)
                    {
                        letters[c].transform.SetSiblingIndex(i);
                        break;
                    }
                }
            }
        }

    }

    public void ResetShuffle()
    {
        shuffleCount = 0;
    }

    public KeywordData GetKeyword()
    {
        var letters = gameObject.GetComponentsInChildren<Letter>();
        var keyword = "";
        int score = 0;
        foreach (var component in letters)
        {
            // Letters are uppercased and their values summed: C=3, A=1, T=1 in that order give
            // word CAT and score 5.
            keyword += component.letterData.letter.ToUpper();
            score += component.letterData.value;
        }

        return new KeywordData
        {
            word = keyword,
            score = score
        };
    }

    public bool DeleteSpecificLetter(Letter letter)
    {
        foreach(var letterToDelete in gameObject.GetComponentsInChildren<Letter>())
        {
            if(letterToDelete == letter)
            {
                DestroyImmediate(letterToDelete.gameObject);
                return true;
            }
        }
        return false;
    }
}

public struct KeywordData
{
    public string word;
    public int score;
}
