/*
 * Keeps hint images keyed by GameObject name and shows at most one at a time. ShowImage hides all
 * of them, then activates and returns the named one, or null when no name matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class HelpImageManager : MonoBehaviour
{
    [SerializeField]
    private GameObject[] images;
    private Dictionary<string, GameObject> dictImages;

    private void Start()
    {
        // The dictionary is built in Start, so lookups before Start fail, and two images with the
        // same name make Dictionary.Add throw.
        dictImages = new Dictionary<string, GameObject>();

        foreach(GameObject image in images)
        {
            dictImages.Add(image.name, image);
        }        
    }

    public GameObject ShowImage(string name)
    {       
        HideAllImages();
        GameObject img = null;        

        dictImages.TryGetValue(name, out img);

        if(img != null)
        {
            img.SetActive(true);
            return img;
        }

        return null;
    }

    public void HideImage(string name)
    {       
        GameObject img = null;

        if ( dictImages.TryGetValue(name, out img))
        {
            img.SetActive(false);
            return;
        }
    }

    public void HideAllImages()
    {       
        foreach(GameObject image in images)
        {
            image.SetActive(false);
        }
    }
}
