/*
 * Limits a named bank to listed one-based clip numbers: with {5}, index 0 maps to base index 4,
 * which is clip 05.
 */
using WeltaVan;
using UnityEngine;

public class SubSoundBank : SoundBank
{
    int[] UsedClips;

    public SubSoundBank(string name, int[] usedClips)
        : base(name, usedClips.Length)
    {
        UsedClips = usedClips;
    }

    protected override string NameAt(int index)
    {
        return base.NameAt(UsedClips[index] - 1);
    }
}
