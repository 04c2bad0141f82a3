/*
 * Shows the picture revealed when a puzzle is solved. SetSpriteAndSize sets the sprite and scale
 * and turns the shader effect fully on. FinishImageCo then fades the effect to zero over one
 * second while a cover image blocks button presses.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FinishPicture : MonoBehaviour
{
    [SerializeField] private Image _image;
    [SerializeField] private Image _pressButtonCover;
    private Material _material;
    private static readonly int EffectAmount = Shader.PropertyToID("_EffectAmount");

    private void Awake()
    {
        _pressButtonCover.enabled = false;
        // Works on a copy of the material, so fading this image leaves any other image using the
        // shared material unchanged.
        _material = new(_image.material);
        _image.material = _material;
    }

    public void SetSpriteAndSize(Sprite topImageSprite, float size)
    {
        _image.sprite = topImageSprite;
        _image.rectTransform.localScale = Vector3.one * size;
        _material.SetFloat(EffectAmount, 1);
    }

    public IEnumerator FinishImageCo()
    {
        _pressButtonCover.enabled = true;

        float time = 0;
        float duration = 1;
        while (time < duration)
        {
            time += Time.deltaTime;
            // On the last pass time reaches or passes duration, and Lerp clamps t at 1, so the
            // final value set is exactly 0.
            _material.SetFloat(EffectAmount, Mathf.Lerp(1, 0, time / duration));
            yield return null;
        }
        yield return new WaitForSeconds(1);
        _pressButtonCover.enabled = false;
    }
}
