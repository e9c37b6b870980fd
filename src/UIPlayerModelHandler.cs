/*
 * Toggles a list of model images: one call deactivates all of them, and another activates the
 * first image whose GameObject name matches exactly.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPlayerModelHandler : MonoBehaviour
{
    [SerializeField] private List<GameObject> modelObjectImages = new List<GameObject>();

    public void ResetImages()
    {
        for (int i = 0; i < modelObjectImages.Count; i++)
            modelObjectImages[i].SetActive(false);
    }

    public void EnableImages(string name)
    {
        for(int i = 0; i < modelObjectImages.Count; i++)
        {
            if(modelObjectImages[i].name == name)
            {
                modelObjectImages[i].SetActive(true);
                // Only the first match is shown, and the others are left as they were, so call
                // ResetImages first to show a single image.
                return;
            }
        }
    }
}
