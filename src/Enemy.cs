/*
 * Enemy built on the shared health model. Start counts it in Player.NumberOfEnemies and points its
 * world health bar at the player, and each surviving hit flashes a highlight and updates the bar.
 * A killing hit makes Kill hide and explode the enemy, stop its AI agent if it has one, count the
 * kill and drop a key or a random bonus. Half a second later Die sends its messages, raises
 * EnemyDead and destroys the object.
 */
using UnityEngine;

[RequireComponent(typeof(ShootHighlighter))]
[RequireComponent(typeof(UIWorldHealthbar))]
public class Enemy : BasePlayer
{
    private ShootHighlighter _shootHL;
    private UIWorldHealthbar _uiHealtbar;

    public UnityEngine.AudioClip dieSound;

    [Header("Message System")]
    public MarsExtraction.Objects.InteractiveMessage[] dieMessages;

    public System.EventHandler<System.EventArgs> EnemyDead;

    public string explosionParticle = "Explosion04c";

    public float dieDuration = 1.5f;

	public int  keyId = -1;

    void Start()
    {
        Player.NumberOfEnemies++;

        _shootHL    = (ShootHighlighter)GetComponent(typeof(ShootHighlighter));
        _uiHealtbar = (UIWorldHealthbar)GetComponent(typeof(UIWorldHealthbar));

        // Needs an object tagged Player in the scene; the health bar is pointed at its transform.
        _uiHealtbar.target = GameObject.FindWithTag("Player").transform;

        _uiHealtbar.enabled = GamePrefs.settings.HealthBarEnabled;
    }

    protected override void Awake()
    {
        base.Awake();

        // With mesh explosions off in the settings, the exploders are removed here, so Kill finds
        // none to trigger.
        if (!GamePrefs.settings.MeshExplosionEnabled)
        {
            MeshExploder[] meshes = GetComponentsInChildren<MeshExploder>();

            for(int i=0, count=meshes.Length; i<count; i++)
            {
                Destroy(meshes[i]);
            }
        }
    }

    public override void SetDamages(int damages)
    {
        base.SetDamages(damages);

        if (!IsDead)
        {
            _shootHL.Highlight();
            // Power and shield run on a 0-100 scale, so multiplying by 0.01 turns 100 into a full
            // bar of 1.
            _uiHealtbar.Show(power * 0.01f, shield * 0.01f);
        }
    }

	protected override void Kill() 
    {
	    Collider col = (Collider)GetComponent( typeof(Collider) );
		Vector3 pos  = col.bounds.center;
		// Read before the collider is disabled: a drop rises from the centre to the top.
		float height = col.bounds.extents.y;

		col.enabled  = false;

        _uiHealtbar.Hide();

        ParticleManager.current.PlayAt(explosionParticle, pos);

        PlaySound(dieSound);

        MarsExtraction.AI.AIBaseAgent agent = GetComponent<MarsExtraction.AI.AIBaseAgent>();

        if(agent != null)
        {
            agent.StopActivity();
        }

        Player.NumberKilled++;

        MeshExploder[] meshExplosions = GetComponentsInChildren<MeshExploder>();

        for(int i=0, count=meshExplosions.Length; i<count; i++)
        {
            meshExplosions[i].Explode();
        }

        // Passing true also hides renderers on inactive children, so no part of the body shows
        // during the half second before Die.
        Renderer[] renderers    = GetComponentsInChildren<Renderer>(true);

        for (int i = 0, count = renderers.Length; i < count; i++)
        {
            renderers[i].enabled = false;
        }

        // Two 0-5 rolls give a sum of 0-10. Only sums 3, 5, 7 and 9-10 drop a shield, power, ammo
        // or a weapon; a sum of 3, for example, comes from 4 of the 36 outcomes. Sums 0-2, 4, 6
        // and 8 drop nothing.
        int sideA = UnityEngine.Random.Range(0, 6);
        int sideB = UnityEngine.Random.Range(0, 6);
        int sum   = (sideA + sideB);

        pos.y += height;

        // Select bonus
        if (keyId == -1)
        {
            if (sum > 2 && sum < 4)
            {
                MarsExtraction.Systems.BonusManager.current.SpawnBonus(ref pos, Bonus.BonusType.Shield);
            }
            else if (sum > 4 && sum < 6)
            {
                MarsExtraction.Systems.BonusManager.current.SpawnBonus(ref pos, Bonus.BonusType.Power);
            }
            else if (sum > 6 && sum < 8)
            {
                MarsExtraction.Systems.BonusManager.current.SpawnAmmos(ref pos);
            }
            else if (sum > 8)
            {
                MarsExtraction.Systems.BonusManager.current.SpawnWeapon(ref pos);
            }
        }
        else
        {
            // A keyId other than -1 always drops that key instead of a random bonus.
            MarsExtraction.Systems.BonusManager.current.SpawnKey(ref pos, keyId);
        }

        Invoke("Die", 0.5f);
    }

    protected override void Die() 
    {
        if(dieMessages != null && dieMessages.Length > 0)
        {
            for(int i=0, count=dieMessages.Length; i<count; i++)
            {
                Messenger.Notify(dieMessages[i].Name, dieMessages[i].Value);
            }
        }

        // Raised before Destroy, so handlers still see a live object.
        if(EnemyDead != null)
        {
            EnemyDead(this, System.EventArgs.Empty);
        }

		Destroy(this.gameObject);
	}
}
