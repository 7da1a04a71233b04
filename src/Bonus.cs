/*
 * Spins the optional target transform each frame and acts as a pickup. When a collider tagged
 * Player that has a Player component enters the trigger, the player's AddBonus decides whether to
 * accept it. If accepted, the take sound plays and the pickup is destroyed; if refused, the reject
 * sound plays and the pickup stays for a later touch.
 */
using UnityEngine;

public class Bonus : MonoBehaviour
{
    public enum BonusType
    {
        Power,
        Shield,
        Key,
        Ammos,
        Weapon
    }

    [Header("Audio")]
    public AudioClip takeSound;
    public AudioClip rejectSound;

    [Header("Base Attributes")]
    public BonusType bonusType;
    public Transform targetRotation;
    public int value = 10;

    [Header("Soft Animation")]
    public Vector3 rotation = new Vector3(3, 3);

    protected virtual void Update()
    {
        if (targetRotation != null)
        {
            targetRotation.Rotate(rotation * Time.deltaTime);
        }
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            Player player = other.GetComponent(typeof(Player)) as Player;
            if (player != null)
            {
                if (player.AddBonus(this))
                {
                    player.PlaySound(takeSound);
                    Destroy(gameObject);
                }
                else
                {
                    player.PlaySound(rejectSound);
                }
            }
        }
    }
}
