// Stand-in for the MyDice board-game package's Player, which can't be had: only what TurnOver uses.
using UnityEngine;

namespace MyDice.Players
{
    public class Player : MonoBehaviour
    {
        public int cycle; // laps finished on the board
    }
}
