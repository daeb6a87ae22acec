/*
 * A set of numbered sound clips played at random without repeating the previous pick. Select
 * chooses an index, NameAt turns it into a resource path, and Loader loads the clip. Subclasses
 * override NameAt to change which clips the indices reach.
 */
using System.Collections.Generic;
using UnityEngine;
using WeltaVan;

public class SoundBank
{
    public readonly string Name;
    public readonly int NumClips;
    /// <summary>
    /// Starts at -1 so the first Select can return any index.
    /// </summary>
    int PreviousSelection = -1;

    public SoundBank(string name, int numClips)
    {
        Name = name;
        NumClips = numClips;
    }

    public void Play(GameObject on = null)
    {
        Sound.Play(this, on);
    }

    protected virtual string NameAt(int index)
    {
        // Clip numbers are one-based and zero-padded to two digits: Name "GamePieceDown", index 0
        // gives "Sound/GamePieceDown/GamePieceDown01".
        return "Sound/{0}/{0}{1:D2}".FormatX(Name, index + 1);
    }

    public IEnumerable<string> AllNames()
    {
        foreach (var index in Sequences.Count(NumClips))
        {
            yield return NameAt(index);
        }
    }

    public AudioClip Select()
    {
        int selection = Random.Range(0, NumClips);
        // With one or two clips a repeat is allowed; re-rolling against a single clip would loop
        // forever, and with two it would only alternate.
        if (NumClips > 2)
        {
            while (selection == PreviousSelection)
            {
                selection = Random.Range(0, NumClips);
            }
        }

        PreviousSelection = selection;
        var name = NameAt(selection);

        return Loader.Load<AudioClip>(name);
    }

}
