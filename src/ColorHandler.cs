/*
 * Holds a designer-set palette and two button colours; GetRandomFromColorList1 returns a uniformly
 * chosen palette entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorHandler : MonoBehaviour
{
    [SerializeField] private List<Color> colorList1 = new List<Color>();

    [SerializeField] private Color buttonWhite = Color.white;
    [SerializeField] private Color buttonOrange = Color.white;

    public Color ButtonWhite
    { get => buttonWhite; }

    public Color ButtonOrange
    { get => buttonOrange; }

    private int randomInterger;

    public Color GetRandomFromColorList1()
    {
        // Integer Range excludes the maximum, giving 0 to Count-1; an empty list makes the index
        // access throw.
        randomInterger = UnityEngine.Random.Range(0, colorList1.Count);
        return colorList1[randomInterger];
    }
}
