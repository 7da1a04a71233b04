using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level clock shown in its Text: the elapsed time, or the time left in time attack play, where
/// TimerCompleted is raised once the max time is reached.
/// </summary>
[RequireComponent(typeof(Text))]
public sealed class TimeCounter : MonoBehaviour
{
    private Text _text;
    private float _elapsedTime;
    private bool _timeAttackMode;
    private bool _timeLimited;
    private bool _completed;

    /// <summary>
    /// Seconds; never 0, the score divides by it.
    /// </summary>
    [SerializeField]
    private float _maxTime = 300f;

    public event System.EventHandler TimerCompleted;

    /// <summary>
    /// A limit given through SetTime (a match's) keeps the countdown on, whatever mode the level
    /// passes on afterwards.
    /// </summary>
    public bool TimeAttackMode
    {
        set { _timeAttackMode = value || _timeLimited; }
    }

    private void Awake()
    {
        _text = GetComponent<Text>();
    }

    private void Update()
    {
        _elapsedTime += Time.deltaTime;

        _text.text = _timeAttackMode ? Format(Mathf.Max(0f, _maxTime - _elapsedTime)) : GetTime();

        if (_timeAttackMode && !_completed && _elapsedTime >= _maxTime)
        {
            _completed = true;

            if (TimerCompleted != null)
            {
                TimerCompleted(this, System.EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Sets the max time and turns the countdown on.
    /// </summary>
    public void SetTime(ushort minutes, ushort seconds, ushort milliseconds)
    {
        _maxTime = Mathf.Max(1f, minutes * 60 + seconds + milliseconds / 1000f);
        _timeLimited = true;
        _timeAttackMode = true;
    }

    /// <summary>
    /// Elapsed time as "mm:ss".
    /// </summary>
    public string GetTime()
    {
        return Format(_elapsedTime);
    }

    public string GetElaspsedTime()
    {
        return GetTime();
    }

    public float GetElapsedTime()
    {
        return _elapsedTime;
    }

    public float GetMaxTime()
    {
        return _maxTime;
    }

    private static string Format(float time)
    {
        return string.Format("{0:00}:{1:00}", (int)(time / 60), (int)(time % 60));
    }
}
