/*
 * Keeps the dictionary of valid words, the set of words already committed and the score shown on
 * screen. Start resets both sets and fills the dictionary from a text asset. RecordWord scores
 * each new dictionary word once, counting either one per word or the sum of its letter values.
 * Unity doesn't serialize HashSet, so the serialization callbacks copy both sets into lists before
 * saving and rebuild them after loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WordTracker : MonoBehaviour, ISerializationCallbackReceiver
{
    public HashSet<string> usedWords;
    public HashSet<string> dictionary;
    [SerializeField]
    private List<string> _usedWordsList;
    [SerializeField]
    private List<string> _dictionaryList;
    public int score;
    public TMPro.TextMeshProUGUI scoreText;
    public TMPro.TextMeshProUGUI wordList;
    public TextAsset wordListAsset;
    public bool useLetterScore;

    private void Start()
    {
        // Fresh sets here discard whatever deserialization restored, so each play session starts
        // with no used words.
        usedWords = new HashSet<string>();
        dictionary = new HashSet<string>();
        LoadWords();
        SetScore(0);
    }

    void LoadWords()
    {
        var words = wordListAsset.text.Split('\n', '\r');
        // Entries are uppercased to match the uppercase words GetKeyword builds; the first two
        // entries are not added.
        for(int i = 2; i < words.Length; ++i)
        {
            dictionary.Add(words[i].ToUpper());
        }
        Debug.Log(string.Format("Loaded {0} dictionary words", words.Length));
    }

    public void SetScore(int newScore)
    {
        score = newScore;
        // A score of zero shows no text.
        scoreText.text = score > 0 ? string.Format("Words: {0}", score.ToString()) : "";
    }

    public void RecordWord(KeywordData keyword)
    {
        // A repeated word is logged and neither recorded nor scored again.
        if (usedWords.Contains(keyword.word) == false)
        {
            // Invalid words are added as well, so committing one a second time logs it as already
            // committed.
            usedWords.Add(keyword.word);
            if (IsValid(keyword.word))
            {
                if(wordList)
                {
                    wordList.text += useLetterScore ? string.Format("{0} \t{1}\n", keyword.word, keyword.score) : keyword.word + " ";
                }
                
                // With useLetterScore, CAT worth 5 adds 5; otherwise each word adds 1.
                SetScore(score + (useLetterScore ? keyword.score : 1));
                Debug.Log(string.Format("Commited {0} for {1}", keyword.word, keyword.score));
            }
            else
            {
                Debug.Log(string.Format("Commited {0} but it's invalid", keyword.word, keyword.score));
            }
        }
        else
        {
            Debug.Log(string.Format("Already commited {0}", keyword.word));
        }


    }

    /// <summary>
    /// Case-sensitive; callers pass the uppercase words GetKeyword builds.
    /// </summary>
    public bool IsValid(string word) => dictionary.Contains(word);

    public void OnBeforeSerialize()
    {
       // Unity can call this before Start has created the sets, hence the null guards.
       InitDataStructures();

       _usedWordsList.Clear();
       foreach(var word in usedWords)
        {
            _usedWordsList.Add(word);
        }

        _dictionaryList.Clear();
        foreach(var word in dictionary)
        {
            _dictionaryList.Add(word);
        }
    }

    void InitDataStructures()
    {
        if (_usedWordsList == null)
        {
            _usedWordsList = new List<string>();
        }
        if (_dictionaryList == null)
        {
            _dictionaryList = new List<string>();
        }
        if (usedWords == null)
        {
            usedWords = new HashSet<string>();
        }
        if (dictionary == null)
        {
            dictionary = new HashSet<string>();
        }
    }

    public void OnAfterDeserialize()
    {
        // Rebuilds the sets from the serialized lists; Start later replaces them with fresh empty
        // sets.
        InitDataStructures();

        usedWords.Clear();
        foreach(var word in _usedWordsList)
        {
            usedWords.Add(word);
        }
        dictionary.Clear();
        foreach (var word in _dictionaryList)
        {
            dictionary.Add(word);
        }
    }
}
