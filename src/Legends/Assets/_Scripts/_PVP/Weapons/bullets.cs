/*
 * Declares an empty plain class named bullets with no members.
 */
using UnityEngine;

public class bullets 
{
}
