/*
 * Status-bar block of the experience: its button, the level and XP labels, the XP bar and the
 * details box.
 */
using UnityEngine;

public class AnimatedXPContainer : MonoBehaviour
{
    public UIButton Button;
    public UILabel LevelLabel;
    public UILabel XpLabel;
    public UISprite XpProgressBar;
    public UIWidget XpDetailsBox;
}
