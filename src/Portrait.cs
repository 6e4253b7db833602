/*
 * Pairs a portrait GameObject with a round number and a boolean me flag.
 */
using UnityEngine;

public class Portrait
{

    // Constructors
    public Portrait() { }
    public Portrait(GameObject newportrait, int newround, bool newme)
    {
        portrait = newportrait;
        round = newround;
        me = newme;
    }

    // Properties and Fields
    public GameObject portrait;
    public int round;
    public bool me;

}
