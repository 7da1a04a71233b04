/*
 * Grows a RectTransform from startScale to full size each time it is enabled, easing in by lerping
 * toward one every frame.
 */
using UnityEngine;

public sealed class UIAnimateScale : MonoBehaviour
{
	private RectTransform _rectTransform;
	
	public Vector3 startScale = new Vector3(0.2f, 0.2f, 0.2f);
	public float scaleSpeed = 2;
	public bool ignoreTimeScale = true;
	
	private bool _done;

	private void OnEnable()
	{
		Reset();
	}

	private void Update()
	{
		if (!_done)
		{
			_rectTransform.localScale = Vector3.Lerp(_rectTransform.localScale, Vector3.one, (ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime) * scaleSpeed);
			// Lerp only approaches one, so snap to exactly one once within 0.1.
			if (Vector3.Distance(_rectTransform.localScale, Vector3.one) < 0.1f)
			{
				_done = true;
				_rectTransform.localScale = Vector3.one;
			}
		}
	}
	
	public void Reset()
	{
		// Fetched lazily, since OnEnable runs before Start.
		if (_rectTransform == null)
		{
			_rectTransform = GetComponent(typeof(RectTransform)) as RectTransform;
		}
		
		_rectTransform.localScale = startScale;
		_done = false;
	}
}
