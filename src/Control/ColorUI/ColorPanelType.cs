/*
 * Two enums with identical members that name the face and outline color targets.
 */
namespace PAShell.Control.ColorUI
{
    #region Support enum

    public enum ColorPanelType
    {
        faceColor,
        outlineColor
    }

    public enum ColorPanelControlType
    {
        faceColor,
        outlineColor
    }

    #endregion

}
