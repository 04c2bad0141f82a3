/*
 * Holds a canvas that stays hidden from Awake until EnableCanvas is called. The start button turns
 * the dropdown's selected index into an e_Difficulty value and starts a new game on GameManager_2.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_Game2 : MonoBehaviour
{
    [SerializeField] private Canvas _canvas;
    [SerializeField] private GameManager_2 _manager2;
    [SerializeField] private TMP_Dropdown _dropdown;
    private void Awake()
    {
        _canvas.enabled = false;
    }

    public void EnableCanvas()
    {
        _canvas.enabled = true;
    }
    public void DisableCanvas()
    {
        _canvas.enabled = false;
    }

    public void OnStartGame1Btn()
    {
        _manager2.NewGame((e_Difficulty)_dropdown.value);
    }

}
