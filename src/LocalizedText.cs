/*
 * At Start, sets its Text component to the localized value for its key.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour
{
    public string key;

    public void Start()
    {
        GetComponent<Text>().text = LocalizationController.instance.GetLocalizedValue(key);
    }
}
