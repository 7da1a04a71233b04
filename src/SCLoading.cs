/*
 * Loading scene controller. It fills the loader image while a timer of waitDuration seconds runs,
 * then fades out and loads the next level.
 */
using Zennetix.Toolbox.Graphics;
using UnityEngine;
using UnityEngine.UI;

public sealed class SCLoading : SCBase
{
    private SimpleTimer _timer;

	[SerializeField]
    private Image _loader;
    [SerializeField]
    public float waitDuration = 3f;

	protected override void Start()
	{
		base.Start();

        _timer = gameObject.AddComponent(typeof(SimpleTimer)) as SimpleTimer;
		_timer.Duration = waitDuration;
        _timer.Completed += OnTimerCompletedHandler;
		_timer.Begin();
	}

	protected override void Update()
	{
		base.Update ();

        // GetPercent is divided by 100 to get fillAmount's 0 to 1 range; 50 becomes 0.5.
        _loader.fillAmount = (_timer.GetPercent() / 100.0f);
	}

    #region Event Handlers

    private void OnTimerCompletedHandler(object sender, System.EventArgs evt)
    {
        // Unsubscribing first means the fade and load start only once, and the bar is set to full
        // in case the last frame fell short.
        _timer.Completed -= OnTimerCompletedHandler;
        _loader.fillAmount = 1.0f;

        // The next scene.
        ScreenFader.FadeOut(1f, LevelManager.LoadNextLevel);
    }

    #endregion
}
