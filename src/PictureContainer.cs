/*
 * Shows one picture pair and its name. Each instance copies both materials on Awake, so setting
 * the shader effect to 0 for finished or 1 for unfinished changes only this container's images.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PictureContainer : MonoBehaviour
{
    [SerializeField] private Image _top;
    [SerializeField] private Image _bottom;
    [SerializeField] private TMP_Text _pictureName;
    private Material _materialTop;
    private Material _materialBottom;
    private static readonly int EffectAmount = Shader.PropertyToID("_EffectAmount");

    private void Awake()
    {
        _materialTop = new (_top.material);
        _materialBottom = new (_bottom.material);
        _top.material = _materialTop;
        _bottom.material = _materialBottom;
    }

    public void SetImages(ImagePair pair, bool finished)
    {
        _top.sprite = pair.TopImage;
        _bottom.sprite = pair.SolvableImage;
        _pictureName.text = pair.PictureName;
        if (finished)
        {
            _materialTop.SetFloat(EffectAmount, 0);
            _materialBottom.SetFloat(EffectAmount, 0);
        }
        else
        {
            _materialTop.SetFloat(EffectAmount, 1);
            _materialBottom.SetFloat(EffectAmount, 1);
        }
    } 
}
