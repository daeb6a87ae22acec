/*
 * Sound bank built from explicit clip paths under "Sound/", one clip per entry. It skips the
 * numbered naming scheme.
 */
using WeltaVan;
using UnityEngine;

public class SpecificSoundBank : SoundBank
{
    string[] UsedClips;

    public SpecificSoundBank(string[] names)
        : base(string.Empty, names.Length)
    {
        UsedClips = names;
    }

    protected override string NameAt(int index)
    {
        return "Sound/" + UsedClips[index];
    }
}
