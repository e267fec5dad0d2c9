using UnityEngine;

/// <summary>
/// The player's stats; the player is alive while HP is above zero.
/// </summary>
public class PS : MonoBehaviour
{
    public int HP = 100; // 플레이어 체력
}
