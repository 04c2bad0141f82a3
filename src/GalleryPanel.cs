/*
 * Displays a row of picture slots as a sliding window over the container's image pairs, starting
 * at _pictureIndex and wrapping past the end. The left and right buttons step that start index
 * cyclically and redraw, Activate resets it to the first pair, and the toggle redraws with every
 * slot shown as unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class GalleryPanel : MonoBehaviour
{
    [SerializeField]
    private Toggle _toggle;

    [SerializeField]
    private ImageContainers _imageContainer;

    [SerializeField]
    private PictureContainer[] _pictureContainer;

    private int _pictureIndex;

    private void Start()
    {
        gameObject.SetActive(false);
    }

    public void Activate()
    {
        _pictureIndex = 0;
        SetupPictures();
        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public void OnMainMenuButton()
    {
        UIMainMenu.Instance.ShowMainMenu();
        Deactivate();
    }

    public void OnLeftButton()
    {
        var imagePairs = _imageContainer.GetImagePairs();

        if (_pictureIndex == 0)
        {
            _pictureIndex = imagePairs.Count - 1;
        }
        else
        {
            _pictureIndex--;
        }

        SetupPictures();
    }

    public void OnRightButton()
    {
        var imagePairs = _imageContainer.GetImagePairs();
        
        if (_pictureIndex == imagePairs.Count - 1)
        {
            _pictureIndex = 0;
        }
        else
        {
            _pictureIndex++;
        }

        SetupPictures();
    }

    private void SetupPictures()
    {
        var imagePairs = _imageContainer.GetImagePairs();
        // Copied so the window walks forward without moving the stored start index.
        var pictureIndex = _pictureIndex;

        for (var i = 0; i < _pictureContainer.Length; i++)
        {
            // With five pairs, three slots and a start of 4, the slots show pairs 4, 0 and 1.
            if (pictureIndex == imagePairs.Count)
            {
                pictureIndex = 0;
            }

            // A missing key reads as 0, so a picture counts as locked until 1 is saved for it.
            var isUnlocked = PlayerPrefs.GetInt($"Picture_{pictureIndex}", 0) == 1;
            
            if (_toggle.isOn)
            {
                isUnlocked = true;
            }
            
            _pictureContainer[i].SetImages(imagePairs[pictureIndex++], isUnlocked);
        }
    }

    public void OnToggleChanged()
    {
        SetupPictures();
    }
}
