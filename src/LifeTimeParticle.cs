/*
 * Removes or deactivates its particle object once the attached ParticleSystem's duration has
 * elapsed.
 */
using UnityEngine;

public sealed class LifeTimeParticle : MonoBehaviour
{	
	private float lifeTime = 2.5f;
	private float _elapsedTime;
	
	public bool disable;
	
	private void Start()
	{
		var pSystem = GetComponent(typeof(ParticleSystem)) as ParticleSystem;
		lifeTime = pSystem.duration;
	}
	
	private void Update()
	{
		_elapsedTime += Time.deltaTime;
		
		if (_elapsedTime >= lifeTime)
		{
			if (disable)
			{
				// Reset so the timer restarts from zero when the object is reactivated.
				_elapsedTime = 0;
				gameObject.SetActive(false);
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}
}
