/*
 * Shared health model for the player and enemies: each hit drains the shield first and spills any
 * excess into power. When power reaches 0 it is clamped there and the subclass's Kill runs, and
 * later hits are ignored.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public abstract class BasePlayer : MonoBehaviour
{
	[Header("Base Attributes")]
	public int power = 100;
	public int shield = 100;

	protected AudioSource m_audioSource;
	public bool IsDead { get { return power == 0; } }

	protected virtual void Awake ()
	{
		m_audioSource = GetComponent<AudioSource>();

		if(m_audioSource == null)
		{
			m_audioSource = gameObject.AddComponent<AudioSource>();
		}
	}

    public virtual void SetDamages(int damages)
	{
		// Example: shield 10, power 100 and 30 damage leave the shield at -20, so power becomes 80
		// and the shield 0.
		if(power > 0) 
		{
			if(shield > 0) 
			{
				shield -= damages;
			
				if (shield < 0) 
				{
					power += shield;
					shield = 0;
				}
			}
			else 
			{
				power -= damages;
			}
			
			if (power <= 0)
			{
				power = 0;
				Kill();
			}
		}
	}

    protected abstract void Kill();
    protected abstract void Die();

    public void PlaySound(AudioClip sound)
    {
        if (GamePrefs.settings.AudioEnabled)
        {
            m_audioSource.PlayOneShot(sound);
        }
    }
}
