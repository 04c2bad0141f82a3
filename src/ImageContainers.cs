/*
 * Picks a random picture pair from the serialized list and cuts its puzzle sprite into a square
 * grid of sprites. The pair's reveal sprite and list index come back through out parameters.
 * ImagePair holds a puzzle sprite, a reveal sprite and a display name.
 */
using System.Collections.Generic;
using UnityEngine;

public class ImageContainers : MonoBehaviour
{
    [SerializeField] private List<ImagePair> _images;

    public List<Sprite> GetRandomImage(float sliceCount, out Sprite topImage, out int pictureIndex)
    {
        // The int form of Random.Range excludes Count, so any index of the list can be picked.
        pictureIndex = Random.Range(0, _images.Count);
        ImagePair pair = _images[pictureIndex];
        topImage = pair.TopImage;
        return SliceImage(pair.SolvableImage, sliceCount);
    }

    private List<Sprite> SliceImage(Sprite spriteToSlice, float sliceCount)
    {
        List<Sprite> imageSlices = new List<Sprite>();

        // Slice size is floored. With a width of 301 and 3 slices, each slice is 100 pixels wide
        // and the last pixel column goes unused.
        float pixelPerFieldX = Mathf.FloorToInt(spriteToSlice.texture.width / sliceCount);
        float pixelPerFieldY = Mathf.FloorToInt(spriteToSlice.texture.height / sliceCount);

        // Starts at the top row because texture Rect y grows upward. For example, a 300-pixel
        // height with sliceCount 3 starts at y = 200.
        float yOffset = (sliceCount - 1) * pixelPerFieldY;
        float xOffset = 0;

        // Gives sliceCount by sliceCount sprites, row-major from the top left.
        for (int i = 0; i < sliceCount; i++)
        {
            for (int j = 0; j < sliceCount; j++)
            {
                // Each slice is cut from the whole texture, with its pivot at the centre and 100
                // pixels per unit.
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
        // Returns the serialized list itself, so callers see and can change the same list.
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
