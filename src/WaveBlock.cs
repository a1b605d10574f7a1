/*
 * Recomputes each block's color every frame from two player states and its height. The red and
 * blue states pick the hue, the local height sets the brightness, and a Secondary state for either
 * player sets the saturation to 0.5. Other scripts only write the states.
 */
using UnityEngine;

public class WaveBlock : MonoBehaviour
{
    /// <summary>
    /// Grid coordinates (width, length), assigned by WaveMatrix when the block is built.
    /// </summary>
    public Vector2 index;
    public float colorChangeHeightMax;
    public enum PlayerState { Neutral = 0, Primary = 1, Secondary = 2 };
    public PlayerState redState;
    public PlayerState blueState;
    

    // Update is called once per frame
    void Update()
    {
        ChangeColor();
    }

    void ChangeColor()
    {
        float colorR = 0.0f;
        float colorG = 0.0f;
        float colorB = 0.0f;

        //changecolor for red and blue
        if (redState == PlayerState.Primary) colorR = 1.0f;
        else if (redState == PlayerState.Secondary) colorR = 0.5f;
        else if (redState == PlayerState.Neutral) colorR = 0.0f;

        if (blueState == PlayerState.Primary) colorB = 1.0f;
        if (blueState == PlayerState.Secondary) colorB = 0.5f;
        else if (blueState == PlayerState.Neutral) colorB = 0.0f;

        //changecolor for brightness
        Color myColor = new Color(colorR, colorG, colorB);
        float H = 0.0f, S = 0.0f, V = 0.0f;
        Color.RGBToHSV(myColor, out H, out S, out V);
        // Height-based brightness replaces V. With both states Neutral the color is black with S
        // of 0, so the block shows gray.
        V = ChangeBrightness();

        // change for composite and saturation
        if(blueState == PlayerState.Secondary || redState == PlayerState.Secondary) S = 0.5f;

        Color newColor = Color.HSVToRGB(H, S, V);

        GetComponent<Renderer>().material.color = newColor;
    }

    /// <summary>
    /// Maps local height from −colorChangeHeightMax..+colorChangeHeightMax onto 0..1 and clamps
    /// anything outside that range. With a max of 2, y = 1 gives (0.5 + 1) / 2 = 0.75.
    /// </summary>
    float ChangeBrightness()
    {
        float newBrightness = ((transform.localPosition.y / colorChangeHeightMax) + 1.0f) / 2.0f;
        newBrightness = Mathf.Clamp(newBrightness, 0.0f, 1.0f);

        return newBrightness;
    }
}
