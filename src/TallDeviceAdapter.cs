/*
 * Once at start, on screens narrower than half their height, stretches the gameplay panel across
 * the full width and from 3% to 95% of the height.
 */
using UnityEngine;

public class TallDeviceAdapter : MonoBehaviour
{
    public RectTransform gameplaypanel;
    void Start()
    {
        SetGamePlay();
    }

    void SetGamePlay()
    {
        // Float casts avoid integer division. For example, 1080x2400 gives 0.45 and adjusts the
        // panel, while 1080x1920 gives 0.5625 and leaves it unchanged.
        if ((float)Screen.width / (float)Screen.height < 0.5f)
        {
            gameplaypanel.anchorMin = new Vector2(0f, 0.03f);
            gameplaypanel.anchorMax = new Vector2(1f, 0.95f);
            // Zero offsets make the edges sit exactly on the anchors.
            gameplaypanel.offsetMin = new Vector2(0f, 0f);
            gameplaypanel.offsetMax = new Vector2(0f, 0f);
        }
    }


}
