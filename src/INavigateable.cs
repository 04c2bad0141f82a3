using UnityEngine;

/// <summary>
/// Empty component; it currently has no behaviour.
/// </summary>
public class INavigateable : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
