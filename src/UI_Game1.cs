/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using TMPro;
using UnityEngine;

public class UI_Game1 : MonoBehaviour
{
}
