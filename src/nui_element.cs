using UnityEngine;

/// <summary>
/// Hidden by its group through status, so the object turns itself off on its next Update.
/// </summary>
public class nui_element : MonoBehaviour
{
    public bool status = true;

    internal float phase;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!status)
        {
            gameObject.SetActive(false);
        }
    }
}
