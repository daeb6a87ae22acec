/*
 * Keeps the hidden "InsigniasSource" object, found once by Initialize, and returns its child named
 * after an army.
 */
using Chess2;
using WeltaVan;
using UnityEngine;


public class Insignias
{
    static Transform Parent;


    public static void Initialize()
    {
        Parent = GameObject.Find("InsigniasSource").transform;
        Parent.gameObject.SetActive(false);
    }


    public static GameObject InsigniaSource(string army)
    {
        return Parent.Child(army).gameObject;
    }
}
