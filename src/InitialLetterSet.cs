using UnityEngine;

public class InitialLetterSet : MonoBehaviour
{
    public LetterContainer container;
    public string initialText;
    // Start is called before the first frame update
    void Start()
    {
        foreach (var letter in initialText)
        {
            // A null callback makes these tiles ignore clicks.
            container.Generate(letter.ToString(), null);
        }
    }
}
