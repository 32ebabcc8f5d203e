/*
 * Declares three AI difficulty levels, ordered from Easy to Hard.
 */
using UnityEngine;
using SimpleJSON;

public enum AIDifficultly
{
    Easy,
    Medium,
    Hard
}
