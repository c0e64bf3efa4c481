/*
 * Plain data object holding a single animal name string.
 */
using UnityEngine;

public class ScrollerData {
    public string animalName;
}
