// Stand-in for NGUI's UIInput (global namespace): a text field. Setting value shows it on the label
// (the default text when empty) and runs onChange; Submit (the return key) runs onSubmit.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public delegate char OnValidate(string text, int charIndex, char addedChar);

    public UILabel label;
    public int characterLimit;
    public bool selectAllTextOnFocus = true;
    public OnValidate onValidate;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public bool isSelected { get; set; }
    public int selectionEnd { get; set; }

    string mValue = "";
    string mDefaultText = "";

    public string value
    {
        get { return mValue; }
        set
        {
            value = value ?? "";
            if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            if (mValue == value) return;
            mValue = value;
            UpdateLabel();
            EventDelegate.Execute(onChange);
        }
    }

    public string defaultText
    {
        get { return mDefaultText; }
        set { mDefaultText = value ?? ""; UpdateLabel(); }
    }

    /// <summary>The input whose onSubmit is running.</summary>
    public static UIInput current;

    public void Submit()
    {
        current = this;
        EventDelegate.Execute(onSubmit);
        current = null;
    }

    void UpdateLabel()
    {
        if (label != null) label.text = mValue.Length == 0 ? mDefaultText : mValue;
    }
}
