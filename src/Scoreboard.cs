/*
 * Prefab slot for the scoreboard panel; no code in the game drives it.
 */
using UnityEngine;

public class Scoreboard : MonoBehaviour
{
}
