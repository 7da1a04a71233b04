using UnityEngine;

/// <summary>
/// Marks a spawn or shoot point; with isLevelEnd it is the level exit, whose trigger completes the
/// level when the player enters it.
/// </summary>
public sealed class SpawnPoint : MonoBehaviour
{
    public bool isLevelEnd;

    private void OnTriggerEnter(Collider other)
    {
        if (isLevelEnd && other.tag == "Player")
        {
            ((Player)other.GetComponent(typeof(Player))).SetLevelCompleted();
        }
    }
}
