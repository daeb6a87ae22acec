/*
 * A screen type that adds nothing to GameScreen; its constructor is empty.
 */
using UnityEngine;
using Chess2;
using WeltaVan;

public class ChallengesMenu : GameScreen
{
    public ChallengesMenu()
    {
    }
}
