/*
 * Holds a plane's paint colours and text settings in public fields of a serializable class, so
 * Unity can save and show them. The constructor only copies its arguments and keeps the caller's
 * bodyColors list itself, so later changes to that list show here.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A plane's look: body paint (one colour per body material) and the four texts with their colours.
/// </summary>
[Serializable]
public class UpgradeVisual
{
    public List<CustomColor> bodyColors;
    public CustomColor textLeftColor;
    public CustomColor textRightColor;
    public CustomColor tailTextColor;
    public CustomColor bodyTextColor;
    public string textLeftText;
    public string textRightText;
    public string bodyText;
    public string tailText;

    public UpgradeVisual(List<CustomColor> bodyColors, CustomColor textLeftColor, CustomColor textRightColor, CustomColor tailTextColor,
        CustomColor bodyTextColor, string textLeftText, string textRightText, string bodyText, string tailText)
    {
        this.bodyColors = bodyColors;
        this.textLeftColor = textLeftColor;
        this.textRightColor = textRightColor;
        this.tailTextColor = tailTextColor;
        this.bodyTextColor = bodyTextColor;
        this.textLeftText = textLeftText;
        this.textRightText = textRightText;
        this.bodyText = bodyText;
        this.tailText = tailText;
    }
}
