using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reveals a text in its Text one character at a time, then raises Completed.
/// </summary>
[RequireComponent(typeof(Text))]
public sealed class TypeWritterEffect : MonoBehaviour
{
    private Text _text;
    private string _message;
    private float _elapsed;
    private bool _typing;

    /// <summary>
    /// When set, enabling types the Text's own text (unless a text is already being typed).
    /// </summary>
    public bool autoStart = true;
    public float characterDelay = 0.03f;

    public event EventHandler Completed;

    private void OnEnable()
    {
        if (autoStart && !_typing)
        {
            Begin(GetComponent<Text>().text);
        }
    }

    public void Begin(string text)
    {
        _text = GetComponent<Text>();
        _text.text = string.Empty;
        _message = text;
        _elapsed = 0f;
        _typing = true;
    }

    private void Update()
    {
        if (!_typing)
        {
            return;
        }

        _elapsed += Time.deltaTime;
        var count = Math.Min(_message.Length, (int)(_elapsed / characterDelay));
        _text.text = _message.Substring(0, count);

        if (count == _message.Length)
        {
            _typing = false;

            if (Completed != null)
            {
                Completed(this, EventArgs.Empty);
            }
        }
    }
}
