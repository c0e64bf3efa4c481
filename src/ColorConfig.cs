/*
 * Tints the attached Image, Text, SpriteRenderer and particle start color once, at Start, with one
 * of the shared GameConfig colors chosen by the inspector flags. The flags are tested in a fixed
 * order: main, button, brighter, darker. Only the first true one applies, so a component with no
 * flag set keeps its own colors.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorConfig : MonoBehaviour
{
    public bool isButton;
    public bool isBrighter;
    public bool isDarker;
    /// <summary>
    /// Defaults to true, so isButton, isBrighter and isDarker only take effect on objects where
    /// this is unchecked in the inspector.
    /// </summary>
    public bool isMain = true;

    // Use this for initialization
    private void Start()
    {
        if (isMain)
        {
            if (GetComponent<Image>() != null) GetComponent<Image>().color = GameConfig.mainColor;
            if (GetComponent<Text>() != null) GetComponent<Text>().color = GameConfig.mainColor;
            if (GetComponent<SpriteRenderer>() != null) GetComponent<SpriteRenderer>().color = GameConfig.mainColor;
            if (GetComponent<ParticleSystem>() != null)
            {
                // MainModule is a struct, but its setters write through to the particle system, so
                // setting startColor on this local copy changes the live system.
                var ps = GetComponent<ParticleSystem>().main;
                // With two colors, each particle starts at a random color between the theme color
                // and white.
                ps.startColor = new ParticleSystem.MinMaxGradient(GameConfig.mainColor, Color.white);
            }
        }
        else if (isButton)
        {
            // The button case tints only the SpriteRenderer; any Image, Text or particles on this
            // object are left alone.
            GetComponent<SpriteRenderer>().color = GameConfig.buttonColor;
        }
        else if (isBrighter)
        {
            if (GetComponent<Image>() != null) GetComponent<Image>().color = GameConfig.brighterColor;
            if (GetComponent<Text>() != null) GetComponent<Text>().color = GameConfig.brighterColor;
            if (GetComponent<SpriteRenderer>() != null) GetComponent<SpriteRenderer>().color = GameConfig.brighterColor;
            if (GetComponent<ParticleSystem>() != null)
            {
                var ps = GetComponent<ParticleSystem>().main;
                ps.startColor = new ParticleSystem.MinMaxGradient(GameConfig.brighterColor, Color.white);
            }
        }
        else if (isDarker)
        {
            if (GetComponent<Image>() != null) GetComponent<Image>().color = GameConfig.darkerColor;
            if (GetComponent<Text>() != null) GetComponent<Text>().color = GameConfig.darkerColor;
            if (GetComponent<SpriteRenderer>() != null) GetComponent<SpriteRenderer>().color = GameConfig.darkerColor;
            if (GetComponent<ParticleSystem>() != null)
            {
                var ps = GetComponent<ParticleSystem>().main;
                ps.startColor = new ParticleSystem.MinMaxGradient(GameConfig.darkerColor, Color.white);
            }
        }
    }
}
