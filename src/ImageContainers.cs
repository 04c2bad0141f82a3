using System.Collections.Generic;
using UnityEngine;

public class ImageContainers : MonoBehaviour
{
    [SerializeField] private List<ImagePair> _images;

    public List<Sprite> GetRandomImage(float slizeSize, out Sprite topImage, out int pictureIndex)
    {
        pictureIndex = Random.Range(0, _images.Count);
        ImagePair pair = _images[pictureIndex];
        topImage = pair.TopImage;
        return SliceImage(pair.SolvableImage, slizeSize);
    }

    private List<Sprite> SliceImage(Sprite spriteToSlice, float slice)
    {
        List<Sprite> imageSlices = new List<Sprite>();

        // Rounds down, so any leftover pixels at the right or top edge are never used.
        float pixelPerFieldX = Mathf.FloorToInt(spriteToSlice.texture.width / slice);
        float pixelPerFieldY = Mathf.FloorToInt(spriteToSlice.texture.height / slice);

        // Starts at the top row because texture Rect y grows upward. For example, a 300-pixel
        // height with slice 3 starts at y = 200.
        float yOffset = (slice - 1) * pixelPerFieldY;
        float xOffset = 0;

        // Gives slice by slice sprites, row-major from the top left.
        for (int i = 0; i < slice; i++)
        {
            for (int j = 0; j < slice; j++)
            {
                Sprite sprite = Sprite.Create(spriteToSlice.texture, new Rect(xOffset, yOffset, pixelPerFieldX, pixelPerFieldY),
                    Vector2.one / 2, 100);

                imageSlices.Add(sprite);
                xOffset += pixelPerFieldX;
            }
            yOffset -= pixelPerFieldY;
            xOffset = 0;
        }
        return imageSlices;
    }

    public List<ImagePair> GetImagePairs()
    {
        return _images;
    }
}

[System.Serializable]
public class ImagePair
{
    [SerializeField] private Sprite _solvableImage;
    public Sprite SolvableImage => _solvableImage;
    [SerializeField] private Sprite _topImage;
    public Sprite TopImage => _topImage;
    [SerializeField] private string _pictureName;
    public string PictureName => _pictureName;

}
