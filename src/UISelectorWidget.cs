using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one of its options; the previous and next buttons step through them with wrap-around.
/// </summary>
public sealed class UISelectorWidget : MonoBehaviour
{
    private string[] _options = new string[0];
    private int _index;

    public Text label;
    public Button previousButton;
    public Button nextButton;

    /// <summary>
    /// Setting the options selects the first one.
    /// </summary>
    public string[] Options
    {
        get { return _options; }
        set
        {
            _options = value;
            Index = 0;
        }
    }

    public int Index
    {
        get { return _index; }
        set
        {
            _index = value;
            label.text = _options[value];
        }
    }

    /// <summary>
    /// Setting a value that is not an option keeps the current one.
    /// </summary>
    public string Value
    {
        get { return _options[_index]; }
        set
        {
            var index = Array.IndexOf(_options, value);

            if (index > -1)
            {
                Index = index;
            }
        }
    }

    private void Awake()
    {
        previousButton.onClick.AddListener(() => Index = (_index + _options.Length - 1) % _options.Length);
        nextButton.onClick.AddListener(() => Index = (_index + 1) % _options.Length);
    }

    public void SetValueActive(string value)
    {
        Value = value;
    }

    public void SetInteractable(bool interactable)
    {
        previousButton.interactable = interactable;
        nextButton.interactable = interactable;
    }
}
