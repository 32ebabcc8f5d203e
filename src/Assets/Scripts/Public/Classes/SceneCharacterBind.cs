/*
 * Plain record tying one avatar to its scene object, code, animation, frames, start and target
 * positions, and timer.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneCharacterBind
{
	public Avatar ObjectAvatar;
	public string ObjectCode;
	public GameObject Object;
	public STAnimation ObjectAnimation;
	public Vector3 StartPosition;
	public Vector3 TargetPosition;
	public List<Sprite> AnimationFrames;
	public float TimerDuration;
	public Timer AnimationTimer;
}
