/*
 * One row of a multi-row profile status: icon, title, information text, the info icon and the
 * row's button.
 */
using UnityEngine;

public class MultiStatusBehaviour : MonoBehaviour
{
    public UISprite Icon;
    public UILabel TitleLabel;
    public UILabel InformationLabel;
    public UISprite Info;
    public UIButton Btn;
}
