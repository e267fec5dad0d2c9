/*
 * Tags an object with one of five item kinds and an integer value.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    public enum Type { Sword, Bow, Arrow, ThrowKnife, Potion};
    public Type type;
    public int value;
}
